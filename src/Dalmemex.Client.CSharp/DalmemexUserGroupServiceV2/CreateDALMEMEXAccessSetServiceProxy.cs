namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2
{
    using System.ServiceModel;
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAccessRoleMembers", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class setAccessRoleMembersRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessRoleName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMembers accessRoleMembersList;
        
        public setAccessRoleMembersRequest()
        {
        }
        
        public setAccessRoleMembersRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, string accessRoleName, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMembers accessRoleMembersList)
        {
            this.OTAuthentication = OTAuthentication;
            this.accessRoleName = accessRoleName;
            this.accessRoleMembersList = accessRoleMembersList;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAccessRoleMembersResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class setAccessRoleMembersResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public setAccessRoleMembersResponse1()
        {
        }
        
        public setAccessRoleMembersResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
