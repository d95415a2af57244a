using System.Collections.Generic;

namespace Dalmemex.Client.CSharp
{
    ///<summary>
    /// 
    /// Provides an API to manage DALMEMEX users and groups.
    ///                1. You can create both synchronized and non-synchronized resources
    ///                   createSynchronizedResource,updateSynchronizedResource,
    ///                   createNonSynchronizedReosurce.
    ///                2. You can manage both user and user password
    ///                createUser,updateUser,deleteUser,listAllUserFromPartition, listAllUserFromPartition
    ///                updatePasswordByAdministrator,updatePasswordByUser
    ///                3. You can manage group/user/user partition
    ///                createUserPartition,deleteUserPartition,getPartition,listAllUserPartition
    ///                updateUserPartition,
    ///                createGroup, createSubGroup, deleteGroup, getGroup,listAllGroups,
    ///                listAllGroupsFromPartition,updateGroup
    ///                4. You can manage access roles
    ///                createAccessRole,deleteAccessRole,setResourceAccessRoles
    ///                5. You can manage group membership
    ///                addMembersToAccessRole, addMembersToGroup,listGroupMembersGroup,
    ///                listGroupMembersUser,listGroupOfAccessRoles,listGroupsForGroup,
    ///                listGroupsForUser,removeMembersFromAccessRole,removeMembersFromGroup,
    /// </summary>    
    public interface IDalmemexUserGroupV2 : IDalmemexUserGroup
    {
        /// <summary>
        ///GetUserInResource stand for DALMEMEX webservice:otdsws-getUserInResource
        ///                                              retrieves a user by looking up a given userId in a resource 
        /// </summary>
        /// <param name="dalmemexUserName"></param>
        /// <param name="resourceId"></param>
        /// <returns>user that holds the userId in his list of otherDNs</returns>
        DalmemexUser GetUserInResource(string dalmemexUserName, string resourceId);

        /// <summary>
        /// GetUserFromResourceUserName stand for DALMEMEX webservice: otdsws-getUserFromResourceUserName
        ///                              retrieves the DALMEMEX user id for the user name in the user account fields of the resource.
        /// </summary>
        /// <param name="nameInResource"></param>
        /// <param name="resourceId"></param>
        DalmemexUser GetUserFromResourceUserName(string nameInResource, string resourceId);

        /// <summary>
        /// CreateUserPartition        
        /// </summary>
        /// <param name="name"> , Name of the partition to be created</param>
        /// <param name="description"> , Optional description for the partition</param>
        /// <param name="attributes"> , list of attributes to be associated with the partition</param>
        /// <returns>reference of DalmemexPartition that was created</returns>
        DalmemexPartition CreateUserPartition(string name, string description, List<DalmemexAttribute> attributes);


        /// <summary>
        /// GetUserPartition 
        /// </summary>
        /// <param name="name"> , Name of the partition to be retrieved</param>          
        /// <returns>reference of DalmemexPartition</returns>
        DalmemexPartition GetUserPartition(string name);

        /// <summary>
        /// ListUserPartitions         
        /// </summary>        
        /// <returns>
        /// List that contains all the DalmemexPartition entities.
        /// </returns>    
        List<DalmemexPartition> ListUserPartitions();


        /// <summary>
        /// UpdateUserPartition        
        /// </summary>
        /// <param name="name"> , Partition name to be update </param>
        /// <param name="description"> , Optional description for the partition</param>
        /// <param name="attributes"> , list of attributes to be associated with the partition</param>
        /// <returns>reference of DalmemexPartition that was updated</returns>
        DalmemexPartition UpdateUserPartition(string name, string description, List<DalmemexAttribute> attributes);

        /// <summary>
        /// DeleteUserPartition        
        /// </summary>
        /// <param name="name"> , Name of the partition to be deleted</param>         
        /// <returns>1 If partition was deleted</returns>
        int DeleteUserPartition(string name);

        /// <summary>
        /// CreateGroup          
        /// </summary>
        /// <param name="parentEntryDN"> , Name of the partition to creat the group</param>
        /// <param name="name"> , Group name to be created</param>          
        /// <param name="description"> , Optional description for the group</param>          
        /// <param name="attributes"> , list of attributes to be associated with the group</param>          
        /// <returns>reference of DalmemexGroup that was created</returns>
        DalmemexGroup CreateGroup(string parentEntryDN, string name, string description, List<DalmemexAttribute> attributes);


