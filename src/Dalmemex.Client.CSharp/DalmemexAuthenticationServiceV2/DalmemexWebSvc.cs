namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", ConfigurationName="DalmemexAuthenticationServiceV2.DalmemexWebSvc")]
    public interface DalmemexWebSvc {
        
        // CODEGEN: Generating message contract since the wrapper name (getProductVersionRequest) of message getProductVersionRequest does not match the default value (getProductVersion)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getProductVersionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getProductVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getProductVersionResponse getProductVersion(getProductVersionRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (isDalmemexAdminRequest) of message isDalmemexAdminRequest does not match the default value (isDalmemexAdmin)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/isDalmemexAdminRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/isDalmemexAdminResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
  [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        isDalmemexAdminResponse isDalmemexAdmin(isDalmemexAdminRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (helloAuthenticationRequest) of message helloAuthenticationRequest does not match the default value (helloAuthentication)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/helloAuthenticationRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/helloAuthenticationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        helloAuthenticationResponse helloAuthentication(helloAuthenticationRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getAuthenticationVersionRequest) of message getAuthenticationVersionRequest does not match the default value (getAuthenticationVersion)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getAuthenticationVersionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getAuthenticationVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getAuthenticationVersionResponse getAuthenticationVersion(getAuthenticationVersionRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (authenticateWithPasswordRequest) of message authenticateWithPasswordRequest does not match the default value (authenticateWithPassword)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateWithPasswordRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateWithPasswordResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        authenticateWithPasswordResponse authenticateWithPassword(authenticateWithPasswordRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (requestTicketForResourceRequest) of message requestTicketForResourceRequest does not match the default value (requestTicketForResource)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        requestTicketForResourceResponse requestTicketForResource(requestTicketForResourceRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (requestTicketForResourceWithClientDataRequest) of message requestTicketForResourceWithClientDataRequest does not match the default value (requestTicketForResourceWithClientData)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForResourceWithClientDataRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForResourceWithClientDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        requestTicketForResourceWithClientDataResponse requestTicketForResourceWithClientData(requestTicketForResourceWithClientDataRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (requestTicketForUserRequest) of message requestTicketForUserRequest does not match the default value (requestTicketForUser)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        requestTicketForUserResponse requestTicketForUser(requestTicketForUserRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (requestTicketForUserWithClientDataRequest) of message requestTicketForUserWithClientDataRequest does not match the default value (requestTicketForUserWithClientData)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForUserWithClientDataRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/requestTicketForUserWithClientDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        requestTicketForUserWithClientDataResponse requestTicketForUserWithClientData(requestTicketForUserWithClientDataRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (activateResourceRequest) of message activateResourceRequest does not match the default value (activateResource)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/activateResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/activateResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        activateResourceResponse activateResource(activateResourceRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (deactivateResourceRequest) of message deactivateResourceRequest does not match the default value (deactivateResource)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/deactivateResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/deactivateResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        deactivateResourceResponse deactivateResource(deactivateResourceRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (bindResourceRequest) of message bindResourceRequest does not match the default value (bindResource)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/bindResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/bindResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        bindResourceResponse bindResource(bindResourceRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (unbindResourceRequest) of message unbindResourceRequest does not match the default value (unbindResource)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/unbindResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/unbindResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        unbindResourceResponse unbindResource(unbindResourceRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getResourceByIDRequest) of message getResourceByIDRequest does not match the default value (getResourceByID)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getResourceByIDRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getResourceByIDResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getResourceByIDResponse getResourceByID(getResourceByIDRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getResourceListRequest) of message getResourceListRequest does not match the default value (getResourceList)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getResourceListRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getResourceListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getResourceListResponse getResourceList(getResourceListRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getAllResourcesRequest) of message getAllResourcesRequest does not match the default value (getAllResources)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getAllResourcesRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getAllResourcesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getAllResourcesResponse getAllResources(getAllResourcesRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (listRegisteredAuthenticationHandlersRequest) of message listRegisteredAuthenticationHandlersRequest does not match the default value (listRegisteredAuthenticationHandlers)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/listRegisteredAuthenticationHandlersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/listRegisteredAuthenticationHandlersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        listRegisteredAuthenticationHandlersResponse listRegisteredAuthenticationHandlers(listRegisteredAuthenticationHandlersRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (listInstalledAuthenticationHandlersRequest) of message listInstalledAuthenticationHandlersRequest does not match the default value (listInstalledAuthenticationHandlers)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/listInstalledAuthenticationHandlersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/listInstalledAuthenticationHandlersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        listInstalledAuthenticationHandlersResponse listInstalledAuthenticationHandlers(listInstalledAuthenticationHandlersRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getInstalledAuthenticationHandlerRequest) of message getInstalledAuthenticationHandlerRequest does not match the default value (getInstalledAuthenticationHandler)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getInstalledAuthenticationHandlerRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getInstalledAuthenticationHandlerResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getInstalledAuthenticationHandlerResponse getInstalledAuthenticationHandler(getInstalledAuthenticationHandlerRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (removeInstalledAuthenticationHandlerRequest) of message removeInstalledAuthenticationHandlerRequest does not match the default value (removeInstalledAuthenticationHandler)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/removeInstalledAuthenticationHandlerRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/removeInstalledAuthenticationHandlerResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        removeInstalledAuthenticationHandlerResponse removeInstalledAuthenticationHandler(removeInstalledAuthenticationHandlerRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (setAuthenticationHandlerPriorityRequest) of message setAuthenticationHandlerPriorityRequest does not match the default value (setAuthenticationHandlerPriority)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setAuthenticationHandlerPriorityRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setAuthenticationHandlerPriorityResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        setAuthenticationHandlerPriorityResponse setAuthenticationHandlerPriority(setAuthenticationHandlerPriorityRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (setAuthenticationHandlerStatusRequest) of message setAuthenticationHandlerStatusRequest does not match the default value (setAuthenticationHandlerStatus)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setAuthenticationHandlerStatusRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setAuthenticationHandlerStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        setAuthenticationHandlerStatusResponse setAuthenticationHandlerStatus(setAuthenticationHandlerStatusRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (setAuthenticationHandlerScopeRequest) of message setAuthenticationHandlerScopeRequest does not match the default value (setAuthenticationHandlerScope)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setAuthenticationHandlerScopeRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setAuthenticationHandlerScopeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        setAuthenticationHandlerScopeResponse setAuthenticationHandlerScope(setAuthenticationHandlerScopeRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (createAuthenticationHandlerRequest) of message createAuthenticationHandlerRequest does not match the default value (createAuthenticationHandler)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/createAuthenticationHandlerRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/createAuthenticationHandlerResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        createAuthenticationHandlerResponse createAuthenticationHandler(createAuthenticationHandlerRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (modifyAuthenticationHandlerRequest) of message modifyAuthenticationHandlerRequest does not match the default value (modifyAuthenticationHandler)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/modifyAuthenticationHandlerRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/modifyAuthenticationHandlerResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        modifyAuthenticationHandlerResponse modifyAuthenticationHandler(modifyAuthenticationHandlerRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (authenticateHTTPRequest) of message authenticateHTTPRequest does not match the default value (authenticateHTTP)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateHTTPRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateHTTPResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        authenticateHTTPResponse authenticateHTTP(authenticateHTTPRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (authenticateCredentialsRequest) of message authenticateCredentialsRequest does not match the default value (authenticateCredentials)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateCredentialsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateCredentialsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        authenticateCredentialsResponse authenticateCredentials(authenticateCredentialsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (authenticateTokenRequest) of message authenticateTokenRequest does not match the default value (authenticateToken)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateTokenRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateTokenResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        authenticateTokenResponse authenticateToken(authenticateTokenRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (setReferralWhiteListRequest) of message setReferralWhiteListRequest does not match the default value (setReferralWhiteList)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setReferralWhiteListRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/setReferralWhiteListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        setReferralWhiteListResponse setReferralWhiteList(setReferralWhiteListRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getReferralWhiteListRequest) of message getReferralWhiteListRequest does not match the default value (getReferralWhiteList)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getReferralWhiteListRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getReferralWhiteListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getReferralWhiteListResponse getReferralWhiteList(getReferralWhiteListRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ResetPasswordRequest) of message ResetPasswordRequest does not match the default value (ResetPassword)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/ResetPasswordRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/ResetPasswordResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        ResetPasswordResponse ResetPassword(ResetPasswordRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (validateTicketRequest) of message validateTicketRequest does not match the default value (validateTicket)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/validateTicketRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/validateTicketResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        validateTicketResponse validateTicket(validateTicketRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (getConfigRequest) of message getConfigRequest does not match the default value (getConfig)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getConfigRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/getConfigResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        getConfigResponse getConfig(getConfigRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (authenticateRequest) of message authenticateRequest does not match the default value (authenticate)
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexWebSvc/authenticateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        authenticateResponse authenticate(authenticateRequest request);
    }
}
