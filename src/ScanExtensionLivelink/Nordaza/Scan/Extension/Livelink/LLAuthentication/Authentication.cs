// The authentication service client that the records management session (RMSession in
// NewFolderForm.cs) signs in with before it calls the records management service; the completion
// delegates of IQuestClient.cs name its event arguments. Only AuthenticateUser is called.
namespace Nordaza.Scan.Extension.Livelink.LLAuthentication {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name="BasicHttpBinding_Authentication", Namespace="urn:Authentication.service.livelink.alravia.com")]
    public class Authentication : SoapHttpClientProtocol {

        /// <summary>
        /// Signs the user in and returns the token that the other services take in their
        /// authentication header.
        /// </summary>
        [SoapDocumentMethod("urn:Authentication.service.livelink.alravia.com/AuthenticateUser", RequestNamespace="urn:Authentication.service.livelink.alravia.com", ResponseNamespace="urn:Authentication.service.livelink.alravia.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string AuthenticateUser(string userName, string userPassword) {
            object[] results = this.Invoke("AuthenticateUser", new object[] { userName, userPassword });
            return (string)results[0];
        }
    }

    public class TokenCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] results;
        internal TokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { RaiseExceptionIfNecessary(); return (string)results[0]; } }
    }

    public class CombineApplicationTokenCompletedEventArgs : TokenCompletedEventArgs {
        internal CombineApplicationTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class AuthenticateUserCompletedEventArgs : TokenCompletedEventArgs {
        internal AuthenticateUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ImpersonateApplicationCompletedEventArgs : TokenCompletedEventArgs {
        internal ImpersonateApplicationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class AuthenticateUserWithApplicationTokenCompletedEventArgs : TokenCompletedEventArgs {
        internal AuthenticateUserWithApplicationTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class AuthenticateApplicationCompletedEventArgs : TokenCompletedEventArgs {
        internal AuthenticateApplicationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