        /// <summary>
        /// CreateSubGroup          
        /// </summary>
        /// <param name="parentGroupId"> parent group id or parent group DN for the subGroup </param>
        /// <param name="subGroupName"> subGroup name to be created</param>
        /// <param name="description"> , Optional description for the group</param>
        /// <param name="attributes"> , list of attributes to be associated with the group</param>          
        /// <returns>reference of DalmemexGroup that was created</returns>    
        DalmemexGroup CreateSubGroup(string parentGroupId, string subGroupName, string description, List<DalmemexAttribute> attributes);


        /// <summary>
        /// GetGroup      
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns>
        /// returns an DalmemexGroup object. 
        /// </returns>       
        DalmemexGroup GetGroup(string groupId);

        /// <summary>
        /// DeleteGroup    
        /// </summary>
        /// <param name="groupId"></param>          
        int DeleteGroup(string groupId);


        /// <summary>
        /// UpdateGroup        
        /// </summary>
        /// <param name="groupId"> , group id or entryDN</param>
        /// <param name="name"> , group name</param>
        /// <param name="description"> , Optional description of the group</param>
        /// <param name="attributes"> , The list of group attributes, Can be empty list</param>
        DalmemexGroup UpdateGroup(string groupId, string name, string description, List<DalmemexAttribute> attributes);        
        
        /// <summary>
        /// ListAllGroupsFromPartition return all of the groups that belong to the give partition with a 
        /// filter, and a count limitation
        /// </summary>
        /// <param name="partitionId">required, the partition name this call is to list the group from</param>
        /// <param name="filter">optional</param>
        /// <param name="countlimit">optional</param>
        /// <returns>list of DalmemexGroup</returns>
        List<DalmemexGroup> ListAllGroupsFromPartition(string partitionId, string filter, int countlimit);

        /// <summary>
        /// CreateUser      
        /// </summary>    
        /// <param name="parentEntryDN"> , needed parent entry DN in order to create the user in the specific user partition</param>
        /// <param name="name"> , user name</param>          
        /// <param name="description"> , Optional description of the user</param>          
        /// <param name="attributes"> , The list of user attributes, Can be empty list</param>          
        DalmemexUser CreateUser(string parentEntryDN, string name, string description, List<DalmemexAttribute> attributes);

        /// <summary>
        /// GetUser       
        /// </summary>
        /// <param name="userId"></param>         
        /// <returns>
        /// returns an DalmemexUser object. 
        /// </returns>  
        DalmemexUser GetUser(string userId);


        /// <summary>
        /// DeleteUser        
        /// </summary>
        /// <param name="userId"></param>         
        int DeleteUser(string userId);

        /// <summary>
        /// UpdateUser        
        /// </summary>
        /// <param name="userId"> , user id or entryDN</param>
        /// <param name="name"> , user name</param>         
        /// <param name="description"> , Optional description of the user</param>         
        /// <param name="attributes"> , The list of user attributes, Can be empty list</param>         
        DalmemexUser UpdateUser(string userId, string name, string description, List<DalmemexAttribute> attributes);

        /// <summary>
        /// ListAllUsersFromPartition return all of the users that belong to the give partition with a 
        /// filter, and a count limitation
        /// </summary>
        /// <param name="partitionId">required, the partition name this call is to list the user from</param>
        /// <param name="filter">optional</param>
        /// <param name="countlimit">optional</param>
        /// <returns>list of DalmemexUser</returns>
        List<DalmemexUser> ListAllUsersFromPartition(string partitionId, string filter, int countlimit);

        /// <summary>
        /// ResetPasswordByAdministrator        
        /// </summary>
        /// <param name="userId"> , user name</param>         
        /// <param name="newPassword"> , new password</param>               
        int ResetPasswordByAdministrator(string userId, string newPassword);


        /// <summary>
        /// CheckPasswordValidity        
        /// </summary>
        /// <param name="partitionName"> , name of the target user partition</param>         
        /// <param name="password"> , password to be checked</param>               
        int CheckPasswordValidity(string partitionName, string password);

        /// <summary>
        /// GetDalmemexPasswordPolicy        
        /// </summary>
        /// <param name="partitionName"> , name of the target user partition</param>         
        /// <returns>DalmemexPasswordPolicy</returns>   
        DalmemexPasswordPolicy GetDalmemexPasswordPolicy(string partitionName);

        /// <summary>
        /// SetDalmemexPasswordPolicy        
        /// </summary>
        /// <param name="partitionName"> , name of the target user partition</param>
        /// <param name="passwordPolicy"> , DalmemexPasswordPolicy</param>  
        /// <returns>int</returns>   
        int SetDalmemexPasswordPolicy(string partitionName, DalmemexPasswordPolicy passwordPolicy);

