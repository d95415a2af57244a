namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2
{
    using System.ServiceModel;

    
    [System.ServiceModel.MessageContractAttribute(WrapperName="createAccessRole", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class createAccessRoleRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRole accessRole;
        
        public createAccessRoleRequest()
        {
        }
        
        public createAccessRoleRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRole accessRole)
        {
            this.OTAuthentication = OTAuthentication;
            this.accessRole = accessRole;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="createAccessRoleResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class createAccessRoleResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public createAccessRoleResponse1()
        {
        }
        
        public createAccessRoleResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
