/*
 * Client proxy for a SOAP RPC service that reads and changes principals, their attributes and
 * their parent/child memberships. Each remote operation has a blocking method plus a Begin/End
 * pair, and all three pass the same operation name, so they share the SOAP metadata attached to
 * the blocking method. The blocking method and Begin pack their arguments into an object array in
 * parameter order. Invoke or EndInvoke returns the reply as an object array, and its first element
 * is cast to the declared return type. One instance holds the endpoint URL and timeout for every
 * call made through it.
 */
namespace AlraVia.UserManagementPrincipalServer {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these wrappers into the caller.
    /// DesignerCategory("code") makes the IDE open this class in code view rather than a designer.
    /// The binding attribute names the binding that the operation attributes below belong to.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceInterfacePrincipalBinding", Namespace="http://www.w3.org/1999/XMLSchema")]
    public class ServiceInterfacePrincipal : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The constructor only sets transport settings. Credentials, proxy and other base-class
        /// settings stay at their defaults unless a caller sets them before the first call.
        /// </summary>
        public ServiceInterfacePrincipal() {
            // The base class reads Url when it builds each request, so a caller can point an
            // existing instance at another server by reassigning Url before the next call.
            this.Url = "http://ums-server.example:8080/ums/soap";
            // Timeout is in milliseconds: 3600000 / 1000 = 3600 seconds, which is 60 minutes. It
            // limits how long a synchronous call waits for the reply, and exceeding it throws a
            // WebException instead of returning.
            this.Timeout = 3600000;
        }
        
