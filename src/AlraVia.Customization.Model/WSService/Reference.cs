namespace AlraVia.WSService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    public class WSEntityType : WSType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        protected System.Collections.Generic.IDictionary<string, WSPropertyDescriptor> wsPropDescsMap;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        protected WSEntityType wsSuperEntityType;

        private WSAccessControl[] wsDefaultACLField;
        
        private WSPropertyDescriptor[] wsPropDescsField;
        
        private WSIndexDefinition[] wsIndexDefinitionsField;
        
        /// <remarks/>
        public virtual void FillWSPropDescsMap()
        {
            if (this.wsPropDescsMap == null)
            {
                this.wsPropDescsMap = new System.Collections.Generic.Dictionary<string, WSPropertyDescriptor>();
            }
            else
            {
                this.wsPropDescsMap.Clear();
            }

            if (this.wsPropDescs != null)
            {
                foreach (WSPropertyDescriptor descriptor in this.wsPropDescs)
                {
                    WSSimpleProperty simple = descriptor.WSPropertiesMap["ixos.dms:PropertyTypeId"] as WSSimpleProperty;
                    this.wsPropDescsMap[simple.value] = descriptor;
                }
            }
        }

        /// <remarks/>
        public System.Collections.Generic.IDictionary<string, WSPropertyDescriptor> WSPropDescsMap {
            get {
                if (this.wsPropDescsMap == null)
                {
                    this.FillWSPropDescsMap();
                }

                return this.wsPropDescsMap;
            }
        }
        
        /// <remarks/>
        public WSEntityType WSSuperEntityType {
            get {
                if (this.wsSuperEntityType == null)
                {
                    WSProperty property = null;
                    if (this.WSPropertiesMap.TryGetValue("ixos.dms:SuperEntityType", out property))
                    {
                        WSSimpleProperty simple = property as WSSimpleProperty;
                        string identifier = simple.value;
                        this.wsSuperEntityType = WSEntity.wsTypesMap[identifier] as WSEntityType;
                    }
                }

                return this.wsSuperEntityType;
            }
        }

        /// <remarks/>
        public WSPrimitiveDescriptor GetWSPrimitiveDescriptor(string identifier)
        {
            WSPrimitiveDescriptor primitiveDescriptor = null;
            WSEntityType et = this;

            while (et != null)
            {
                WSPropertyDescriptor propertyDescriptor = null;
                if (et.WSPropDescsMap.TryGetValue(identifier, out propertyDescriptor))
                {
                    primitiveDescriptor = propertyDescriptor as WSPrimitiveDescriptor;
                    break;
                }
                else
                {
                    et = et.WSSuperEntityType;
                }
            }

            return primitiveDescriptor;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsDefaultACL", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public WSAccessControl[] wsDefaultACL {
            get {
                return this.wsDefaultACLField;
            }
            set {
                this.wsDefaultACLField = value;
                this.RaisePropertyChanged("wsDefaultACL");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsPropDescs", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=1)]
        public WSPropertyDescriptor[] wsPropDescs {
            get {
                return this.wsPropDescsField;
            }
            set {
                this.wsPropDescsField = value;
                this.RaisePropertyChanged("wsPropDescs");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsIndexDefinitions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=2)]
        public WSIndexDefinition[] wsIndexDefinitions {
            get {
                return this.wsIndexDefinitionsField;
            }
            set {
                this.wsIndexDefinitionsField = value;
                this.RaisePropertyChanged("wsIndexDefinitions");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WSPrimitiveDescriptor))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WSRelationDescriptor))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    public class WSPropertyDescriptor : WSPropertySet {
        
        private WSAction[] wsActionsField;

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (this.wsPropertiesMap != null)
            {
                WSProperty property = null;
                if (this.wsPropertiesMap.TryGetValue("ixos.dms:PropertyTypeId", out property))
                {
                    WSSimpleProperty simple = property as WSSimpleProperty;
                    this.identifier = simple.value;
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsActions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public WSAction[] wsActions {
            get {
                return this.wsActionsField;
            }
            set {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    public class WSIndexDefinition : WSPropertySet {
        
        private WSAction[] wsActionsField;
        
        private WSIndexPropertyDescriptor[] wsIndexPropDescsField;

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (this.wsPropertiesMap != null)
            {
                WSProperty property = null;
                if (this.wsPropertiesMap.TryGetValue("ixos.dms:IndexId", out property))
                {
                    WSSimpleProperty simple = property as WSSimpleProperty;
                    this.identifier = simple.value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsActions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public WSAction[] wsActions {
            get {
                return this.wsActionsField;
            }
            set {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsIndexPropDescs", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=1)]
        public WSIndexPropertyDescriptor[] wsIndexPropDescs {
            get {
                return this.wsIndexPropDescsField;
            }
            set {
                this.wsIndexPropDescsField = value;
                this.RaisePropertyChanged("wsIndexPropDescs");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    public class WSAccessControl : WSPropertySet {
        
        private WSAction[] wsActionsField;

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (this.wsPropertiesMap != null)
            {
                WSProperty property = null;
                if (this.wsPropertiesMap.TryGetValue("ixos.dms:UserOrGroupId", out property))
                {
                    WSSimpleProperty simple = property as WSSimpleProperty;
                    this.identifier = simple.value;
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsActions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public WSAction[] wsActions {
            get {
                return this.wsActionsField;
            }
            set {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    public class WSRendition : WSPropertySet {
        
        private WSAction[] wsActionsField;
        
        private WSComponent[] wsComponentsField;

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (this.wsPropertiesMap != null)
            {
                WSProperty property = null;
                if (this.wsPropertiesMap.TryGetValue("ixos.dms:RendNo", out property))
                {
                    WSSimpleProperty simple = property as WSSimpleProperty;
                    this.identifier = simple.value;
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsActions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public WSAction[] wsActions {
            get {
                return this.wsActionsField;
            }
            set {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsComponents", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=1)]
        public WSComponent[] wsComponents {
            get {
                return this.wsComponentsField;
            }
            set {
                this.wsComponentsField = value;
                this.RaisePropertyChanged("wsComponents");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    public class WSComponent : WSPropertySet {
        
        private WSAction[] wsActionsField;

        public override void FillWSPropertiesMap()
        {
            base.FillWSPropertiesMap();
            if (this.wsPropertiesMap != null)
            {
                WSProperty property = null;
                if (this.wsPropertiesMap.TryGetValue("ixos.dms:ContNo", out property))
                {
                    WSSimpleProperty simple = property as WSSimpleProperty;
                    this.identifier = simple.value;
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wsActions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public WSAction[] wsActions {
            get {
                return this.wsActionsField;
            }
            set {
                this.wsActionsField = value;
                this.RaisePropertyChanged("wsActions");
            }
        }
    }
}

namespace AlraVia.WSService {
    using System;
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WSDmsClient : System.ServiceModel.ClientBase<WSDms>, WSDms {
        
        public WSDmsClient() {
        }
        
        public WSDmsClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WSDmsClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSDmsClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSDmsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        private string accessToken;
        public OTAuthentication CreateOTAuthentication()
        {
            OTAuthentication otAuth = new OTAuthentication();
            otAuth.AuthenticationToken = this.accessToken;
            return otAuth;
        }

        public string AccessToken
        {
            get { return this.accessToken; }
            set { this.accessToken = value; }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.QueryResponse AlraVia.WSService.WSDms.Query(AlraVia.WSService.QueryRequest request) {
            return base.Channel.Query(request);
        }

    public AlraVia.WSService.WSQueryResult Query(ref AlraVia.WSService.OTAuthentication OTAuthentication, string queryString, AlraVia.WSService.WSSimpleProperty[] @params, int fetchLimit) {
            AlraVia.WSService.QueryRequest inValue = new AlraVia.WSService.QueryRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.queryString = queryString;
            inValue.@params = @params;
            inValue.fetchLimit = fetchLimit;
            AlraVia.WSService.QueryResponse retVal = ((AlraVia.WSService.WSDms)(this)).Query(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.ConnectResponse AlraVia.WSService.WSDms.Connect(AlraVia.WSService.ConnectRequest request) {
            return base.Channel.Connect(request);
        }

    public string Connect(ref AlraVia.WSService.OTAuthentication OTAuthentication, string accTok) {
            AlraVia.WSService.ConnectRequest inValue = new AlraVia.WSService.ConnectRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accTok = accTok;
            AlraVia.WSService.ConnectResponse retVal = ((AlraVia.WSService.WSDms)(this)).Connect(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.GetServerInfoResponse AlraVia.WSService.WSDms.GetServerInfo(AlraVia.WSService.GetServerInfoRequest request) {
            return base.Channel.GetServerInfo(request);
        }

    public AlraVia.WSService.WSServerInfo GetServerInfo(ref AlraVia.WSService.OTAuthentication OTAuthentication) {
            AlraVia.WSService.GetServerInfoRequest inValue = new AlraVia.WSService.GetServerInfoRequest();
            inValue.OTAuthentication = OTAuthentication;
            AlraVia.WSService.GetServerInfoResponse retVal = ((AlraVia.WSService.WSDms)(this)).GetServerInfo(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.GetEntitiesResponse AlraVia.WSService.WSDms.GetEntities(AlraVia.WSService.GetEntitiesRequest request) {
            return base.Channel.GetEntities(request);
        }

    public AlraVia.WSService.WSEntity[] GetEntities(ref AlraVia.WSService.OTAuthentication OTAuthentication, AlraVia.WSService.WSIdentifier[] idents) {
            AlraVia.WSService.GetEntitiesRequest inValue = new AlraVia.WSService.GetEntitiesRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.idents = idents;
            AlraVia.WSService.GetEntitiesResponse retVal = ((AlraVia.WSService.WSDms)(this)).GetEntities(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.LogonResponse AlraVia.WSService.WSDms.Logon(AlraVia.WSService.LogonRequest request) {
            return base.Channel.Logon(request);
        }

    public string Logon(ref AlraVia.WSService.OTAuthentication OTAuthentication, string domain, string user, string password) {
            AlraVia.WSService.LogonRequest inValue = new AlraVia.WSService.LogonRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.domain = domain;
            inValue.user = user;
            inValue.password = password;
            AlraVia.WSService.LogonResponse retVal = ((AlraVia.WSService.WSDms)(this)).Logon(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.LogoffResponse AlraVia.WSService.WSDms.Logoff(AlraVia.WSService.LogoffRequest request) {
            return base.Channel.Logoff(request);
        }

    public void Logoff(ref AlraVia.WSService.OTAuthentication OTAuthentication) {
            AlraVia.WSService.LogoffRequest inValue = new AlraVia.WSService.LogoffRequest();
            inValue.OTAuthentication = OTAuthentication;
            AlraVia.WSService.LogoffResponse retVal = ((AlraVia.WSService.WSDms)(this)).Logoff(inValue);
        OTAuthentication = retVal.OTAuthentication;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.ReadComponentResponse AlraVia.WSService.WSDms.ReadComponent(AlraVia.WSService.ReadComponentRequest request) {
            return base.Channel.ReadComponent(request);
        }

    public System.IO.Stream ReadComponent(ref AlraVia.WSService.OTAuthentication OTAuthentication, AlraVia.WSService.WSIdentifier ident, long rendNumber, long compNumber, long offset, long length) {
            AlraVia.WSService.ReadComponentRequest inValue = new AlraVia.WSService.ReadComponentRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.ident = ident;
            inValue.rendNumber = rendNumber;
            inValue.compNumber = compNumber;
            inValue.offset = offset;
            inValue.length = length;
            AlraVia.WSService.ReadComponentResponse retVal = ((AlraVia.WSService.WSDms)(this)).ReadComponent(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AlraVia.WSService.CommitResponse AlraVia.WSService.WSDms.Commit(AlraVia.WSService.CommitRequest request) {
            return base.Channel.Commit(request);
        }

    public AlraVia.WSService.WSIdentifier[] Commit(ref AlraVia.WSService.OTAuthentication OTAuthentication, AlraVia.WSService.WSEntity[] entities, byte[][] contents) {
            AlraVia.WSService.CommitRequest inValue = new AlraVia.WSService.CommitRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.entities = entities;
            inValue.contents = contents;
            AlraVia.WSService.CommitResponse retVal = ((AlraVia.WSService.WSDms)(this)).Commit(inValue);
        OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
    }
}
}
