// Message contracts of the authentication web service that DalmemexWebSvc names and that are not among
// the generated files of the first commit; written from the client, in the form of the files beside them.
namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2 {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getProductVersion", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getProductVersionRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        public getProductVersionRequest() {
        }
        
        public getProductVersionRequest(OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getProductVersionResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getProductVersionResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public getProductVersionResponse() {
        }
        
        public getProductVersionResponse(OTAuthentication OTAuthentication, string @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="isDalmemexAdmin", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class isDalmemexAdminRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        public isDalmemexAdminRequest() {
        }
        
        public isDalmemexAdminRequest(OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="validateTicketResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class validateTicketResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ticketResponse @return;
        
        public validateTicketResponse() {
        }
        
        public validateTicketResponse(OTAuthentication OTAuthentication, ticketResponse @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConfig", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getConfigRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientType;
        
        public getConfigRequest() {
        }
        
        public getConfigRequest(OTAuthentication OTAuthentication, string clientType) {
            this.OTAuthentication = OTAuthentication;
            this.clientType = clientType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConfigResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getConfigResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseGetAttributes @return;
        
        public getConfigResponse() {
        }
        
        public getConfigResponse(OTAuthentication OTAuthentication, responseGetAttributes @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticate", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public byte[] tokenBinary;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id;
        
        public authenticateRequest() {
        }
        
        public authenticateRequest(OTAuthentication OTAuthentication, byte[] tokenBinary, string id) {
            this.OTAuthentication = OTAuthentication;
            this.tokenBinary = tokenBinary;
            this.id = id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticateV2 @return;
        
        public authenticateResponse() {
        }
        
        public authenticateResponse(OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