        /// <summary>
        /// CreateNonSynchronizedResource creates a non-synchronized resource
        /// </summary>
        /// <param name="resourceName">resource name to be created</param>
        /// <param name="resourceDescription">resource description</param>
        /// <param name="authenticationPrincipalAttribute">the attribute used by the resource
        /// to authenticate the user's name. Value can be "name","upn","sAMAccountName"</param>
        string CreateNonSynchronizedResource(string resourceName, string resourceDescription,
                                                    string authenticationPrincipalAttribute);


        /// <summary>
        /// CreateSynchronizedResource creates a synchronized resource
        /// </summary>
        /// <param name="resourceName">resource name to be created</param>
        /// <param name="resourceDescription">resource description</param>
        /// <param name="connectorId">refer to the method GetConnectorsInfo
        /// used to retrieve the information of different connector
        /// Example: AD connecto is "com.alravia.dalmemex.AD". Refer to the DALMEMEX user guide's attribute mapping section for different
        /// connector Ids</param>
        /// <param name="connectorParamInfo">connection parameter information. Use GetConnectorsInfo
        /// to retrieve the connection information for individual connector</param>
        /// <param name="userAttributeMappingList">a list of user Attributes one wants to retrieve</param>
        /// <param name="groupAttributeMappingList">a list of group Attributes one wants to retrieve</param>
        /// <param name="createPermission">true indicate it has create (Add user/Add group) permission</param>
        /// <param name="modifyPermission">true indicate it has modifyPermission permission</param>
        /// <param name="deletePermission">true indicate it has delete (Delete user/Delete group) permission</param>
        string CreateSynchronizedResource(string resourceName, string resourceDescription, string connectorId,
                                                List<DalmemexAttribute> connectorParamInfo,
                                                List<DalmemexAttributeMapping> userAttributeMappingList,
                                                List<DalmemexAttributeMapping> groupAttributeMappingList,
                                                 bool createPermission,
                                                 bool modifyPermission,
                                                 bool deletePermission);


        /// <summary>
        /// UpdateSynchronizedResource  updates a synchronized resource
        /// </summary>
        /// <param name="resourceName">resource name to be updated</param>
        /// <param name="resourceDescription">resource description</param>
        /// <param name="connectorId">refer to the method GetConnectorsInfo
        /// used to retrieve the information of different connector
        /// Example: AD connecto is "com.alravia.dalmemex.AD". Refer to the DALMEMEX user guide's attribute mapping section for different
        /// connector Ids</param>
        /// <param name="connectorParamInfo">connection parameter information. Use GetConnectorsInfo
        /// to retrieve the connection information for individual connector</param>
        /// <param name="userAttributeMappingList">a list of user Attributes one wants to retrieve</param>
        /// <param name="groupAttributeMappingList">a list of group Attributes one wants to retrieve</param>
        /// <param name="createPermission">true indicate it has create (Add user/Add group) permission</param>
        /// <param name="modifyPermission">true indicate it has modify permission</param>
        /// <param name="deletePermission">true indicate it has delete (Delete user/Delete group) permission</param>
        string UpdateSynchronizedResource(string resourceName, string resourceDescription, string connectorId,
                                                List<DalmemexAttribute> connectorParamInfo,
                                                List<DalmemexAttributeMapping> userAttributeMappingList,
                                                List<DalmemexAttributeMapping> groupAttributeMappingList,
                                                    bool createPermission,
                                                    bool modifyPermission,
                                                    bool deletePermission);

        /// <summary>
        /// GetConnectionParamInformation retrieves the connection parameter information of a connector
        /// </summary>
        /// <param name="connectorId">connector id one wants to retrieve the information for.</param>
        DalmemexResource GetConnectionParamInformation(string connectorId);


        /// <summary>
        /// GetConnectorsInfo retrieves all the connector info including connector Id, connection, generic  
        /// </summary>    
        /// <returns>list of connector objects. one should examine individual connector type
        /// </returns>
        List<DalmemexConnectorInfo> GetConnectorsInfo();
        
        /// <summary>
        /// GetResource retrieves one DALMEMEX resource information including the resource description
        /// ResourceDescription, ResourceId, Attribute Mapping information and Resource Statistics information
        /// </summary>
        /// <param name="resourceName">resource name one wants to retrieve.</param>
        /// <returns>DalmemexResource object see the DalmemexRosource object's property for a complete list of 
        /// possible properties
        /// </returns>
        DalmemexResource GetResource(string resourceName);


        /// <summary>
        /// DeleteResource delete one DALMEMEX resource using resource name. All resources and all access roles are deleted for this resource.
        /// </summary>
        /// <param name="resourceName">resource name one wants to delete.</param>
        int DeleteResource(string resourceName);
        
