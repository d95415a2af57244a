namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2 {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(accessRoleConfigResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(resourceConfigResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(userGroupResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(userGroupResponseV2))]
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(userGroupResponseV2))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class userGroupResponse : dsResponse {
        
        private string createdObjectIdField;
        
        private accessRoleDetails[] listAccessRolesResultField;
        
        private listGroupsResult listGroupsResultsField;
        
        private organizationalUnit[] listOrganizationalUnitsResultField;
        
        private userPartition[] listUserPartitionResultField;
        
        private listUsersResult listUsersResultsField;
        
        private int retValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string createdObjectId {
            get {
                return this.createdObjectIdField;
            }
            set {
                this.createdObjectIdField = value;
                this.RaisePropertyChanged("createdObjectId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("_accessRoles", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public accessRoleDetails[] listAccessRolesResult {
            get {
                return this.listAccessRolesResultField;
            }
            set {
                this.listAccessRolesResultField = value;
                this.RaisePropertyChanged("listAccessRolesResult");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public listGroupsResult listGroupsResults {
            get {
                return this.listGroupsResultsField;
            }
            set {
                this.listGroupsResultsField = value;
                this.RaisePropertyChanged("listGroupsResults");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("_organizationalUnits", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public organizationalUnit[] listOrganizationalUnitsResult {
            get {
                return this.listOrganizationalUnitsResultField;
            }
            set {
                this.listOrganizationalUnitsResultField = value;
                this.RaisePropertyChanged("listOrganizationalUnitsResult");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("_userPartitions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public userPartition[] listUserPartitionResult {
            get {
                return this.listUserPartitionResultField;
            }
            set {
                this.listUserPartitionResultField = value;
                this.RaisePropertyChanged("listUserPartitionResult");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public listUsersResult listUsersResults {
            get {
                return this.listUsersResultsField;
            }
            set {
                this.listUsersResultsField = value;
                this.RaisePropertyChanged("listUsersResults");
            }
        }
        
        /// <remarks/>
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class userGroupResponseV2 : userGroupResponse {
        
        private dalmemexPasswordPolicy dalmemexPasswordPolicyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexPasswordPolicy dalmemexPasswordPolicy {
            get {
                return this.dalmemexPasswordPolicyField;
            }
            set {
                this.dalmemexPasswordPolicyField = value;
                this.RaisePropertyChanged("dalmemexPasswordPolicy");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class dalmemexPasswordPolicy : basicObject {
        
        private bool complexPasswordValidationEnabledField;
        
        private int daysBeforeNewPasswordMayBeChangedField;
        
        private int daysBeforeOldPasswordMayBeReusedField;
        
        private int lockoutDurationField;
        
        private int lockoutFailureCountField;
        
        private int minimumCaractersField;
        
        private int minimumNumberOfCaractersField;
        
        private int minimumNumberOfCharactersField;
        
        private int passwordHistoryMaximumCountField;
        
        private int passwordMaximumDurationField;
        
        private int minimumNumberOfDigitsField;
        
        private int minimumNumberOfSymbolsField;
        
        private int minimumNumberOfUppercaseField;
        
        private int minimumNumberOfLowercaseField;
        
        private int minimumChangesToPreviousPasswordField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool complexPasswordValidationEnabled {
            get {
                return this.complexPasswordValidationEnabledField;
            }
            set {
                this.complexPasswordValidationEnabledField = value;
                this.RaisePropertyChanged("complexPasswordValidationEnabled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int daysBeforeNewPasswordMayBeChanged {
            get {
                return this.daysBeforeNewPasswordMayBeChangedField;
            }
            set {
                this.daysBeforeNewPasswordMayBeChangedField = value;
                this.RaisePropertyChanged("daysBeforeNewPasswordMayBeChanged");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int daysBeforeOldPasswordMayBeReused {
            get {
                return this.daysBeforeOldPasswordMayBeReusedField;
            }
            set {
                this.daysBeforeOldPasswordMayBeReusedField = value;
                this.RaisePropertyChanged("daysBeforeOldPasswordMayBeReused");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int lockoutDuration {
            get {
                return this.lockoutDurationField;
            }
            set {
                this.lockoutDurationField = value;
                this.RaisePropertyChanged("lockoutDuration");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int lockoutFailureCount {
            get {
                return this.lockoutFailureCountField;
            }
            set {
                this.lockoutFailureCountField = value;
                this.RaisePropertyChanged("lockoutFailureCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumCaracters {
            get {
                return this.minimumCaractersField;
            }
            set {
                this.minimumCaractersField = value;
                this.RaisePropertyChanged("minimumCaracters");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumNumberOfCaracters {
            get {
                return this.minimumNumberOfCaractersField;
            }
            set {
                this.minimumNumberOfCaractersField = value;
                this.RaisePropertyChanged("minimumNumberOfCaracters");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumNumberOfCharacters {
            get {
                return this.minimumNumberOfCharactersField;
            }
            set {
                this.minimumNumberOfCharactersField = value;
                this.RaisePropertyChanged("minimumNumberOfCharacters");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int passwordHistoryMaximumCount {
            get {
                return this.passwordHistoryMaximumCountField;
            }
            set {
                this.passwordHistoryMaximumCountField = value;
                this.RaisePropertyChanged("passwordHistoryMaximumCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int passwordMaximumDuration {
            get {
                return this.passwordMaximumDurationField;
            }
            set {
                this.passwordMaximumDurationField = value;
                this.RaisePropertyChanged("passwordMaximumDuration");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumNumberOfDigits {
            get {
                return this.minimumNumberOfDigitsField;
            }
            set {
                this.minimumNumberOfDigitsField = value;
                this.RaisePropertyChanged("minimumNumberOfDigits");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumNumberOfSymbols {
            get {
                return this.minimumNumberOfSymbolsField;
            }
            set {
                this.minimumNumberOfSymbolsField = value;
                this.RaisePropertyChanged("minimumNumberOfSymbols");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumNumberOfUppercase {
            get {
                return this.minimumNumberOfUppercaseField;
            }
            set {
                this.minimumNumberOfUppercaseField = value;
                this.RaisePropertyChanged("minimumNumberOfUppercase");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumNumberOfLowercase {
            get {
                return this.minimumNumberOfLowercaseField;
            }
            set {
                this.minimumNumberOfLowercaseField = value;
                this.RaisePropertyChanged("minimumNumberOfLowercase");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int minimumChangesToPreviousPassword {
            get {
                return this.minimumChangesToPreviousPasswordField;
            }
            set {
                this.minimumChangesToPreviousPasswordField = value;
                this.RaisePropertyChanged("minimumChangesToPreviousPassword");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class user : basicObject {
        
        private string userPartitionIDField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userPartitionID {
            get {
                return this.userPartitionIDField;
            }
            set {
                this.userPartitionIDField = value;
                this.RaisePropertyChanged("userPartitionID");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class userPartition : basicObject {
        
        private string groupsOrganizationalUnitIDField;
        
        private string usersOrganizationalUnitIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupsOrganizationalUnitID {
            get {
                return this.groupsOrganizationalUnitIDField;
            }
            set {
                this.groupsOrganizationalUnitIDField = value;
                this.RaisePropertyChanged("groupsOrganizationalUnitID");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string usersOrganizationalUnitID {
            get {
                return this.usersOrganizationalUnitIDField;
            }
            set {
                this.usersOrganizationalUnitIDField = value;
                this.RaisePropertyChanged("usersOrganizationalUnitID");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class organizationalUnit : basicObject {
        
        private string userPartitionIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userPartitionID {
            get {
                return this.userPartitionIDField;
            }
            set {
                this.userPartitionIDField = value;
                this.RaisePropertyChanged("userPartitionID");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class group : basicObject {
        
        private string userPartitionIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userPartitionID {
            get {
                return this.userPartitionIDField;
            }
            set {
                this.userPartitionIDField = value;
                this.RaisePropertyChanged("userPartitionID");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(listGroupsResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(listUsersResult))]
    public partial class listResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int actualPageSizeField;
        
        private byte[] nextPageCookieField;
        
        private string requestedFilterField;
        
        private int requestedPageSizeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int actualPageSize {
            get {
                return this.actualPageSizeField;
            }
            set {
                this.actualPageSizeField = value;
                this.RaisePropertyChanged("actualPageSize");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] nextPageCookie {
            get {
                return this.nextPageCookieField;
            }
            set {
                this.nextPageCookieField = value;
                this.RaisePropertyChanged("nextPageCookie");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string requestedFilter {
            get {
                return this.requestedFilterField;
            }
            set {
                this.requestedFilterField = value;
                this.RaisePropertyChanged("requestedFilter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int requestedPageSize {
            get {
                return this.requestedPageSizeField;
            }
            set {
                this.requestedPageSizeField = value;
                this.RaisePropertyChanged("requestedPageSize");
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
    public partial class listGroupsResult : listResult {
        
        private group[] groupsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("groups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public group[] groups {
            get {
                return this.groupsField;
            }
            set {
                this.groupsField = value;
                this.RaisePropertyChanged("groups");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public partial class listUsersResult : listResult {
        
        private user[] usersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("users", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public user[] users {
            get {
                return this.usersField;
            }
            set {
                this.usersField = value;
                this.RaisePropertyChanged("users");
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
}
