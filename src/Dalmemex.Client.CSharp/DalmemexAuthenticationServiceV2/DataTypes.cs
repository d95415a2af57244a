// Data types of the directory services web services that the service references use and that are
// not among the generated files of the first commit; written from their callers, in the form of the
// files beside them.
namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2 {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:api.ecm.alravia.com")]
    public partial class OTAuthentication : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string AuthenticationTokenField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public string AuthenticationToken {
            get {
                return this.AuthenticationTokenField;
            }
            set {
                this.AuthenticationTokenField = value;
                this.RaisePropertyChanged("AuthenticationToken");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(responseAuthenticateV2))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(responseAuthenticationHandler))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(responseProcessResource))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(responseGetAttributes))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(responseGetList))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ticketResponse))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public abstract partial class dsResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string diplayStringField;
        
        private dsException[] exceptionsField;
        
        private int statusField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string diplayString {
            get {
                return this.diplayStringField;
            }
            set {
                this.diplayStringField = value;
                this.RaisePropertyChanged("diplayString");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("exceptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public dsException[] exceptions {
            get {
                return this.exceptionsField;
            }
            set {
                this.exceptionsField = value;
                this.RaisePropertyChanged("exceptions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("status");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class dsException : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long codeField;
        
        private string displayStringField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
                this.RaisePropertyChanged("code");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string displayString {
            get {
                return this.displayStringField;
            }
            set {
                this.displayStringField = value;
                this.RaisePropertyChanged("displayString");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class responseAuthenticateV2 : dsResponse {
        
        private string _failureReasonField;
        
        private bool continuationField;
        
        private byte[] continuationContextField;
        
        private string ticketField;
        
        private string tokenField;
        
        private string userIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _failureReason {
            get {
                return this._failureReasonField;
            }
            set {
                this._failureReasonField = value;
                this.RaisePropertyChanged("_failureReason");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool continuation {
            get {
                return this.continuationField;
            }
            set {
                this.continuationField = value;
                this.RaisePropertyChanged("continuation");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("continuationContext", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public byte[] continuationContext {
            get {
                return this.continuationContextField;
            }
            set {
                this.continuationContextField = value;
                this.RaisePropertyChanged("continuationContext");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ticket {
            get {
                return this.ticketField;
            }
            set {
                this.ticketField = value;
                this.RaisePropertyChanged("ticket");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
                this.RaisePropertyChanged("token");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
                this.RaisePropertyChanged("userId");
            }
        }
        
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class responseAuthenticationHandler : dsResponse {
        
        private authenticationHandlerInfo[] authenticationHandlerInfoListField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("authenticationHandlerInfoList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public authenticationHandlerInfo[] authenticationHandlerInfoList {
            get {
                return this.authenticationHandlerInfoListField;
            }
            set {
                this.authenticationHandlerInfoListField = value;
                this.RaisePropertyChanged("authenticationHandlerInfoList");
            }
        }
        
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class responseProcessResource : dsResponse {
        
        private dalmemexResource[] resourceListField;
        
        private byte[] sessionKeyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("resourceList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public dalmemexResource[] resourceList {
            get {
                return this.resourceListField;
            }
            set {
                this.resourceListField = value;
                this.RaisePropertyChanged("resourceList");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sessionKey", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public byte[] sessionKey {
            get {
                return this.sessionKeyField;
            }
            set {
                this.sessionKeyField = value;
                this.RaisePropertyChanged("sessionKey");
            }
        }
        
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class responseGetAttributes : dsResponse {
        
        private dalmemexBasicAttribute[] configAttributesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("configAttributes", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public dalmemexBasicAttribute[] configAttributes {
            get {
                return this.configAttributesField;
            }
            set {
                this.configAttributesField = value;
                this.RaisePropertyChanged("configAttributes");
            }
        }
        
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class responseGetList : dsResponse {
        
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class dalmemexResource : object, System.ComponentModel.INotifyPropertyChanged {
        
        private dalmemexBasicAttribute[] attributesListField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("attributesList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public dalmemexBasicAttribute[] attributesList {
            get {
                return this.attributesListField;
            }
            set {
                this.attributesListField = value;
                this.RaisePropertyChanged("attributesList");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class dalmemexBasicAttribute : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string AttrIdField;
        
        private string[] AttrValuesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AttrId {
            get {
                return this.AttrIdField;
            }
            set {
                this.AttrIdField = value;
                this.RaisePropertyChanged("AttrId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AttrValues", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] AttrValues {
            get {
                return this.AttrValuesField;
            }
            set {
                this.AttrValuesField = value;
                this.RaisePropertyChanged("AttrValues");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class authenticationHandlerInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string[] _authPrincipalAttrNamesField;
        
        private string _classField;
        
        private bool _credentialBasedField;
        
        private string _descriptionField;
        
        private bool _enabledField;
        
        private string _nameField;
        
        private int _priorityField;
        
        private bool _prioritySpecifiedField;
        
        private authenticationHandlerProperty[] _propertiesField;
        
        private string[] _scopeField;
        
        private bool createPermissionField;
        
        private bool deletePermissionField;
        
        private bool enablePermissionField;
        
        private bool readPermissionField;
        
        private bool updatePermissionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("_authPrincipalAttrNames", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] _authPrincipalAttrNames {
            get {
                return this._authPrincipalAttrNamesField;
            }
            set {
                this._authPrincipalAttrNamesField = value;
                this.RaisePropertyChanged("_authPrincipalAttrNames");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _class {
            get {
                return this._classField;
            }
            set {
                this._classField = value;
                this.RaisePropertyChanged("_class");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _credentialBased {
            get {
                return this._credentialBasedField;
            }
            set {
                this._credentialBasedField = value;
                this.RaisePropertyChanged("_credentialBased");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _description {
            get {
                return this._descriptionField;
            }
            set {
                this._descriptionField = value;
                this.RaisePropertyChanged("_description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _enabled {
            get {
                return this._enabledField;
            }
            set {
                this._enabledField = value;
                this.RaisePropertyChanged("_enabled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _name {
            get {
                return this._nameField;
            }
            set {
                this._nameField = value;
                this.RaisePropertyChanged("_name");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int _priority {
            get {
                return this._priorityField;
            }
            set {
                this._priorityField = value;
                this.RaisePropertyChanged("_priority");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _prioritySpecified {
            get {
                return this._prioritySpecifiedField;
            }
            set {
                this._prioritySpecifiedField = value;
                this.RaisePropertyChanged("_prioritySpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("_properties", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public authenticationHandlerProperty[] _properties {
            get {
                return this._propertiesField;
            }
            set {
                this._propertiesField = value;
                this.RaisePropertyChanged("_properties");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("_scope", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] _scope {
            get {
                return this._scopeField;
            }
            set {
                this._scopeField = value;
                this.RaisePropertyChanged("_scope");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool createPermission {
            get {
                return this.createPermissionField;
            }
            set {
                this.createPermissionField = value;
                this.RaisePropertyChanged("createPermission");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool deletePermission {
            get {
                return this.deletePermissionField;
            }
            set {
                this.deletePermissionField = value;
                this.RaisePropertyChanged("deletePermission");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool enablePermission {
            get {
                return this.enablePermissionField;
            }
            set {
                this.enablePermissionField = value;
                this.RaisePropertyChanged("enablePermission");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool readPermission {
            get {
                return this.readPermissionField;
            }
            set {
                this.readPermissionField = value;
                this.RaisePropertyChanged("readPermission");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool updatePermission {
            get {
                return this.updatePermissionField;
            }
            set {
                this.updatePermissionField = value;
                this.RaisePropertyChanged("updatePermission");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class authenticationHandlerProperty : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool _confidentialField;
        
        private string _descriptionField;
        
        private bool _fileBasedField;
        
        private string _fileExtensionsField;
        
        private string _fileNameField;
        
        private bool _keepOriginalField;
        
        private string _keyField;
        
        private string _nameField;
        
        private bool _requiredField;
        
        private string _valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _confidential {
            get {
                return this._confidentialField;
            }
            set {
                this._confidentialField = value;
                this.RaisePropertyChanged("_confidential");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _description {
            get {
                return this._descriptionField;
            }
            set {
                this._descriptionField = value;
                this.RaisePropertyChanged("_description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _fileBased {
            get {
                return this._fileBasedField;
            }
            set {
                this._fileBasedField = value;
                this.RaisePropertyChanged("_fileBased");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _fileExtensions {
            get {
                return this._fileExtensionsField;
            }
            set {
                this._fileExtensionsField = value;
                this.RaisePropertyChanged("_fileExtensions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _fileName {
            get {
                return this._fileNameField;
            }
            set {
                this._fileNameField = value;
                this.RaisePropertyChanged("_fileName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _keepOriginal {
            get {
                return this._keepOriginalField;
            }
            set {
                this._keepOriginalField = value;
                this.RaisePropertyChanged("_keepOriginal");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _key {
            get {
                return this._keyField;
            }
            set {
                this._keyField = value;
                this.RaisePropertyChanged("_key");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _name {
            get {
                return this._nameField;
            }
            set {
                this._nameField = value;
                this.RaisePropertyChanged("_name");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool _required {
            get {
                return this._requiredField;
            }
            set {
                this._requiredField = value;
                this.RaisePropertyChanged("_required");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string _value {
            get {
                return this._valueField;
            }
            set {
                this._valueField = value;
                this.RaisePropertyChanged("_value");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class ticketResponse : dsResponse {
        
        private string cipherTextField;
        
        private byte[] clientDataMapField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cipherText {
            get {
                return this.cipherTextField;
            }
            set {
                this.cipherTextField = value;
                this.RaisePropertyChanged("cipherText");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("clientDataMap", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public byte[] clientDataMap {
            get {
                return this.clientDataMapField;
            }
            set {
                this.clientDataMapField = value;
                this.RaisePropertyChanged("clientDataMap");
            }
        }
        
    }
}
