namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2
{
    using System.ServiceModel;

    [System.ServiceModel.MessageContractAttribute(WrapperName="setAccessRoleResources", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class setAccessRoleResourcesRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessRoleName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("accessRoleResourcesList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.resourceConfig[] accessRoleResourcesList;
        
        public setAccessRoleResourcesRequest()
        {
        }
        
        public setAccessRoleResourcesRequest(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, string accessRoleName, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.resourceConfig[] accessRoleResourcesList)
        {
            this.OTAuthentication = OTAuthentication;
            this.accessRoleName = accessRoleName;
            this.accessRoleResourcesList = accessRoleResourcesList;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAccessRoleResourcesResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class setAccessRoleResourcesResponse1
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return;
        
        public setAccessRoleResourcesResponse1()
        {
        }
        
        public setAccessRoleResourcesResponse1(Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleConfigResponse @return)
        {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