        /// <summary>
        /// SetResourceStatus set the DALMEMEX resource to be active or not.
        /// This method will not delete any resources or access roles
        /// </summary>
        /// <param name="resourceName">resource name one wants to change.</param>
        /// <param name="status">0 for not active 1 for active</param>
        int SetResourceStatus(string resourceName, int status);


        /// <summary>
        /// GetAccessRole        
        /// </summary>
        /// <param name="accessRoleName"> , access role name</param>    
        DalmemexAccessRole GetAccessRole(string accessRoleName);

        /// <returns>list of access roles.</returns>
        List<DalmemexAccessRole> GetAccessRoles();

        /// <param name="accessRoleName"> , access role name to be created</param>    
        /// <param name="accessRoleMemberParttions">access role partion members</param>    
        /// <param name="accessRoleMemberOrgUnits">access role user organizational unit partion members</param>
        /// <param name="accessRoleMemberGroups">access role group partion members</param>    
        /// <param name="accessRoleMemberUsers">access role user partion members</param>    
        int CreateAccessRole(string accessRoleName, string description,
                                            List<DalmemexAccessRoleMember> accessRoleMemberParttions,
                                            List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits,
                                            List<DalmemexAccessRoleMember> accessRoleMemberGroups,
                                            List<DalmemexAccessRoleMember> accessRoleMemberUsers,
                                            List<string> accessRoleResourcesList);

        /// <param name="accessRoleName"> , access role name to be deleted</param>    
        int DeleteAccessRole(string accessRoleName);

        /// <param name="resourceName"> , resource name</param>    
        /// <returns>list of access roles assoicated with the resource</returns>
        List<DalmemexAccessRole> GetGroupOfAccessRoles(string resourceName);

        /// <param name="accessRoleName">access role name</param>
        /// <param name="accessRoleResourcesList">one resource or multiple resources.</param>      
        int SetAccessRoleResources(string accessRoleName, List<string> accessRoleResourcesList);

        /// <param name="resourceName">resource name</param>
        /// <param name="dalmemexAccessRoleList">list of accessRole needed to set for the resource</param>      
        int SetResourceAcessRoles(string resourceName, List<DalmemexAccessRole> dalmemexAccessRoleList);


        /// <param name="accessRoleName">access role name</param>
        /// <param name="accessRoleResourcesList">one resource or multiple resources.</param>      
        int AddResourcesToAccessRole(string accessRoleName, List<string> accessRoleResourcesList);

        ///<param name="accessRoleName">access role name</param>
        ///<param name="accessRoleResourcesList">one resource or multiple resources.</param>
        int RemoveResourcesFromAccessRole(string accessRoleName, List<string> accessRoleResourcesList);

        /// <param name="groupId">Group Id</param>
        /// <param name="memberList">memberList, a list of strings</param>      
        int AddMembersToGroup(string groupId, List<string> memberList);

        /// <param name="groupId">Group Id</param>
        /// <param name="memberList">memberList, a list of strings</param>      
        int RemoveMembersFromGroup(string groupId, List<string> memberList);

        /// <param name="accessRoleName">access role name</param>
        /// <param name="accessRoleMemberParttions">partition list</param>      
        /// <param name="accessRoleMemberOrgUnits">organization users in the partition</param>      
        /// <param name="accessRoleMemberGroups">groups list</param>      
        /// <param name="accessRoleMemberUsers">users list</param>      
        /// <returns> 1 if successful
        /// </returns>
        int SetAccessRoleMembers(string accessRoleName,
                                        List<DalmemexAccessRoleMember> accessRoleMemberParttions,
                                        List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits,
                                        List<DalmemexAccessRoleMember> accessRoleMemberGroups,
                                        List<DalmemexAccessRoleMember> accessRoleMemberUsers);

        /// <param name="accessRoleName">access role name</param>
        /// <param name="accessRoleMemberParttions">partition list</param>      
        /// <param name="accessRoleMemberOrgUnits">organization users in the partition</param>      
        /// <param name="accessRoleMemberGroups">groups list</param>      
        /// <param name="accessRoleMemberUsers">users list</param>      
        /// <returns> 1 if successful
        /// </returns>
        int AddMembersToAccessRole(string accessRoleName,
                                            List<DalmemexAccessRoleMember> accessRoleMemberParttions,
                                            List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits,
                                            List<DalmemexAccessRoleMember> accessRoleMemberGroups,
                                            List<DalmemexAccessRoleMember> accessRoleMemberUsers);

