using System;
using System.Globalization;
using System.Collections;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Core.ComponentManager;
using AlraVia.Customization.Model.IDT;
using AlraVia.Customization.Model.CustomizationUtil;
using AlraVia.Customization.Model.DataDict.IntraLink;
using AlraVia.Customization.Model.FormEditor;
using AlraVia.Customization.Model.Workflow;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSInternal;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.IDT.WSOnly;
using AlraVia.Customization.Model.Expression;
using AlraVia.Customization.Model.USERMODEL;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.DataDict.WSOnly;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.WS
{
    /// <summary>
    /// DMSmeta
    /// </summary>
    public abstract class AdcLibAbstractModelItem : AbstractModelItem
    {
        /// <summary>
        /// constructor
        /// </summary>
        public AdcLibAbstractModelItem()
            : base()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dmsObject"></param>
        public AdcLibAbstractModelItem(object dmsObject)
            : base(dmsObject)
        {
        }

        #region Properties

        /// <summary>
        /// class property
        /// </summary>
        public object DmsObject
        {
            get { return SourceObject; }
            set { SourceObject = value; }
        }

        /// <summary>
        /// class property
        /// </summary>
        public object OriginalDmsObject
        {
            get { return base.OriginalSourceObject; }
            set { base.OriginalSourceObject = value; }
        }

        /// <summary>
        /// new attribute
        /// </summary>
        public string SourceObjectIdentifier
        {
            get { return GetAttributeValue("SourceObjectIdentifier") as string; }
            set { SetAttributeValue("SourceObjectIdentifier", value); }
        }
        #endregion

        #region Overrides of ModelItemWS methods
        /// <summary>
        /// Initializes the model item attribute. Shouldn't be called from outside the framework.
        /// </summary>
        /// <param name="attributeCollection">attribute collection to fill</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            
            // new attribute: SourceObjectIdentifier (is not persistent!)
            AbstractAttribute attr = AddAttribute(attributeCollection, "SourceObjectIdentifier");
            // The identifier is filled at runtime and is read-only and not persisted, so it is
            // never saved with the model.
            attr.InitialValue = null;
            attr.Type = typeof(string);
            attr.IsPersistent = false;
            attr.Accessibility = Accessibility.ReadOnly;
        }
        #endregion

        #region Reading/WritingConnectionCode

        /// <summary>
        /// Reads the value of the model item attribute from the underlying dms object. Shouldn't be called from outside the framework.
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute to write.</param>
        /// <param name="modelItemCollection">Model item collection if the attribute contains a model item collection otherwise null.</param>
        /// <param name="readAttributeValueMode">different reading practices</param>
        /// <returns>value of model item attribute as read from the OKEF model item.</returns>
        public override object ReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object attrValue = null;
            try
            {
                // The lock state is saved before reading and restored afterwards, so reading from
                // the source does not change the item's state and nested reads leave the outer
                // lock in place.
                bool islocked = false;
                if (modelItemCollection != null)
                {
                    islocked = modelItemCollection.StateLocked;
                    // With a collection, the collection is locked instead of the item, because the
                    // read fills the collection.
                    modelItemCollection.StateLocked = true;
                }
                else
                {
                    islocked = this.StateLocked;
                    this.StateLocked = true;
                }
                // If this throws, the lock is not restored; the exception is wrapped as
                // ProjectLoadException, so any failure while reading counts as a load failure.
                attrValue = OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                if (modelItemCollection != null)
                {
                    modelItemCollection.StateLocked = islocked;
                }
                else
                {
                    this.StateLocked = islocked;
                }
            }
            catch (Exception e)
            {
                throw new ProjectLoadException(e);
            }
            return attrValue;
        }

        /// <summary>
        /// Writes the value of the model item attribute to the underlying dms object. Shouldn't be called from outside the framework.
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute to write.</param>
        /// <param name="value">New value for model item attribute.</param>
        public override void WriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            OnWriteAttributeValueToSource(modelItemAttribute, value);
        }

        /// <summary>
        /// Order collection based on read SourceObject.
        /// </summary>
        /// <param name="col"></param>
        public sealed override void OrderSourceCollection(IModelItemCollection col)
        {
            OrderDmsCollection(col);
        }

        /// <summary>
        /// Disconnects the value of the model item from the underlying dms object.
        /// </summary>
        /// <param name="parentModelItem">The parent model item.</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            // set to null to collect garbage
            if (Connected)
            {
                // Disconnecting drops the reference only when connected; OriginalSourceObject is
                // kept.
                SourceObject = null;
            }
        }

        /// <summary>
        /// Connects the model item to the underlying dms object.
        /// </summary>
        /// <param name="item">The parent model item.</param>
        public sealed override void ConnectSubItem(IModelItem item)
        {
            ConnectDmsSubItem(item);
        }

        /// <summary>
        /// Connects the model item to the underlying dms object.
        /// </summary>
        /// <param name="item">The parent model item.</param>
        /// <param name="reversible">True on register, false on unregister</param>
        public sealed override void DisconnectSubItem(IModelItem item, Boolean reversible)
        {
            // The reversible flag is not passed on; subclasses handle both register and unregister
            // in the same way.
            DisconnectDmsSubItem(item);
        }

        /// <summary>
        /// Connects the Model Item to the underlying dms object.
        /// </summary>
        /// <param name="item">The sub model item.</param>
        public virtual void ConnectDmsSubItem(IModelItem item)
        {
        }

        /// <summary>
        /// Disconnects the Model Item from the underlying dms object.
        /// </summary>
        /// <param name="item">The parent model item.</param>
        public virtual void DisconnectDmsSubItem(IModelItem item)
        {
        }

        /// <summary>
        /// Order collection based on read SourceObject.
        /// </summary>
        /// <param name="col"></param>
        public virtual void OrderDmsCollection(IModelItemCollection col)
        {
        }


        /// <summary>
        /// Read Type specific soure values
        /// </summary>
        /// <param name="modelItemAttribute">The model item attribute.</param>
        /// <param name="modelItemCollection">The connected model item collection.</param>
        /// <param name="readAttributeValueMode">mode</param>
        /// <returns>The specific atribute value.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, 
            ReadAttributeValueMode readAttributeValueMode)
        {
            IEntity dmsObject = SourceObject as IEntity;
            if (dmsObject != null)
            {
                // Without an IEntity source, reads return null and writes are silently skipped.
                return dmsObject.GetAttributeValueBySourceName(modelItemAttribute.SourceName);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes Type specific attribute values
        /// </summary>
        /// <param name="modelItemAttribute">Model item attribute to write.</param>
        /// <param name="value">New value for Model item attribute.</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            IEntity dmsObject = SourceObject as IEntity;
            if (dmsObject != null)
            {
                dmsObject.SetAttributeValueBySourceName(modelItemAttribute.SourceName, value);
            }
        }

        #endregion

        /// <summary>
        /// Source Type
        /// </summary>
        public override SourceType SourceType
        {
            get
            {
                // we can't reliably differentiate between "none" and "dms", except when we get a model item path
                // but we really needed this only for tree treatment, and these aren't connected/shown anyway
                // so return as "none" if we don't have a sourceobject
                if (!Connected && !OriginalConnected)
                {
                    return SourceType.None;
                }

                // A disconnected item with an original object is classified by that original
                // object, so a disconnected item keeps its source type.
                object sourceObject = Connected ? SourceObject : OriginalDmsObject;

                // The Ido check runs before the Eof check, so an object that both checks accept is
                // reported as Ido; anything matched by neither counts as Dms.
                if (this.Model.CustomizationContextInternal.IsIdoObject(sourceObject))
                {
                    return SourceType.Ido;
                }
                if (this.Model.CustomizationContextInternal.IsEofObject(sourceObject))
                {
                    return SourceType.Eof;
                }
                return SourceType.Dms;
            }
        }

        /// <summary>
        /// this is a very... thorough way to determine that something's owned by project handling, so we 
        /// can gray it out in treeview
        /// </summary>
        public override Boolean IsSystemType
        {
            get
            {
                // has to be defined, we don't want states uninitialized
                return Identifier != null &&
                    // idolike types are definitely not of the primitive project handling types
                    State != ModelItemState.New &&
                    (Identifier.StartsWith("ixos.dms") || Identifier.StartsWith("ddo.property"));
            }
        }

        /// <summary>
        /// EntityType name Identifier defining type of this object
        /// </summary>
        public virtual String EntityTypeIdentifier
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// EntityType defining this object
        /// </summary>
        public virtual IEntityType EntityType
        {
            // With the default null EntityTypeIdentifier the lookup receives null; subclasses
            // override the identifier to get a real type.
            get { return DataDict.GetTypeByIdentifier(EntityTypeIdentifier) as IEntityType; }
        }

        #region Get parent model items
        /// <summary>
        /// model item item (also derived) that is the base for all other decendand items
        /// </summary>
        protected virtual CustomizationModel Model
        {
            // Uses the global model, not the parent chain, so it also works for items that are not
            // attached to a tree.
            get { return CustomizationModel.GetModel() as CustomizationModel; }
        }

        /// <summary>
        /// datadict
        /// </summary>
        protected virtual IDataDictionary DataDict
        {
            get { return CustomizationModel.GetModel().DataDictionary; }
        }

        /// <summary>
        /// get the project (a parent)
        /// </summary>
        public virtual IProject Project
        {
            get
            {
                // Returns null for items outside a project; validation uses that to choose the log
                // message without a project name.
                for (IModelItem parent = this.ParentItem; parent != null; parent = parent.ParentItem)
                {
                    if (parent is IProject)
                    {
                        return parent as IProject;
                    }
                }
                return null;
            }
        }

        #endregion
        #region Helper methods to access the underlying dms object properties

        /// <summary>
        /// Type
        /// </summary>
        /// <param name="attributeCollection"></param>
        /// <param name="name"></param>
        /// <param name="dmsName"></param>
        /// <returns></returns>
        protected AbstractAttribute AddAttribute(AttributeCollection attributeCollection, String name, String dmsName)
        {
            return AddAttribute(attributeCollection, name, dmsName, false);
        }

        /// <summary>
        /// new helper function
        /// </summary>
        /// <param name="attributeCollection"></param>
        /// <param name="name"></param>
        /// <param name="dmsName"></param>
        /// <param name="isByReference"></param>
        /// <returns></returns>
        protected AbstractAttribute AddAttribute(AttributeCollection attributeCollection, string name, string dmsName, bool isByReference)
        {
            // we need to split right and displays differently, as they don't exist as real ddo types
            IEntityType dmsEntityType;

            // Localized display names and descriptions have no field on the item's own entity
            // type, so they are looked up on the shared localization type.
            if (name == "ShortDisplayNameEx" || name == "LongDisplayNameEx" || name == "DescriptionEx")
            {
                dmsEntityType = DataDict.GetTypeByIdentifier("ixos.dms:Localization") as IEntityType;
            }
            else
            {
                dmsEntityType = EntityType;
            }

            // Throws NullReferenceException if the entity type is not found; an unknown dmsName
            // only gives a null descriptor.
            IPropertyDescriptor prop = dmsEntityType.PrimitiveDescriptors.GetItemByIdentifier(dmsName) as IPropertyDescriptor;

            AbstractAttribute attr = new AdcLibSingleValue(name, isByReference, prop as IPrimitiveDescriptor);

            attributeCollection.Add(attr);

            return attr;
        }

        /// <summary>
        /// StringCollection
        /// </summary>
        /// <param name="attributeCollection"></param>
        /// <param name="name"></param>
        /// <param name="dmsName"></param>
        /// <returns></returns>
        protected AbstractAttribute AddStringCollection(AttributeCollection attributeCollection, string name, string dmsName)
        {
            IEntityType dmsEntityType = EntityType;

            IPropertyDescriptor prop = dmsEntityType.PrimitiveDescriptors.GetItemByIdentifier(dmsName) as IPropertyDescriptor;

            AbstractAttribute attr = new AdcLibMultiValue(name, typeof(string), false, prop as IPrimitiveDescriptor);

            attributeCollection.Add(attr);

            return attr;
        }
        #endregion

        #region Validation 
        private Boolean RightCached(AccessRights right)
        {
            if (rightCache == null)
            {
                return false;
            }
            return rightCache.ContainsKey(right);
        }

        private Boolean GetCachedRight(AccessRights right)
        {
            return (Boolean)rightCache[right];
        }

        private void AddCachedRight(AccessRights right, Boolean val)
        {
            if (rightCache == null)
            {
                rightCache = new Hashtable();
            }
            // Hashtable.Add throws on a duplicate key, so callers must check RightCached before
            // adding a right.
            rightCache.Add(right, val);
        }
        internal virtual void ClearRightCache(Boolean bRecursive)
        {
            rightCache = null;
            // Clearing spreads up to the parent item, both directly and through a parent
            // collection's owner, so cached rights above this item are not reused after a change.
            if (bRecursive && ParentItem is AdcLibAbstractModelItem)
            {
                (ParentItem as AdcLibAbstractModelItem).ClearRightCache(true);
            }
            if (bRecursive && (this.ParentItem is IModelItemCollection && this.ParentItem.ParentItem is AdcLibAbstractModelItem))
            {
                (this.ParentItem.ParentItem as AdcLibAbstractModelItem).ClearRightCache(true);
            }
        }
        private Hashtable rightCache = null;

        /// <summary>
        /// Dms access rights
        /// </summary>
        /// <param name="accRight"></param>
        /// <returns></returns>
        protected virtual Boolean HasDmsRight(AccessRights accRight)
        {
            // All rights are granted by default; subclasses that restrict access override this.
            return true;
        }

        #endregion

        #region Validate

        /// <summary>
        /// Validate the model item.
        /// </summary>
        /// <param name="validateModeDone">All already done validate hints.</param>
        /// <param name="validateModeToDo">Validate hints not yet performed.</param>
        /// <returns>Returns null or ModelItem specific validation error message.</returns>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError error = null;

            // validate dms object?
            if ((int)(validateModeToDo & ValidateMode.ValidateDependencies) != 0)
            {
                error = ValidateDmsObject();
            }

            if (error == null)
            {
                error = base.OnValidate(validateModeDone, validateModeToDo);
            }

            return error;
        }

        /// <summary>
        /// Validate the model item.
        /// </summary>
        /// <returns>Returns null or ValidateError object.</returns>
        protected ValidateError ValidateDmsObject()
        {
            ValidateError error = null;

            // An IErrorItem source stands for an object that could not be resolved; it becomes a
            // MissingDependency error and a warning in the log.
            if (SourceObject is IErrorItem)
            {
                string entityTypeString = ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier((SourceObject as IErrorItem).Identifier);
                error = new ValidateError(ValidateErrorType.Invalid, "", ValidateErrorCode.MissingDependency,
                    DorraTecWS.FormatString("DmsAbstractModelItem.ItemDoesNotExist", TypeText.ToLower(CultureInfo.InvariantCulture), entityTypeString));

                string value = (SourceObject as IErrorItem).Identifier;
                if (Project == null)
                {
                    string msg = DorraTecWS.FormatString("DmsAbstractModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), value, error.Description);
                    CafeLog.WriteMessage(LogType.WarningType, msg, false);
                }
                else
                {
                    string msg = DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), value, Project.DisplayIdentifier, error.Description);
                    CafeLog.WriteMessage(LogType.WarningType, msg, false);
                }
            }

            return error;
        }

        /// <summary>
        /// DMSMeta
        /// </summary>
        public bool DmsIsErrorObject
        {
            get { return this.SourceObject is IErrorItem; }
        }
        #endregion

        /// <summary>
        /// checks the mandatory state when also checking for proper source accessibility
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="isMandatory"></param>
        /// <param name="validateHint"></param>
        /// <returns></returns>
        public override ValidateError ValidateAttribute(string name, object value, bool isMandatory, ValidateHint validateHint)
        {
            ValidateError error = null;
            string message = "";

            IModelItemAttribute att = Attributes[name];
            // not all attributes actually get values from the sourt (so far this only concerns logical fields wrt access rights)
            if (att == null || att.Validator == null)
            {
                // Eof and Invalid sources skip validation entirely, so mandatory attributes may be
                // empty for them.
                if ((SourceType != SourceType.Eof) && (SourceType != SourceType.Invalid))
                {
                    // Both null and the empty string count as missing for a mandatory attribute.
                    if (isMandatory && (value == null || string.Empty.Equals(value)))
                    {
                        message = DorraTecWS.GetString("DmsAbstractModelItem.ValidationError.AttributeMandatory");
                    }
                    else
                    {
                        error = base.ValidateAttribute(name, value, isMandatory, validateHint);
                    }
                }
                if (error == null && message != "")
                {
                    error = new ValidateError(ValidateErrorType.Invalid, name, message);
                }
            }
            else
            {
                error = base.ValidateAttribute(name, value, isMandatory, validateHint);
            }
            return error;
        }
    }
}
