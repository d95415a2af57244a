namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public class accessRole : accessRoleHeader {
        
        private accessRoleMembers accessRoleMembersField;
        
        private attributeConfiguration[] attributeListField;
        
        private accessRoleMember[] groupsField;
        
        private accessRoleMember[] organizationalUnitsField;
        
        private resourceConfig[] resourcesField;
        
        private accessRoleMember[] userPartitionsField;
        
        private accessRoleMember[] usersField;
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public accessRoleMembers accessRoleMembers {
            get {
                return this.accessRoleMembersField;
            }
            set {
                this.accessRoleMembersField = value;
                this.RaisePropertyChanged("accessRoleMembers");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("attributeList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public attributeConfiguration[] attributeList {
            get {
                return this.attributeListField;
            }
            set {
                this.attributeListField = value;
                this.RaisePropertyChanged("attributeList");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("groups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] groups {
            get {
                return this.groupsField;
            }
            set {
                this.groupsField = value;
                this.RaisePropertyChanged("groups");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("organizationalUnits", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] organizationalUnits {
            get {
                return this.organizationalUnitsField;
            }
            set {
                this.organizationalUnitsField = value;
                this.RaisePropertyChanged("organizationalUnits");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("resources", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public resourceConfig[] resources {
            get {
                return this.resourcesField;
            }
            set {
                this.resourcesField = value;
                this.RaisePropertyChanged("resources");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("userPartitions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] userPartitions {
            get {
                return this.userPartitionsField;
            }
            set {
                this.userPartitionsField = value;
                this.RaisePropertyChanged("userPartitions");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("users", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] users {
            get {
                return this.usersField;
            }
            set {
                this.usersField = value;
                this.RaisePropertyChanged("users");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
    public class accessRoleMembers : object, System.ComponentModel.INotifyPropertyChanged {
        
        private accessRoleMember[] groupsField;
        
        private accessRoleMember[] organizationalUnitsField;
        
        private accessRoleMember[] userPartitionsField;
        
        private accessRoleMember[] usersField;
        
        [System.Xml.Serialization.XmlElementAttribute("groups", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] groups {
            get {
                return this.groupsField;
            }
            set {
                this.groupsField = value;
                this.RaisePropertyChanged("groups");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("organizationalUnits", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] organizationalUnits {
            get {
                return this.organizationalUnitsField;
            }
            set {
                this.organizationalUnitsField = value;
                this.RaisePropertyChanged("organizationalUnits");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("userPartitions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] userPartitions {
            get {
                return this.userPartitionsField;
            }
            set {
                this.userPartitionsField = value;
                this.RaisePropertyChanged("userPartitions");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("users", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public accessRoleMember[] users {
            get {
                return this.usersField;
            }
            set {
                this.usersField = value;
                this.RaisePropertyChanged("users");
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
