namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class DalmemexUserGroupWebSvcClient : System.ServiceModel.ClientBase<DalmemexUserGroupWebSvc>, DalmemexUserGroupWebSvc {
        
        public DalmemexUserGroupWebSvcClient() {
        }
        
        public DalmemexUserGroupWebSvcClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DalmemexUserGroupWebSvcClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DalmemexUserGroupWebSvcClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DalmemexUserGroupWebSvcClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createResourceResponse1 DalmemexUserGroupWebSvc.createResource(createResourceRequest request) {
            return base.Channel.createResource(request);
        }
        
        public resourceConfigResponse createResource(ref OTAuthentication OTAuthentication, resourceConfigParam resourceConfigParam) {
            createResourceRequest inValue = new createResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceConfigParam = resourceConfigParam;
            createResourceResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConnectionParamInformationResponse1 DalmemexUserGroupWebSvc.getConnectionParamInformation(getConnectionParamInformationRequest request) {
            return base.Channel.getConnectionParamInformation(request);
        }
        
        public resourceConfigResponse getConnectionParamInformation(ref OTAuthentication OTAuthentication, string connectorId) {
            getConnectionParamInformationRequest inValue = new getConnectionParamInformationRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.connectorId = connectorId;
            getConnectionParamInformationResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getConnectionParamInformation(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteResourceResponse1 DalmemexUserGroupWebSvc.deleteResource(deleteResourceRequest request) {
            return base.Channel.deleteResource(request);
        }
        
        public resourceConfigResponse deleteResource(ref OTAuthentication OTAuthentication, string resourceName) {
            deleteResourceRequest inValue = new deleteResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceName = resourceName;
            deleteResourceResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setResourceStatusResponse1 DalmemexUserGroupWebSvc.setResourceStatus(setResourceStatusRequest request) {
            return base.Channel.setResourceStatus(request);
        }
        
        public resourceConfigResponse setResourceStatus(ref OTAuthentication OTAuthentication, string resourceName, int status) {
            setResourceStatusRequest inValue = new setResourceStatusRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceName = resourceName;
            inValue.status = status;
            setResourceStatusResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setResourceStatus(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAllAvailableResourcesResponse1 DalmemexUserGroupWebSvc.getAllAvailableResources(getAllAvailableResourcesRequest request) {
            return base.Channel.getAllAvailableResources(request);
        }
        
        public resourceConfigResponse getAllAvailableResources(ref OTAuthentication OTAuthentication) {
            getAllAvailableResourcesRequest inValue = new getAllAvailableResourcesRequest();
            inValue.OTAuthentication = OTAuthentication;
            getAllAvailableResourcesResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getAllAvailableResources(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateResourceResponse1 DalmemexUserGroupWebSvc.updateResource(updateResourceRequest request) {
            return base.Channel.updateResource(request);
        }
        
        public resourceConfigResponse updateResource(ref OTAuthentication OTAuthentication, resourceConfigParam resourceConfigParam) {
            updateResourceRequest inValue = new updateResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceConfigParam = resourceConfigParam;
            updateResourceResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).updateResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setResourceAcessRolesResponse1 DalmemexUserGroupWebSvc.setResourceAcessRoles(setResourceAcessRolesRequest request) {
            return base.Channel.setResourceAcessRoles(request);
        }
        
        public resourceConfigResponse setResourceAcessRoles(ref OTAuthentication OTAuthentication, string resourceName, accessRoleHeader[] accessRolesList) {
            setResourceAcessRolesRequest inValue = new setResourceAcessRolesRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceName = resourceName;
            inValue.accessRolesList = accessRolesList;
            setResourceAcessRolesResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setResourceAcessRoles(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConnectorsInfoResponse1 DalmemexUserGroupWebSvc.getConnectorsInfo(getConnectorsInfoRequest request) {
            return base.Channel.getConnectorsInfo(request);
        }
        
        public resourceConfigResponse getConnectorsInfo(ref OTAuthentication OTAuthentication) {
            getConnectorsInfoRequest inValue = new getConnectorsInfoRequest();
            inValue.OTAuthentication = OTAuthentication;
            getConnectorsInfoResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getConnectorsInfo(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setImpersonationResponse1 DalmemexUserGroupWebSvc.setImpersonation(setImpersonationRequest request) {
            return base.Channel.setImpersonation(request);
        }
        
        public resourceConfigResponse setImpersonation(ref OTAuthentication OTAuthentication, resourceConfigParam resourceConfigParam) {
            setImpersonationRequest inValue = new setImpersonationRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceConfigParam = resourceConfigParam;
            setImpersonationResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setImpersonation(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createAccessRoleResponse1 DalmemexUserGroupWebSvc.createAccessRole(createAccessRoleRequest request) {
            return base.Channel.createAccessRole(request);
        }
        
        public accessRoleConfigResponse createAccessRole(ref OTAuthentication OTAuthentication, accessRole accessRole) {
            createAccessRoleRequest inValue = new createAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRole = accessRole;
            createAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessRolesResponse1 DalmemexUserGroupWebSvc.getAccessRoles(getAccessRolesRequest request) {
            return base.Channel.getAccessRoles(request);
        }
        
        public accessRoleConfigResponse getAccessRoles(ref OTAuthentication OTAuthentication) {
            getAccessRolesRequest inValue = new getAccessRolesRequest();
            inValue.OTAuthentication = OTAuthentication;
            getAccessRolesResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getAccessRoles(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setAccessRoleMembersResponse1 DalmemexUserGroupWebSvc.setAccessRoleMembers(setAccessRoleMembersRequest request) {
            return base.Channel.setAccessRoleMembers(request);
        }
        
        public accessRoleConfigResponse setAccessRoleMembers(ref OTAuthentication OTAuthentication, string accessRoleName, accessRoleMembers accessRoleMembersList) {
            setAccessRoleMembersRequest inValue = new setAccessRoleMembersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.accessRoleMembersList = accessRoleMembersList;
            setAccessRoleMembersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setAccessRoleMembers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setAccessRoleResourcesResponse1 DalmemexUserGroupWebSvc.setAccessRoleResources(setAccessRoleResourcesRequest request) {
            return base.Channel.setAccessRoleResources(request);
        }
        
        public accessRoleConfigResponse setAccessRoleResources(ref OTAuthentication OTAuthentication, string accessRoleName, resourceConfig[] accessRoleResourcesList) {
            setAccessRoleResourcesRequest inValue = new setAccessRoleResourcesRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.accessRoleResourcesList = accessRoleResourcesList;
            setAccessRoleResourcesResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setAccessRoleResources(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateAccessRoleResponse1 DalmemexUserGroupWebSvc.updateAccessRole(updateAccessRoleRequest request) {
            return base.Channel.updateAccessRole(request);
        }
        
        public accessRoleConfigResponse updateAccessRole(ref OTAuthentication OTAuthentication, accessRole accessRole) {
            updateAccessRoleRequest inValue = new updateAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRole = accessRole;
            updateAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).updateAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setAccessRoleStatusResponse1 DalmemexUserGroupWebSvc.setAccessRoleStatus(setAccessRoleStatusRequest request) {
            return base.Channel.setAccessRoleStatus(request);
        }
        
        public accessRoleConfigResponse setAccessRoleStatus(ref OTAuthentication OTAuthentication, string accessRoleName, bool status) {
            setAccessRoleStatusRequest inValue = new setAccessRoleStatusRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.status = status;
            setAccessRoleStatusResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setAccessRoleStatus(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessRoleResponse1 DalmemexUserGroupWebSvc.getAccessRole(getAccessRoleRequest request) {
            return base.Channel.getAccessRole(request);
        }
        
        public accessRoleConfigResponse getAccessRole(ref OTAuthentication OTAuthentication, string accessRoleName) {
            getAccessRoleRequest inValue = new getAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            getAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteAccessRoleResponse1 DalmemexUserGroupWebSvc.deleteAccessRole(deleteAccessRoleRequest request) {
            return base.Channel.deleteAccessRole(request);
        }
        
        public accessRoleConfigResponse deleteAccessRole(ref OTAuthentication OTAuthentication, string accessRoleName) {
            deleteAccessRoleRequest inValue = new deleteAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            deleteAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        editAccessRoleResponse1 DalmemexUserGroupWebSvc.editAccessRole(editAccessRoleRequest request) {
            return base.Channel.editAccessRole(request);
        }
        
        public accessRoleConfigResponse editAccessRole(ref OTAuthentication OTAuthentication, accessRole accessRole) {
            editAccessRoleRequest inValue = new editAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRole = accessRole;
            editAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).editAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupOfAccessRolesResponse1 DalmemexUserGroupWebSvc.getGroupOfAccessRoles(getGroupOfAccessRolesRequest request) {
            return base.Channel.getGroupOfAccessRoles(request);
        }
        
        public accessRoleConfigResponse getGroupOfAccessRoles(ref OTAuthentication OTAuthentication, string resourceName) {
            getGroupOfAccessRolesRequest inValue = new getGroupOfAccessRolesRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceName = resourceName;
            getGroupOfAccessRolesResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroupOfAccessRoles(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeMembersFromAccessRoleResponse1 DalmemexUserGroupWebSvc.removeMembersFromAccessRole(removeMembersFromAccessRoleRequest request) {
            return base.Channel.removeMembersFromAccessRole(request);
        }
        
        public accessRoleConfigResponse removeMembersFromAccessRole(ref OTAuthentication OTAuthentication, string accessRoleName, accessRoleMembers accessRoleMembersList) {
            removeMembersFromAccessRoleRequest inValue = new removeMembersFromAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.accessRoleMembersList = accessRoleMembersList;
            removeMembersFromAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).removeMembersFromAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMembersToAccessRoleResponse1 DalmemexUserGroupWebSvc.addMembersToAccessRole(addMembersToAccessRoleRequest request) {
            return base.Channel.addMembersToAccessRole(request);
        }
        
        public accessRoleConfigResponse addMembersToAccessRole(ref OTAuthentication OTAuthentication, string accessRoleName, accessRoleMembers accessRoleMembersList) {
            addMembersToAccessRoleRequest inValue = new addMembersToAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.accessRoleMembersList = accessRoleMembersList;
            addMembersToAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).addMembersToAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeResourcesFromAccessRoleResponse1 DalmemexUserGroupWebSvc.removeResourcesFromAccessRole(removeResourcesFromAccessRoleRequest request) {
            return base.Channel.removeResourcesFromAccessRole(request);
        }
        
        public accessRoleConfigResponse removeResourcesFromAccessRole(ref OTAuthentication OTAuthentication, string accessRoleName, resourceConfig[] accessRoleResourcesList) {
            removeResourcesFromAccessRoleRequest inValue = new removeResourcesFromAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.accessRoleResourcesList = accessRoleResourcesList;
            removeResourcesFromAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).removeResourcesFromAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addResourcesToAccessRoleResponse1 DalmemexUserGroupWebSvc.addResourcesToAccessRole(addResourcesToAccessRoleRequest request) {
            return base.Channel.addResourcesToAccessRole(request);
        }
        
        public accessRoleConfigResponse addResourcesToAccessRole(ref OTAuthentication OTAuthentication, string accessRoleName, resourceConfig[] accessRoleResourcesList) {
            addResourcesToAccessRoleRequest inValue = new addResourcesToAccessRoleRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.accessRoleName = accessRoleName;
            inValue.accessRoleResourcesList = accessRoleResourcesList;
            addResourcesToAccessRoleResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).addResourcesToAccessRole(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProductVersionResponse1 DalmemexUserGroupWebSvc.getProductVersion(getProductVersionRequest request) {
            return base.Channel.getProductVersion(request);
        }
        
        public string getProductVersion(ref OTAuthentication OTAuthentication) {
            getProductVersionRequest inValue = new getProductVersionRequest();
            inValue.OTAuthentication = OTAuthentication;
            getProductVersionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getProductVersion(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isDalmemexAdminResponse1 DalmemexUserGroupWebSvc.isDalmemexAdmin(isDalmemexAdminRequest request) {
            return base.Channel.isDalmemexAdmin(request);
        }
        
        public bool isDalmemexAdmin(ref OTAuthentication OTAuthentication) {
            isDalmemexAdminRequest inValue = new isDalmemexAdminRequest();
            inValue.OTAuthentication = OTAuthentication;
            isDalmemexAdminResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).isDalmemexAdmin(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSystemConfigurationVersionResponse1 DalmemexUserGroupWebSvc.getSystemConfigurationVersion(getSystemConfigurationVersionRequest request) {
            return base.Channel.getSystemConfigurationVersion(request);
        }
        
        public long getSystemConfigurationVersion(ref OTAuthentication OTAuthentication) {
            getSystemConfigurationVersionRequest inValue = new getSystemConfigurationVersionRequest();
            inValue.OTAuthentication = OTAuthentication;
            getSystemConfigurationVersionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getSystemConfigurationVersion(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserPartitionsResponse1 DalmemexUserGroupWebSvc.getUserPartitions(getUserPartitionsRequest request) {
            return base.Channel.getUserPartitions(request);
        }
        
        public userGroupResponse getUserPartitions(ref OTAuthentication OTAuthentication) {
            getUserPartitionsRequest inValue = new getUserPartitionsRequest();
            inValue.OTAuthentication = OTAuthentication;
            getUserPartitionsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getUserPartitions(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserPartitionResponse1 DalmemexUserGroupWebSvc.getUserPartition(getUserPartitionRequest request) {
            return base.Channel.getUserPartition(request);
        }
        
        public userGroupResponse getUserPartition(ref OTAuthentication OTAuthentication, string id) {
            getUserPartitionRequest inValue = new getUserPartitionRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.id = id;
            getUserPartitionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getUserPartition(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        helloUserGroupResponse1 DalmemexUserGroupWebSvc.helloUserGroup(helloUserGroupRequest request) {
            return base.Channel.helloUserGroup(request);
        }
        
        public string helloUserGroup(ref OTAuthentication OTAuthentication, string name) {
            helloUserGroupRequest inValue = new helloUserGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.name = name;
            helloUserGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).helloUserGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listUserPartitionsResponse1 DalmemexUserGroupWebSvc.listUserPartitions(listUserPartitionsRequest request) {
            return base.Channel.listUserPartitions(request);
        }
        
        public userGroupResponse listUserPartitions(ref OTAuthentication OTAuthentication) {
            listUserPartitionsRequest inValue = new listUserPartitionsRequest();
            inValue.OTAuthentication = OTAuthentication;
            listUserPartitionsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listUserPartitions(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserResponse1 DalmemexUserGroupWebSvc.getUser(getUserRequest request) {
            return base.Channel.getUser(request);
        }
        
        public userGroupResponse getUser(ref OTAuthentication OTAuthentication, string userID) {
            getUserRequest inValue = new getUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            getUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getOrgUnitResponse1 DalmemexUserGroupWebSvc.getOrgUnit(getOrgUnitRequest request) {
            return base.Channel.getOrgUnit(request);
        }
        
        public userGroupResponse getOrgUnit(ref OTAuthentication OTAuthentication, string orgUnitID) {
            getOrgUnitRequest inValue = new getOrgUnitRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            getOrgUnitResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getOrgUnit(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listAllUsersResponse1 DalmemexUserGroupWebSvc.listAllUsers(listAllUsersRequest request) {
            return base.Channel.listAllUsers(request);
        }
        
        public userGroupResponse listAllUsers(ref OTAuthentication OTAuthentication, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listAllUsersRequest inValue = new listAllUsersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listAllUsersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listAllUsers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listAllUsersFromPartitionResponse1 DalmemexUserGroupWebSvc.listAllUsersFromPartition(listAllUsersFromPartitionRequest request) {
            return base.Channel.listAllUsersFromPartition(request);
        }
        
        public userGroupResponse listAllUsersFromPartition(ref OTAuthentication OTAuthentication, string userPartitionID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listAllUsersFromPartitionRequest inValue = new listAllUsersFromPartitionRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userPartitionID = userPartitionID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listAllUsersFromPartitionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listAllUsersFromPartition(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listAllGroupsResponse1 DalmemexUserGroupWebSvc.listAllGroups(listAllGroupsRequest request) {
            return base.Channel.listAllGroups(request);
        }
        
        public userGroupResponse listAllGroups(ref OTAuthentication OTAuthentication, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listAllGroupsRequest inValue = new listAllGroupsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listAllGroupsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listAllGroups(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listAllGroupsFromPartitionResponse1 DalmemexUserGroupWebSvc.listAllGroupsFromPartition(listAllGroupsFromPartitionRequest request) {
            return base.Channel.listAllGroupsFromPartition(request);
        }
        
        public userGroupResponse listAllGroupsFromPartition(ref OTAuthentication OTAuthentication, string userPartitionID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listAllGroupsFromPartitionRequest inValue = new listAllGroupsFromPartitionRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userPartitionID = userPartitionID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listAllGroupsFromPartitionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listAllGroupsFromPartition(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listOrgUnitChildrenResponse1 DalmemexUserGroupWebSvc.listOrgUnitChildren(listOrgUnitChildrenRequest request) {
            return base.Channel.listOrgUnitChildren(request);
        }
        
        public userGroupResponse listOrgUnitChildren(ref OTAuthentication OTAuthentication, string orgUnitID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listOrgUnitChildrenRequest inValue = new listOrgUnitChildrenRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listOrgUnitChildrenResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listOrgUnitChildren(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listOrgUnitUsersResponse1 DalmemexUserGroupWebSvc.listOrgUnitUsers(listOrgUnitUsersRequest request) {
            return base.Channel.listOrgUnitUsers(request);
        }
        
        public userGroupResponse listOrgUnitUsers(ref OTAuthentication OTAuthentication, string orgUnitID, bool subtree, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listOrgUnitUsersRequest inValue = new listOrgUnitUsersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            inValue.subtree = subtree;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listOrgUnitUsersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listOrgUnitUsers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listOrgUnitGroupsResponse1 DalmemexUserGroupWebSvc.listOrgUnitGroups(listOrgUnitGroupsRequest request) {
            return base.Channel.listOrgUnitGroups(request);
        }
        
        public userGroupResponse listOrgUnitGroups(ref OTAuthentication OTAuthentication, string orgUnitID, bool subtree, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listOrgUnitGroupsRequest inValue = new listOrgUnitGroupsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            inValue.subtree = subtree;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listOrgUnitGroupsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listOrgUnitGroups(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupsForUserResponse1 DalmemexUserGroupWebSvc.getGroupsForUser(getGroupsForUserRequest request) {
            return base.Channel.getGroupsForUser(request);
        }
        
        public userGroupResponse getGroupsForUser(ref OTAuthentication OTAuthentication, string userID) {
            getGroupsForUserRequest inValue = new getGroupsForUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            getGroupsForUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroupsForUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listGroupsForUserResponse1 DalmemexUserGroupWebSvc.listGroupsForUser(listGroupsForUserRequest request) {
            return base.Channel.listGroupsForUser(request);
        }
        
        public userGroupResponse listGroupsForUser(ref OTAuthentication OTAuthentication, string userID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listGroupsForUserRequest inValue = new listGroupsForUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listGroupsForUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listGroupsForUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessRolesForUserResponse1 DalmemexUserGroupWebSvc.getAccessRolesForUser(getAccessRolesForUserRequest request) {
            return base.Channel.getAccessRolesForUser(request);
        }
        
        public userGroupResponse getAccessRolesForUser(ref OTAuthentication OTAuthentication, string userID) {
            getAccessRolesForUserRequest inValue = new getAccessRolesForUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            getAccessRolesForUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getAccessRolesForUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessRolesForGroupResponse1 DalmemexUserGroupWebSvc.getAccessRolesForGroup(getAccessRolesForGroupRequest request) {
            return base.Channel.getAccessRolesForGroup(request);
        }
        
        public userGroupResponse getAccessRolesForGroup(ref OTAuthentication OTAuthentication, string groupID) {
            getAccessRolesForGroupRequest inValue = new getAccessRolesForGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            getAccessRolesForGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getAccessRolesForGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupsForGroupResponse1 DalmemexUserGroupWebSvc.getGroupsForGroup(getGroupsForGroupRequest request) {
            return base.Channel.getGroupsForGroup(request);
        }
        
        public userGroupResponse getGroupsForGroup(ref OTAuthentication OTAuthentication, string groupID) {
            getGroupsForGroupRequest inValue = new getGroupsForGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            getGroupsForGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroupsForGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listGroupsForGroupResponse1 DalmemexUserGroupWebSvc.listGroupsForGroup(listGroupsForGroupRequest request) {
            return base.Channel.listGroupsForGroup(request);
        }
        
        public userGroupResponse listGroupsForGroup(ref OTAuthentication OTAuthentication, string groupID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listGroupsForGroupRequest inValue = new listGroupsForGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listGroupsForGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listGroupsForGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupMembersResponse1 DalmemexUserGroupWebSvc.getGroupMembers(getGroupMembersRequest request) {
            return base.Channel.getGroupMembers(request);
        }
        
        public userGroupResponse getGroupMembers(ref OTAuthentication OTAuthentication, string groupID) {
            getGroupMembersRequest inValue = new getGroupMembersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            getGroupMembersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroupMembers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listGroupMembersResponse1 DalmemexUserGroupWebSvc.listGroupMembers(listGroupMembersRequest request) {
            return base.Channel.listGroupMembers(request);
        }
        
        public userGroupResponse listGroupMembers(ref OTAuthentication OTAuthentication, string groupID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listGroupMembersRequest inValue = new listGroupMembersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listGroupMembersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listGroupMembers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupMemberUsersResponse1 DalmemexUserGroupWebSvc.getGroupMemberUsers(getGroupMemberUsersRequest request) {
            return base.Channel.getGroupMemberUsers(request);
        }
        
        public userGroupResponse getGroupMemberUsers(ref OTAuthentication OTAuthentication, string groupID) {
            getGroupMemberUsersRequest inValue = new getGroupMemberUsersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            getGroupMemberUsersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroupMemberUsers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listGroupMemberUsersResponse1 DalmemexUserGroupWebSvc.listGroupMemberUsers(listGroupMemberUsersRequest request) {
            return base.Channel.listGroupMemberUsers(request);
        }
        
        public userGroupResponse listGroupMemberUsers(ref OTAuthentication OTAuthentication, string groupID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listGroupMemberUsersRequest inValue = new listGroupMemberUsersRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listGroupMemberUsersResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listGroupMemberUsers(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupMemberGroupsResponse1 DalmemexUserGroupWebSvc.getGroupMemberGroups(getGroupMemberGroupsRequest request) {
            return base.Channel.getGroupMemberGroups(request);
        }
        
        public userGroupResponse getGroupMemberGroups(ref OTAuthentication OTAuthentication, string groupID) {
            getGroupMemberGroupsRequest inValue = new getGroupMemberGroupsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            getGroupMemberGroupsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroupMemberGroups(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listGroupMemberGroupsResponse1 DalmemexUserGroupWebSvc.listGroupMemberGroups(listGroupMemberGroupsRequest request) {
            return base.Channel.listGroupMemberGroups(request);
        }
        
        public userGroupResponse listGroupMemberGroups(ref OTAuthentication OTAuthentication, string groupID, string filter, int pageSize, byte[] nextPageCookie, long countLimit) {
            listGroupMemberGroupsRequest inValue = new listGroupMemberGroupsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.filter = filter;
            inValue.pageSize = pageSize;
            inValue.nextPageCookie = nextPageCookie;
            inValue.countLimit = countLimit;
            listGroupMemberGroupsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).listGroupMemberGroups(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createSubGroupResponse1 DalmemexUserGroupWebSvc.createSubGroup(createSubGroupRequest request) {
            return base.Channel.createSubGroup(request);
        }
        
        public userGroupResponse createSubGroup(ref OTAuthentication OTAuthentication, string parentGroupID, string name, string description, attribute[] values) {
            createSubGroupRequest inValue = new createSubGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.parentGroupID = parentGroupID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            createSubGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createSubGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createUserResponse1 DalmemexUserGroupWebSvc.createUser(createUserRequest request) {
            return base.Channel.createUser(request);
        }
        
        public userGroupResponse createUser(ref OTAuthentication OTAuthentication, string orgUnitID, string name, string description, attribute[] values) {
            createUserRequest inValue = new createUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            createUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createOrgUnitResponse1 DalmemexUserGroupWebSvc.createOrgUnit(createOrgUnitRequest request) {
            return base.Channel.createOrgUnit(request);
        }
        
        public userGroupResponse createOrgUnit(ref OTAuthentication OTAuthentication, string parentOrgUnitID, string name, string description, attribute[] values) {
            createOrgUnitRequest inValue = new createOrgUnitRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.parentOrgUnitID = parentOrgUnitID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            createOrgUnitResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createOrgUnit(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createUserPartitionResponse1 DalmemexUserGroupWebSvc.createUserPartition(createUserPartitionRequest request) {
            return base.Channel.createUserPartition(request);
        }
        
        public userGroupResponse createUserPartition(ref OTAuthentication OTAuthentication, string name, string description, attribute[] values) {
            createUserPartitionRequest inValue = new createUserPartitionRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            createUserPartitionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createUserPartition(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteGroupResponse1 DalmemexUserGroupWebSvc.deleteGroup(deleteGroupRequest request) {
            return base.Channel.deleteGroup(request);
        }
        
        public userGroupResponse deleteGroup(ref OTAuthentication OTAuthentication, string groupID) {
            deleteGroupRequest inValue = new deleteGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            deleteGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteUserResponse1 DalmemexUserGroupWebSvc.deleteUser(deleteUserRequest request) {
            return base.Channel.deleteUser(request);
        }
        
        public userGroupResponse deleteUser(ref OTAuthentication OTAuthentication, string userID) {
            deleteUserRequest inValue = new deleteUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            deleteUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteOrgUnitResponse1 DalmemexUserGroupWebSvc.deleteOrgUnit(deleteOrgUnitRequest request) {
            return base.Channel.deleteOrgUnit(request);
        }
        
        public userGroupResponse deleteOrgUnit(ref OTAuthentication OTAuthentication, string orgUnitID) {
            deleteOrgUnitRequest inValue = new deleteOrgUnitRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            deleteOrgUnitResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteOrgUnit(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteUserPartitionResponse1 DalmemexUserGroupWebSvc.deleteUserPartition(deleteUserPartitionRequest request) {
            return base.Channel.deleteUserPartition(request);
        }
        
        public userGroupResponse deleteUserPartition(ref OTAuthentication OTAuthentication, string userPartitionID) {
            deleteUserPartitionRequest inValue = new deleteUserPartitionRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userPartitionID = userPartitionID;
            deleteUserPartitionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteUserPartition(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateGroupResponse1 DalmemexUserGroupWebSvc.updateGroup(updateGroupRequest request) {
            return base.Channel.updateGroup(request);
        }
        
        public userGroupResponse updateGroup(ref OTAuthentication OTAuthentication, string groupID, string name, string description, attribute[] values) {
            updateGroupRequest inValue = new updateGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            updateGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).updateGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateUserResponse1 DalmemexUserGroupWebSvc.updateUser(updateUserRequest request) {
            return base.Channel.updateUser(request);
        }
        
        public userGroupResponse updateUser(ref OTAuthentication OTAuthentication, string userID, string name, string description, attribute[] values) {
            updateUserRequest inValue = new updateUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            updateUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).updateUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateOrgUnitResponse1 DalmemexUserGroupWebSvc.updateOrgUnit(updateOrgUnitRequest request) {
            return base.Channel.updateOrgUnit(request);
        }
        
        public userGroupResponse updateOrgUnit(ref OTAuthentication OTAuthentication, string orgUnitID, string name, string description, attribute[] values) {
            updateOrgUnitRequest inValue = new updateOrgUnitRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            updateOrgUnitResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).updateOrgUnit(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateUserPartitionResponse1 DalmemexUserGroupWebSvc.updateUserPartition(updateUserPartitionRequest request) {
            return base.Channel.updateUserPartition(request);
        }
        
        public userGroupResponse updateUserPartition(ref OTAuthentication OTAuthentication, string userPartitionID, string description, attribute[] values) {
            updateUserPartitionRequest inValue = new updateUserPartitionRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userPartitionID = userPartitionID;
            inValue.description = description;
            inValue.values = values;
            updateUserPartitionResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).updateUserPartition(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDalmemexPasswordPolicyResponse1 DalmemexUserGroupWebSvc.getDalmemexPasswordPolicy(getDalmemexPasswordPolicyRequest request) {
            return base.Channel.getDalmemexPasswordPolicy(request);
        }
        
        public userGroupResponseV2 getDalmemexPasswordPolicy(ref OTAuthentication OTAuthentication, string partitionId) {
            getDalmemexPasswordPolicyRequest inValue = new getDalmemexPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.partitionId = partitionId;
            getDalmemexPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getDalmemexPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getPasswordPolicyResponse1 DalmemexUserGroupWebSvc.getPasswordPolicy(getPasswordPolicyRequest request) {
            return base.Channel.getPasswordPolicy(request);
        }
        
        public userGroupResponseV2 getPasswordPolicy(ref OTAuthentication OTAuthentication, string partitionId) {
            getPasswordPolicyRequest inValue = new getPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.partitionId = partitionId;
            getPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDalmemexDefaultPasswordPolicyResponse1 DalmemexUserGroupWebSvc.getDalmemexDefaultPasswordPolicy(getDalmemexDefaultPasswordPolicyRequest request) {
            return base.Channel.getDalmemexDefaultPasswordPolicy(request);
        }
        
        public userGroupResponseV2 getDalmemexDefaultPasswordPolicy(ref OTAuthentication OTAuthentication) {
            getDalmemexDefaultPasswordPolicyRequest inValue = new getDalmemexDefaultPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            getDalmemexDefaultPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getDalmemexDefaultPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDalmemexPasswordPolicyResponse1 DalmemexUserGroupWebSvc.setDalmemexPasswordPolicy(setDalmemexPasswordPolicyRequest request) {
            return base.Channel.setDalmemexPasswordPolicy(request);
        }
        
        public userGroupResponseV2 setDalmemexPasswordPolicy(ref OTAuthentication OTAuthentication, string partitionId, dalmemexPasswordPolicy DalmemexPasswordPolicy) {
            setDalmemexPasswordPolicyRequest inValue = new setDalmemexPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.partitionId = partitionId;
            inValue.DalmemexPasswordPolicy = DalmemexPasswordPolicy;
            setDalmemexPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setDalmemexPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setPasswordPolicyResponse1 DalmemexUserGroupWebSvc.setPasswordPolicy(setPasswordPolicyRequest request) {
            return base.Channel.setPasswordPolicy(request);
        }
        
        public userGroupResponseV2 setPasswordPolicy(ref OTAuthentication OTAuthentication, string partitionId, dalmemexPasswordPolicy passwordPolicy) {
            setPasswordPolicyRequest inValue = new setPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.partitionId = partitionId;
            inValue.passwordPolicy = passwordPolicy;
            setPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDalmemexDefaultPasswordPolicyResponse1 DalmemexUserGroupWebSvc.setDalmemexDefaultPasswordPolicy(setDalmemexDefaultPasswordPolicyRequest request) {
            return base.Channel.setDalmemexDefaultPasswordPolicy(request);
        }
        
        public userGroupResponseV2 setDalmemexDefaultPasswordPolicy(ref OTAuthentication OTAuthentication, dalmemexPasswordPolicy DalmemexPasswordPolicy) {
            setDalmemexDefaultPasswordPolicyRequest inValue = new setDalmemexDefaultPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.DalmemexPasswordPolicy = DalmemexPasswordPolicy;
            setDalmemexDefaultPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setDalmemexDefaultPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDefaultPasswordPolicyResponse1 DalmemexUserGroupWebSvc.setDefaultPasswordPolicy(setDefaultPasswordPolicyRequest request) {
            return base.Channel.setDefaultPasswordPolicy(request);
        }
        
        public userGroupResponseV2 setDefaultPasswordPolicy(ref OTAuthentication OTAuthentication, dalmemexPasswordPolicy passwordPolicy) {
            setDefaultPasswordPolicyRequest inValue = new setDefaultPasswordPolicyRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.passwordPolicy = passwordPolicy;
            setDefaultPasswordPolicyResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setDefaultPasswordPolicy(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CheckPasswordValidityResponse1 DalmemexUserGroupWebSvc.CheckPasswordValidity(CheckPasswordValidityRequest request) {
            return base.Channel.CheckPasswordValidity(request);
        }
        
        public userGroupResponseV2 CheckPasswordValidity(ref OTAuthentication OTAuthentication, string partitionId, string password) {
            CheckPasswordValidityRequest inValue = new CheckPasswordValidityRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.partitionId = partitionId;
            inValue.password = password;
            CheckPasswordValidityResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).CheckPasswordValidity(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        resetPasswordByAdministratorResponse1 DalmemexUserGroupWebSvc.resetPasswordByAdministrator(resetPasswordByAdministratorRequest request) {
            return base.Channel.resetPasswordByAdministrator(request);
        }
        
        public userGroupResponse resetPasswordByAdministrator(ref OTAuthentication OTAuthentication, string userID, string newPassword) {
            resetPasswordByAdministratorRequest inValue = new resetPasswordByAdministratorRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            inValue.newPassword = newPassword;
            resetPasswordByAdministratorResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).resetPasswordByAdministrator(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserFromResourceUserNameResponse1 DalmemexUserGroupWebSvc.getUserFromResourceUserName(getUserFromResourceUserNameRequest request) {
            return base.Channel.getUserFromResourceUserName(request);
        }
        
        public userGroupResponse getUserFromResourceUserName(ref OTAuthentication OTAuthentication, string nameInResource, string resourceID) {
            getUserFromResourceUserNameRequest inValue = new getUserFromResourceUserNameRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.nameInResource = nameInResource;
            inValue.resourceID = resourceID;
            getUserFromResourceUserNameResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getUserFromResourceUserName(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserInResourceResponse1 DalmemexUserGroupWebSvc.getUserInResource(getUserInResourceRequest request) {
            return base.Channel.getUserInResource(request);
        }
        
        public userGroupResponse getUserInResource(ref OTAuthentication OTAuthentication, string dalmemexUserName, string resourceID) {
            getUserInResourceRequest inValue = new getUserInResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.dalmemexUserName = dalmemexUserName;
            inValue.resourceID = resourceID;
            getUserInResourceResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getUserInResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addMembersToGroupResponse1 DalmemexUserGroupWebSvc.addMembersToGroup(addMembersToGroupRequest request) {
            return base.Channel.addMembersToGroup(request);
        }
        
        public userGroupResponse addMembersToGroup(ref OTAuthentication OTAuthentication, string groupID, string[] values) {
            addMembersToGroupRequest inValue = new addMembersToGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.values = values;
            addMembersToGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).addMembersToGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeMembersFromGroupResponse1 DalmemexUserGroupWebSvc.removeMembersFromGroup(removeMembersFromGroupRequest request) {
            return base.Channel.removeMembersFromGroup(request);
        }
        
        public userGroupResponse removeMembersFromGroup(ref OTAuthentication OTAuthentication, string groupID, string[] values) {
            removeMembersFromGroupRequest inValue = new removeMembersFromGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.values = values;
            removeMembersFromGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).removeMembersFromGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDelegatedAdministratorsResponse1 DalmemexUserGroupWebSvc.getDelegatedAdministrators(getDelegatedAdministratorsRequest request) {
            return base.Channel.getDelegatedAdministrators(request);
        }
        
        public userGroupResponse getDelegatedAdministrators(ref OTAuthentication OTAuthentication, string DN) {
            getDelegatedAdministratorsRequest inValue = new getDelegatedAdministratorsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.DN = DN;
            getDelegatedAdministratorsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getDelegatedAdministrators(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDelegatedAdministratorsResponse1 DalmemexUserGroupWebSvc.setDelegatedAdministrators(setDelegatedAdministratorsRequest request) {
            return base.Channel.setDelegatedAdministrators(request);
        }
        
        public userGroupResponse setDelegatedAdministrators(ref OTAuthentication OTAuthentication, string DN, string[] administrators) {
            setDelegatedAdministratorsRequest inValue = new setDelegatedAdministratorsRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.DN = DN;
            inValue.administrators = administrators;
            setDelegatedAdministratorsResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setDelegatedAdministrators(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setCustomAttributesForUserResponse1 DalmemexUserGroupWebSvc.setCustomAttributesForUser(setCustomAttributesForUserRequest request) {
            return base.Channel.setCustomAttributesForUser(request);
        }
        
        public userGroupResponse setCustomAttributesForUser(ref OTAuthentication OTAuthentication, string userID, customAttribute[] values) {
            setCustomAttributesForUserRequest inValue = new setCustomAttributesForUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            inValue.values = values;
            setCustomAttributesForUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setCustomAttributesForUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setCustomAttributesForGroupResponse1 DalmemexUserGroupWebSvc.setCustomAttributesForGroup(setCustomAttributesForGroupRequest request) {
            return base.Channel.setCustomAttributesForGroup(request);
        }
        
        public userGroupResponse setCustomAttributesForGroup(ref OTAuthentication OTAuthentication, string groupID, customAttribute[] values) {
            setCustomAttributesForGroupRequest inValue = new setCustomAttributesForGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.values = values;
            setCustomAttributesForGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).setCustomAttributesForGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteCustomAttributesForUserResponse1 DalmemexUserGroupWebSvc.deleteCustomAttributesForUser(deleteCustomAttributesForUserRequest request) {
            return base.Channel.deleteCustomAttributesForUser(request);
        }
        
        public userGroupResponse deleteCustomAttributesForUser(ref OTAuthentication OTAuthentication, string userID, customAttribute[] values) {
            deleteCustomAttributesForUserRequest inValue = new deleteCustomAttributesForUserRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.userID = userID;
            inValue.values = values;
            deleteCustomAttributesForUserResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteCustomAttributesForUser(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteCustomAttributesForGroupResponse1 DalmemexUserGroupWebSvc.deleteCustomAttributesForGroup(deleteCustomAttributesForGroupRequest request) {
            return base.Channel.deleteCustomAttributesForGroup(request);
        }
        
        public userGroupResponse deleteCustomAttributesForGroup(ref OTAuthentication OTAuthentication, string groupID, customAttribute[] values) {
            deleteCustomAttributesForGroupRequest inValue = new deleteCustomAttributesForGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            inValue.values = values;
            deleteCustomAttributesForGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).deleteCustomAttributesForGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getResourceResponse1 DalmemexUserGroupWebSvc.getResource(getResourceRequest request) {
            return base.Channel.getResource(request);
        }
        
        public resourceConfigResponse getResource(ref OTAuthentication OTAuthentication, string resourceName) {
            getResourceRequest inValue = new getResourceRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.resourceName = resourceName;
            getResourceResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getResource(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createGroupResponse1 DalmemexUserGroupWebSvc.createGroup(createGroupRequest request) {
            return base.Channel.createGroup(request);
        }
        
        public userGroupResponse createGroup(ref OTAuthentication OTAuthentication, string orgUnitID, string name, string description, attribute[] values) {
            createGroupRequest inValue = new createGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.orgUnitID = orgUnitID;
            inValue.name = name;
            inValue.description = description;
            inValue.values = values;
            createGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).createGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGroupResponse1 DalmemexUserGroupWebSvc.getGroup(getGroupRequest request) {
            return base.Channel.getGroup(request);
        }
        
        public userGroupResponse getGroup(ref OTAuthentication OTAuthentication, string groupID) {
            getGroupRequest inValue = new getGroupRequest();
            inValue.OTAuthentication = OTAuthentication;
            inValue.groupID = groupID;
            getGroupResponse1 retVal = ((DalmemexUserGroupWebSvc)(this)).getGroup(inValue);
            OTAuthentication = retVal.OTAuthentication;
            return retVal.@return;
        }
    }
}
