namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2
{
    using System.ServiceModel;

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessRoles", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class getAccessRolesRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        public getAccessRolesRequest()
        {
        }
        
        public getAccessRolesRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication)
        {
            this.OTAuthentication = OTAuthentication;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessRolesResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class getAccessRolesResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public getAccessRolesResponse1()
        {
        }
        
        public getAccessRolesResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
