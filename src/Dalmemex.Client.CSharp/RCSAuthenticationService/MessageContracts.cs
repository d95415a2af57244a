// Message contracts and fault detail of the content server's authentication web service that the
// Authentication contract names; not among the files of the first commit, written in the form of
// the generated contracts of the directory services.
namespace Dalmemex.Client.CSharp.RCSAuthenticationService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Authenticate", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class AuthenticateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string userName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=1)]
        public string userPassword;
        
        public AuthenticateRequest() {
        }
        
        public AuthenticateRequest(string userName, string userPassword) {
            this.userName = userName;
            this.userPassword = userPassword;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class AuthenticateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string AuthenticateResult;
        
        public AuthenticateResponse() {
        }
        
        public AuthenticateResponse(string AuthenticateResult) {
            this.AuthenticateResult = AuthenticateResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithToken", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class AuthenticateWithTokenRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string token;
        
        public AuthenticateWithTokenRequest() {
        }
        
        public AuthenticateWithTokenRequest(string token) {
            this.token = token;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateWithTokenResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class AuthenticateWithTokenResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string AuthenticateWithTokenResult;
        
        public AuthenticateWithTokenResponse() {
        }
        
        public AuthenticateWithTokenResponse(string AuthenticateWithTokenResult) {
            this.AuthenticateWithTokenResult = AuthenticateWithTokenResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetResourceId", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class GetResourceIdRequest {
        
        public GetResourceIdRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetResourceIdResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class GetResourceIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string GetResourceIdResult;
        
        public GetResourceIdResponse() {
        }
        
        public GetResourceIdResponse(string GetResourceIdResult) {
            this.GetResourceIdResult = GetResourceIdResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTicketForUser", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class GetTicketForUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string userName;
        
        public GetTicketForUserRequest() {
        }
        
        public GetTicketForUserRequest(string userName) {
            this.userName = userName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTicketForUserResponse", WrapperNamespace="urn:authws.services.ecm.alravia.com", IsWrapped=true)]
    public partial class GetTicketForUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:authws.services.ecm.alravia.com", Order=0)]
        public string GetTicketForUserResult;
        
        public GetTicketForUserResponse() {
        }
        
        public GetTicketForUserResponse(string GetTicketForUserResult) {
            this.GetTicketForUserResult = GetTicketForUserResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.6387")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:api.ecm.alravia.com")]
    public partial class AuthenticationException {
        
        /// <remarks/>
        public string message;
    }
}
