/*
 * Client proxy that calls the remote authentication service over SOAP in RPC style, with one web
 * method per operation. Each operation comes in three forms: a blocking call through Invoke, and a
 * Begin/End pair through BeginInvoke and EndInvoke. End must receive the IAsyncResult returned by
 * the matching Begin. Arguments go in an object array whose order must match the remote
 * parameters. Each operation with a result reads it from slot 0 of the returned array and casts it
 * to a string array. The only state is the Url and Timeout inherited from SoapHttpClientProtocol,
 * set once in the constructor and shared by every call on the instance.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Web.Services;


namespace AlraVia.AuthenticationServer {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// The binding attribute ties every method below to one SOAP binding. One instance therefore
    /// carries one endpoint and one set of connection settings for all operations.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceInterfaceAuthenticationBinding", Namespace="http://schemas.xmlsoap.org/soap/encoding/")]
    public class ServiceInterfaceAuthentication : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sets the default endpoint and a timeout of 3600000 milliseconds, which is one hour.
        /// Callers may change Url or Timeout on the instance before calling an operation, because
        /// each Invoke builds its request from the current values.
        /// </summary>
        public ServiceInterfaceAuthentication() {
            this.Url = "http://ums.example:8080/ums/soap";
            this.Timeout = 3600000;
        }
        
        /// <summary>
        /// The empty action string and the request and response namespaces select the RPC-encoded
        /// operation on the server. A SOAP fault from the server surfaces as a SoapException thrown
        /// by Invoke, so this method returns normally only when the remote call succeeded.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        public void invalidate(string atString2MakeInvalid) {
            this.Invoke("invalidate", new object[] {
                        atString2MakeInvalid});
        }
        
        /// <summary>
        /// Starts the same remote call as invalidate without blocking. The callback runs when the
        /// reply arrives, and asyncState is handed back through the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult Begininvalidate(string atString2MakeInvalid, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("invalidate", new object[] {
                        atString2MakeInvalid}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the call started by Begininvalidate finishes, and rethrows any fault
        /// carried by its reply.
        /// </summary>
        public void Endinvalidate(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// The return value is read from the reply element named result.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] validate(string atString2Check) {
            object[] results = this.Invoke("validate", new object[] {
                        atString2Check});
            // Slot 0 holds the deserialized result element. The cast throws InvalidCastException
            // if the reply holds another type, and a null result passes through as null.
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of validate. Its result is only available from Endvalidate.
        /// </summary>
        public System.IAsyncResult Beginvalidate(string atString2Check, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("validate", new object[] {
                        atString2Check}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the reply the same way validate does, so both forms give the same array for the
        /// same reply.
        /// </summary>
        public string[] Endvalidate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The call is positional, so clientele, domain, name and credential must stay in this
        /// order. Swapping two arguments sends each value to the wrong remote parameter without any
        /// error on this side.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] authenticate(string clientele, string domain, string name, string credential) {
            object[] results = this.Invoke("authenticate", new object[] {
                        clientele,
                        domain,
                        name,
                        credential});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of authenticate with the same argument order. Complete it with
        /// Endauthenticate.
        /// </summary>
        public System.IAsyncResult Beginauthenticate(string clientele, string domain, string name, string credential, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("authenticate", new object[] {
                        clientele,
                        domain,
                        name,
                        credential}, callback, asyncState);
        }
        
        public string[] Endauthenticate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The whole attribute array is sent as one argument in slot 0 of the argument array, not
        /// spread over several parameters.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] authenticateWAttrs(string[] loginAttrs) {
            object[] results = this.Invoke("authenticateWAttrs", new object[] {
                        loginAttrs});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BeginauthenticateWAttrs(string[] loginAttrs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("authenticateWAttrs", new object[] {
                        loginAttrs}, callback, asyncState);
        }
        
        public string[] EndauthenticateWAttrs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The operation takes no parameters, so an empty argument array is passed instead of null.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getClienteleNames() {
            object[] results = this.Invoke("getClienteleNames", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of getClienteleNames. Complete it with EndgetClienteleNames.
        /// </summary>
        public System.IAsyncResult BegingetClienteleNames(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getClienteleNames", new object[0], callback, asyncState);
        }
        
        public string[] EndgetClienteleNames(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Also takes no parameters and returns whatever string array the server puts in its result
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getClienteleAndDomainNames() {
            object[] results = this.Invoke("getClienteleAndDomainNames", new object[0]);
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetClienteleAndDomainNames(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getClienteleAndDomainNames", new object[0], callback, asyncState);
        }
        
        public string[] EndgetClienteleAndDomainNames(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Sends the single clientele string and returns the array the server puts in its result
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getLoginDomainsForClientele(string clientele) {
            object[] results = this.Invoke("getLoginDomainsForClientele", new object[] {
                        clientele});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetLoginDomainsForClientele(string clientele, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getLoginDomainsForClientele", new object[] {
                        clientele}, callback, asyncState);
        }
        
        public string[] EndgetLoginDomainsForClientele(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The owner token comes first and the represented user's token second. Because the call is
        /// positional, reversing them builds the token the other way round.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceAuthentication", ResponseNamespace="urn:ServiceInterfaceAuthentication")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] buildAccessTokenRepresentingUser(string ownerTokenString, string representedUserTokenString) {
            object[] results = this.Invoke("buildAccessTokenRepresentingUser", new object[] {
                        ownerTokenString,
                        representedUserTokenString});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of buildAccessTokenRepresentingUser with the same argument order.
        /// </summary>
        public System.IAsyncResult BeginbuildAccessTokenRepresentingUser(string ownerTokenString, string representedUserTokenString, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("buildAccessTokenRepresentingUser", new object[] {
                        ownerTokenString,
                        representedUserTokenString}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the matching Begin call completes and returns slot 0 cast to a string
        /// array.
        /// </summary>
        public string[] EndbuildAccessTokenRepresentingUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
    }
}
