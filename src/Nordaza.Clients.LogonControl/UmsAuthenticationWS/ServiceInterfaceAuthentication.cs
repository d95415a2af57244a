/*
 * Exposes a remote SOAP authentication service as a typed client. Each remote operation appears as
 * a blocking method plus a Begin/End pair for asynchronous use, and all of them go through the
 * base SoapHttpClientProtocol. The constructor chooses the endpoint address once, from application
 * settings or else a fixed fallback. Every call packs its arguments into an object array in
 * declared order and, where a result is expected, reads the first reply element back as a string
 * array. Server faults and transport failures surface as exceptions from Invoke or EndInvoke, not
 * as return values.
 */
namespace Nordaza.Clients.LogonControl.UmsAuthenticationWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceInterfaceAuthenticationBinding", Namespace="http://schemas.xmlsoap.org/soap/encoding/")]
    public class ServiceInterfaceAuthentication : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ServiceInterfaceAuthentication() {
            // The lookup yields null only when the key is absent from the configuration file; a
            // present but empty value still counts as a setting and is taken as the address.
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["LogonControl.UmsAuthenticationWS.ServiceInterfaceAuthentication"];
            if ((urlSetting != null)) {
                // Concatenating with an empty string yields the same text, so the configured value
                // becomes the Url unchanged.
                this.Url = string.Concat(urlSetting, "");
            }
            else {
                // Used only when no setting exists; because Url is a settable property of the base
                // class, callers can still replace it after construction.
                this.Url = "http://ums-server.example:8080/ums/soap";
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        public void invalidate(string atString2MakeInvalid) {
            // No result is read, so the reply body is discarded; a SOAP fault from the server is
            // still raised here as an exception.
            this.Invoke("invalidate", new object[] {
                        atString2MakeInvalid});
        }
        
        /// <remarks/>
        public System.IAsyncResult Begininvalidate(string atString2MakeInvalid, System.AsyncCallback callback, object asyncState) {
            // The returned IAsyncResult must later be passed to Endinvalidate; asyncState is
            // handed through untouched to the callback when the reply arrives.
            return this.BeginInvoke("invalidate", new object[] {
                        atString2MakeInvalid}, callback, asyncState);
        }
        
        /// <remarks/>
        public void Endinvalidate(System.IAsyncResult asyncResult) {
            // Blocks until the call started by Begininvalidate completes, and rethrows any fault
            // that call produced.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] validate(string atString2Check) {
            // Invoke serializes the single argument under the operation name and blocks the
            // calling thread until the reply has been parsed.
            object[] results = this.Invoke("validate", new object[] {
                        atString2Check});
            // Element 0 holds the return value; a null result passes through as null, while a
            // value of any other type makes this cast throw InvalidCastException.
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult Beginvalidate(string atString2Check, System.AsyncCallback callback, object asyncState) {
            // Pair with Endvalidate, which needs this exact IAsyncResult to collect the reply.
            return this.BeginInvoke("validate", new object[] {
                        atString2Check}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] Endvalidate(System.IAsyncResult asyncResult) {
            // EndInvoke blocks if the reply has not arrived yet, so calling it straight after
            // Beginvalidate behaves like the synchronous call.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] authenticate(string clientele, string domain, string name, string credential) {
            // The array is matched to the operation's parameters by position, so clientele,
            // domain, name and credential must stay in this order.
            object[] results = this.Invoke("authenticate", new object[] {
                        clientele,
                        domain,
                        name,
                        credential});
            // The caller must interpret the returned entries itself, since this method only casts
            // and returns them.
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult Beginauthenticate(string clientele, string domain, string name, string credential, System.AsyncCallback callback, object asyncState) {
            // Uses the same argument order as authenticate; Endauthenticate returns the result.
            return this.BeginInvoke("authenticate", new object[] {
                        clientele,
                        domain,
                        name,
                        credential}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] Endauthenticate(System.IAsyncResult asyncResult) {
            // Faults raised by the server during the asynchronous call are rethrown here rather
            // than at Beginauthenticate.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] authenticateWAttrs(string[] loginAttrs) {
            // The whole attribute list is sent as one array parameter; this proxy puts no
            // structure on its entries.
            object[] results = this.Invoke("authenticateWAttrs", new object[] {
                        loginAttrs});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginauthenticateWAttrs(string[] loginAttrs, System.AsyncCallback callback, object asyncState) {
            // The array reference is captured for serialization when the call starts.
            return this.BeginInvoke("authenticateWAttrs", new object[] {
                        loginAttrs}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndauthenticateWAttrs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getClienteleNames() {
            // An empty argument array matches an operation that takes no parameters.
            object[] results = this.Invoke("getClienteleNames", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetClienteleNames(System.AsyncCallback callback, object asyncState) {
            // Needs no arguments, only the callback and state that are passed back on completion.
            return this.BeginInvoke("getClienteleNames", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndgetClienteleNames(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getClienteleAndDomainNames() {
            // Returns a flat string array; nothing in this method pairs up clientele and domain
            // names.
            object[] results = this.Invoke("getClienteleAndDomainNames", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetClienteleAndDomainNames(System.AsyncCallback callback, object asyncState) {
            // Collect the reply with EndgetClienteleAndDomainNames using the IAsyncResult returned
            // here.
            return this.BeginInvoke("getClienteleAndDomainNames", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndgetClienteleAndDomainNames(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getLoginDomainsForClientele(string clientele) {
            // The clientele name is sent as given, without checks for null or empty values.
            object[] results = this.Invoke("getLoginDomainsForClientele", new object[] {
                        clientele});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetLoginDomainsForClientele(string clientele, System.AsyncCallback callback, object asyncState) {
            // Same single argument as the synchronous form, followed by callback and state.
            return this.BeginInvoke("getLoginDomainsForClientele", new object[] {
                        clientele}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndgetLoginDomainsForClientele(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] buildAccessTokenRepresentingUser(string ownerTokenString, string representedUserTokenString) {
            // Owner token goes first and the represented user's token second, matching the
            // operation's parameter order by position.
            object[] results = this.Invoke("buildAccessTokenRepresentingUser", new object[] {
                        ownerTokenString,
                        representedUserTokenString});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginbuildAccessTokenRepresentingUser(string ownerTokenString, string representedUserTokenString, System.AsyncCallback callback, object asyncState) {
            // Keeps the same owner-then-represented argument order as the blocking version.
            return this.BeginInvoke("buildAccessTokenRepresentingUser", new object[] {
                        ownerTokenString,
                        representedUserTokenString}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndbuildAccessTokenRepresentingUser(System.IAsyncResult asyncResult) {
            // Returns element 0 of the reply cast to a string array, as the synchronous form does.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
    }
}
