/*
 * Exposes a remote SOAP user-and-group management service as a typed .NET client. Each operation
 * packs its arguments into an object array in declaration order and hands it to the inherited
 * Invoke, BeginInvoke or EndInvoke. Where a value comes back, it casts the first element of the
 * reply. Every operation comes in three forms: a blocking call, a Begin method that starts the
 * same request and returns an IAsyncResult, and an End method that waits for that request and
 * extracts its result. Nearly every operation sends an access token first, then a clientele and
 * often a domain. The only state shared between calls is the inherited endpoint and timeout, which
 * the constructor sets.
 */
namespace AlraVia.UserManagementServer {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members rather than into them, so
    /// stepping from calling code lands back in the caller after the SOAP round trip.
    /// DesignerCategory "code" keeps the component designer from opening this class in design view.
    /// The binding attribute below names the binding whose operations this class implements.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceInterfaceUserGroupBinding", Namespace="http://schemas.xmlsoap.org/soap/encoding/")]
    public class ServiceInterfaceUserGroup : System.Web.Services.Protocols.SoapHttpClientProtocol {
      /// <summary>
      /// Every new instance starts aimed at one fixed endpoint with a long timeout. Url and Timeout
      /// are inherited public properties read when each request is built. A caller that needs
      /// another server or another limit therefore sets them after construction and before the call
      /// it affects.
      /// </summary>
      public ServiceInterfaceUserGroup() {
        // No method in this class takes a per-call address, so this Url is the single target for
        // every operation on the instance.
        this.Url = "http://ums-server.example:8080/ums/soap";
        // Timeout is in milliseconds: 3,600,000 ms is 3,600 s, or 60 minutes, in place of the
        // inherited default of 100,000 ms. A blocking call can therefore sit for up to an hour
        // before the request times out with a WebException.
        this.Timeout = 3600000;
      }
      
      /// <summary>
      /// RPC style wraps the request in an element named after the operation in the namespace
      /// urn:ServiceInterfaceUserGroup. Each argument becomes a child element named after its C#
      /// parameter, so renaming a parameter here changes the message the server receives. The
      /// return attribute makes the reply's "result" element the value placed in results[0].
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getClienteleNames(string accessToken) {
        // Invoke looks up this method's SOAP metadata by the string, which must equal the
        // synchronous method's own name. The array must list the arguments in the same order as
        // the signature. The call blocks until the reply arrives. A SOAP fault is raised as
        // SoapException and a transport failure as WebException, so nothing is returned on
        // failure.
        object[] results = this.Invoke("getClienteleNames", new object[] {
                    accessToken});
        // results[0] holds the deserialized "result" element already typed as declared, so the
        // cast only unboxes it. A nil result comes back as null, which callers must handle as well
        // as an empty array.
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Passes the synchronous operation's name, because the Begin and End methods carry no SOAP
      /// attributes of their own. BeginInvoke returns at once. The callback runs when the reply or
      /// a failure arrives, and asyncState is handed back through the returned IAsyncResult's
      /// AsyncState.
      /// </summary>
      public System.IAsyncResult BegingetClienteleNames(string accessToken, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getClienteleNames", new object[] {
                    accessToken}, callback, asyncState);
      }
      
