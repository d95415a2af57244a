namespace AlraVia.Imaging.LLAPI
{
    using System;
    using System.Collections.Generic;
    using AlraVia.Imaging.LLAPI.Base;

    /// <summary>
    /// Class to manage user and their groups
    /// </summary>
    public class LapiUsers : LLSessionHolder
    {
        /// <summary> 
        /// User type (only for member type and group type)
        /// </summary>         
        public const int LL_USER = 0;

        /// <summary>
        /// Group type (only for member type and group type)
        /// </summary>
        public const int LL_GROUP = 1;

        /// <summary>
        /// System type (only for member types and group type)
        /// </summary>
        public const int LL_SYSTEM = 3;

        /// <summary>
        /// Group type (this is only for ListGroups operations) 
        /// </summary> 
        public const int LL_GROUP_X_DOMAIN = 6;

        /// <summary>
        /// Debug - List all occurrences of a user to see spelling
        /// </summary>
        public const int LL_ANY = -999;

        /// <summary>
        /// Move forward in search 
        /// </summary>
        public const int LL_NEXT = 0;

        /// <summary>
        /// Move backward in search 
        /// </summary>
        public const int LL_PREVIOUS = 1;

        /// <summary>
        /// Starting pointer is NAME (can apply to SOUNDEX also)
        /// </summary>
        public const int LL_NAME = 0;

        /// <summary>
        /// Starting pointer is FIRSTNAME (can apply to SOUNDEX also)
        /// </summary>
        public const int LL_FIRSTNAME = 1;

        /// <summary>
        /// Starting pointer is LASTNAME (can apply to SOUNDEX also)
        /// </summary>
        public const int LL_LASTNAME = 2;

        /// <summary>
        /// Starting pointer is MAILADDRESS (can apply to SOUNDEX also)
        /// </summary>
        public const int LL_MAILADDRESS = 3;

        /// <summary> 
        /// Do a CONTAINS search of strings - can apply to SOUNDEX also
        /// </summary> 
        public const int LL_CONTAINS = 0;

        /// <summary> 
        /// Do a STARTSWITH search of strings - can apply to SOUNDEX also
        /// </summary>
        public const int LL_STARTSWITH = 1;

        /// <summary>
        /// Do an ENDSWITH search of strings - can apply to SOUNDEX also
        /// </summary>
        public const int LL_ENDSWITH = 2;

        /// <summary> 
        /// Do a SOUNDSLIKE search of strings 
        /// </summary> 
        public const int LL_SOUNDSLIKE = 3;

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="session"></param>
        public LapiUsers(LLSession session)
            : base(session)
        {
        }

        /// <summary>
        /// Add a domain to a group
        /// </summary>
        /// <param name="name">Domain name</param>
        /// <param name="toType">To group type</param>
        /// <param name="toName">Name of the group</param>
        public void AddDomainToGroup(string name, int toType, string toName)
        {
            // The command sent is named after this method, so the server receives that command
            // with the Name, ToType and ToName arguments given here.
            Session.Execute(
                "AddDomainToGroup",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("ToType", toType),
                LLDictionaryBase.CreateKeyValuePair("ToName", toName));
        }

        /// <summary>  
        /// Add a group to be a member of a group, in a domain
        /// </summary>         
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>     
        /// <param name="domainName">Domain name</param>
        /// <param name="toType">Adding a group to a toType under toName</param>
        /// <param name="toName">To group name</param>
        public void AddGroupToGroupEx(int groupType, string name, string domainName, int toType, string toName)
        {
            Session.Execute(
                "AddGroupToGroupEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("ToType", toType),
                LLDictionaryBase.CreateKeyValuePair("ToName", toName));
        }

        /// <summary> 
        /// Add a user to be a member of a group, in a domain 
        /// </summary> 
        /// <param name="name">User name</param>
        /// <param name="domainName">Domain name</param>
        /// <param name="toType">Adding a user to a toType under toName</param>
        /// <param name="toName">To name</param>
        public void AddUserToGroupEx(string name, string domainName, int toType, string toName)
        {
            Session.Execute(
                "AddUserToGroupEx",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("ToType", toType),
                LLDictionaryBase.CreateKeyValuePair("ToName", toName));
        }

        /// <summary>
        /// The narrowing cast keeps only the low 32 bits of the long ID, so an ID above
        /// int.MaxValue comes back wrong or negative with no exception in an unchecked context.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use CreateAllDomainsGroupLong instead.")]
        public int CreateAllDomainsGroup(string name)
        {
            // The result is cast from the long overload, so both overloads send the same request
            // and differ only in the width of the returned ID.
            return (int)CreateAllDomainsGroupLong(name);
        }

        /// <summary>
        /// Create an all domain group
        /// </summary>
        /// <param name="name">Group name</param>
        /// <returns>Group Id</returns> 
        public long CreateAllDomainsGroupLong(string name)
        {
            LLAssoc value = Session.Execute(
                "CreateAllDomainsGroup",
                LLDictionaryBase.CreateKeyValuePair("Name", name));
            // The reply must carry an "ID" entry holding an LLInteger; any other type in that slot
            // makes this cast throw InvalidCastException.
            return ((LLInteger)value["ID"]).SafeLongValue;
        }

        /// <summary>
        /// The same 32-bit truncation as the other int overloads applies to the domain ID.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use CreateDomainLong instead.")]
        public int CreateDomain(string name, LLValue userData)
        {
            return (int)CreateDomainLong(name, userData);
        }

        /// <summary>
        /// Create a domain
        /// </summary>        
        /// <param name="name">Domain name</param>                            
        /// <param name="userData">User(custom) data</param>
        /// <returns>Domain Id</returns>     
        public long CreateDomainLong(string name, LLValue userData)
        {
            // UserData is sent as a raw LLValue pair rather than through CreateKeyValuePair, so
            // whatever value the caller supplies is passed on exactly as given.
            LLAssoc value = Session.Execute(
                "CreateDomain",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                new KeyValuePair<LLValue, LLValue>(new LLString("UserData"), userData));
            return ((LLInteger)value["ID"]).SafeLongValue;
        }

        /// <summary>
        /// The same 32-bit truncation of the returned ID applies, although leaderID is already
        /// taken as a long.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use CreateGroupExLong instead.")]
        public int CreateGroupEx(int groupType, string name, long leaderID, LLValue userData, string domainName)
        {
            return (int)CreateGroupExLong(groupType, name, leaderID, userData, domainName);
        }

        /// <summary>
        /// Create a group in a domain
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>      
        /// <param name="leaderID">Leader Id</param>
        /// <param name="userData">User(custom) data</param>
        /// <param name="domainName">Domain name</param>
        /// <returns>Created group Id</returns>
        public long CreateGroupExLong(int groupType, string name, long leaderID, LLValue userData, string domainName)
        {
            // The leader ID is wrapped in an LLInteger explicitly so that the long value is passed
            // through whole.
            LLAssoc value = Session.Execute(
                "CreateGroupEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("LeaderID", new LLInteger(leaderID)),
                new KeyValuePair<LLValue, LLValue>(new LLString("UserData"), userData),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return ((LLInteger)value["ID"]).SafeLongValue;
        }

        /// <summary>
        /// The same 32-bit truncation of the returned ID applies to this overload.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use CreateUserExLong instead.")]
        public int CreateUserEx(string name, string password, int privileges, LLValue userData, int groupType, string groupName, LLAssoc attributes, string domainName)
        {
            return (int)CreateUserExLong(name, password, privileges, userData, groupType, groupName, attributes, domainName);
        }

        /// <summary>
        /// Create a new user
        /// </summary>
        /// <param name="name">User name</param>
        /// <param name="password">The new users password</param>
        /// <param name="privileges">Privileges</param>      
        /// <param name="userData">User(custom) data</param>        
        /// <param name="groupType">Group type</param>
        /// <param name="groupName">Group name</param>
        /// <param name="attributes">User attributes</param>
        /// <param name="domainName">Domain name</param>
        /// <returns>Created user ID</returns>
        public long CreateUserExLong(string name, string password, int privileges, LLValue userData, int groupType, string groupName, LLAssoc attributes, string domainName)
        {
            // The password is sent as a plain pair alongside the other arguments, and the argument
            // order here is the order in which the pairs are passed to Execute.
            LLAssoc value = Session.Execute(
                "CreateUserEx",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("Password", password),
                LLDictionaryBase.CreateKeyValuePair("Privileges", privileges),
                new KeyValuePair<LLValue, LLValue>(new LLString("UserData"), userData),
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("GroupName", groupName),
                LLDictionaryBase.CreateKeyValuePair("Attributes", attributes),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return ((LLInteger)value["ID"]).SafeLongValue;
        }

        /// <summary>
        /// Delete a domain from a group
        /// </summary>
        /// <param name="name">Domain name</param>
        /// <param name="fromType">From group type</param>
        /// <param name="fromName">Name of the group</param>
        public void DeleteDomainFromGroup(string name, int fromType, string fromName)
        {
            Session.Execute(
                "DeleteDomainFromGroup",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("FromType", fromType),
                LLDictionaryBase.CreateKeyValuePair("FromName", fromName));
        }

        /// <summary>
        /// Delete group in domain
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>
        /// <param name="domainName">Domain name</param>
        public void DeleteGroupEx(int groupType, string name, string domainName)
        {
            Session.Execute(
                "DeleteGroupEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
        }
        /// <summary>
        /// Delete group from group
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>
        /// <param name="domainName">Domain name</param>
        /// <param name="fromType">Remove a group from a group from type</param>
        /// <param name="fromName">From group name</param>
        public void DeleteGroupFromGroupEx(int groupType, string name, string domainName, int fromType, string fromName)
        {
            Session.Execute(
                "DeleteGroupFromGroupEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("FromType", fromType),
                LLDictionaryBase.CreateKeyValuePair("FromName", fromName));
        }

        /// <summary> 
        /// Delete a user in a domain
        /// </summary>
        /// <param name="name">User name</param>
        /// <param name="domainName">Domain name</param>
        public void DeleteUserEx(string name, string domainName)
        {
            Session.Execute(
                "DeleteUserEx",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
        }

        /// <summary>
        /// Delete User from Group
        /// </summary>
        /// <param name="name">User name</param>
        /// <param name="domainName">Domain name</param>
        /// <param name="fromType">Subject type to remove a user from</param>
        /// <param name="fromName">From subject name</param>
        public void DeleteUserFromGroupEx(string name, string domainName, int fromType, string fromName)
        {
            Session.Execute(
                "DeleteUserFromGroupEx",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("FromType", fromType),
                LLDictionaryBase.CreateKeyValuePair("FromName", fromName));
        }
        /// <summary>
        /// The DomainAccess argument is sent with the command, so the server receives the
        /// value the caller passes.
        /// </summary>
        public void EnableDomainAccess(int DomainAccess)
        {
            Session.Execute(
                "EnableDomainAccess",
                LLDictionaryBase.CreateKeyValuePair("DomainAccess", DomainAccess));
        }

        /// <summary>
        /// Get a user by the Id
        /// </summary>
        /// <param name="userId">Id of the user or group</param>     
        /// <returns>User's information based on Id</returns>
        public LLRecord GetUserOrGroupByID(long userId)
        {
            // The ID is wrapped in an LLInteger so the full long value is sent.
            LLAssoc uogValue = Session.Execute(
                "GetUserOrGroupByID",
                LLDictionaryBase.CreateKeyValuePair("ID", new LLInteger(userId)));
            // The record comes from the "ATTRIBUTES" entry of the reply; a reply of any other type
            // there makes the cast throw.
            return (LLRecord)uogValue["ATTRIBUTES"];
        }

        /// <summary>
        /// Gets Group Info for a group in a domain
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name </param>    
        /// <param name="domainName">Domain name</param>
        /// <returns>Group information</returns>
        public LLRecord GetGroupInfoEx(int groupType, string name, string domainName)
        {
            LLAssoc gValue = Session.Execute(
                "GetGroupInfoEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return (LLRecord)gValue["ATTRIBUTES"];
        }

        /// <summary>
        /// Get a user or the group's user info
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>
        /// <returns>User information</returns>
        public LLRecord GetGroupInfo(int groupType, string name)
        {
            LLAssoc gValue = Session.Execute(
                "GetGroupInfo",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name));
            return (LLRecord)gValue["ATTRIBUTES"];
        }

        /// <summary> 
        /// Get the name of the system domain ("" default Livelink system)
        /// </summary> 
        /// <returns>System Domain name</returns>
        public LLAssoc GetSystemDomainName()
        {
            LLAssoc strResult = Session.Execute("GetSystemDomainName");
            // Despite the method name, the reply's "ATTRIBUTES" entry is returned as an LLAssoc
            // rather than as a string.
            return (LLAssoc)strResult["ATTRIBUTES"];
        }

        /// <summary> 
        /// Get a user information
        /// </summary>  
        /// <param name="userName">User name</param>
        /// <returns>User information</returns>
        public LLRecord GetUserInfo(string userName)
        {
            LLAssoc value = Session.Execute(
                "GetUserInfo",
                LLDictionaryBase.CreateKeyValuePair("Name", userName));
            return (LLRecord)value["ATTRIBUTES"];
        }

        /// <summary>  
        /// Get a user info in a domain
        /// </summary>      
        /// <param name="userName">User name</param>
        /// <param name="domainName">Domain name</param>
        /// <returns>User information</returns>
        public LLRecord GetUserInfoEx(string userName, string domainName)
        {
            // The argument keys are lower camel case ("userName", "domainName"), unlike the
            // "Name"/"DomainName" keys that GetUserInfo and the other Ex calls use.
            LLAssoc value = Session.Execute(
                "GetUserInfoEx",
                LLDictionaryBase.CreateKeyValuePair("userName", userName),
                LLDictionaryBase.CreateKeyValuePair("domainName", domainName));
            return (LLRecord)value["ATTRIBUTES"];
        }

        /// <summary>
        /// Get a list of all domains  
        /// </summary>    
        /// <returns>A domain list</returns>
        public LLRecArray ListDomains()
        {
            LLAssoc value = Session.Execute("ListDomains");
            // Domain lists come back under "DOMAINLIST", while the other list calls read "TABLE".
            return (LLRecArray)value["DOMAINLIST"];
        }

        /// <summary>
        /// Get a list of group member
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <returns>Group members</returns>
        public LLRecArray ListGroups(int groupType)
        {
            // The groupType is expected to be one of the LL_ type constants above;
            // LL_GROUP_X_DOMAIN is documented as valid only here.
            LLAssoc value = Session.Execute(
                "ListGroups",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary> 
        /// Get a list of all groups in a domain
        /// </summary>      
        /// <param name="groupType">Group type</param>
        /// <param name="domainName">Domain name</param>
        /// <returns>Member list</returns>
        public LLRecArray ListGroupsEx(int groupType, string domainName)
        {
            // The domain key is sent as "domainName" in lower camel case, while the rest of the Ex
            // calls send "DomainName".
            LLAssoc value = Session.Execute(
                "ListGroupsEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("domainName", domainName));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary> 
        /// Get a list of a group's members  
        /// </summary>  
        /// <param name="memberType">Member type</param>
        /// <param name="name">Member type name</param>
        /// <returns>A members list</returns>
        public LLRecArray ListMembers(int memberType, string name)
        {
            LLAssoc value = Session.Execute(
                "ListMembers",
                LLDictionaryBase.CreateKeyValuePair("MemberType", memberType),
                LLDictionaryBase.CreateKeyValuePair("Name", name));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary>  
        /// Get a list of a group's members
        /// </summary>  
        /// <param name="memberType">Member type</param>  
        /// <param name="name">Member type name</param>
        /// <param name="domainName">Domain name</param>
        /// <returns>A members list</returns>
        public LLRecArray ListMembersEx(int memberType, string name, string domainName)
        {
            LLAssoc value = Session.Execute(
                "ListMembersEx",
                LLDictionaryBase.CreateKeyValuePair("MemberType", memberType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary>  
        /// Get a list of a group's memberships 
        /// </summary>   
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>
        /// <param name="domainName">Domain name</param>
        /// <param name="ofType">Of group type</param>
        /// <returns>Membership list</returns>
        public LLRecArray ListMembershipEx(int groupType, string name, string domainName, int ofType)
        {
            LLAssoc value = Session.Execute(
                "ListMembershipEx",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("OfType", ofType));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary> 
        /// Get a list of a member's effective rights 
        /// </summary>  
        /// <param name="memberType">Member type</param>
        /// <param name="name">Member type name</param>
        /// <returns>A list of a member's rights</returns>
        public LLRecArray ListRights(int memberType, string name)
        {
            LLAssoc value = Session.Execute(
                "ListRights",
                LLDictionaryBase.CreateKeyValuePair("MemberType", memberType),
                LLDictionaryBase.CreateKeyValuePair("Name", name));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary>
        /// Get a list of a member's effective rights in a domain
        /// </summary> 
        /// <param name="memberType">Member type</param>
        /// <param name="name">Member type name</param>
        /// <param name="domainName">Domain name</param>
        /// <returns>A list of a member's rights</returns>
        public LLRecArray ListRightsEx(int memberType, string name, string domainName)
        {
            LLAssoc value = Session.Execute(
                "ListRightsEx",
                LLDictionaryBase.CreateKeyValuePair("MemberType", memberType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary>
        /// List group information for user(s)
        /// </summary> 
        /// <param name="rowsRequest">Don't return more than this many rows</param>
        /// <param name="startValue">Value to start search</param>
        /// <param name="groupID">Group ID to filter this search on</param>
        /// <param name="searchParams">Miscellaneous search parameters</param>     
        /// <returns>Table of search result</returns>
        public LLRecArray ListUserGroupEx(int rowsRequest, string startValue, long groupID, LLAssoc searchParams)
        {
            // The arguments use lower camel case keys, and the result is read from the upper case
            // "SEARCHOUT" entry.
            LLAssoc returnValue = Session.Execute(
                "ListUserGroupEx",
                LLDictionaryBase.CreateKeyValuePair("rowsRequest", rowsRequest),
                LLDictionaryBase.CreateKeyValuePair("startValue", startValue),
                LLDictionaryBase.CreateKeyValuePair("groupID", new LLInteger(groupID)),
                LLDictionaryBase.CreateKeyValuePair("searchParameters", searchParams));
            // rowsRequest is described as an upper limit, so the array may hold fewer rows than
            // requested.
            return (LLRecArray)returnValue["SEARCHOUT"];
        }

        /// <summary>
        /// List group information for user(s)
        /// </summary> 
        /// <param name="rowsRequest">Don't return more than this many rows</param>
        /// <param name="startID">ID to start search</param> 
        /// <param name="startValue">Value to start search</param>     
        /// <param name="groupID">Group ID to filter this search on</param> 
        /// <param name="searchParams">Miscellaneous search parameters</param> 
        /// <returns>Table of search result</returns>
        [Obsolete]
        public LLRecArray ListUserGroup(int rowsRequest, int startID, string startValue, int groupID, LLAssoc searchParams)
        {
            // This obsolete form takes an int group ID and a StartID and reads the result from
            // "searchOut" with mixed case.
            LLAssoc userValue = Session.Execute(
                "ListUserGroup",
                LLDictionaryBase.CreateKeyValuePair("RowsRequest", rowsRequest),
                LLDictionaryBase.CreateKeyValuePair("StartID", startID),
                LLDictionaryBase.CreateKeyValuePair("StartValue", startValue),
                LLDictionaryBase.CreateKeyValuePair("GroupID", groupID),
                LLDictionaryBase.CreateKeyValuePair("searchParameters", searchParams));
            return (LLRecArray)userValue["searchOut"];
        }

        /// <summary>
        /// Get a list of all users in a domain
        /// </summary>      
        /// <param name="domainName">Domain name</param>
        /// <returns>User information</returns>
        public LLRecArray ListUsersEx(string domainName)
        {
            LLAssoc value = Session.Execute(
                "ListUsersEx",
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return (LLRecArray)value["TABLE"];
        }

        /// <summary>
        /// Mofidy a domain information
        /// </summary>
        /// <param name="name">Domain name</param>
        /// <param name="attributes">Domain attributes</param>
        public void UpdateDomainInfo(string name, LLAssoc attributes)
        {
            Session.Execute(
                "UpdateDomainInfo",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("Attributes", attributes));
        }

        /// <summary> 
        /// Update a group's type, name, or leader information
        /// </summary>  
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>     
        /// <param name="domainName">Domain name</param>
        /// <param name="attributes">Group attributes</param>
        public void UpdateGroupInfo2(int groupType, string name, string domainName, LLAssoc attributes)
        {
            Session.Execute(
                "UpdateGroupInfo2",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("Attributes", attributes));
        }

        /// <summary>
        /// Update users in a group and its information
        /// </summary>
        /// <param name="groupType">Group type</param>
        /// <param name="name">Group name</param>   
        /// <param name="domainName">Domain name</param>
        /// <param name="attributes">Group attributes</param>
        /// <param name="newUsers">Set group's user list to this</param>                                                  
        /// <param name="addUsers">Add these users to the group's user list</param>
        /// <param name="delUsers">Remove these users from the group's user list</param>
        public void UpdateGroupInfoEx2(int groupType, string name, string domainName, LLAssoc attributes, LLList newUsers, LLList addUsers, LLList delUsers)
        {
            // NewUsers, AddUsers and DelUsers are all sent on every call, so the caller decides,
            // through the values passed, which of the three lists the server acts on.
            Session.Execute(
                "UpdateGroupInfoEx2",
                LLDictionaryBase.CreateKeyValuePair("GroupType", groupType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName),
                LLDictionaryBase.CreateKeyValuePair("Attributes", attributes),
                LLDictionaryBase.CreateKeyValuePair("NewUsers", newUsers),
                LLDictionaryBase.CreateKeyValuePair("AddUsers", addUsers),
                LLDictionaryBase.CreateKeyValuePair("DelUsers", delUsers));
        }

        /// <summary>
        /// Modify the name of the system domain
        /// </summary>
        /// <param name="name">Name of new system domain</param>
        public void UpdateSystemDomainName(string name)
        {
            Session.Execute(
                "UpdateSystemDomainName",
                LLDictionaryBase.CreateKeyValuePair("Name", name));
        }

        /// <summary>
        /// Update a user's information in a domain
        /// </summary>              
        /// <param name="name">User name</param>
        /// <param name="attributes">User attributes</param>
        /// <param name="domainName">Domain name</param>
        public void UpdateUserInfoEx(string name, LLAssoc attributes, string domainName)
        {
            Session.Execute(
                "UpdateUserInfoEx",
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("Attributes", attributes),
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
        }

        /// <summary>
        /// The same 32-bit truncation of the user ID applies to this overload.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use GetCurrentUserIDLong instead.")]
        public int GetCurrentUserID()
        {
            return (int)GetCurrentUserIDLong();
        }

        /// <summary>
        /// Get the current user's identification
        /// </summary>       
        /// <returns>User ID</returns>
        public long GetCurrentUserIDLong()
        {
            LLAssoc strResult = Session.Execute("GetCurrentUserID");
            // The command takes no arguments and reports the ID of the user the session is running
            // as.
            return ((LLInteger)strResult["ID"]).SafeLongValue;
        }

        public LLList GetCookieInfo()
        {
            LLAssoc retVal = Session.Execute("GetCookieInfo");
            // The reply must hold an LLList under "COOKIEINFO", or the cast throws.
            return (LLList)retVal["COOKIEINFO"];
        }
    }
}
