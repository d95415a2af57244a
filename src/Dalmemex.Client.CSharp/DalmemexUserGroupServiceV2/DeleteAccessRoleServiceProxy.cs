namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2
{
    using System.ServiceModel;

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateAccessRole", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class updateAccessRoleRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRole accessRole;
        
        public updateAccessRoleRequest()
        {
        }
        
        public updateAccessRoleRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRole accessRole)
        {
            this.OTAuthentication = OTAuthentication;
            this.accessRole = accessRole;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateAccessRoleResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class updateAccessRoleResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public updateAccessRoleResponse1()
        {
        }
        
        public updateAccessRoleResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessRole", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class getAccessRoleRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessRoleName;
        
        public getAccessRoleRequest()
        {
        }
        
        public getAccessRoleRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, string accessRoleName)
        {
            this.OTAuthentication = OTAuthentication;
            this.accessRoleName = accessRoleName;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessRoleResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class getAccessRoleResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public getAccessRoleResponse1()
        {
        }
        
        public getAccessRoleResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteAccessRole", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class deleteAccessRoleRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessRoleName;
        
        public deleteAccessRoleRequest()
        {
        }
        
        public deleteAccessRoleRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, string accessRoleName)
        {
            this.OTAuthentication = OTAuthentication;
            this.accessRoleName = accessRoleName;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteAccessRoleResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class deleteAccessRoleResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public deleteAccessRoleResponse1()
        {
        }
        
        public deleteAccessRoleResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
