using System;
using System.IO;
using System.Security.Cryptography;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Cafe.Exceptions;
using System.Collections;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.UserManagement
{
    /// <summary>
    /// Each instance is bound to one service and clientele from construction; the session state
    /// (token, user, domain) is filled in by Login.
    /// </summary>
    public class UserManagementDirectory
    {
        #region Fields
        /// <summary>
        /// Set by either Login overload and passed to every token-based service call; null until a
        /// Login runs.
        /// </summary>
        private string accessToken;
        /// <summary>
        /// Parsed from the three-argument Login response; LoggedInUser and AdminAccessDirectory
        /// read it, so they need that overload to have run.
        /// </summary>
        private UserAccessInfo userAccessInfo;
        private string defaultdomain;
        private string username;
        private string server;
        private string clientele;
        /// <summary>
        /// Built once on first read of ObjectTypes and shared afterwards, so edits to its entries
        /// are seen by every later lookup.
        /// </summary>
        private ObjectTypeInfo[] objectTypes;
        private AbstractUserMgmntService service;
        /// <summary>
        /// Cache filled by the Domains getter on its first successful fetch; Logout logs each
        /// domain out and resets it to null.
        /// </summary>
        private Domain[] allDomains;
        #endregion
        /// <summary>
        /// Gets/Sets the image list used for the object types
        /// </summary>
        public ImageList ObjectImageList{
            get{
                return objectsImageList;
            }
            set{
                // Only the directory-level list changes here; ObjectTypeInfo entries already built
                // keep the list they were given unless SetObjectTypeInfoImage updates them.
                this.objectsImageList=value;
            }
        }

        /// <summary>
        /// Gets/Sets the defaultdomain member.
        /// </summary>
        public string DefaultDomain
        {
            get { return this.defaultdomain; }
            set { this.defaultdomain = value; }
        }

        /// <summary>
        /// Gets/Sets the server member.
        /// </summary>
        public String Server
        {
            get { return this.server; }
            set { this.server = value; }
        }

        /// <summary>
        /// Gets/Sets the clientele member
        /// </summary>
        public string Clientele
        {
            get { return this.clientele; }
            set { this.clientele = value; }
        }

        /// <summary>
        /// Gets/Sets the username member.
        /// </summary>
        public string Username
        {
            get { return this.username; }
            set { this.username = value; }
        }

        /// <summary>
        /// Returns the current given access token from preserve the backward compatiblity.
        /// </summary>
        public string AccessToken
        {
            get { return this.accessToken; }
        }

        /// <summary>
        /// Returns the required authetnication server
        /// </summary>
        internal AbstractUserMgmntService GetAthenticationServer(string url)
        {
            if (url.StartsWith("file://"))
            {
                return new LocalUserManagementService(url);
            }
            else
            {
                return new RemoteUserManagementService(url);
            }
        }
        /// <summary>
        /// Storage of the principals in this userdirectory, so that each Principal instance is unique
        /// </summary>
        private Hashtable _allPrincipals = new Hashtable();
        /// <summary>
        /// Creates a new UserDirectory
        /// </summary>
        public UserManagementDirectory(string serverurl, string clientele)
        {
            // The service is fixed here; Login and all later queries go through this same
            // instance.
            this.service = this.GetAthenticationServer(serverurl);
            this.clientele = clientele;
        }
        public bool Login(string accessToken)
        {
            // Only the token is stored; userAccessInfo, username and domain stay as they were, so
            // members built on LoggedInUser need the three-argument overload.
            this.accessToken = accessToken;
            return true;
        }
        public bool Login(string domain, string user, string password)

        {
            int fromIndex = 0;
            // The login response is parsed from index 0 and the token for later calls is read from
            // the parsed info. Domain and user are recorded only after parsing returns, so a login
            // that throws leaves all of them unchanged.
            this.userAccessInfo = new UserAccessInfo(this, this.Service.Login(this.Clientele, domain, user, password), ref fromIndex);
            this.accessToken = userAccessInfo.AccessToken;
            this.defaultdomain = domain;
            this.username = user;

            return true;
        }

        /// <summary>
        /// The user context of the user currently logged in
        /// </summary>
        Principal LoggedInUser
        {
            // A new Principal is built on every read, so two reads never return the same instance.
            get { return new Principal(this.userAccessInfo); }
        }

        public UserManagementDirectory AdminAccessDirectory
        {
            get
            {
                // Asks the service for the logged-in user's memberships under the "AdminRT"
                // relation. Any non-empty answer returns this same directory, and an empty array
                // returns null.
                string[] membs = this.Service.GetMemberships(this.AccessToken, this.LoggedInUser.Clientele, this.LoggedInUser.Id, "AdminRT");
                if (membs.Length > 0)
                {
                    return this;
                }
                return null;
            }
        }

        public bool ChangePassword(string domain, string user, string oldPassword, string newPassword)
        {
            RemoteUserManagementService remoteuserservice = this.service as RemoteUserManagementService;
            if (remoteuserservice == null)
            {
                return false;
            }
            remoteuserservice.service.changePassword(this.clientele, domain, user, oldPassword, newPassword);
            return true;
        }

        internal void Logout()
        {
            try
            {
                // Domains are logged out first and the cache is dropped, so a later Domains read
                // fetches fresh data from the service.
                if (this.allDomains != null)
                {
                    foreach (Domain domain in allDomains)
                    {
                        domain.Logout();
                    }
                    allDomains = null;
                }
                // The field is nulled before the loop, so the table is detached while it is
                // walked. Every exception in this method is swallowed, so Logout never throws.
                // Afterwards the principal table is null, so GetPrincipal(long) must not be called
                // on this directory again.
                Hashtable tempPrincipals = this._allPrincipals;
                this._allPrincipals = null;
                if (tempPrincipals != null)
                {
                    foreach (object obj in tempPrincipals)
                    {
                        if (obj is Principal)
                        {
                            ((Principal)obj).Logout();
                        }
                    }
                }
            }
            catch
            {
                // do nothing
            }
            return;
        }

        /// <summary>
        /// Gets the web service access to make web service invocations.
        /// </summary>
        internal AbstractUserMgmntService Service
        {
            get { return this.service; }
        }

        /// <summary>
        /// Gets an array of all domains in the active user management.
        /// </summary>
        public Domain[] Domains
        {
            get
            {
                // Lazy fetch: a null service answer leaves the cache null, so Domains returns null
                // and the next read asks the service again.
                if (this.allDomains == null)
                {
                    string[] webresponse = this.Service.GetLoginDomains(this.Clientele);
                    if (webresponse != null)
                    {
                        ArrayList domains = new ArrayList();
                        // Each Domain constructor reads its record from webresponse and moves
                        // fromIndex past it. The loop ends only because fromIndex advances, and
                        // the array keeps the server's order.
                        for (int fromIndex = 0; fromIndex < webresponse.Length; )
                        {
                            Domain domain = new Domain(this, webresponse, ref fromIndex);
                            domains.Add(domain);
                        }
                        this.allDomains = new Domain[domains.Count];
                        domains.CopyTo(this.allDomains);
                    }
                }
                return this.allDomains;
            }
        }
        /// <summary>
        /// Checks whether a group is already present in the given domain.
        /// </summary>
        /// <param name="domainname">The parent domain the look in.</param>
        /// <param name="groupname">The principal to check.</param>
        /// <returns>Returns the principal it is is found. Else returns null</returns>
        public Principal CheckGroup(string domainname, string groupname)
        {
            try
            {
                // Domain and group names are compared exactly and case-sensitively; the first
                // matching group in the first matching domain wins.
                foreach (Domain domain in this.Domains)
                {
                    if (domain.Name.Equals(domainname))
                    {
                        foreach (Principal principal in domain.Groups)
                        {
                            if (principal.Name.Equals(groupname))
                            {
                                return principal;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure, including a null Domains list or an error while loading
                // domain.Groups, is rethrown as a CafeException naming the group, with the
                // original as inner exception.
                throw new CafeException("Failed to check group " + groupname, e, CafeExceptionOptions.None);
            }

            return null;
        }
        /// <summary>
        /// Checks whether a user is already present in the given domain.
        /// </summary>
        /// <param name="domainname">The parent domain the look in.</param>
        /// <param name="username">The principal to check.</param>
        /// <returns>Returns the principal it is is found. Else returns null</returns>
        public Principal CheckUser(string domainname, string username)
        {
            try
            {
                // Same search as CheckGroup but over domain.Users; returns null when the domain or
                // user name has no exact match.
                foreach (Domain domain in this.Domains)
                {
                    if (domain.Name.Equals(domainname))
                    {
                        foreach (Principal principal in domain.Users)
                        {
                            if (principal.Name.Equals(username))
                            {
                                return principal;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new CafeException("Failed to check user " + username, e, CafeExceptionOptions.None);

            }

            return null;
        }

        public Principal GetPrincipal(long id)
        {
            try
            {
                // A cache hit returns the shared instance, looked up by the id value passed in.
                if (_allPrincipals.Contains(id))
                {
                    return _allPrincipals[id] as Principal;
                }
                else
                {
                    try
                    {
                        // On a cache miss, attributes for the single id are fetched and parsed as
                        // one principal record from index 0.
                        string[] webresponse = Service.GetAttributesForIds(AccessToken, new string[] { id.ToString() });

                        int fromIndex = 0;
                        Principal principal = new Principal(this, webresponse, ref fromIndex);

                        fromIndex = 0;

                        // A principal flagged as group or user is rewrapped as Group or User;
                        // anything else stays a plain Principal.
                        if (principal.IsGroup)
                        {
                            principal = new Group(principal);
                        }
                        else if (principal.IsUser)
                        {
                            principal = new User(principal);
                        }
                        // The new object is cached under principal.Id only when that key is free;
                        // either way the freshly built object is returned.
                        if (_allPrincipals.Contains(principal.Id))
                        {
                            return principal;
                        }
                        else
                        {
                            _allPrincipals.Add(principal.Id, principal);
                            return principal;
                        }
                    }
                    catch
                    {
                        // Any failure in fetching or parsing yields a placeholder from
                        // CreateInvalidPrincipal instead of an exception. The placeholder isn't
                        // cached, so the next call for this id tries the service again.
                        return CreateInvalidPrincipal(id);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Reached only by failures outside the inner try, such as the cache lookup itself.
                throw new CafeException("Failed to get principal for id" + id, e, CafeExceptionOptions.None);
            }
        }

        internal Principal GetPrincipal(Domain domain, ObjectTypeInfo objectType, string username)
        {
            return domain.GetPrincipal(objectType, username);
        }

        /// <summary>
        /// Gets the PrincipalTypes array. They are hard coded with respect to display/class name.
        /// </summary>
        public ICollection ObjectTypes
        {
            get
            {

                if (this.objectTypes == null)
                {
                    // Fixed table of fifteen types. The fourth argument is the initial image index
                    // and the fifth says whether the type is visible in ACLs, which Query,
                    // CheckUserOrGroup and CreatePrincipal use as a filter. Only Group, User,
                    // Department, Role and Position are visible. Every entry captures
                    // ObjectImageList as it is at first access.
                    this.objectTypes = new ObjectTypeInfo[] {
						 new ObjectTypeInfo(Constants.ClassDomain,IXUserManagement.GetString("Directory.ObjectTypes.Domain"),ObjectImageList,0, false)
						,new ObjectTypeInfo(Constants.ClassGroup,IXUserManagement.GetString("Directory.ObjectTypes.Group"),ObjectImageList,1,true)
						,new ObjectTypeInfo(Constants.ClassUser,IXUserManagement.GetString("Directory.ObjectTypes.User"),ObjectImageList,2,true)
						,new ObjectTypeInfo(Constants.ClassClientele,IXUserManagement.GetString("Directory.ObjectTypes.Clientele"),ObjectImageList,3, false)
						,new ObjectTypeInfo(Constants.ClassDepartment,IXUserManagement.GetString("Directory.ObjectTypes.Department"),ObjectImageList,4,true)
						,new ObjectTypeInfo(Constants.ClassProject,IXUserManagement.GetString("Directory.ObjectTypes.Project"),ObjectImageList,5,false)
						,new ObjectTypeInfo(Constants.ClassRole,IXUserManagement.GetString("Directory.ObjectTypes.Role"),ObjectImageList,6,true)
						,new ObjectTypeInfo(Constants.ClassPosition,IXUserManagement.GetString("Directory.ObjectTypes.Position"),ObjectImageList,7,true)
						,new ObjectTypeInfo(Constants.ClassPosInDept,IXUserManagement.GetString("Directory.ObjectTypes.PosInDept"),ObjectImageList,8, false)
						,new ObjectTypeInfo(Constants.ClassPosDeptInProj,IXUserManagement.GetString("Directory.ObjectTypes.PosDeptInProj"),ObjectImageList,9, false)
						,new ObjectTypeInfo(Constants.ClassConfiguration,IXUserManagement.GetString("Directory.ObjectTypes.Configuration"),ObjectImageList,10,false)
						,new ObjectTypeInfo(Constants.ClassSecurity,IXUserManagement.GetString("Directory.ObjectTypes.Security"),ObjectImageList,11,false)
						,new ObjectTypeInfo(Constants.ClassAny,IXUserManagement.GetString("Directory.ObjectTypes.Any"),ObjectImageList,12,false)
						,new ObjectTypeInfo(Constants.ClassRelation,IXUserManagement.GetString("Directory.ObjectTypes.Relation"),ObjectImageList,13,false)
						,new ObjectTypeInfo(Constants.ClassUnknown,IXUserManagement.GetString("Directory.ObjectTypes.Unknown"),ObjectImageList,1002,false) 
					};
                }
                return this.objectTypes;
            }
        }
        /// <summary>
        /// Adds the relative principals from the webresponse
        /// </summary>
        private Principal[] GetPrincipals(string[] webresponse)
        {
            int fromIndex = 0;
            ArrayList principals = new ArrayList();
            //Marshal to principal			
            while (fromIndex < webresponse.Length)
            {
                // The constructor consumes one record and advances fromIndex, so a response with
                // three records yields three principals in server order.
                Principal principal = new Principal(this, webresponse, ref fromIndex);
                if (principal.IsGroup)
                {
                    principals.Add(new Group(principal));
                }
                else if (principal.IsUser)
                {
                    principals.Add(new User(principal));

                }
                else
                {
                    principals.Add(principal);
                }
            }
            Principal[] allPrincipals = new Principal[principals.Count];
            principals.CopyTo(allPrincipals, 0);
            return allPrincipals;
        }

        private Principal[] Query(string location, ObjectTypeInfo objectType, bool returnNotImported, string searchOp, string value)
        {
            Principal[] principals = new Principal[0];

            string[] webresponse = null;
            bool bFetchByValue = false;

            // User searches take one of three routes: all users filtered locally, all users
            // filtered by the server, or only imported users when returnNotImported is false.
            if (objectType.ClassName.Equals(Constants.ClassUser))
            {
                if (returnNotImported)
                {
                    // For ops beginning with "Contains" the server gets an empty filter and
                    // matching happens below. Otherwise value goes to the server, and
                    // bFetchByValue skips the local filter.
                    if (searchOp.StartsWith("Contains"))
                    {
                        webresponse = Service.GetAllUsers(AccessToken, this.Clientele, location, "");
                    }
                    else
                    {
                        bFetchByValue = true;
                        webresponse = Service.GetAllUsers(AccessToken, this.Clientele, location, value);
                    }
                }
                else
                {
                    webresponse = Service.GetImportedUsers(AccessToken, this.Clientele, location);
                }
            }
            else if (objectType.ClassName.Equals(Constants.ClassGroup))
            {
                if (returnNotImported)
                {
                    // Group requests carry no search value, so groups are always filtered locally
                    // below.
                    webresponse = Service.GetAllGroupsForDomain(AccessToken, this.Clientele, location);
                }
                else
                {
                    webresponse = Service.GetImportedGroups(AccessToken, this.Clientele, location);
                }
            }
            else if (objectType.VisibleInACL)
            {
                // Other ACL-visible types pass returnNotImported through to a single service call.
                // Types not visible in ACLs fetch nothing and produce an empty result.
                webresponse = Service.GetAllPrincipals(AccessToken, this.Clientele, location, objectType.ClassName, returnNotImported);
            }
            if (webresponse != null)
            {
                principals = GetPrincipals(webresponse);
                // In the local filter, NameMatches receives true only when searchOp is exactly
                // "Contains"; all other ops, such as "BeginsWith", "EndsWith" or "Equals", pass
                // false.
                if (!bFetchByValue)
                {
                    ArrayList newSearch = new ArrayList();
                    bool b = searchOp.Equals("Contains");
                    foreach (Principal principal in principals)
                    {
                        if (principal.NameMatches(b, value))
                        {
                            newSearch.Add(principal);
                        }
                    }
                    principals = new Principal[newSearch.Count];
                    newSearch.CopyTo(principals);
                }
                return principals;
            }
            return new Principal[0];
        }


        Principal[] GetNewResult(Principal[] src, Principal[] add, bool removeDuplicates)
        {
            // With no earlier result, add is returned as it is, so duplicates inside the first
            // batch are kept.
            if (src == null)
            {
                return add;
            }

            Principal[] newResult = src;

            Principal[] filteredResult;
            // Only entries of add whose Identifier already appears in src are dropped; duplicates
            // within add itself survive. Example: src [A,B] and add [B,C] give [A,B,C].
            if (removeDuplicates)
            {
                filteredResult = new Principal[add.Length];
                int filteredCount = 0;
                for (int i = 0; i < add.Length; ++i)
                {
                    bool bFound = false;
                    for (int j = 0; j < src.Length; ++j)
                    {
                        if (add[i].Identifier == src[j].Identifier)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        filteredResult[filteredCount++] = add[i];
                    }
                }
                Principal[] newfilteredResult = new Principal[filteredCount];
                for (int i = 0; i < filteredCount; ++i)
                {
                    newfilteredResult[i] = filteredResult[i];
                }
                filteredResult = newfilteredResult;
            }
            else
            {
                filteredResult = add;
            }

            // src keeps its order at the front, followed by the surviving new entries.
            Principal[] completeResult = new Principal[newResult.Length + filteredResult.Length];
            newResult.CopyTo(completeResult, 0);
            filteredResult.CopyTo(completeResult, newResult.Length);

            return completeResult;
        }
        /// <summary>
        /// Search for the value in all given object types in the clientele
        /// </summary>
        /// <param name="searchOp">searchOp can have the following values
        /// BeginsWith,EndsWith,Contains,Equals: Name has to begin with/ end with/contains my search value
        /// </param>
        /// <param name="value"></param>
        /// <param name="objectTypes"></param>
        /// <returns>Return an ICollection where each element is of type Principal</returns>
        public Principal[] Query(string location, ObjectTypeInfo[] objectTypes, bool returnNotImported, string searchOp, string value)
        {
            // Starts as null so the first GetNewResult call adopts the first part result directly.
            Principal[] allPrincipals = null;
            foreach (ObjectTypeInfo objType in objectTypes)
            {
                Principal[] partResult = Query(location, objType, returnNotImported, searchOp, value);
                allPrincipals = GetNewResult(allPrincipals, partResult, true);
                // When not-imported principals are requested, the imported ones of the same type
                // are queried too and merged without duplicates. With returnNotImported false,
                // only imported principals are searched.
                if (returnNotImported)
                {
                    partResult = Query(location, objType, !returnNotImported, searchOp, value);
                    allPrincipals = GetNewResult(allPrincipals, partResult, true);
                }
            }
            // Null here only when objectTypes is empty; callers always get an array.
            if (allPrincipals == null)
            {
                return new Principal[0];
            }
            return allPrincipals;
        }

        /// <summary>
        /// Return the Domain for the given Name
        /// </summary>
        public Domain this[string domainname]
        {
            get
            {
                // Linear, case-sensitive match on domain names over the cached Domains; null when
                // none matches.
                foreach (Domain domain in this.Domains)
                {
                    if (domain.Name.Equals(domainname))
                    {
                        return domain;
                    }
                }
                return null;
            }

        }

        /// <summary>
        /// Checks if such a User/Group exists for the input string
        /// Acceptable Inputs : DomainName\PrincipalName
        /// </summary>
        /// <param name="tocheck">Input string to check whether it corresponds to a Principal.</param>
        /// <returns>Returns a Principal if it exists</returns>
        public Principal CheckUserOrGroup(string tocheck, string defaultDomain, ObjectTypeInfo[] selectedObjectTypes)
        {

            string fullQualified = tocheck;

            // Example: "Sales\Staff(Group)" splits into "Sales" and "Staff(Group)". A name without
            // a backslash uses defaultDomain untrimmed, and two or more backslashes return null.
            string[] parts = fullQualified.Split('\\');
            string name = null;
            string domain = null;
            string classname = null;
            Domain ptrDomain = null;
            ObjectTypeInfo[] objectTypeInfoToSearch = null;

            if (parts.Length == 2)
            {
                domain = parts[0];
                name = parts[1];
                domain = domain.Trim();
                name = name.Trim();
            }
            else if (parts.Length == 1)
            {
                domain = defaultDomain;
                name = parts[0];
                name = name.Trim();
            }
            else
            {
                return null;
            }
            // A trailing parenthesised suffix names a type. For "Staff(Group)", cpos is 5 and rpos
            // is 11, the last character, so classname is "Group" and name becomes "Staff". The
            // result isn't trimmed again, so "Staff (Group)" leaves "Staff " with a trailing
            // space.
            int cpos = name.LastIndexOf("(");
            int rpos = name.LastIndexOf(")");
            if ((rpos == (name.Length - 1)) && (cpos < rpos))
            {
                classname = name.Substring(cpos + 1, rpos - cpos - 1);

                foreach (ObjectTypeInfo objectTypeInfo in this.ObjectTypes)
                {
                    if (objectTypeInfo.VisibleInACL)
                    {
                        // The suffix may match a visible type's class name, display name or
                        // singular display name; the first visible match becomes the only type
                        // searched.
                        if (objectTypeInfo.ClassName.Equals(classname)
                           || objectTypeInfo.DisplayName.Equals(classname)
                           || objectTypeInfo.DisplayNameSingular.Equals(classname))
                        {
                            objectTypeInfoToSearch = new ObjectTypeInfo[] { objectTypeInfo };
                            break;
                        }
                    }
                }
                name = name.Substring(0, cpos);
            }

            // With no suffix, or a suffix that matches no visible type, the caller's
            // selectedObjectTypes are searched. The name stays stripped of its suffix either way.
            if (objectTypeInfoToSearch == null)
            {
                objectTypeInfoToSearch = selectedObjectTypes;
            }

            // Domain names must match exactly, including case; an unknown domain skips the search
            // and returns null.
            foreach (Domain eachDomain in this.Domains)
            {
                if (eachDomain.Name.Equals(domain))
                {
                    ptrDomain = eachDomain;
                    break;
                }
            }
            Principal principal = null;

            if (ptrDomain != null && objectTypeInfoToSearch != null)
            {
                foreach (ObjectTypeInfo objectTypeInfo in objectTypeInfoToSearch)
                {
                    // Types are tried in order and the first non-null principal from the domain
                    // wins; non-visible types are skipped.
                    if (objectTypeInfo.VisibleInACL)
                    {
                        principal = this.GetPrincipal(ptrDomain, objectTypeInfo, name);
                        if (principal != null)
                        {
                            return principal;
                        }
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("Could not find user or group:" + name);
            return null;
        }

        private ImageList objectsImageList;
        public void SetObjectTypeInfoImage(string[] classnames, ImageList imageList, int[] indices)
        {
            // The directory list is set first so that, if ObjectTypes hasn't been built yet, the
            // table built during the loop below captures this list.
            ObjectImageList = imageList;
            // classnames and indices are parallel arrays; indices must be at least as long as
            // classnames.
            for (int i = 0; i < classnames.Length; ++i)
            {
                SetObjectTypeInfoImage(classnames[i], indices[i], imageList);
            }
        }
        /// <summary>
        /// Sets the object type info with the image given.
        /// </summary>
        /// <param name="classname"></param>
        /// <param name="index"></param>
        /// <param name="imageList"></param>
        private void SetObjectTypeInfoImage(string classname, int index, ImageList imageList)
        {
            foreach (ObjectTypeInfo objectTypeInfo in this.ObjectTypes)
            {
                // Only the first entry with this class name is updated; unknown class names are
                // ignored.
                if (objectTypeInfo.ClassName.Equals(classname))
                {
                    objectTypeInfo.ImageList = imageList;
                    objectTypeInfo.Index = index;
                    break;
                }
            }
        }

        public ObjectTypeInfo GroupObjectTypeInfo
        {
            get
            {
                // Returns the shared entry from ObjectTypes, so changes to its Selected, ImageList
                // or Index are seen through ObjectTypes too.
                foreach (ObjectTypeInfo objectTypeInfo in this.ObjectTypes)
                {
                    if (objectTypeInfo.ClassName.Equals(Constants.ClassGroup))
                    {
                        return objectTypeInfo;
                    }
                }
                return null;
            }
        }
        public ObjectTypeInfo UserObjectTypeInfo
        {
            get
            {
                foreach (ObjectTypeInfo objectTypeInfo in this.ObjectTypes)
                {
                    if (objectTypeInfo.ClassName.Equals(Constants.ClassUser))
                    {
                        return objectTypeInfo;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Creates a new Principal in this directory.
        /// </summary>
        /// <param name="fullQualifiedName">DomainName\PrincipalName</param>
        /// <param name="defaultDomain">The default Domain to look in.</param>
        /// <param name="objectTypes">The object types the principal type is looked up in.
        /// </param>
        public void CreatePrincipal(string fullQualifiedName, string defaultDomain, UserManagement.UserManagementDirectory.ObjectTypeInfo[] objectTypes)
        {
            // Parsing matches CheckUserOrGroup, except that failures throw
            // IXUserManagementException 50002 instead of returning null.
            string fullQualified = fullQualifiedName.Trim();

            string[] parts = fullQualified.Split('\\');
            string name = null;
            string domain = null;
            string classname = null;

            Domain ptrDomain = null;
            ObjectTypeInfo[] objectTypeInfoToCreate = null;
            if (parts.Length == 2)
            {
                domain = parts[0];
                name = parts[1];
                domain = domain.Trim();
                name = name.Trim();
            }
            else if (parts.Length == 1)
            {
                domain = defaultDomain;
                name = parts[0];
                name = name.Trim();
            }
            else
            {
                throw new AlraVia.Customization.UserManagement.Exceptions.IXUserManagementException(50002, new object[0]);
            }
            int cpos = name.LastIndexOf("(");
            int rpos = name.LastIndexOf(")");
            if ((rpos == (name.Length - 1)) && (cpos < rpos))
            {
                classname = name.Substring(cpos + 1, rpos - cpos - 1);

                // Types come from the objectTypes argument, not the directory table, and only
                // ACL-visible ones count.
                foreach (ObjectTypeInfo objectTypeInfo in objectTypes)
                {
                    if (objectTypeInfo.VisibleInACL)
                    {
                        if (objectTypeInfo.ClassName.Equals(classname)
                           || objectTypeInfo.DisplayName.Equals(classname)
                           || objectTypeInfo.DisplayNameSingular.Equals(classname))
                        {
                            objectTypeInfoToCreate = new ObjectTypeInfo[] { objectTypeInfo };
                            break;
                        }
                    }
                }
                name = name.Substring(0, cpos);
            }

            // Unlike CheckUserOrGroup there is no fallback: the name must end in a parenthesised
            // type that matches, or the method throws.
            if (objectTypeInfoToCreate == null)
            {
                throw new AlraVia.Customization.UserManagement.Exceptions.IXUserManagementException(50002, new object[0]);
            }
            foreach (Domain eachDomain in this.Domains)
            {
                if (eachDomain.Name.Equals(domain))
                {
                    ptrDomain = eachDomain;
                    break;
                }
            }

            // An unknown domain ends the method without creating anything or throwing.
            if (ptrDomain != null && objectTypeInfoToCreate != null)
            {
                // create only the first one
                int fromIndex = 0;
                // The service creates the principal from the bare name and class name and returns
                // its record. That record is parsed and registered in the matching domain through
                // the Domain indexer, keyed by the principal itself.
                Principal principalCreated = new Principal(this, this.Service.CreatePrincipal(AccessToken, this.clientele, name, objectTypeInfoToCreate[0].ClassName), ref fromIndex);
                //Add it into the domain :
                ptrDomain[principalCreated] = principalCreated;
            }
        }

        public Principal CreateInvalidPrincipal(long id)
        {
            // The placeholder is a hand-built response in the same alternating property-name,
            // value layout the service returns, so the normal Principal constructor can read it.
            // Example: id 42 gives a principal of unknown class in domain "(unknown)" whose name
            // and display name are both "42"; that domain is what UserManagementUtil.IsUnknown
            // tests for.
            string[] webresponse = new string[]{
														  PropertyNames.clienteleProp,this.clientele,
														  PropertyNames.classProp, Constants.ClassUnknown,
														  PropertyNames.domainProp,"(unknown)",
														  PropertyNames.idProp, id.ToString(),
														  PropertyNames.displayNameProp,id.ToString(),
														  PropertyNames.nameProp,id.ToString(),
											 };
            int fromIndex = 0;
            Principal principal = new Principal(this, webresponse, ref fromIndex);
            return principal;
        }

        public Principal CreateInvalidUser(long id)
        {
            // Same placeholder as CreateInvalidPrincipal, with a second class entry naming the
            // user class appended after the unknown one. Which class the Principal ends up with
            // depends on how its constructor treats a repeated property.
            string[] webresponse = new string[]{
														  PropertyNames.clienteleProp,this.clientele,
														  PropertyNames.classProp, Constants.ClassUnknown,
														  PropertyNames.domainProp,"(unknown)",
														  PropertyNames.idProp, id.ToString(),
														  PropertyNames.displayNameProp,id.ToString(),
														  PropertyNames.nameProp,id.ToString(),
                                                          PropertyNames.classProp, Constants.ClassUser,
											 };
            int fromIndex = 0;
            Principal principal = new Principal(this, webresponse, ref fromIndex);
            return principal;

        }

        public Principal CreateInvalidGroup(long id)
        {
            // As CreateInvalidUser, but the appended class entry names the group class.
            string[] webresponse = new string[]{
														  PropertyNames.clienteleProp,this.clientele,
														  PropertyNames.classProp, Constants.ClassUnknown,
														  PropertyNames.domainProp,"(unknown)",
														  PropertyNames.idProp, id.ToString(),
														  PropertyNames.displayNameProp,id.ToString(),
														  PropertyNames.nameProp,id.ToString(),
                                                          PropertyNames.classProp, Constants.ClassGroup
											 };
            int fromIndex = 0;
            Principal principal = new Principal(this, webresponse, ref fromIndex);
            return principal;

        }

        public IUserInfo UserInfo
        {
            get 
            {
                
                // Fetched once per directory with the current access token and then reused; later
                // logins on the same object don't refresh it.
                if (this.userInfo == null)
                {
                    this.userInfo = this.Service.GetUserInfo(this.AccessToken);
                }
                return this.userInfo; 
            }
        }

        private UserInfo userInfo = null;

        internal Principal[] GetMembers(Principal principal)
        {
            // Users have no members, so no service call is made for them.
            if (principal.IsUser)
            {
                return new Principal[0];
            }
            //Fetch members
            string[] membsnaps = this.Service.GetMembers(this.AccessToken, this.Clientele, principal.Id, "MemberRT");

            ArrayList members = new ArrayList();

            int fromIndex = 0;

            // Each member record is parsed in turn, and the constructor advances fromIndex past
            // it.
            while (fromIndex < membsnaps.Length)
            {
                Principal membPrincipal = new Principal(this, membsnaps, ref fromIndex);
                if (membPrincipal == null)
                {
                    break;
                }
                // Members are merged with the domain cache. A principal not yet in its domain is
                // registered there, and one already present is replaced by the cached instance so
                // callers share it. One whose domain is unknown is returned as parsed.
                if (this[membPrincipal.Domain] != null && (this[membPrincipal.Domain][membPrincipal] == null))
                {
                    this[membPrincipal.Domain][membPrincipal] = membPrincipal;
                }
                else if (this[membPrincipal.Domain] != null)
                {
                    membPrincipal = this[membPrincipal.Domain][membPrincipal];
                }
                members.Add(membPrincipal);
            }

            Principal[] allmembs = new Principal[members.Count];
            members.CopyTo(allmembs);

            return allmembs;
        }

        /// <summary>
        /// Stores the type of each object along with its display name and classname.
        /// </summary>
        public class ObjectTypeInfo
        {
            private int _index;
            private string _className;
            private string _displayName;
            private ImageList _imageList;
            private bool _visibleInACL;
            private bool _selected;
            private string _displayNameSingular;
            /// <summary>
            /// Selected starts equal to visibleInACL, so only ACL-visible types are preselected.
            /// The singular name is a resource looked up by "Principal." plus the class name, for
            /// example "Principal.ixGroup".
            /// </summary>
            internal ObjectTypeInfo(string className, string DisplayName, ImageList imageList, int index, bool visibleInACL)
            {
                this._className = className;
                this._displayName = DisplayName;
                this._imageList = imageList;
                this._index = index;
                this._visibleInACL = visibleInACL;
                this._selected = this._visibleInACL;
                this._displayNameSingular = AlraVia.Customization.UserManagement.IXUserManagement.GetString("Principal." + ClassName);

            }
            public string ClassName
            {
                get
                {
                    return this._className;
                }
            }
            public string DisplayName
            {
                get
                {
                    return this._displayName;
                }
            }
            public string DisplayNameSingular
            {
                get
                {
                    return this._displayNameSingular;
                }
            }
            public ImageList ImageList
            {
                get
                {
                    return this._imageList;
                }
                set
                {
                    this._imageList = value;
                }
            }
            public int Index
            {
                get
                {
                    return this._index;
                }
                set
                {
                    this._index = value;
                }
            }
            public bool VisibleInACL
            {
                get
                {
                    return this._visibleInACL;
                }
            }
            public bool Selected
            {
                get
                {
                    return this._selected;
                }
                set
                {
                    this._selected = value;
                }
            }

        }
        /// <summary>
        /// More hardcoded constants for future use
        /// </summary>
        public class Constants
        {
            public Constants()
            {

            }
            /// <summary>
            /// constant for Group
            /// </summary>
            static public readonly string ClassGroup = "ixGroup";
            /// <summary>
            /// constant for User
            /// </summary>
            static public readonly string ClassUser = "ixUser";
            /// <summary>
            /// constant for Domain
            /// </summary>
            static public readonly string ClassDomain = "ixDomain";
            /// <summary>
            /// constant for Clientele
            /// </summary>
            static public readonly string ClassClientele = "ixClientele";
            /// <summary>
            /// constant for Department
            /// </summary>
            static public readonly string ClassDepartment = "ixDepartment";
            /// <summary>
            /// constant for ProjectInstance
            /// </summary>
            static public readonly string ClassProject = "ixProject";
            /// <summary>
            /// constant for Role
            /// </summary>
            static public readonly string ClassRole = "ixRole";
            /// <summary>
            /// constant for Position
            /// </summary>
            static public readonly string ClassPosition = "ixPosition";
            /// <summary>
            /// constant for PosInDept
            /// </summary>
            static public readonly string ClassPosInDept = "ixPosInDept";
            /// <summary>
            /// constant for PosDeptInProj
            /// </summary>
            static public readonly string ClassPosDeptInProj = "ixPosDeptInProj";
            /// <summary>
            /// constant for Configuration
            /// </summary>
            static public readonly string ClassConfiguration = "ixConfiguration";
            /// <summary>
            /// constant for Security 
            /// </summary>
            static public readonly string ClassSecurity = "ixSecurity";
            /// <summary>
            /// constant for Any
            /// </summary>
            static public readonly string ClassAny = "ixAny";
            /// <summary>
            /// constant for Relation
            /// </summary>
            static public readonly string ClassRelation = "ixRelation";
            /// <summary>
            /// constant for Unknown
            /// </summary>
            static public readonly string ClassUnknown = "ixUnknown";

        }

        /// <summary>
        /// The thread which fetches all the principals.
        /// </summary>
        internal class QueryWorkerThread
        {
            /// <summary>
            /// Holds its own copies of the query inputs taken at construction rather than reading
            /// them from the caller later.
            /// </summary>
            private string searchOp;
            private AbstractUserMgmntService usrmgmntService;
            string location;
            ObjectTypeInfo[] objectTypes;
            string searchVal;
            public delegate void NewPrincipal(Principal principal);
            /// <summary>
            /// Initializes the QueryWorkerThread
            /// </summary>

            internal QueryWorkerThread(AbstractUserMgmntService usrmgmntService, string location, ObjectTypeInfo[] objectTypes, string searchOp, string searchVal)
            {
                this.searchOp = searchOp;
                this.usrmgmntService = usrmgmntService;
                this.location = location;
                // The array is copied so the caller can change its own array afterwards; the
                // ObjectTypeInfo entries themselves are still shared.
                this.objectTypes = new ObjectTypeInfo[objectTypes.Length];
                objectTypes.CopyTo(this.objectTypes, 0);
                this.searchVal = searchVal;
            }
        }
    }
}
