namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthenticationHandlerPriorityResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setAuthenticationHandlerPriorityResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticationHandler @return;
        
        public setAuthenticationHandlerPriorityResponse() {
        }
        
        public setAuthenticationHandlerPriorityResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthenticationHandlerStatus", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setAuthenticationHandlerStatusRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string handlerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool enabled;
        
        public setAuthenticationHandlerStatusRequest() {
        }
        
        public setAuthenticationHandlerStatusRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string handlerName, bool enabled) {
            this.OTAuthentication = OTAuthentication;
            this.handlerName = handlerName;
            this.enabled = enabled;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthenticationHandlerStatusResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setAuthenticationHandlerStatusResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticationHandler @return;
        
        public setAuthenticationHandlerStatusResponse() {
        }
        
        public setAuthenticationHandlerStatusResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthenticationHandlerScope", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setAuthenticationHandlerScopeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string handlerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("scopeList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] scopeList;
        
        public setAuthenticationHandlerScopeRequest() {
        }
        
        public setAuthenticationHandlerScopeRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string handlerName, string[] scopeList) {
            this.OTAuthentication = OTAuthentication;
            this.handlerName = handlerName;
            this.scopeList = scopeList;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthenticationHandlerScopeResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setAuthenticationHandlerScopeResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticationHandler @return;
        
        public setAuthenticationHandlerScopeResponse() {
        }
        
        public setAuthenticationHandlerScopeResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createAuthenticationHandler", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class createAuthenticationHandlerRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public authenticationHandlerInfo authenticationHandlerInfo;
        
        public createAuthenticationHandlerRequest() {
        }
        
        public createAuthenticationHandlerRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, authenticationHandlerInfo authenticationHandlerInfo) {
            this.OTAuthentication = OTAuthentication;
            this.authenticationHandlerInfo = authenticationHandlerInfo;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createAuthenticationHandlerResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class createAuthenticationHandlerResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticationHandler @return;
        
        public createAuthenticationHandlerResponse() {
        }
        
        public createAuthenticationHandlerResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyAuthenticationHandler", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class modifyAuthenticationHandlerRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public authenticationHandlerInfo authenticationHandlerInfo;
        
        public modifyAuthenticationHandlerRequest() {
        }
        
        public modifyAuthenticationHandlerRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, authenticationHandlerInfo authenticationHandlerInfo) {
            this.OTAuthentication = OTAuthentication;
            this.authenticationHandlerInfo = authenticationHandlerInfo;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyAuthenticationHandlerResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class modifyAuthenticationHandlerResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticationHandler @return;
        
        public modifyAuthenticationHandlerResponse() {
        }
        
        public modifyAuthenticationHandlerResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateHTTP", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateHTTPRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("headers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] headers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("cookies", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] cookies;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteAddr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteHost;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string targetResourceID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public authenticateHTTPRequest() {
        }
        
        public authenticateHTTPRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, dalmemexBasicAttribute[] headers, dalmemexBasicAttribute[] cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.headers = headers;
            this.cookies = cookies;
            this.remoteAddr = remoteAddr;
            this.remoteHost = remoteHost;
            this.targetResourceID = targetResourceID;
            this.authenticator = authenticator;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateHTTPResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateHTTPResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticateV2 @return;
        
        public authenticateHTTPResponse() {
        }
        
        public authenticateHTTPResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateCredentials", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateCredentialsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("credentials", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] credentials;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] clientData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("headers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] headers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("cookies", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] cookies;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteAddr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteHost;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string targetResourceID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public authenticateCredentialsRequest() {
        }
        
        public authenticateCredentialsRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string[] credentials, byte[] clientData, dalmemexBasicAttribute[] headers, dalmemexBasicAttribute[] cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.credentials = credentials;
            this.clientData = clientData;
            this.headers = headers;
            this.cookies = cookies;
            this.remoteAddr = remoteAddr;
            this.remoteHost = remoteHost;
            this.targetResourceID = targetResourceID;
            this.authenticator = authenticator;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateCredentialsResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateCredentialsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticateV2 @return;
        
        public authenticateCredentialsResponse() {
        }
        
        public authenticateCredentialsResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateToken", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateTokenRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] tokenBinary;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] continuationContext;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] clientData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("headers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] headers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("cookies", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] cookies;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteAddr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteHost;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string targetResourceID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public authenticateTokenRequest() {
        }
        
        public authenticateTokenRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, byte[] tokenBinary, byte[] continuationContext, byte[] clientData, dalmemexBasicAttribute[] headers, dalmemexBasicAttribute[] cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.tokenBinary = tokenBinary;
            this.continuationContext = continuationContext;
            this.clientData = clientData;
            this.headers = headers;
            this.cookies = cookies;
            this.remoteAddr = remoteAddr;
            this.remoteHost = remoteHost;
            this.targetResourceID = targetResourceID;
            this.authenticator = authenticator;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="authenticateTokenResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class authenticateTokenResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticateV2 @return;
        
        public authenticateTokenResponse() {
        }
        
        public authenticateTokenResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setReferralWhiteList", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setReferralWhiteListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("referralList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] referralList;
        
        public setReferralWhiteListRequest() {
        }
        
        public setReferralWhiteListRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string[] referralList) {
            this.OTAuthentication = OTAuthentication;
            this.referralList = referralList;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setReferralWhiteListResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class setReferralWhiteListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseGetList @return;
        
        public setReferralWhiteListResponse() {
        }
        
        public setReferralWhiteListResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseGetList @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getReferralWhiteList", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getReferralWhiteListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        public getReferralWhiteListRequest() {
        }
        
        public getReferralWhiteListRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getReferralWhiteListResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class getReferralWhiteListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseGetList @return;
        
        public getReferralWhiteListResponse() {
        }
        
        public getReferralWhiteListResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseGetList @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ResetPassword", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class ResetPasswordRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string newPassword;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string oldPassword;
        
        public ResetPasswordRequest() {
        }
        
        public ResetPasswordRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string userID, string newPassword, string oldPassword) {
            this.OTAuthentication = OTAuthentication;
            this.userID = userID;
            this.newPassword = newPassword;
            this.oldPassword = oldPassword;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ResetPasswordResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class ResetPasswordResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseAuthenticateV2 @return;
        
        public ResetPasswordResponse() {
        }
        
        public ResetPasswordResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="validateTicket", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public partial class validateTicketRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public validateTicketRequest() {
        }
        
        public validateTicketRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string token, string resourceId, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.token = token;
            this.resourceId = resourceId;
            this.authenticator = authenticator;
        }
    }
}
