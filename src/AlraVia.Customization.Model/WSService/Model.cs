using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using AlraVia.Customization.Model.DataDict;
using WSDD = AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.Project;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AlraVia.WSService
{
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [XmlIncludeAttribute(typeof(WSEntityType))]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "urn:bol.services.ecm.alravia.com")]
    [XmlIncludeAttribute(typeof(WSRecord))]
    [XmlIncludeAttribute(typeof(WSEntity))]
    [XmlIncludeAttribute(typeof(WSFolder))]
    [XmlIncludeAttribute(typeof(WSType))]
    [XmlIncludeAttribute(typeof(WSRelationType))]
    [XmlIncludeAttribute(typeof(WSPrimitiveType))]
    public class WSIdentifier : WSPropertySet
    {
        public WSIdentifier()
        {
        }
    }

    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [XmlIncludeAttribute(typeof(WSEntityType))]
    [XmlIncludeAttribute(typeof(WSFolder))]
    [XmlIncludeAttribute(typeof(WSType))]
    [XmlIncludeAttribute(typeof(WSRelationType))]
    [XmlIncludeAttribute(typeof(WSPrimitiveType))]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "urn:bol.services.ecm.alravia.com")]
    [XmlIncludeAttribute(typeof(WSEntity))]
    public class WSRecord : WSIdentifier
    {
    }

    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "urn:bol.services.ecm.alravia.com")]
    [XmlIncludeAttribute(typeof(WSPrimitiveType))]
    [XmlIncludeAttribute(typeof(WSEntityType))]
    [XmlIncludeAttribute(typeof(WSFolder))]
    [XmlIncludeAttribute(typeof(WSType))]
    [XmlIncludeAttribute(typeof(WSRelationType))]
    public class WSEntity : WSRecord
    {
        #region private fields

        private WSAction[] wsActionsField;
        private long wsUserRightsField;
        private WSAccessControl[] wsAccessControlsField;
        private WSRendition[] wsRenditionsField;

        #endregion

        #region wsTypesMap

        [XmlIgnore]
        public static IDictionary<string, WSEntity> wsTypesMap;
        #endregion

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (wsPropertiesMap != null)
            {
                WSProperty wsProperty;
                if (wsPropertiesMap.TryGetValue("nordaza.dms:EntityTypeId", out wsProperty))
                {
                    WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;
                    entityTypeIdentifier = wsSimpleProperty.value;
                }
                string id_of_id = "nordaza.dms:Id";
                if (entityTypeIdentifier == "nordaza.Customization:ExternalDataDictionary")
                {
                    id_of_id = "nordaza.Customization:ExternalDataDictionaryId";
                }
                if (wsPropertiesMap.TryGetValue(id_of_id, out wsProperty))
                {
                    WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;
                    identifier = wsSimpleProperty.value;
                }
            }
        }

        #region wsEntityForUpdate
        
        //A POJO class will be mapped to one "WSEntity"(the class inherit from "WSEntity") when creating. To CRUD the POJO 
        //instance, we usually need to invoke web service method more than one time besides operating instance members(when 
        //operating instance members, use the extent class of "WSEntity"). While in the case of update, we should always
        //generate a new instance of "WSEntity" base on the modified properties of POJO instance so that we can send it over
        //for update. We should stored the new instance for future reference with "wsEntityForUpdate". While commit, the 
        //new instance will send over no matter whether it is a create or a update. For Create, just use the current 
        //instance "this".
        
        [XmlIgnore]
        public bool contentToSet;

        [XmlIgnore]
        public WSEntity wsEntityForUpdate;

        [XmlIgnore]
        public bool toDeleteAfterCommit;

        [XmlIgnore]
        public string entityTypeIdentifier;

        public WSEntity GetCreateWSEntityForCommit()
        {
            WSEntity wsEntityForCommit = null;
            if (isNew)
            {
                wsEntityForCommit = this;
            }
            else if (wsEntityForUpdate != null)
            {
                wsEntityForCommit = wsEntityForUpdate;
            }
            else if (MarkedForDelete)
            {
                //Customized for this platform,  createSourceObjectForDelete() in ws.dd.Entity
                WSDD.Entity entity = (modelItem as WSDD.Entity);
                WSEntity wsEntity = entity.CreateSourceObjectForDelete(this) as WSEntity;

                wsEntityForCommit = wsEntity;

                //The current entity(POJO) will be mark as "delete"(set toDeleteAfterCommit to "true" here!)
                //when this method called while the wsEntity used to send over together with an action mark
                //of "DELETE"
                toDeleteAfterCommit = true;
            }
            return wsEntityForCommit;
        }
        #endregion

        #region MarkForDelete

        public void MarkForDelete()
        {
            WSAction[] wsActions = new WSAction[1];
            WSAction wsAction = new AlraVia.WSService.WSAction();
            wsAction.wsActionSpecified = true;
            wsAction.wsAction = WSActionEnum.DELETE;
            wsActions[0] = wsAction;
            this.wsActions = wsActions;
        }

        #endregion

        #region Is special

        public bool MarkedForDelete
        {
            get
            {
                bool returnValue = false;
                if (wsActions != null && 0 < wsActions.Length)
                {
                    returnValue = wsActions[0].wsAction == WSActionEnum.DELETE;
                }
                return returnValue;
            }
        }
        #endregion

        #region	WSLiteral Reserved keyword: mark for update MarkForUpdate

        public void MarkForUpdate()
        {
            WSAction[] wsActions = new WSAction[1];
            WSAction wsAction = new AlraVia.WSService.WSAction();
            wsAction.wsActionSpecified = true;
            wsAction.wsAction = WSActionEnum.UPDATE;
            wsActions[0] = wsAction;
            this.wsActions = wsActions;
        }

        #endregion

        #region Mark for create

        public void MarkForCreate()
        {
            WSAction[] wsActions = new WSAction[1];
            WSAction wsAction = new AlraVia.WSService.WSAction();
            wsAction.wsActionSpecified = true;
            wsAction.wsAction = WSActionEnum.CREATE;
            wsActions[0] = wsAction;
            this.wsActions = wsActions;
        }

        #endregion
        
        #region Reset WSEntity status: Unmark

        public void Unmark()
        {
            this.wsActions = null;
        }

        #endregion

        #region properties

        [XmlElementAttribute("wsActions", Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public WSAction[] wsActions
        {
            get
            {
                return this.wsActionsField;
            }
            set
            {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }

        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public long wsUserRights
        {
            get
            {
                return this.wsUserRightsField;
            }
            set
            {
                this.wsUserRightsField = value;
                this.RaisePropertyChanged("wsUserRights");
            }
        }

        [XmlElementAttribute("wsAccessControls", Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
        public WSAccessControl[] wsAccessControls
        {
            get
            {
                return this.wsAccessControlsField;
            }
            set
            {
                this.wsAccessControlsField = value;
                this.RaisePropertyChanged("wsAccessControls");
            }
        }

        [XmlElementAttribute("wsRenditions", Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
        public WSRendition[] wsRenditions
        {
            get
            {
                return this.wsRenditionsField;
            }
            set
            {
                this.wsRenditionsField = value;
                this.RaisePropertyChanged("wsRenditions");
            }
        }

        #endregion

        #region sort candidate

        public WSEntity()
        {
        }
        #endregion
    }

    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [XmlIncludeAttribute(typeof(WSPrimitiveType))]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "urn:bol.services.ecm.alravia.com")]
    [XmlIncludeAttribute(typeof(WSEntityType))]
    [XmlIncludeAttribute(typeof(WSRelationType))]
    public class WSType : WSEntity
    {
        private WSLocalizedString[] wsLocalizedStringsField;
        #region FillWSPropertiesMap

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (wsLocalizedStrings != null)
            {
                foreach (WSLocalizedString wsLocalizedString in wsLocalizedStrings)
                {
                    wsLocalizedString.FillWSPropertiesMap();
                }
            }
        }
        #endregion

        [XmlElementAttribute("wsLocalizedStrings", Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public WSLocalizedString[] wsLocalizedStrings
        {
            get
            {
                return this.wsLocalizedStringsField;
            }
            set
            {
                this.wsLocalizedStringsField = value;
                this.RaisePropertyChanged("wsLocalizedStrings");
            }
        }
    }

    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "urn:bol.services.ecm.alravia.com")]
    public class WSLocalizedString : WSPropertySet
    {
        #region FillWSPropertiesMap

        [XmlIgnore]
        public string languageCode;
        [XmlIgnore]
        public string shortDisplayName;
        [XmlIgnore]
        public string longDisplayName;
        [XmlIgnore]
        public string description;
        private WSAction[] wsActionsField;
        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();

            WSProperty wsProperty = null;

            if (WSPropertiesMap.TryGetValue("nordaza.dms:Language", out wsProperty))
            {
                languageCode = (wsProperty as WSSimpleProperty).value;
            }
            if (WSPropertiesMap.TryGetValue("nordaza.dms:ShortDisplayName", out wsProperty))
            {
                shortDisplayName = (wsProperty as WSSimpleProperty).value;
            }
            if (WSPropertiesMap.TryGetValue("nordaza.dms:LongDisplayName", out wsProperty))
            {
                longDisplayName = (wsProperty as WSSimpleProperty).value;
            }
            if (WSPropertiesMap.TryGetValue("nordaza.dms:Description", out wsProperty))
            {
                description = (wsProperty as WSSimpleProperty).value;
            }
        }
        #endregion

        [XmlElementAttribute("wsActions", Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public WSAction[] wsActions
        {
            get
            {
                return this.wsActionsField;
            }
            set
            {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }
    }
}