      public string[] EndgetClienteleNames(System.IAsyncResult asyncResult) {
        // EndInvoke waits if the request is still running, then either returns the reply array or
        // rethrows the failure. It must receive the IAsyncResult returned by
        // BegingetClienteleNames, and each started request needs exactly one End call to collect
        // its outcome.
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Same single-token shape as getClienteleNames. Only the operation name string differs, and
      /// that string alone decides which server routine runs, so copying a method and forgetting to
      /// change the name silently calls the wrong operation.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getClienteleDomainNames(string accessToken) {
        object[] results = this.Invoke("getClienteleDomainNames", new object[] {
                    accessToken});
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The string names the synchronous operation, so the attributes on getClienteleDomainNames
      /// govern the asynchronous message too.
      /// </summary>
      public System.IAsyncResult BegingetClienteleDomainNames(string accessToken, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getClienteleDomainNames", new object[] {
                    accessToken}, callback, asyncState);
      }
      
      /// <summary>
      /// Any failure of the asynchronous request surfaces here rather than in the Begin method.
      /// Code that never calls this End method never learns that the call failed.
      /// </summary>
      public string[] EndgetClienteleDomainNames(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The first operation scoped by clientele. The clientele string goes out as the second
      /// element, after the token. It is forwarded unchanged with no client-side check, so
      /// validation of unknown or malformed values happens only on the server.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getDomainsForClientele(
                  string accessToken, 
                  string clientele) {
        // Argument order in the array mirrors the signature: token at index 0, clientele at index
        // 1.
        object[] results = this.Invoke("getDomainsForClientele", new object[] {
                    accessToken,
                    clientele});
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Same two arguments as the blocking call, followed by the callback and the state object
      /// that BeginInvoke carries through to completion.
      /// </summary>
      public System.IAsyncResult BegingetDomainsForClientele(string accessToken, string clientele, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getDomainsForClientele", new object[] {
                    accessToken,
                    clientele}, callback, asyncState);
      }
      
      /// <summary>
      /// Returns the same string array the blocking getDomainsForClientele would have returned for
      /// the same request.
      /// </summary>
      public string[] EndgetDomainsForClientele(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Takes the same two arguments as getDomainsForClientele. The per-domain listing is
      /// getAllGroupsForDomain, which adds the domain as a third element.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getAllGroups(
                  string accessToken, 
                  string clientele) {
        object[] results = this.Invoke("getAllGroups", new object[] {
                    accessToken,
                    clientele});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetAllGroups(string accessToken, string clientele, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAllGroups", new object[] {
                    accessToken,
                    clientele}, callback, asyncState);
      }
      
      /// <summary>
      /// Blocks until the group listing started by BegingetAllGroups completes; errors raised
      /// during the request are rethrown here.
      /// </summary>
      public string[] EndgetAllGroups(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Adds the domain as a third element after clientele. All three are plain strings, so
      /// swapping the clientele and domain arguments at a call site compiles and is only caught, if
      /// at all, by the server.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getAllGroupsForDomain(string accessToken, string clientele, string domain) {
        object[] results = this.Invoke("getAllGroupsForDomain", new object[] {
                    accessToken,
                    clientele,
                    domain});
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The three strings go into the array in the order token, clientele, domain, matching the
      /// blocking method's metadata.
      /// </summary>
      public System.IAsyncResult BegingetAllGroupsForDomain(string accessToken, string clientele, string domain, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAllGroupsForDomain", new object[] {
                    accessToken,
                    clientele,
                    domain}, callback, asyncState);
      }
      
      public string[] EndgetAllGroupsForDomain(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The prefix string is forwarded as is in the fourth position. How it matches user names is
      /// decided entirely by the server, since this method neither trims nor inspects it.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getAllUsers(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string prefix) {
        // The array length 4 must stay in step with the four parameters. Adding a parameter means
        // updating the signature, this array and the Begin method's array together.
        object[] results = this.Invoke("getAllUsers", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    prefix});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetAllUsers(string accessToken, string clientele, string domain, string prefix, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAllUsers", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    prefix}, callback, asyncState);
      }
      
      public string[] EndgetAllUsers(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Identical argument list to getAllUsers. Only the operation name string differs, so the
      /// server chooses the matching rule from that name, not from anything in the arguments.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getAllUsersWithDisplayNamePrefix(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string prefix) {
        object[] results = this.Invoke("getAllUsersWithDisplayNamePrefix", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    prefix});
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Starts the display-name listing. The callback fires on completion whether the request
      /// succeeded or failed, and the End method tells which.
      /// </summary>
      public System.IAsyncResult BegingetAllUsersWithDisplayNamePrefix(string accessToken, string clientele, string domain, string prefix, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAllUsersWithDisplayNamePrefix", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    prefix}, callback, asyncState);
      }
      
      public string[] EndgetAllUsersWithDisplayNamePrefix(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// A three-argument listing scoped by clientele and domain, returned as a string array.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getImportedGroups(
                  string accessToken, 
                  string clientele, 
                  string domain) {
        object[] results = this.Invoke("getImportedGroups", new object[] {
                    accessToken,
                    clientele,
                    domain});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetImportedGroups(string accessToken, string clientele, string domain, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getImportedGroups", new object[] {
                    accessToken,
                    clientele,
                    domain}, callback, asyncState);
      }
      
      /// <summary>
      /// The cast expects a string array; a nil reply yields null here as well.
      /// </summary>
      public string[] EndgetImportedGroups(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Four-argument lookup for one user's groups. getUsersForGroup has the exact same shape,
      /// with name meaning a user here and a group there.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getGroupsForUser(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        // The name is the last element; clientele and domain precede it as in the other scoped
        // lookups.
        object[] results = this.Invoke("getGroupsForUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetGroupsForUser(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getGroupsForUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public string[] EndgetGroupsForUser(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Mirror of getGroupsForUser. Passing a user name where a group name is expected is not
      /// detectable on the client.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getUsersForGroup(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("getUsersForGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetUsersForGroup(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getUsersForGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      /// <summary>
      /// Collects the member list started by BegingetUsersForGroup.
      /// </summary>
      public string[] EndgetUsersForGroup(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The user counterpart of getImportedGroups, with the same three arguments in the same
      /// order.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getImportedUsers(
                  string accessToken, 
                  string clientele, 
                  string domain) {
        object[] results = this.Invoke("getImportedUsers", new object[] {
                    accessToken,
                    clientele,
                    domain});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetImportedUsers(string accessToken, string clientele, string domain, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getImportedUsers", new object[] {
                    accessToken,
                    clientele,
                    domain}, callback, asyncState);
      }
      
      public string[] EndgetImportedUsers(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Listing scoped by clientele and domain. Its shape matches getDisabledGroups below,
      /// differing only in the operation name.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getDisabledUsers(
                  string accessToken, 
                  string clientele, 
                  string domain) {
        object[] results = this.Invoke("getDisabledUsers", new object[] {
                    accessToken,
                    clientele,
                    domain});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetDisabledUsers(string accessToken, string clientele, string domain, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getDisabledUsers", new object[] {
                    accessToken,
                    clientele,
                    domain}, callback, asyncState);
      }
      
      /// <summary>
      /// Waits for and returns the disabled-user listing; exceptions from the request are rethrown
      /// here.
      /// </summary>
      public string[] EndgetDisabledUsers(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Group counterpart of getDisabledUsers.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getDisabledGroups(
                  string accessToken, 
                  string clientele, 
                  string domain) {
        object[] results = this.Invoke("getDisabledGroups", new object[] {
                    accessToken,
                    clientele,
                    domain});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetDisabledGroups(string accessToken, string clientele, string domain, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getDisabledGroups", new object[] {
                    accessToken,
                    clientele,
                    domain}, callback, asyncState);
      }
      
      public string[] EndgetDisabledGroups(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Returns the user's attributes as a flat string array. This class does not parse or pair up
      /// the entries, so their layout is whatever the server sends.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getUserAttributes(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("getUserAttributes", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetUserAttributes(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getUserAttributes", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public string[] EndgetUserAttributes(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The id array travels as one argument, not spread into separate elements. With ids holding
      /// three values, the object array still has length 2: the token and the whole array,
      /// serialized as a single SOAP-encoded array.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getAttributesForIds(string accessToken, string[] ids) {
        // A null ids reference is placed in the array as is; any handling of it is left to the
        // serializer and the server.
        object[] results = this.Invoke("getAttributesForIds", new object[] {
                    accessToken,
                    ids});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetAttributesForIds(string accessToken, string[] ids, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAttributesForIds", new object[] {
                    accessToken,
                    ids}, callback, asyncState);
      }
      
      public string[] EndgetAttributesForIds(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Takes several names at once. With names holding two entries, the object array is {
      /// accessToken, clientele, domain, names }, length 4, and the server receives one array
      /// parameter.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getIdsForNames(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string[] names) {
        object[] results = this.Invoke("getIdsForNames", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    names});
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// The names array is sent as it stands when the request is serialized; the service does not
      /// copy it first.
      /// </summary>
      public System.IAsyncResult BegingetIdsForNames(string accessToken, string clientele, string domain, string[] names, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getIdsForNames", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    names}, callback, asyncState);
      }
      
      public string[] EndgetIdsForNames(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Group counterpart of getUserAttributes, with the same four arguments and a flat string
      /// array result.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] getGroupAttributes(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("getGroupAttributes", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegingetGroupAttributes(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getGroupAttributes", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public string[] EndgetGroupAttributes(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Unlike the listings, this returns a single string. The cast keeps it as text and does not
      /// turn it into a bool, so callers must interpret the value themselves.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string isImportedUser(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("isImportedUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        // A string cast rather than a string array cast, matching the declared return type.
        return ((string)(results[0]));
      }
      
      public System.IAsyncResult BeginisImportedUser(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("isImportedUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public string EndisImportedUser(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
      }
      
      /// <summary>
      /// Same single-string result as isImportedUser, for a group name.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string isImportedGroup(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("isImportedGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string)(results[0]));
      }
      
      public System.IAsyncResult BeginisImportedGroup(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("isImportedGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      /// <summary>
      /// Returns the raw string reply for the group check started by BeginisImportedGroup.
      /// </summary>
      public string EndisImportedGroup(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
      }
      
      /// <summary>
      /// A state-changing call that still returns a string array, which this class passes back
      /// without interpretation.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] importGroup(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("importGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BeginimportGroup(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("importGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public string[] EndimportGroup(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// User counterpart of importGroup, with identical argument order and result type.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] importUser(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("importUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BeginimportUser(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("importUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public string[] EndimportUser(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Sends token, clientele, name and password in that order, with no domain element, unlike
      /// deleteUser. The password is an ordinary string element in the request body.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] createUser(
                  string accessToken, 
                  string clientele, 
                  string name, 
                  string password) {
        object[] results = this.Invoke("createUser", new object[] {
                    accessToken,
                    clientele,
                    name,
                    password});
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Argument order must match createUser exactly, because the element names and positions come
      /// from its metadata.
      /// </summary>
      public System.IAsyncResult BegincreateUser(string accessToken, string clientele, string name, string password, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("createUser", new object[] {
                    accessToken,
                    clientele,
                    name,
                    password}, callback, asyncState);
      }
      
      public string[] EndcreateUser(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// No return attribute, because nothing is returned. Invoke's reply is discarded, and success
      /// is signalled only by the absence of an exception.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void deleteUser(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        this.Invoke("deleteUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
      }
      
      public System.IAsyncResult BegindeleteUser(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("deleteUser", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      /// <summary>
      /// EndInvoke is still required. It waits for completion and rethrows any fault, which is the
      /// only way a failed asynchronous delete is reported.
      /// </summary>
      public void EnddeleteUser(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Three arguments, with no domain element, in the same style as createUser. The new group's
      /// details come back as a string array.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] createGroup(string accessToken, string clientele, string name) {
        object[] results = this.Invoke("createGroup", new object[] {
                    accessToken,
                    clientele,
                    name});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BegincreateGroup(string accessToken, string clientele, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("createGroup", new object[] {
                    accessToken,
                    clientele,
                    name}, callback, asyncState);
      }
      
      public string[] EndcreateGroup(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Void deletion taking the domain, unlike createGroup. Completion without an exception is
      /// the only success signal.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void deleteGroup(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        this.Invoke("deleteGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
      }
      
      public System.IAsyncResult BegindeleteGroup(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("deleteGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      /// <summary>
      /// Discards the reply but still rethrows failures of the asynchronous delete.
      /// </summary>
      public void EnddeleteGroup(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Void state change. Repeating it for an already enabled account is passed to the server
      /// unchanged, since nothing is checked here.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void enableUserAccount(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        this.Invoke("enableUserAccount", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
      }
      
      public System.IAsyncResult BeginenableUserAccount(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("enableUserAccount", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public void EndenableUserAccount(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Opposite of enableUserAccount with the same four arguments. Calling order between the two
      /// is entirely up to the caller.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void disableUserAccount(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        this.Invoke("disableUserAccount", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
      }
      
      public System.IAsyncResult BegindisableUserAccount(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("disableUserAccount", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public void EnddisableUserAccount(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Group counterpart of enableUserAccount, using the same argument order.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void enableGroup(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        this.Invoke("enableGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
      }
      
      public System.IAsyncResult BeginenableGroup(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("enableGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public void EndenableGroup(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Group counterpart of disableUserAccount.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void disableGroup(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        this.Invoke("disableGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
      }
      
      public System.IAsyncResult BegindisableGroup(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("disableGroup", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      public void EnddisableGroup(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Six arguments: the member with its type, then the containing entity with its type. The
      /// type strings are sent unchecked, so the accepted values are whatever the server defines.
      /// Swapping member and memberOf compiles and sends the relationship reversed.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void addMembership(
                  string accessToken, 
                  string clientele, 
                  string member, 
                  string memberType, 
                  string memberOf, 
                  string memberOfType) {
        // Array order must follow the signature: token, clientele, member, memberType, memberOf,
        // memberOfType.
        this.Invoke("addMembership", new object[] {
                    accessToken,
                    clientele,
                    member,
                    memberType,
                    memberOf,
                    memberOfType});
      }
      
      public System.IAsyncResult BeginaddMembership(string accessToken, string clientele, string member, string memberType, string memberOf, string memberOfType, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("addMembership", new object[] {
                    accessToken,
                    clientele,
                    member,
                    memberType,
                    memberOf,
                    memberOfType}, callback, asyncState);
      }
      
      public void EndaddMembership(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Same six-argument shape as addMembership, so a removal must describe the relationship
      /// exactly as it was added.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void removeMembership(
                  string accessToken, 
                  string clientele, 
                  string member, 
                  string memberType, 
                  string memberOf, 
                  string memberOfType) {
        this.Invoke("removeMembership", new object[] {
                    accessToken,
                    clientele,
                    member,
                    memberType,
                    memberOf,
                    memberOfType});
      }
      
      public System.IAsyncResult BeginremoveMembership(string accessToken, string clientele, string member, string memberType, string memberOf, string memberOfType, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("removeMembership", new object[] {
                    accessToken,
                    clientele,
                    member,
                    memberType,
                    memberOf,
                    memberOfType}, callback, asyncState);
      }
      
      /// <summary>
      /// Rethrows any failure of the asynchronous removal; otherwise returns nothing.
      /// </summary>
      public void EndremoveMembership(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// The modified array goes out as one argument after the token. Which entities it targets is
      /// encoded in its entries, since no clientele or domain is sent separately.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] setUserAttributes(string accessToken, string[] modified) {
        object[] results = this.Invoke("setUserAttributes", new object[] {
                    accessToken,
                    modified});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BeginsetUserAttributes(string accessToken, string[] modified, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setUserAttributes", new object[] {
                    accessToken,
                    modified}, callback, asyncState);
      }
      
      public string[] EndsetUserAttributes(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Group counterpart of setUserAttributes, with the same two-argument shape and a string
      /// array result.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string[] setGroupAttributes(string accessToken, string[] modified) {
        object[] results = this.Invoke("setGroupAttributes", new object[] {
                    accessToken,
                    modified});
        return ((string[])(results[0]));
      }
      
      public System.IAsyncResult BeginsetGroupAttributes(string accessToken, string[] modified, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setGroupAttributes", new object[] {
                    accessToken,
                    modified}, callback, asyncState);
      }
      
      public string[] EndsetGroupAttributes(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
      }
      
      /// <summary>
      /// Unlike the other operations, this sends no access token. The first element is the
      /// clientele, followed by domain, name, old password and new password, five elements in all.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void changePassword(
                  string clientele, 
                  string domain, 
                  string name, 
                  string oldPasswd, 
                  string newPasswd) {
        // The array mirrors that five-element order. Inserting a token here would shift every
        // element and break the match with the signature.
        this.Invoke("changePassword", new object[] {
                    clientele,
                    domain,
                    name,
                    oldPasswd,
                    newPasswd});
      }
      
      /// <summary>
      /// Carries the same five tokenless arguments as changePassword.
      /// </summary>
      public System.IAsyncResult BeginchangePassword(string clientele, string domain, string name, string oldPasswd, string newPasswd, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("changePassword", new object[] {
                    clientele,
                    domain,
                    name,
                    oldPasswd,
                    newPasswd}, callback, asyncState);
      }

      public void EndchangePassword(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }

      /// <summary>
      /// Sends token, clientele, name and the new password, with no domain and no old password,
      /// unlike changePassword.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      public void resetPassword(
                  string accessToken, 
                  string clientele, 
                  string name, 
                  string newPasswd) {
        this.Invoke("resetPassword", new object[] {
                    accessToken,
                    clientele,
                    name,
                    newPasswd});
      }
      
      public System.IAsyncResult BeginresetPassword(string accessToken, string clientele, string name, string newPasswd, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("resetPassword", new object[] {
                    accessToken,
                    clientele,
                    name,
                    newPasswd}, callback, asyncState);
      }
      
      public void EndresetPassword(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
      }
      
      /// <summary>
      /// Returns a single string, as the isImported checks do. The cast leaves it uninterpreted, so
      /// the meaning of its values belongs to the server.
      /// </summary>
      [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="urn:ServiceInterfaceUserGroup", ResponseNamespace="urn:ServiceInterfaceUserGroup")]
      [return: System.Xml.Serialization.SoapElementAttribute("result")]
      public string getAccountState(
                  string accessToken, 
                  string clientele, 
                  string domain, 
                  string name) {
        object[] results = this.Invoke("getAccountState", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name});
        return ((string)(results[0]));
      }
      
      public System.IAsyncResult BegingetAccountState(string accessToken, string clientele, string domain, string name, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAccountState", new object[] {
                    accessToken,
                    clientele,
                    domain,
                    name}, callback, asyncState);
      }
      
      /// <summary>
      /// Waits for the request started by BegingetAccountState and returns its single string reply,
      /// rethrowing any failure.
      /// </summary>
      public string EndgetAccountState(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
      }
    }
}
