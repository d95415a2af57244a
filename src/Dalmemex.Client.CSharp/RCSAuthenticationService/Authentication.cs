namespace Dalmemex.Client.CSharp.RCSAuthenticationService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:authws.services.ecm.alravia.com", ConfigurationName="RCSAuthenticationService.Authentication")]
    public interface Authentication
    {

        [System.ServiceModel.FaultContractAttribute(typeof(Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithToken:Fault:Authent" +
            "icationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateWithTokenResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticateWithTokenResponse AuthenticateWithToken(Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticateWithTokenRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:GetResourceId:Fault:Authenticati" +
            "onException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:GetResourceIdRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:GetResourceIdResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Dalmemex.Client.CSharp.RCSAuthenticationService.GetResourceIdResponse GetResourceId(Dalmemex.Client.CSharp.RCSAuthenticationService.GetResourceIdRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:GetTicketForUser:Fault:Authentic" +
            "ationException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:GetTicketForUserRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:GetTicketForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Dalmemex.Client.CSharp.RCSAuthenticationService.GetTicketForUserResponse GetTicketForUser(Dalmemex.Client.CSharp.RCSAuthenticationService.GetTicketForUserRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticationException), Action="urn:authws.services.ecm.alravia.com:Authentication:Authenticate:Fault:Authenticati" +
            "onException", Name="AuthenticationException", Namespace="urn:api.ecm.alravia.com")]
        [System.ServiceModel.OperationContractAttribute(Action="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateRequest", ReplyAction="urn:authws.services.ecm.alravia.com:Authentication:AuthenticateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticateResponse Authenticate(Dalmemex.Client.CSharp.RCSAuthenticationService.AuthenticateRequest request);
    }
}
