using System.ServiceModel;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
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
    ///                Public Interface of the communication with the DALMEMEX webservice
    ///                in WCF
    /// </summary>    
    public interface IDalmemexUserGroup
    {
        /// <summary>
        /// creates a basic http binding to communicate with the web service
        /// </summary>      
        void CreateUserGroupWebService(BasicHttpBinding binding);

        /// <summary>
        /// release the reserved resoure for the web service
        /// </summary>
        void RelaseUserGroupWebService();

        /// <summary>
        /// The ticket has a setter so a caller can supply it before making web service calls.
        /// </summary>
        string AuthenticationTicket
        {
            set;
            get;
        }

        /// <summary>
        /// Retrieves a list of groups the user is a member of.
        /// </summary>
        /// <param name="userId">unique identifier for the user</param>
        /// <returns> list of groups the user is a member of. The list could be empty</returns>    
        System.Collections.Generic.List<DalmemexGroup> ListGroupsForUser(string userId);

        /// <summary>
        /// ListGroupsForGroup retrieves a list of groups the group is a member of.
        /// </summary>
        /// <param name="groupId">unique identifier for theGroup</param>        
        /// <returns>list of groups that in the current group</returns>
        System.Collections.Generic.List<DalmemexGroup> ListGroupsForGroup(string groupId);

        /// <summary>
        /// ListGroupMemberUsers retrieves the list of users that belong to a group
        /// </summary>
        /// <param name="groupId">unique identifier for the group</param>
        /// <param name="countLimit">maximum number of users to return</param>
        /// <returns>a list of users that this group contains</returns>
        System.Collections.Generic.List<DalmemexUser> ListGroupMemberUsers(string groupId, int countLimit);

        /// <summary>
        /// ListGroupMemberGroups retrieves the list of member groups in a given group, with limited number
        /// </summary>
        /// <param name="groupId">unique identifier for the group</param>
        /// <param name="countLimit">maximum number of groups to return</param>
        System.Collections.Generic.List<DalmemexGroup> ListGroupMemberGroups(string groupId, int countLimit);


        /// <summary>
        /// method to return list of users in system
        /// </summary>
        /// <param name="sFilter">filter as a string</param>
        /// <returns>list of users in system, empty list if none found</returns>
        System.Collections.Generic.List<DalmemexUser> ListAllUsers(string sFilter, int countLimit);

        /// <summary>
        /// method to return list of groups in system
        /// </summary>
        /// <param name="sFilter">filter as a string</param>
        /// <returns>list of groups in system, empty list if none found</returns>
        System.Collections.Generic.List<DalmemexGroup> ListAllGroups(string sFilter, int countLimit);


    }
}