        /// <summary>
        /// An empty SOAPAction is sent, and the request and response wrapper elements use the
        /// urn:ServiceInterfacePrincipal namespace. The return attribute expects the reply value in
        /// an element named "result"; a different element name would not map onto the return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getPrincipals(string accessToken, string[] ids) {
            // Invoke finds the serialization metadata by looking up a method with this exact name
            // on the class. Renaming the C# method without changing this string, or the reverse,
            // breaks the lookup at run time. The call blocks until the reply arrives, and a SOAP
            // fault comes back as a thrown SoapException, not as a return value.
            object[] results = this.Invoke("getPrincipals", new object[] {
                        accessToken,
                        ids});
            // Only the first element of the reply array is read. A null result passes through the
            // cast as null, so callers must check for it. A reply of another type throws
            // InvalidCastException here.
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Starts the same getPrincipals operation without blocking and returns at once. The
        /// callback runs when the reply arrives, and asyncState can be read back from the result's
        /// AsyncState property.
        /// </summary>
        public System.IAsyncResult BegingetPrincipals(string accessToken, string[] ids, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getPrincipals", new object[] {
                        accessToken,
                        ids}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult returned by the matching Begin call. It blocks if the
        /// reply has not yet arrived.
        /// </summary>
        public string[] EndgetPrincipals(System.IAsyncResult asyncResult) {
            // EndInvoke rethrows any fault or transport error from the asynchronous call, so
            // errors surface here rather than in Begin.
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The return value is a string array, like most operations here. The prefix queries
        /// further down instead return one string.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] addAttribute(string accessToken, string id, string key, string attributeType, string[] values) {
            // The five values are serialized in array order against the parameters of the
            // attributed method. If the signature is reordered without this array, values go out
            // under the wrong parameter names.
            object[] results = this.Invoke("addAttribute", new object[] {
                        accessToken,
                        id,
                        key,
                        attributeType,
                        values});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The argument list must stay in the same order as addAttribute's. The name "addAttribute"
        /// makes this call use the metadata of the blocking method.
        /// </summary>
        public System.IAsyncResult BeginaddAttribute(string accessToken, string id, string key, string attributeType, string[] values, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("addAttribute", new object[] {
                        accessToken,
                        id,
                        key,
                        attributeType,
                        values}, callback, asyncState);
        }
        
        /// <summary>
        /// Casts the first reply element to string[]. Any server error is rethrown here, not in
        /// BeginaddAttribute.
        /// </summary>
        public string[] EndaddAttribute(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Sends the token, the id and the key, and nothing else, for the attribute removal.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] removeAttribute(string accessToken, string id, string key) {
            object[] results = this.Invoke("removeAttribute", new object[] {
                        accessToken,
                        id,
                        key});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The asynchronous form of removeAttribute. Each Begin must be paired with one End call on
        /// the returned IAsyncResult to collect the result or the error.
        /// </summary>
        public System.IAsyncResult BeginremoveAttribute(string accessToken, string id, string key, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("removeAttribute", new object[] {
                        accessToken,
                        id,
                        key}, callback, asyncState);
        }
        
        public string[] EndremoveAttribute(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Takes a single id, unlike getPrincipals, which takes an array of ids. The reply is still
        /// cast to string[].
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getPrincipal(string accessToken, string id) {
            object[] results = this.Invoke("getPrincipal", new object[] {
                        accessToken,
                        id});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The argument order must match getPrincipal, because both calls serialize against that
        /// method's parameter list.
        /// </summary>
        public System.IAsyncResult BegingetPrincipal(string accessToken, string id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getPrincipal", new object[] {
                        accessToken,
                        id}, callback, asyncState);
        }
        
        public string[] EndgetPrincipal(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Sends the token and the id, and returns the first reply element as string[].
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getModifiableAttributeKeys(string accessToken, string id) {
            object[] results = this.Invoke("getModifiableAttributeKeys", new object[] {
                        accessToken,
                        id});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetModifiableAttributeKeys(string accessToken, string id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getModifiableAttributeKeys", new object[] {
                        accessToken,
                        id}, callback, asyncState);
        }
        
        public string[] EndgetModifiableAttributeKeys(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Same two-argument request shape as getModifiableAttributeKeys. Only the operation name
        /// sent to the server differs.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getAttributeDetails(string accessToken, string id) {
            object[] results = this.Invoke("getAttributeDetails", new object[] {
                        accessToken,
                        id});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetAttributeDetails(string accessToken, string id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAttributeDetails", new object[] {
                        accessToken,
                        id}, callback, asyncState);
        }
        
        public string[] EndgetAttributeDetails(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// The request has five parts: token, clientele, name, principalType and the attrs array.
        /// attrs is passed on as is, so a null array is handed to the serializer unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] createPrincipal(string accessToken, string clientele, string name, string principalType, string[] attrs) {
            // The array order here fixes which value goes out under which parameter name, so it
            // must follow the method signature exactly.
            object[] results = this.Invoke("createPrincipal", new object[] {
                        accessToken,
                        clientele,
                        name,
                        principalType,
                        attrs});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegincreatePrincipal(string accessToken, string clientele, string name, string principalType, string[] attrs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("createPrincipal", new object[] {
                        accessToken,
                        clientele,
                        name,
                        principalType,
                        attrs}, callback, asyncState);
        }
        
        public string[] EndcreatePrincipal(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Sends the id together with the attrs array. Whatever modifyPrincipal replies comes back
        /// through the same string[] cast as the other operations.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] modifyPrincipal(string accessToken, string id, string[] attrs) {
            object[] results = this.Invoke("modifyPrincipal", new object[] {
                        accessToken,
                        id,
                        attrs});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Asynchronous modifyPrincipal. Results and errors come from EndmodifyPrincipal.
        /// </summary>
        public System.IAsyncResult BeginmodifyPrincipal(string accessToken, string id, string[] attrs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("modifyPrincipal", new object[] {
                        accessToken,
                        id,
                        attrs}, callback, asyncState);
        }
        
        public string[] EndmodifyPrincipal(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// There is no return attribute because the method is void. Success means only that Invoke
        /// returned without throwing.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        public void deletePrincipal(string accessToken, string id) {
            // The reply array from Invoke is discarded. A server-side failure still reaches the
            // caller as a thrown exception.
            this.Invoke("deletePrincipal", new object[] {
                        accessToken,
                        id});
        }
        
        /// <summary>
        /// Asynchronous deletePrincipal. Completion can only be observed by calling
        /// EnddeletePrincipal.
        /// </summary>
        public System.IAsyncResult BegindeletePrincipal(string accessToken, string id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("deletePrincipal", new object[] {
                        accessToken,
                        id}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns nothing, but it is still needed to finish the call and to rethrow any fault that
        /// occurred.
        /// </summary>
        public void EnddeletePrincipal(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Passes parentId first and relationType second. The same token, id and relationType shape
        /// appears in getMemberships, with childId in place of parentId.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getMembers(string accessToken, string parentId, string relationType) {
            object[] results = this.Invoke("getMembers", new object[] {
                        accessToken,
                        parentId,
                        relationType});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetMembers(string accessToken, string parentId, string relationType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getMembers", new object[] {
                        accessToken,
                        parentId,
                        relationType}, callback, asyncState);
        }
        
        public string[] EndgetMembers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Mirrors getMembers but sends childId, so the id is sent under the parameter name childId
        /// rather than parentId.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getMemberships(string accessToken, string childId, string relationType) {
            object[] results = this.Invoke("getMemberships", new object[] {
                        accessToken,
                        childId,
                        relationType});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetMemberships(string accessToken, string childId, string relationType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getMemberships", new object[] {
                        accessToken,
                        childId,
                        relationType}, callback, asyncState);
        }
        
        public string[] EndgetMemberships(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// A void operation with four arguments, sent in the order token, parentId, childId,
        /// relationType. Swapping parentId and childId at a call site is not caught here, because
        /// both are strings.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        public void addMember(string accessToken, string parentId, string childId, string relationType) {
            this.Invoke("addMember", new object[] {
                        accessToken,
                        parentId,
                        childId,
                        relationType});
        }
        
        /// <summary>
        /// Asynchronous addMember. The array order must match the blocking method's parameter list.
        /// </summary>
        public System.IAsyncResult BeginaddMember(string accessToken, string parentId, string childId, string relationType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("addMember", new object[] {
                        accessToken,
                        parentId,
                        childId,
                        relationType}, callback, asyncState);
        }
        
        public void EndaddMember(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Same argument shape and order as addMember, sent under the operation name
        /// "removeMember".
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        public void removeMember(string accessToken, string parentId, string childId, string relationType) {
            this.Invoke("removeMember", new object[] {
                        accessToken,
                        parentId,
                        childId,
                        relationType});
        }
        
        public System.IAsyncResult BeginremoveMember(string accessToken, string parentId, string childId, string relationType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("removeMember", new object[] {
                        accessToken,
                        parentId,
                        childId,
                        relationType}, callback, asyncState);
        }
        
        public void EndremoveMember(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Takes clientele and principalType but no domain, unlike getAll and getAllImported.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getAllInternal(string accessToken, string clientele, string principalType) {
            object[] results = this.Invoke("getAllInternal", new object[] {
                        accessToken,
                        clientele,
                        principalType});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetAllInternal(string accessToken, string clientele, string principalType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAllInternal", new object[] {
                        accessToken,
                        clientele,
                        principalType}, callback, asyncState);
        }
        
        public string[] EndgetAllInternal(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Four arguments: token, clientele, domain, principalType. The reply is read as string[].
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getAll(string accessToken, string clientele, string domain, string principalType) {
            object[] results = this.Invoke("getAll", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetAll(string accessToken, string clientele, string domain, string principalType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAll", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType}, callback, asyncState);
        }
        
        public string[] EndgetAll(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Unlike the list queries, this returns a single string. A reply carrying an array would
        /// throw InvalidCastException at the cast below.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string getAllWithPrefix(string accessToken, string clientele, string domain, string principalType, string prefix) {
            object[] results = this.Invoke("getAllWithPrefix", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType,
                        prefix});
            // Casts to string, not string[]. This must stay consistent with the declared return
            // type, or the cast fails at run time.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous getAllWithPrefix, with the five arguments in the same order as the blocking
        /// method.
        /// </summary>
        public System.IAsyncResult BegingetAllWithPrefix(string accessToken, string clientele, string domain, string principalType, string prefix, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAllWithPrefix", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType,
                        prefix}, callback, asyncState);
        }
        
        /// <summary>
        /// Like the blocking form, this returns the first reply element as a single string.
        /// </summary>
        public string EndgetAllWithPrefix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same five-argument shape and single-string return as getAllWithPrefix. Only the
        /// operation name differs.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string getAllImportedWithPrefix(string accessToken, string clientele, string domain, string principalType, string prefix) {
            object[] results = this.Invoke("getAllImportedWithPrefix", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType,
                        prefix});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetAllImportedWithPrefix(string accessToken, string clientele, string domain, string principalType, string prefix, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAllImportedWithPrefix", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType,
                        prefix}, callback, asyncState);
        }
        
        public string EndgetAllImportedWithPrefix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same request shape and string return as the other with-prefix queries, sent as
        /// "getAllDisabledWithPrefix".
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string getAllDisabledWithPrefix(string accessToken, string clientele, string domain, string principalType, string prefix) {
            object[] results = this.Invoke("getAllDisabledWithPrefix", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType,
                        prefix});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetAllDisabledWithPrefix(string accessToken, string clientele, string domain, string principalType, string prefix, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAllDisabledWithPrefix", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType,
                        prefix}, callback, asyncState);
        }
        
        public string EndgetAllDisabledWithPrefix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes parentId, relationType and prefix, and returns one string rather than the string[]
        /// that getMembers returns.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string getMembersWithPrefix(string accessToken, string parentId, string relationType, string prefix) {
            object[] results = this.Invoke("getMembersWithPrefix", new object[] {
                        accessToken,
                        parentId,
                        relationType,
                        prefix});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetMembersWithPrefix(string accessToken, string parentId, string relationType, string prefix, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getMembersWithPrefix", new object[] {
                        accessToken,
                        parentId,
                        relationType,
                        prefix}, callback, asyncState);
        }
        
        public string EndgetMembersWithPrefix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same four arguments as getAll, sent under the operation name "getAllImported". The
        /// result is read as string[].
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfacePrincipal", ResponseNamespace="urn:ServiceInterfacePrincipal")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public string[] getAllImported(string accessToken, string clientele, string domain, string principalType) {
            object[] results = this.Invoke("getAllImported", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BegingetAllImported(string accessToken, string clientele, string domain, string principalType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAllImported", new object[] {
                        accessToken,
                        clientele,
                        domain,
                        principalType}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes getAllImported and rethrows any error. This is the last operation in the
        /// class, and like the others it reads only the first reply element.
        /// </summary>
        public string[] EndgetAllImported(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
    }
}
