namespace Dalmemex.Client.CSharp.DalmemexAuthenticationServiceV2 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DalmemexWebSvcClient : System.ServiceModel.ClientBase<DalmemexWebSvc>, DalmemexWebSvc {

        /// <remarks/>
        public DalmemexWebSvcClient() {
        }

        /// <remarks/>
        public DalmemexWebSvcClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        /// <remarks/>
        public DalmemexWebSvcClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public DalmemexWebSvcClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public DalmemexWebSvcClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProductVersionResponse DalmemexWebSvc.getProductVersion(getProductVersionRequest request) {
            return base.Channel.getProductVersion(request);
        }

        /// <remarks/>
        public string getProductVersion(ref OTAuthentication OTAuthentication) {
            getProductVersionRequest inValue = new getProductVersionRequest();
            inValue.OTAuthentication = OTAuthentication;
            getProductVersionResponse retVal = ((DalmemexWebSvc)(this)).getProductVersion(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isDalmemexAdminResponse DalmemexWebSvc.isDalmemexAdmin(isDalmemexAdminRequest request) {
            return base.Channel.isDalmemexAdmin(request);
        }

        /// <remarks/>
        public bool isDalmemexAdmin(ref OTAuthentication OTAuthentication) {
            isDalmemexAdminRequest inValue = new isDalmemexAdminRequest();
            inValue.OTAuthentication = OTAuthentication;
            isDalmemexAdminResponse retVal = ((DalmemexWebSvc)(this)).isDalmemexAdmin(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        helloAuthenticationResponse DalmemexWebSvc.helloAuthentication(helloAuthenticationRequest request) {
            return base.Channel.helloAuthentication(request);
        }

        /// <remarks/>
        public string helloAuthentication(ref OTAuthentication OTAuthentication, string name) {
            helloAuthenticationRequest inValue = new helloAuthenticationRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.name = name;
            helloAuthenticationResponse retVal = ((DalmemexWebSvc)(this)).helloAuthentication(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAuthenticationVersionResponse DalmemexWebSvc.getAuthenticationVersion(getAuthenticationVersionRequest request) {
            return base.Channel.getAuthenticationVersion(request);
        }

        /// <remarks/>
        public long getAuthenticationVersion(ref OTAuthentication OTAuthentication) {
            getAuthenticationVersionRequest inValue = new getAuthenticationVersionRequest();
            inValue.OTAuthentication = OTAuthentication;
            getAuthenticationVersionResponse retVal = ((DalmemexWebSvc)(this)).getAuthenticationVersion(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        authenticateWithPasswordResponse DalmemexWebSvc.authenticateWithPassword(authenticateWithPasswordRequest request) {
            return base.Channel.authenticateWithPassword(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 authenticateWithPassword(ref OTAuthentication OTAuthentication, string userName, string password, string resourceId) {
            authenticateWithPasswordRequest inValue = new authenticateWithPasswordRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userName = userName;
            inValue.password = password;
            inValue.resourceId = resourceId;
            authenticateWithPasswordResponse retVal = ((DalmemexWebSvc)(this)).authenticateWithPassword(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        requestTicketForResourceResponse DalmemexWebSvc.requestTicketForResource(requestTicketForResourceRequest request) {
            return base.Channel.requestTicketForResource(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 requestTicketForResource(ref OTAuthentication OTAuthentication, string ticket, string resourceId, string targetResourceId) {
            requestTicketForResourceRequest inValue = new requestTicketForResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.ticket = ticket;
            inValue.resourceId = resourceId;
            inValue.targetResourceId = targetResourceId;
            requestTicketForResourceResponse retVal = ((DalmemexWebSvc)(this)).requestTicketForResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        requestTicketForResourceWithClientDataResponse DalmemexWebSvc.requestTicketForResourceWithClientData(requestTicketForResourceWithClientDataRequest request) {
            return base.Channel.requestTicketForResourceWithClientData(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 requestTicketForResourceWithClientData(ref OTAuthentication OTAuthentication, string ticket, string resourceId, string targetResourceId, dalmemexBasicAttribute[] clientData) {
            requestTicketForResourceWithClientDataRequest inValue = new requestTicketForResourceWithClientDataRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.ticket = ticket;
            inValue.resourceId = resourceId;
            inValue.targetResourceId = targetResourceId;
            inValue.clientData = clientData;
            requestTicketForResourceWithClientDataResponse retVal = ((DalmemexWebSvc)(this)).requestTicketForResourceWithClientData(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        requestTicketForUserResponse DalmemexWebSvc.requestTicketForUser(requestTicketForUserRequest request) {
            return base.Channel.requestTicketForUser(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 requestTicketForUser(ref OTAuthentication OTAuthentication, string username, string resourceId, string dalmemexTicket, byte[] authenticator) {
            requestTicketForUserRequest inValue = new requestTicketForUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.username = username;
            inValue.resourceId = resourceId;
            inValue.dalmemexTicket = dalmemexTicket;
            inValue.authenticator = authenticator;
            requestTicketForUserResponse retVal = ((DalmemexWebSvc)(this)).requestTicketForUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        requestTicketForUserWithClientDataResponse DalmemexWebSvc.requestTicketForUserWithClientData(requestTicketForUserWithClientDataRequest request) {
            return base.Channel.requestTicketForUserWithClientData(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 requestTicketForUserWithClientData(ref OTAuthentication OTAuthentication, string username, string resourceId, string dalmemexTicket, byte[] authenticator, dalmemexBasicAttribute[] clientData) {
            requestTicketForUserWithClientDataRequest inValue = new requestTicketForUserWithClientDataRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.username = username;
            inValue.resourceId = resourceId;
            inValue.dalmemexTicket = dalmemexTicket;
            inValue.authenticator = authenticator;
            inValue.clientData = clientData;
            requestTicketForUserWithClientDataResponse retVal = ((DalmemexWebSvc)(this)).requestTicketForUserWithClientData(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        activateResourceResponse DalmemexWebSvc.activateResource(activateResourceRequest request) {
            return base.Channel.activateResource(request);
        }

        /// <remarks/>
        public responseProcessResource activateResource(ref OTAuthentication OTAuthentication, string resourceId) {
            activateResourceRequest inValue = new activateResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceId = resourceId;
            activateResourceResponse retVal = ((DalmemexWebSvc)(this)).activateResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deactivateResourceResponse DalmemexWebSvc.deactivateResource(deactivateResourceRequest request) {
            return base.Channel.deactivateResource(request);
        }

        /// <remarks/>
        public responseProcessResource deactivateResource(ref OTAuthentication OTAuthentication, string resourceId, byte[] authenticator) {
            deactivateResourceRequest inValue = new deactivateResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceId = resourceId;
            inValue.authenticator = authenticator;
            deactivateResourceResponse retVal = ((DalmemexWebSvc)(this)).deactivateResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bindResourceResponse DalmemexWebSvc.bindResource(bindResourceRequest request) {
            return base.Channel.bindResource(request);
        }

        /// <remarks/>
        public responseProcessResource bindResource(ref OTAuthentication OTAuthentication, string resourceId, byte[] authenticator) {
            bindResourceRequest inValue = new bindResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceId = resourceId;
            inValue.authenticator = authenticator;
            bindResourceResponse retVal = ((DalmemexWebSvc)(this)).bindResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        unbindResourceResponse DalmemexWebSvc.unbindResource(unbindResourceRequest request) {
            return base.Channel.unbindResource(request);
        }

        /// <remarks/>
        public responseProcessResource unbindResource(ref OTAuthentication OTAuthentication, string resourceId, byte[] authenticator) {
            unbindResourceRequest inValue = new unbindResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceId = resourceId;
            inValue.authenticator = authenticator;
            unbindResourceResponse retVal = ((DalmemexWebSvc)(this)).unbindResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getResourceByIDResponse DalmemexWebSvc.getResourceByID(getResourceByIDRequest request) {
            return base.Channel.getResourceByID(request);
        }

        /// <remarks/>
        public responseProcessResource getResourceByID(ref OTAuthentication OTAuthentication, string resourceId) {
            getResourceByIDRequest inValue = new getResourceByIDRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceId = resourceId;
            getResourceByIDResponse retVal = ((DalmemexWebSvc)(this)).getResourceByID(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getResourceListResponse DalmemexWebSvc.getResourceList(getResourceListRequest request) {
            return base.Channel.getResourceList(request);
        }

        /// <remarks/>
        public responseProcessResource getResourceList(ref OTAuthentication OTAuthentication, dalmemexBasicAttribute[] filter) {
            getResourceListRequest inValue = new getResourceListRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.filter = filter;
            getResourceListResponse retVal = ((DalmemexWebSvc)(this)).getResourceList(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAllResourcesResponse DalmemexWebSvc.getAllResources(getAllResourcesRequest request) {
            return base.Channel.getAllResources(request);
        }

        /// <remarks/>
        public responseProcessResource getAllResources(ref OTAuthentication OTAuthentication, long boundFilter) {
            getAllResourcesRequest inValue = new getAllResourcesRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.boundFilter = boundFilter;
            getAllResourcesResponse retVal = ((DalmemexWebSvc)(this)).getAllResources(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listRegisteredAuthenticationHandlersResponse DalmemexWebSvc.listRegisteredAuthenticationHandlers(listRegisteredAuthenticationHandlersRequest request) {
            return base.Channel.listRegisteredAuthenticationHandlers(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler listRegisteredAuthenticationHandlers(ref OTAuthentication OTAuthentication) {
            listRegisteredAuthenticationHandlersRequest inValue = new listRegisteredAuthenticationHandlersRequest();
            inValue.OTAuthentication = OTAuthentication;
            listRegisteredAuthenticationHandlersResponse retVal = ((DalmemexWebSvc)(this)).listRegisteredAuthenticationHandlers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listInstalledAuthenticationHandlersResponse DalmemexWebSvc.listInstalledAuthenticationHandlers(listInstalledAuthenticationHandlersRequest request) {
            return base.Channel.listInstalledAuthenticationHandlers(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler listInstalledAuthenticationHandlers(ref OTAuthentication OTAuthentication) {
            listInstalledAuthenticationHandlersRequest inValue = new listInstalledAuthenticationHandlersRequest();
            inValue.OTAuthentication = OTAuthentication;
            listInstalledAuthenticationHandlersResponse retVal = ((DalmemexWebSvc)(this)).listInstalledAuthenticationHandlers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getInstalledAuthenticationHandlerResponse DalmemexWebSvc.getInstalledAuthenticationHandler(getInstalledAuthenticationHandlerRequest request) {
            return base.Channel.getInstalledAuthenticationHandler(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler getInstalledAuthenticationHandler(ref OTAuthentication OTAuthentication, string handlerName) {
            getInstalledAuthenticationHandlerRequest inValue = new getInstalledAuthenticationHandlerRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.handlerName = handlerName;
            getInstalledAuthenticationHandlerResponse retVal = ((DalmemexWebSvc)(this)).getInstalledAuthenticationHandler(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeInstalledAuthenticationHandlerResponse DalmemexWebSvc.removeInstalledAuthenticationHandler(removeInstalledAuthenticationHandlerRequest request) {
            return base.Channel.removeInstalledAuthenticationHandler(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler removeInstalledAuthenticationHandler(ref OTAuthentication OTAuthentication, string handlerName) {
            removeInstalledAuthenticationHandlerRequest inValue = new removeInstalledAuthenticationHandlerRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.handlerName = handlerName;
            removeInstalledAuthenticationHandlerResponse retVal = ((DalmemexWebSvc)(this)).removeInstalledAuthenticationHandler(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setAuthenticationHandlerPriorityResponse DalmemexWebSvc.setAuthenticationHandlerPriority(setAuthenticationHandlerPriorityRequest request) {
            return base.Channel.setAuthenticationHandlerPriority(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler setAuthenticationHandlerPriority(ref OTAuthentication OTAuthentication, string handlerName, int priority) {
            setAuthenticationHandlerPriorityRequest inValue = new setAuthenticationHandlerPriorityRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.handlerName = handlerName;
            inValue.priority = priority;
            setAuthenticationHandlerPriorityResponse retVal = ((DalmemexWebSvc)(this)).setAuthenticationHandlerPriority(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setAuthenticationHandlerStatusResponse DalmemexWebSvc.setAuthenticationHandlerStatus(setAuthenticationHandlerStatusRequest request) {
            return base.Channel.setAuthenticationHandlerStatus(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler setAuthenticationHandlerStatus(ref OTAuthentication OTAuthentication, string handlerName, bool enabled) {
            setAuthenticationHandlerStatusRequest inValue = new setAuthenticationHandlerStatusRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.handlerName = handlerName;
            inValue.enabled = enabled;
            setAuthenticationHandlerStatusResponse retVal = ((DalmemexWebSvc)(this)).setAuthenticationHandlerStatus(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setAuthenticationHandlerScopeResponse DalmemexWebSvc.setAuthenticationHandlerScope(setAuthenticationHandlerScopeRequest request) {
            return base.Channel.setAuthenticationHandlerScope(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler setAuthenticationHandlerScope(ref OTAuthentication OTAuthentication, string handlerName, string[] scopeList) {
            setAuthenticationHandlerScopeRequest inValue = new setAuthenticationHandlerScopeRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.handlerName = handlerName;
            inValue.scopeList = scopeList;
            setAuthenticationHandlerScopeResponse retVal = ((DalmemexWebSvc)(this)).setAuthenticationHandlerScope(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createAuthenticationHandlerResponse DalmemexWebSvc.createAuthenticationHandler(createAuthenticationHandlerRequest request) {
            return base.Channel.createAuthenticationHandler(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler createAuthenticationHandler(ref OTAuthentication OTAuthentication, authenticationHandlerInfo authenticationHandlerInfo) {
            createAuthenticationHandlerRequest inValue = new createAuthenticationHandlerRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.authenticationHandlerInfo = authenticationHandlerInfo;
            createAuthenticationHandlerResponse retVal = ((DalmemexWebSvc)(this)).createAuthenticationHandler(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        modifyAuthenticationHandlerResponse DalmemexWebSvc.modifyAuthenticationHandler(modifyAuthenticationHandlerRequest request) {
            return base.Channel.modifyAuthenticationHandler(request);
        }

        /// <remarks/>
        public responseAuthenticationHandler modifyAuthenticationHandler(ref OTAuthentication OTAuthentication, authenticationHandlerInfo authenticationHandlerInfo) {
            modifyAuthenticationHandlerRequest inValue = new modifyAuthenticationHandlerRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.authenticationHandlerInfo = authenticationHandlerInfo;
            modifyAuthenticationHandlerResponse retVal = ((DalmemexWebSvc)(this)).modifyAuthenticationHandler(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        authenticateHTTPResponse DalmemexWebSvc.authenticateHTTP(authenticateHTTPRequest request) {
            return base.Channel.authenticateHTTP(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 authenticateHTTP(ref OTAuthentication OTAuthentication, dalmemexBasicAttribute[] headers, dalmemexBasicAttribute[] cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator) {
            authenticateHTTPRequest inValue = new authenticateHTTPRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.headers = headers;
            inValue.cookies = cookies;
            inValue.remoteAddr = remoteAddr;
            inValue.remoteHost = remoteHost;
            inValue.targetResourceID = targetResourceID;
            inValue.authenticator = authenticator;
            authenticateHTTPResponse retVal = ((DalmemexWebSvc)(this)).authenticateHTTP(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        authenticateCredentialsResponse DalmemexWebSvc.authenticateCredentials(authenticateCredentialsRequest request) {
            return base.Channel.authenticateCredentials(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 authenticateCredentials(ref OTAuthentication OTAuthentication, string[] credentials, byte[] clientData, dalmemexBasicAttribute[] headers, dalmemexBasicAttribute[] cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator) {
            authenticateCredentialsRequest inValue = new authenticateCredentialsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.credentials = credentials;
            inValue.clientData = clientData;
            inValue.headers = headers;
            inValue.cookies = cookies;
            inValue.remoteAddr = remoteAddr;
            inValue.remoteHost = remoteHost;
            inValue.targetResourceID = targetResourceID;
            inValue.authenticator = authenticator;
            authenticateCredentialsResponse retVal = ((DalmemexWebSvc)(this)).authenticateCredentials(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        authenticateTokenResponse DalmemexWebSvc.authenticateToken(authenticateTokenRequest request) {
            return base.Channel.authenticateToken(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 authenticateToken(ref OTAuthentication OTAuthentication, byte[] tokenBinary, byte[] continuationContext, byte[] clientData, dalmemexBasicAttribute[] headers, dalmemexBasicAttribute[] cookies, string remoteAddr, string remoteHost, string targetResourceID, byte[] authenticator) {
            authenticateTokenRequest inValue = new authenticateTokenRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.tokenBinary = tokenBinary;
            inValue.continuationContext = continuationContext;
            inValue.clientData = clientData;
            inValue.headers = headers;
            inValue.cookies = cookies;
            inValue.remoteAddr = remoteAddr;
            inValue.remoteHost = remoteHost;
            inValue.targetResourceID = targetResourceID;
            inValue.authenticator = authenticator;
            authenticateTokenResponse retVal = ((DalmemexWebSvc)(this)).authenticateToken(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setReferralWhiteListResponse DalmemexWebSvc.setReferralWhiteList(setReferralWhiteListRequest request) {
            return base.Channel.setReferralWhiteList(request);
        }

        /// <remarks/>
        public responseGetList setReferralWhiteList(ref OTAuthentication OTAuthentication, string[] referralList) {
            setReferralWhiteListRequest inValue = new setReferralWhiteListRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.referralList = referralList;
            setReferralWhiteListResponse retVal = ((DalmemexWebSvc)(this)).setReferralWhiteList(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getReferralWhiteListResponse DalmemexWebSvc.getReferralWhiteList(getReferralWhiteListRequest request) {
            return base.Channel.getReferralWhiteList(request);
        }

        /// <remarks/>
        public responseGetList getReferralWhiteList(ref OTAuthentication OTAuthentication) {
            getReferralWhiteListRequest inValue = new getReferralWhiteListRequest();
            inValue.OTAuthentication = OTAuthentication;
            getReferralWhiteListResponse retVal = ((DalmemexWebSvc)(this)).getReferralWhiteList(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ResetPasswordResponse DalmemexWebSvc.ResetPassword(ResetPasswordRequest request) {
            return base.Channel.ResetPassword(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 ResetPassword(ref OTAuthentication OTAuthentication, string userID, string newPassword, string oldPassword) {
            ResetPasswordRequest inValue = new ResetPasswordRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            inValue.newPassword = newPassword;
            inValue.oldPassword = oldPassword;
            ResetPasswordResponse retVal = ((DalmemexWebSvc)(this)).ResetPassword(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        validateTicketResponse DalmemexWebSvc.validateTicket(validateTicketRequest request) {
            return base.Channel.validateTicket(request);
        }

        /// <remarks/>
        public ticketResponse validateTicket(ref OTAuthentication OTAuthentication, string token, string resourceId, byte[] authenticator) {
            validateTicketRequest inValue = new validateTicketRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.token = token;
            inValue.resourceId = resourceId;
            inValue.authenticator = authenticator;
            validateTicketResponse retVal = ((DalmemexWebSvc)(this)).validateTicket(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConfigResponse DalmemexWebSvc.getConfig(getConfigRequest request) {
            return base.Channel.getConfig(request);
        }

        /// <remarks/>
        public responseGetAttributes getConfig(ref OTAuthentication OTAuthentication, string clientType) {
            getConfigRequest inValue = new getConfigRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.clientType = clientType;
            getConfigResponse retVal = ((DalmemexWebSvc)(this)).getConfig(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        authenticateResponse DalmemexWebSvc.authenticate(authenticateRequest request) {
            return base.Channel.authenticate(request);
        }

        /// <remarks/>
        public responseAuthenticateV2 authenticate(ref OTAuthentication OTAuthentication, byte[] tokenBinary, string id) {
            authenticateRequest inValue = new authenticateRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.tokenBinary = tokenBinary;
            inValue.id = id;
            authenticateResponse retVal = ((DalmemexWebSvc)(this)).authenticate(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
    }
}
