namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="isDalmemexAdminResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class isDalmemexAdminResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public bool @return;
        
        public isDalmemexAdminResponse() {
        }
        
        public isDalmemexAdminResponse(OTAuthentication OTAuthentication, bool @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloAuthentication", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class helloAuthenticationRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string name;
        
        public helloAuthenticationRequest() {
        }
        
        public helloAuthenticationRequest(OTAuthentication OTAuthentication, string name) {
            this.OTAuthentication = OTAuthentication;
            this.name = name;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloAuthenticationResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class helloAuthenticationResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string @return;
        
        public helloAuthenticationResponse() {
        }
        
        public helloAuthenticationResponse(OTAuthentication OTAuthentication, string @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthenticationVersion", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getAuthenticationVersionRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        public getAuthenticationVersionRequest() {
        }
        
        public getAuthenticationVersionRequest(OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthenticationVersionResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getAuthenticationVersionResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public long @return;
        
        public getAuthenticationVersionResponse() {
        }
        
        public getAuthenticationVersionResponse(OTAuthentication OTAuthentication, long @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateWithPassword", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateWithPasswordRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string userName;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string password;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string resourceId;
        
        public authenticateWithPasswordRequest() {
        }
        
        public authenticateWithPasswordRequest(OTAuthentication OTAuthentication, string userName, string password, string resourceId) {
            this.OTAuthentication = OTAuthentication;
            this.userName = userName;
            this.password = password;
            this.resourceId = resourceId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateWithPasswordResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateWithPasswordResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public responseAuthenticateV2 @return;
        
        public authenticateWithPasswordResponse() {
        }
        
        public authenticateWithPasswordResponse(OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForResource", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class requestTicketForResourceRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string ticket;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string resourceId;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string targetResourceId;
        
        public requestTicketForResourceRequest() {
        }
        
        public requestTicketForResourceRequest(OTAuthentication OTAuthentication, string ticket, string resourceId, string targetResourceId) {
            this.OTAuthentication = OTAuthentication;
            this.ticket = ticket;
            this.resourceId = resourceId;
            this.targetResourceId = targetResourceId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForResourceResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class requestTicketForResourceResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public responseAuthenticateV2 @return;
        
        public requestTicketForResourceResponse() {
        }
        
        public requestTicketForResourceResponse(OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForResourceWithClientData", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class requestTicketForResourceWithClientDataRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string ticket;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string resourceId;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public string targetResourceId;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("clientData", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public dalmemexBasicAttribute[] clientData;
        
        public requestTicketForResourceWithClientDataRequest() {
        }
        
        public requestTicketForResourceWithClientDataRequest(OTAuthentication OTAuthentication, string ticket, string resourceId, string targetResourceId, dalmemexBasicAttribute[] clientData) {
            this.OTAuthentication = OTAuthentication;
            this.ticket = ticket;
            this.resourceId = resourceId;
            this.targetResourceId = targetResourceId;
            this.clientData = clientData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForResourceWithClientDataResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class requestTicketForResourceWithClientDataResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        public responseAuthenticateV2 @return;
        
        public requestTicketForResourceWithClientDataResponse() {
        }
        
        public requestTicketForResourceWithClientDataResponse(OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
}
