namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public class resourceConfigResponse : dsResponse {
        
        private resourceConnectionParamInfo[] connectionParamInfoField;
        
        private connectorInfo[] connectorsInfoListField;
        
        private attributeMapping[] groupAttributeMappingField;
        
        private resourceConfig[] resourceConfigListField;
        
        private resourceConfigParam resourceConfigParamField;
        
        private string resourceIdField;
        
        private int retValueField;
        
        private attributeMapping[] userAttributeMappingField;
        
        [System.Xml.Serialization.XmlElementAttribute("connectionParamInfo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public resourceConnectionParamInfo[] connectionParamInfo {
            get {
                return this.connectionParamInfoField;
            }
            set {
                this.connectionParamInfoField = value;
                this.RaisePropertyChanged("connectionParamInfo");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("connectorsInfoList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public connectorInfo[] connectorsInfoList {
            get {
                return this.connectorsInfoListField;
            }
            set {
                this.connectorsInfoListField = value;
                this.RaisePropertyChanged("connectorsInfoList");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("groupAttributeMapping", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public attributeMapping[] groupAttributeMapping {
            get {
                return this.groupAttributeMappingField;
            }
            set {
                this.groupAttributeMappingField = value;
                this.RaisePropertyChanged("groupAttributeMapping");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("resourceConfigList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public resourceConfig[] resourceConfigList {
            get {
                return this.resourceConfigListField;
            }
            set {
                this.resourceConfigListField = value;
                this.RaisePropertyChanged("resourceConfigList");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resourceConfigParam resourceConfigParam {
            get {
                return this.resourceConfigParamField;
            }
            set {
                this.resourceConfigParamField = value;
                this.RaisePropertyChanged("resourceConfigParam");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId {
            get {
                return this.resourceIdField;
            }
            set {
                this.resourceIdField = value;
                this.RaisePropertyChanged("resourceId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int retValue {
            get {
                return this.retValueField;
            }
            set {
                this.retValueField = value;
                this.RaisePropertyChanged("retValue");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("userAttributeMapping", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public attributeMapping[] userAttributeMapping {
            get {
                return this.userAttributeMappingField;
            }
            set {
                this.userAttributeMappingField = value;
                this.RaisePropertyChanged("userAttributeMapping");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public class connectorInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string connectorNameField;
        
        private string connectoridField;
        
        private attributeMapping[] groupDefaultAttributeMappingField;
        
        private attributeMapping[] userDefaultAttributeMappingField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string connectorName {
            get {
                return this.connectorNameField;
            }
            set {
                this.connectorNameField = value;
                this.RaisePropertyChanged("connectorName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string connectorid {
            get {
                return this.connectoridField;
            }
            set {
                this.connectoridField = value;
                this.RaisePropertyChanged("connectorid");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("groupDefaultAttributeMapping", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public attributeMapping[] groupDefaultAttributeMapping {
            get {
                return this.groupDefaultAttributeMappingField;
            }
            set {
                this.groupDefaultAttributeMappingField = value;
                this.RaisePropertyChanged("groupDefaultAttributeMapping");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("userDefaultAttributeMapping", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public attributeMapping[] userDefaultAttributeMapping {
            get {
                return this.userDefaultAttributeMappingField;
            }
            set {
                this.userDefaultAttributeMappingField = value;
                this.RaisePropertyChanged("userDefaultAttributeMapping");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public class attributeMapping : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string destAttrField;
        
        private string mappingFormatField;
        
        private string[] sourceAttrField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string destAttr {
            get {
                return this.destAttrField;
            }
            set {
                this.destAttrField = value;
                this.RaisePropertyChanged("destAttr");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string mappingFormat {
            get {
                return this.mappingFormatField;
            }
            set {
                this.mappingFormatField = value;
                this.RaisePropertyChanged("mappingFormat");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sourceAttr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] sourceAttr {
            get {
                return this.sourceAttrField;
            }
            set {
                this.sourceAttrField = value;
                this.RaisePropertyChanged("sourceAttr");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
