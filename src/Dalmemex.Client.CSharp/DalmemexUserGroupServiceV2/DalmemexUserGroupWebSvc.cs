// The service contract of the user and group web service, which DalmemexUserGroupWebSvcClient implements;
// not among the generated files of the first commit, written from the client in the form of DalmemexWebSvc.
namespace Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v2.services.dalmemex.alravia.com/", ConfigurationName="DalmemexUserGroupServiceV2.DalmemexUserGroupWebSvc")]
    public interface DalmemexUserGroupWebSvc {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createResourceResponse1 createResource(createResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getConnectionParamInformationRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getConnectionParamInformationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getConnectionParamInformationResponse1 getConnectionParamInformation(getConnectionParamInformationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteResourceResponse1 deleteResource(deleteResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setResourceStatusRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setResourceStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setResourceStatusResponse1 setResourceStatus(setResourceStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAllAvailableResourcesRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAllAvailableResourcesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getAllAvailableResourcesResponse1 getAllAvailableResources(getAllAvailableResourcesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        updateResourceResponse1 updateResource(updateResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setResourceAcessRolesRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setResourceAcessRolesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setResourceAcessRolesResponse1 setResourceAcessRoles(setResourceAcessRolesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getConnectorsInfoRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getConnectorsInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getConnectorsInfoResponse1 getConnectorsInfo(getConnectorsInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setImpersonationRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setImpersonationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setImpersonationResponse1 setImpersonation(setImpersonationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createAccessRoleResponse1 createAccessRole(createAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRolesRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRolesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getAccessRolesResponse1 getAccessRoles(getAccessRolesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setAccessRoleMembersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setAccessRoleMembersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setAccessRoleMembersResponse1 setAccessRoleMembers(setAccessRoleMembersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setAccessRoleResourcesRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setAccessRoleResourcesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setAccessRoleResourcesResponse1 setAccessRoleResources(setAccessRoleResourcesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        updateAccessRoleResponse1 updateAccessRole(updateAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setAccessRoleStatusRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setAccessRoleStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setAccessRoleStatusResponse1 setAccessRoleStatus(setAccessRoleStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getAccessRoleResponse1 getAccessRole(getAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteAccessRoleResponse1 deleteAccessRole(deleteAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/editAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/editAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        editAccessRoleResponse1 editAccessRole(editAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupOfAccessRolesRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupOfAccessRolesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupOfAccessRolesResponse1 getGroupOfAccessRoles(getGroupOfAccessRolesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/removeMembersFromAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/removeMembersFromAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        removeMembersFromAccessRoleResponse1 removeMembersFromAccessRole(removeMembersFromAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/addMembersToAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/addMembersToAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        addMembersToAccessRoleResponse1 addMembersToAccessRole(addMembersToAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/removeResourcesFromAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/removeResourcesFromAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        removeResourcesFromAccessRoleResponse1 removeResourcesFromAccessRole(removeResourcesFromAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/addResourcesToAccessRoleRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/addResourcesToAccessRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        addResourcesToAccessRoleResponse1 addResourcesToAccessRole(addResourcesToAccessRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getProductVersionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getProductVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getProductVersionResponse1 getProductVersion(getProductVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/isDalmemexAdminRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/isDalmemexAdminResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        isDalmemexAdminResponse1 isDalmemexAdmin(isDalmemexAdminRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getSystemConfigurationVersionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getSystemConfigurationVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getSystemConfigurationVersionResponse1 getSystemConfigurationVersion(getSystemConfigurationVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserPartitionsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserPartitionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getUserPartitionsResponse1 getUserPartitions(getUserPartitionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserPartitionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserPartitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getUserPartitionResponse1 getUserPartition(getUserPartitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/helloUserGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/helloUserGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        helloUserGroupResponse1 helloUserGroup(helloUserGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listUserPartitionsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listUserPartitionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listUserPartitionsResponse1 listUserPartitions(listUserPartitionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getUserResponse1 getUser(getUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getOrgUnitRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getOrgUnitResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getOrgUnitResponse1 getOrgUnit(getOrgUnitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllUsersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllUsersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listAllUsersResponse1 listAllUsers(listAllUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllUsersFromPartitionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllUsersFromPartitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listAllUsersFromPartitionResponse1 listAllUsersFromPartition(listAllUsersFromPartitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllGroupsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllGroupsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listAllGroupsResponse1 listAllGroups(listAllGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllGroupsFromPartitionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listAllGroupsFromPartitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listAllGroupsFromPartitionResponse1 listAllGroupsFromPartition(listAllGroupsFromPartitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listOrgUnitChildrenRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listOrgUnitChildrenResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listOrgUnitChildrenResponse1 listOrgUnitChildren(listOrgUnitChildrenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listOrgUnitUsersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listOrgUnitUsersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listOrgUnitUsersResponse1 listOrgUnitUsers(listOrgUnitUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listOrgUnitGroupsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listOrgUnitGroupsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listOrgUnitGroupsResponse1 listOrgUnitGroups(listOrgUnitGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupsForUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupsForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupsForUserResponse1 getGroupsForUser(getGroupsForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupsForUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupsForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listGroupsForUserResponse1 listGroupsForUser(listGroupsForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRolesForUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRolesForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getAccessRolesForUserResponse1 getAccessRolesForUser(getAccessRolesForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRolesForGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getAccessRolesForGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getAccessRolesForGroupResponse1 getAccessRolesForGroup(getAccessRolesForGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupsForGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupsForGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupsForGroupResponse1 getGroupsForGroup(getGroupsForGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupsForGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupsForGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listGroupsForGroupResponse1 listGroupsForGroup(listGroupsForGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupMembersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupMembersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupMembersResponse1 getGroupMembers(getGroupMembersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupMembersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupMembersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listGroupMembersResponse1 listGroupMembers(listGroupMembersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupMemberUsersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupMemberUsersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupMemberUsersResponse1 getGroupMemberUsers(getGroupMemberUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupMemberUsersRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupMemberUsersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listGroupMemberUsersResponse1 listGroupMemberUsers(listGroupMemberUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupMemberGroupsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupMemberGroupsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupMemberGroupsResponse1 getGroupMemberGroups(getGroupMemberGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupMemberGroupsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/listGroupMemberGroupsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        listGroupMemberGroupsResponse1 listGroupMemberGroups(listGroupMemberGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createSubGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createSubGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createSubGroupResponse1 createSubGroup(createSubGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createUserResponse1 createUser(createUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createOrgUnitRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createOrgUnitResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createOrgUnitResponse1 createOrgUnit(createOrgUnitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createUserPartitionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createUserPartitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createUserPartitionResponse1 createUserPartition(createUserPartitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteGroupResponse1 deleteGroup(deleteGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteUserResponse1 deleteUser(deleteUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteOrgUnitRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteOrgUnitResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteOrgUnitResponse1 deleteOrgUnit(deleteOrgUnitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteUserPartitionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteUserPartitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteUserPartitionResponse1 deleteUserPartition(deleteUserPartitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        updateGroupResponse1 updateGroup(updateGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        updateUserResponse1 updateUser(updateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateOrgUnitRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateOrgUnitResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        updateOrgUnitResponse1 updateOrgUnit(updateOrgUnitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateUserPartitionRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/updateUserPartitionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        updateUserPartitionResponse1 updateUserPartition(updateUserPartitionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getDalmemexPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getDalmemexPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getDalmemexPasswordPolicyResponse1 getDalmemexPasswordPolicy(getDalmemexPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getPasswordPolicyResponse1 getPasswordPolicy(getPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getDalmemexDefaultPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getDalmemexDefaultPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getDalmemexDefaultPasswordPolicyResponse1 getDalmemexDefaultPasswordPolicy(getDalmemexDefaultPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDalmemexPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDalmemexPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setDalmemexPasswordPolicyResponse1 setDalmemexPasswordPolicy(setDalmemexPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setPasswordPolicyResponse1 setPasswordPolicy(setPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDalmemexDefaultPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDalmemexDefaultPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setDalmemexDefaultPasswordPolicyResponse1 setDalmemexDefaultPasswordPolicy(setDalmemexDefaultPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDefaultPasswordPolicyRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDefaultPasswordPolicyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setDefaultPasswordPolicyResponse1 setDefaultPasswordPolicy(setDefaultPasswordPolicyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/CheckPasswordValidityRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/CheckPasswordValidityResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        CheckPasswordValidityResponse1 CheckPasswordValidity(CheckPasswordValidityRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/resetPasswordByAdministratorRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/resetPasswordByAdministratorResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        resetPasswordByAdministratorResponse1 resetPasswordByAdministrator(resetPasswordByAdministratorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserFromResourceUserNameRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserFromResourceUserNameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getUserFromResourceUserNameResponse1 getUserFromResourceUserName(getUserFromResourceUserNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserInResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getUserInResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getUserInResourceResponse1 getUserInResource(getUserInResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/addMembersToGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/addMembersToGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        addMembersToGroupResponse1 addMembersToGroup(addMembersToGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/removeMembersFromGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/removeMembersFromGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        removeMembersFromGroupResponse1 removeMembersFromGroup(removeMembersFromGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getDelegatedAdministratorsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getDelegatedAdministratorsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getDelegatedAdministratorsResponse1 getDelegatedAdministrators(getDelegatedAdministratorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDelegatedAdministratorsRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setDelegatedAdministratorsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setDelegatedAdministratorsResponse1 setDelegatedAdministrators(setDelegatedAdministratorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setCustomAttributesForUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setCustomAttributesForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setCustomAttributesForUserResponse1 setCustomAttributesForUser(setCustomAttributesForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setCustomAttributesForGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/setCustomAttributesForGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        setCustomAttributesForGroupResponse1 setCustomAttributesForGroup(setCustomAttributesForGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteCustomAttributesForUserRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteCustomAttributesForUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteCustomAttributesForUserResponse1 deleteCustomAttributesForUser(deleteCustomAttributesForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteCustomAttributesForGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/deleteCustomAttributesForGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        deleteCustomAttributesForGroupResponse1 deleteCustomAttributesForGroup(deleteCustomAttributesForGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getResourceRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getResourceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getResourceResponse1 getResource(getResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/createGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        createGroupResponse1 createGroup(createGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupRequest", ReplyAction="http://v2.services.dalmemex.alravia.com/DalmemexUserGroupWebSvc/getGroupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(dsResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(basicObject))]
        getGroupResponse1 getGroup(getGroupRequest request);
        
    }
}