        /// <param name="accessRoleName">access role name</param>
        /// <param name="accessRoleMemberParttions">partition list</param>      
        /// <param name="accessRoleMemberOrgUnits">organization users in the partition</param>      
        /// <param name="accessRoleMemberGroups">groups list</param>      
        /// <param name="accessRoleMemberUsers">users list</param>      
        /// <returns> 1 if successful
        /// </returns>
        int RemoveMembersFromAccessRole(string accessRoleName,
                                                List<DalmemexAccessRoleMember> accessRoleMemberParttions,
                                                List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits,
                                                List<DalmemexAccessRoleMember> accessRoleMemberGroups,
                                                List<DalmemexAccessRoleMember> accessRoleMemberUsers);
        /// <summary>
        /// DeleteCustomAttributesForGroup
        /// </summary>
        /// <param name="groupID"> group id or group entryDN</param>
        /// <param name="customAttributeList"> one or multiple customAttributes to be deleted.</param>
        DalmemexGroup DeleteCustomAttributesForGroup(string groupID, List<DalmemexCustomAttribute> customAttributeList);


        /// <summary>
        /// SetCustomAttributesForGroup
        /// </summary>
        /// <param name="groupID"> group id or group entryDN</param>
        /// <param name="customAttributeList"> one or multiple customAttributes to be set.</param>
        DalmemexGroup SetCustomAttributesForGroup(string groupID, List<DalmemexCustomAttribute> customAttributeList);

        /// <summary>
        /// DeleteCustomAttributesForUser
        /// </summary>
        /// <param name="userID"> user id or user entryDN</param>
        /// <param name="customAttributeList"> one or multiple customAttributes to be deleted.</param>
        DalmemexUser DeleteCustomAttributesForUser(string userID, List<DalmemexCustomAttribute> customAttributeList);


        /// <summary>
        /// SetCustomAttributesForUser
        /// </summary>
        /// <param name="userID"> user id or user entryDN</param>
        /// <param name="customAttributeList"> one or multiple customAttributes to be set.</param>
        DalmemexUser SetCustomAttributesForUser(string userID, List<DalmemexCustomAttribute> customAttributeList);
    };

    /// <summary>
    /// DALMEMEX web service returns status for the indicate that reason to be changed or updated
    /// </summary>
    public enum Reason
    {
        /// <summary>
        /// The numbers are set explicitly so each name keeps the same integer when the status is
        /// mapped or compared. Reordering or inserting members would change those values, so new
        /// reasons belong at the end.
        /// </summary>
        PASSWORD_EXPIRED = 0,
        ACCOUNT_LOCKED = 1, 
        CHANGE_AFTER_RESET = 2, 
        PASSWORD_MOD_NOT_ALLOWED = 3, 
        MUST_SUPPLY_OLD_PASSWORD = 4, 
        INSUFFICIENT_PASSWORD_QUALITY = 5, 
        PASSWORD_TOO_SHORT = 6, 
        PASSWORD_TOO_YOUNG = 7, 
        PASSWORD_IN_HISTORY = 8,
        /// <summary>
        /// NONE sits in the middle of the list, so code should test for it by name and not by its
        /// position.
        /// </summary>
        NONE = 9, 
        UNKNOWN = 10, 
        OPERATION_NOT_APPLICABLE = 11, 
        MUST_SUPPLY_USER_NAME = 12, 
        INVALID_CREDENTIALS = 13, 
        MULTIPLE_IDENTITIES_FOR_USER_NAME = 14, 
        SAP_TICKET_NO_AUTH_HANDLER = 15, 
        SAP_TICKET_BAD_PSE_FORMAT = 16, 
        SAP_TICKET_INVALID_PSE_PASSWORD = 17, 
        SAP_TICKET_NO_CERT = 18, 
        SAP_TICKET_EXPIRED = 19, 
        SAP_TICKET_INVALID = 20, 
        SAP_TICKET_NO_SUCH_USER = 21, 
        SAP_TICKET_OTHER = 22, 
        TWO_FACTOR_AUTH_CONFIGURE = 23, 
        TWO_FACTOR_AUTH_REQUIRED = 24, 
        TWO_FACTOR_INVALID_CODE = 25, 
        TWO_FACTOR_REUSED_CODE = 26, 
        ACCOUNT_NOT_EXIST = 27, 
        CAPTCHA_REQUIRED = 28, 
        CAPTCHA_INVALID = 29, 
        ACCOUNT_DISABLED = 30
    }

    /// <summary>
    /// DALMEMEX web service returns message severity for the indicate that reason to be changed or updated
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// These take the default values 0, 1 and 2 in declaration order, so inserting a member
        /// would shift the later values.
        /// </summary>
        INFO,
        WARNING,
        ERROR
    };
}
