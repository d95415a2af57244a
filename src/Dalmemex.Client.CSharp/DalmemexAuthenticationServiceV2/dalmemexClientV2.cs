#pragma warning disable 1591

namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ServiceModel;


    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForUser", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class requestTicketForUserRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dalmemexTicket;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public requestTicketForUserRequest() {
        }
        
        public requestTicketForUserRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string username, string resourceId, string dalmemexTicket, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.username = username;
            this.resourceId = resourceId;
            this.dalmemexTicket = dalmemexTicket;
            this.authenticator = authenticator;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForUserResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class requestTicketForUserResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticateV2 @return;
        
        public requestTicketForUserResponse() {
        }
        
        public requestTicketForUserResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForUserWithClientData", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class requestTicketForUserWithClientDataRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dalmemexTicket;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("clientData", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] clientData;
        
        public requestTicketForUserWithClientDataRequest() {
        }
        
        public requestTicketForUserWithClientDataRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string username, string resourceId, string dalmemexTicket, byte[] authenticator, dalmemexBasicAttribute[] clientData) {
            this.OTAuthentication = OTAuthentication;
            this.username = username;
            this.resourceId = resourceId;
            this.dalmemexTicket = dalmemexTicket;
            this.authenticator = authenticator;
            this.clientData = clientData;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestTicketForUserWithClientDataResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class requestTicketForUserWithClientDataResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticateV2 @return;
        
        public requestTicketForUserWithClientDataResponse() {
        }
        
        public requestTicketForUserWithClientDataResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticateV2 @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateResource", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class activateResourceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        public activateResourceRequest() {
        }
        
        public activateResourceRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string resourceId) {
            this.OTAuthentication = OTAuthentication;
            this.resourceId = resourceId;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateResourceResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class activateResourceResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public activateResourceResponse() {
        }
        
        public activateResourceResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deactivateResource", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class deactivateResourceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public deactivateResourceRequest() {
        }
        
        public deactivateResourceRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string resourceId, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.resourceId = resourceId;
            this.authenticator = authenticator;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deactivateResourceResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class deactivateResourceResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public deactivateResourceResponse() {
        }
        
        public deactivateResourceResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="bindResource", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class bindResourceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public bindResourceRequest() {
        }
        
        public bindResourceRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string resourceId, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.resourceId = resourceId;
            this.authenticator = authenticator;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="bindResourceResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class bindResourceResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public bindResourceResponse() {
        }
        
        public bindResourceResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="unbindResource", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class unbindResourceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", IsNullable=true)]
        public byte[] authenticator;
        
        public unbindResourceRequest() {
        }
        
        public unbindResourceRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string resourceId, byte[] authenticator) {
            this.OTAuthentication = OTAuthentication;
            this.resourceId = resourceId;
            this.authenticator = authenticator;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="unbindResourceResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class unbindResourceResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public unbindResourceResponse() {
        }
        
        public unbindResourceResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResourceByID", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getResourceByIDRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string resourceId;
        
        public getResourceByIDRequest() {
        }
        
        public getResourceByIDRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string resourceId) {
            this.OTAuthentication = OTAuthentication;
            this.resourceId = resourceId;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResourceByIDResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getResourceByIDResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public getResourceByIDResponse() {
        }
        
        public getResourceByIDResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResourceList", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getResourceListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute("filter", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dalmemexBasicAttribute[] filter;
        
        public getResourceListRequest() {
        }
        
        public getResourceListRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, dalmemexBasicAttribute[] filter) {
            this.OTAuthentication = OTAuthentication;
            this.filter = filter;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResourceListResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getResourceListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public getResourceListResponse() {
        }
        
        public getResourceListResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllResources", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getAllResourcesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long boundFilter;
        
        public getAllResourcesRequest() {
        }
        
        public getAllResourcesRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, long boundFilter) {
            this.OTAuthentication = OTAuthentication;
            this.boundFilter = boundFilter;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllResourcesResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getAllResourcesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return;
        
        public getAllResourcesResponse() {
        }
        
        public getAllResourcesResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseProcessResource @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="listRegisteredAuthenticationHandlers", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class listRegisteredAuthenticationHandlersRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        public listRegisteredAuthenticationHandlersRequest() {
        }
        
        public listRegisteredAuthenticationHandlersRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="listRegisteredAuthenticationHandlersResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class listRegisteredAuthenticationHandlersResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return;
        
        public listRegisteredAuthenticationHandlersResponse() {
        }
        
        public listRegisteredAuthenticationHandlersResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="listInstalledAuthenticationHandlers", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class listInstalledAuthenticationHandlersRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        public listInstalledAuthenticationHandlersRequest() {
        }
        
        public listInstalledAuthenticationHandlersRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="listInstalledAuthenticationHandlersResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class listInstalledAuthenticationHandlersResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return;
        
        public listInstalledAuthenticationHandlersResponse() {
        }
        
        public listInstalledAuthenticationHandlersResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getInstalledAuthenticationHandler", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getInstalledAuthenticationHandlerRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string handlerName;
        
        public getInstalledAuthenticationHandlerRequest() {
        }
        
        public getInstalledAuthenticationHandlerRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string handlerName) {
            this.OTAuthentication = OTAuthentication;
            this.handlerName = handlerName;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getInstalledAuthenticationHandlerResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class getInstalledAuthenticationHandlerResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return;
        
        public getInstalledAuthenticationHandlerResponse() {
        }
        
        public getInstalledAuthenticationHandlerResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeInstalledAuthenticationHandler", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class removeInstalledAuthenticationHandlerRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string handlerName;
        
        public removeInstalledAuthenticationHandlerRequest() {
        }
        
        public removeInstalledAuthenticationHandlerRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string handlerName) {
            this.OTAuthentication = OTAuthentication;
            this.handlerName = handlerName;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeInstalledAuthenticationHandlerResponse", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class removeInstalledAuthenticationHandlerResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return;
        
        public removeInstalledAuthenticationHandlerResponse() {
        }
        
        public removeInstalledAuthenticationHandlerResponse(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.responseAuthenticationHandler @return) {
            this.OTAuthentication = OTAuthentication;
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthenticationHandlerPriority", WrapperNamespace="http://v2.services.dalmemex.alravia.com/", IsWrapped=true)]
    public class setAuthenticationHandlerPriorityRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string handlerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.services.dalmemex.alravia.com/")]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int priority;
        
        public setAuthenticationHandlerPriorityRequest() {
        }
        
        public setAuthenticationHandlerPriorityRequest(Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2.OTAuthentication OTAuthentication, string handlerName, int priority) {
            this.OTAuthentication = OTAuthentication;
            this.handlerName = handlerName;
            this.priority = priority;
        }
    }
}

#pragma warning restore 1591
