/*
 * Adapts this library's user, group, partition, resource and access-role operations to the version
 * 2 user/group SOAP service through a generated WCF client, converting between wire types and the
 * Dalmemex* objects in both directions. The constructor stores the address,
 * CreateUserGroupWebService builds and probes the client, and only then can the service methods be
 * used. Two pieces of instance state drive every call: the client held in _dalmemexWebSvc and
 * AuthenticationTicket, which each call sends in a fresh OTAuthentication and then replaces with
 * the token the service returns. Every public service method sends the request, stores the
 * returned token, turns transport failures into DalmemexException, passes the reply through
 * CheckWebServiceV2Response, and then maps the payload. The listing methods that take countlimit
 * follow page cookies, and several create and update methods make a second read to return the
 * stored object.
 */
using System;
using log4net;
using System.Web;
using System.Linq;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Collections.Generic;
using Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2;

namespace Dalmemex.Client.CSharp
{
    //===============================================================================
    // Class UserGroupWebServiceCallerV2
    /// <summary>
    /// This class implements the IDalmemexUserGroupV2 interface
    /// 
    /// The methods of this interface use the WebServiceCaller to call the methods 
    /// of the Dalmemex User/Group services version 2 (DalmemexUserGroupService)
    /// </summary> 
    internal class UserGroupWebServiceCallerV2 : IDalmemexUserGroupV2, IDalmemexUserGroup
    {
        #region Logging
        /// <summary>
        /// Logging object to be used for logging all messages 
        /// </summary> 
        static public readonly ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Properties
        //-----------------------------------------------------------------------------
        // Property URL
        //-----------------------------------------------------------------------------
        private string m_url;
        /// <summary>
        /// Url of the web service to call to access the User/Group CSharp.Client adapter
        /// </summary> 
        public string URL
        {
            get { return m_url; }
            // Only the constructor assigns URL, so the address is fixed for the life of the
            // instance. CreateUserGroupWebService reads it each time it builds a client, and also
            // passes it to DalmemexUtils.TestUrl.
            private set { m_url = value; }
        }

        //-----------------------------------------------------------------------------
        // Property AuthenticationTicket
        //-----------------------------------------------------------------------------
        private string m_authenticationTicket;
        /// <summary>
        /// Holds the token sent with every service call. Each successful call overwrites it with
        /// the token returned through the ref OTAuthentication, so a caller that reads it
        /// afterwards gets the latest value, which can differ from the one it set. A call that
        /// throws leaves it unchanged, because the write-back sits after the service call inside
        /// the try.
        /// </summary>
        public string AuthenticationTicket
        {
            get { return m_authenticationTicket; }
            set { m_authenticationTicket = value; }
        }
        #endregion

        /// <summary>
        /// The generated WCF client shared by every service method. It is null until
        /// CreateUserGroupWebService assigns it, and RelaseUserGroupWebService sets it back to
        /// null. No method checks it before use; they rely on their try blocks to catch the
        /// resulting NullReferenceException.
        /// </summary>
        private Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.DalmemexUserGroupWebSvcClient _dalmemexWebSvc = null;

        //-----------------------------------------------------------------------------
        // Constructor
        //
        public UserGroupWebServiceCallerV2(string url)
        {
            // Only stores the address. No client is built and nothing is contacted until
            // CreateUserGroupWebService runs, so a bad URL is not detected here.
            URL = url;
            if (logger.IsDebugEnabled) logger.DebugFormat("UserGroupWebServiceCallerV2 constructed: url={0}", url);
        }

        /// <summary>
        /// Must run before any service method. Until then, and after RelaseUserGroupWebService,
        /// each call fails and surfaces as a wrapped DalmemexException. A non-null binding is used with
        /// URL unchanged; a null binding selects a named endpoint configuration by scheme.
        /// </summary>
        public virtual void CreateUserGroupWebService(BasicHttpBinding binding)
        {
            try
            {
                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("UserGroupWebServiceCallerV2::CreateUserGroupWebService");
                }
                // With a binding the code skips Uri parsing, so a malformed URL fails in the
                // EndpointAddress constructor instead of in new Uri. Both paths end in the same
                // catch and the same DalmemexException.
                if (binding != null)
                {
                    EndpointAddress ep = new EndpointAddress(URL);
                    // The binding object is handed to the client as given, so its timeouts,
                    // message size limits and security mode govern every later call made through
                    // this instance.
                    _dalmemexWebSvc = new Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.DalmemexUserGroupWebSvcClient(binding, ep);
                }
                else
                {
                    // new Uri throws on a malformed or relative URL, and the catch below turns
                    // that into DalmemexException.
                    Uri uri = new Uri(URL);
                    // The scheme alone picks between the endpoint configurations
                    // "DalmemexUserGroupWebSvcPortV2SSL" and "DalmemexUserGroupWebSvcPortV2". WCF requires
                    // the chosen name to exist in the application configuration. URL still
                    // overrides the configured address.
                    if (uri.Scheme == Uri.UriSchemeHttps)
                        _dalmemexWebSvc = new Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.DalmemexUserGroupWebSvcClient("DalmemexUserGroupWebSvcPortV2SSL", new EndpointAddress(URL));
                    else
                        _dalmemexWebSvc = new Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.DalmemexUserGroupWebSvcClient("DalmemexUserGroupWebSvcPortV2", new EndpointAddress(URL));
                }
               
                // This runs after _dalmemexWebSvc is assigned. So if TestUrl or the hello call throws,
                // the field still holds the new client while the caller receives DalmemexException.
                DalmemexUtils.TestUrl(URL, DalmemexAsGlobals.DefaultTestUrlTimeOut);

                // This simple services just do a "Hello World" response to check that the web service is available
                OTAuthentication otAuthentication = new OTAuthentication();
                // The hello request carries an OTAuthentication with no token, and the token it
                // returns is not copied into AuthenticationTicket, so this method leaves
                // AuthenticationTicket as it was.
                _dalmemexWebSvc.helloUserGroup(ref otAuthentication, "DALMEMEX C# Client Library User/Group services v2");
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled) logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateUserGroupWebService", ex);
                // Every failure here, whether from Uri parsing, endpoint configuration lookup,
                // TestUrl or the hello call, reaches the caller with this one message and the
                // original as inner exception. Unlike the service methods, this catch has no
                // ticket-expired branch.
                throw new DalmemexException("Unable to create an instance of Dalmemex user/group v2 web service", ex);
            }
        }

        public virtual void RelaseUserGroupWebService()
        {
            // Only clears the reference. After this, each service method hits a
            // NullReferenceException inside its try and rethrows it as its generic
            // DalmemexException until CreateUserGroupWebService runs again and assigns a new
            // client.
            _dalmemexWebSvc = null;
        }

        /// <summary>
        /// Maps wire groups to DalmemexGroup in the same order. groups and each group's values must be
        /// non-null, since both are enumerated directly. Attribute values are handed to
        /// DalmemexAttribute as received.
        /// </summary>
        protected List<DalmemexGroup> GetV2Groups(group[] groups) 
        {
            // One DalmemexGroup per wire group, so an empty array yields an empty list. The method
            // never returns null, which the single-object getters rely on when they test Count.
            List<DalmemexGroup> listDalmemexGroup = new List<DalmemexGroup>();
            foreach (group group in groups)
            {
                // A new attribute list per group keeps each DalmemexGroup's attributes separate.
                // Reusing one list across iterations would give every group the attributes of all
                // groups.
                List<DalmemexAttribute> lstAttributes = new List<DalmemexAttribute>();
                foreach (attribute attribute in group.values)
                {
                    lstAttributes.Add(new DalmemexAttribute(attribute.name, attribute.values));
                }
                // The seven values map by position to DalmemexGroup's constructor. Several are
                // strings, so swapping two of them would still compile; a change to that
                // constructor's parameter order has to be mirrored here.
                DalmemexGroup dalmemexGroup = new DalmemexGroup(group.id, group.name, group.description, group.objectClass, group.location, group.userPartitionID, lstAttributes);
                listDalmemexGroup.Add(dalmemexGroup);
            }
            return listDalmemexGroup;
        }

        /// <summary>
        /// Maps wire partitions to DalmemexPartition in order. partitions and each partition's values
        /// must be non-null. The two organizational-unit ids are passed through unchanged.
        /// </summary>
        protected List<DalmemexPartition> GetV2Partitions(userPartition[] partitions)
        {
            // Same shape as GetV2Groups: one DalmemexPartition per wire partition, in the same
            // order, and an empty array gives an empty list, never null.
            List<DalmemexPartition> listDalmemexPartition = new List<DalmemexPartition>();
            foreach (userPartition partition in partitions)
            {
                List<DalmemexAttribute> lstAttributes = new List<DalmemexAttribute>();
                foreach (attribute attribute in partition.values)
                {
                    lstAttributes.Add(new DalmemexAttribute(attribute.name, attribute.values));
                }
                // Unlike groups and users, partitions carry no userPartitionID. The constructor
                // instead takes the attribute list before the two organizational-unit ids, so the
                // argument order differs from the group and user mappings.
                DalmemexPartition dalmemexPartition = new DalmemexPartition(partition.id, partition.name, partition.description, partition.objectClass, partition.location, lstAttributes, partition.groupsOrganizationalUnitID, partition.usersOrganizationalUnitID);
                listDalmemexPartition.Add(dalmemexPartition);
            }
            return listDalmemexPartition;
        }

        protected attribute[] GetV2AttributesArray(List<DalmemexAttribute> attributes)
        {
            // A null list gives a null array, while an empty list gives a zero-length array, so
            // callers can tell the service either that no attribute set was supplied or that the
            // set is empty.
            if (attributes == null) return null;
            // The array is sized up front and filled by index, which keeps the caller's order:
            // attributes[0] becomes rchAttributes[0], attributes[1] becomes rchAttributes[1], and
            // so on.
            attribute[] rchAttributes = new attribute[attributes.Count];
            for (int i = 0; i < attributes.Count; i++)
            {
                rchAttributes[i] = new attribute();
                // Id becomes the wire name. Values must be non-null, since ToArray is called on
                // it; a null there throws, and every caller runs this inside its try, so it
                // arrives as that caller's generic DalmemexException before any request is sent.
                rchAttributes[i].name = attributes[i].Id;
                rchAttributes[i].values = attributes[i].Values.ToArray();
            }
            return rchAttributes;
        }
 
        /// <summary>
        /// Maps wire users to DalmemexUser in order. users and each user's values must be non-null,
        /// since both are enumerated directly.
        /// </summary>
        protected List<DalmemexUser> GetV2Users(user[] users)
        {
            // Same shape as GetV2Groups: one DalmemexUser per wire user, order kept, and an empty
            // array gives an empty list, never null.
            List<DalmemexUser> listDalmemexUser = new List<DalmemexUser>();
            foreach (user user in users)
            {
                List<DalmemexAttribute> lstAttributes = new List<DalmemexAttribute>();
                foreach (attribute attribute in user.values)
                {
                    lstAttributes.Add(new DalmemexAttribute(attribute.name, attribute.values));
                }
                // The values map by position to DalmemexUser's constructor, with userPartitionID
                // placed before the attribute list, the same order the group mapping uses.
                DalmemexUser dalmemexUser = new DalmemexUser(user.id, user.name, user.description, user.objectClass, user.location, user.userPartitionID, lstAttributes);
                listDalmemexUser.Add(dalmemexUser);
            }
            return listDalmemexUser;
        }

        /// <summary>
        /// Turns a service reply into this library's exception contract. A null reply, or any
        /// nonzero status, throws DalmemexException, and only status 0 returns. So every caller that
        /// returns a status after this check returns 0.
        /// </summary>
        protected void CheckWebServiceV2Response(dsResponse response)
        {
            // A null reply is rejected first so the status read below always has an object. Every
            // service method calls this before reading reply fields, which is why their later
            // reads need no null test on the reply itself.
            if (response == null)
            {
                string stringMessage = "returned userGroupResponse is null";
                if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("UserGroupWebServiceCallerV2::CheckWebServiceResponse: message={0}", stringMessage);
                }
                throw new DalmemexException(stringMessage);
            }
            // Status 0 is the only success value. Any other number, positive or negative, leads to
            // one of the three throws below, and each of them carries response.status as the
            // exception code.
            if (response.status != 0)
            {
                if (response.exceptions != null)
                {
                    // The array is copied to a list only to enumerate it. The loop throws on its
                    // first element, so with exceptions [A, B] only A's code and displayString
                    // reach the caller, and B is neither logged nor reported. An empty array skips
                    // the loop.
                    List<dsException> listDsException = new List<dsException>(response.exceptions);
                    foreach (dsException dsException in listDsException)
                    {
                        string stringMessage = "Error Code=" + dsException.code + " message=" + dsException.displayString;
                        if (logger.IsDebugEnabled)
                        {
                            logger.DebugFormat("UserGroupWebServiceCallerV2::CheckWebServiceResponse: message={0}", stringMessage);
                        }
                        throw new DalmemexException(stringMessage, response.status);
                    }
                }
                // Reached when exceptions is null or empty. The reply's own display text then
                // becomes the message, still tagged with the nonzero status.
                if (response.diplayString != null)
                {
                    string stringMessage = response.diplayString;
                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("UserGroupWebServiceCallerV2::CheckWebServiceResponse: message={0}", stringMessage);
                    }
                    throw new DalmemexException(stringMessage, response.status);
                }
                else
                {
                    // With no exception entries and no display text, a fixed message is used. It
                    // still carries the nonzero status, so callers can branch on the code even
                    // when the service gave no description.
                    string stringMessage = "WebService response does not contain any DsException";
                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("UserGroupWebServiceCallerV2::CheckWebServiceResponse: message={0}", stringMessage);
                    }
                    throw new DalmemexException(stringMessage, response.status);
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Method ListGroupsForUser
        public virtual List<DalmemexGroup> ListGroupsForUser(string userId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListGroupsForUser userId={0}", userId);
            }

            // A new OTAuthentication per call. The current ticket goes in, and the service can
            // send a different one back through the ref parameter.
            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken =  AuthenticationTicket;

            userGroupResponse userGroupResponse = null;
            try
            {
                // userId is forwarded as given; there is no client-side check for null or empty
                // values, so such input is judged by the service.
                userGroupResponse = _dalmemexWebSvc.getGroupsForUser(ref otAuthentication, userId);
                // The returned token replaces the stored ticket only after the call returns
                // normally; on a throw the catch below runs and the old ticket stays.
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::ListGroupsForUser: generates an exception {0}", ex);
                }
                // The whole message is compared with RCS_TTL_EXPIRED, ignoring case. A match
                // becomes DalmemexException with code DALMEMEX_RCS_TTL_EXPIRED, so callers can tell an
                // expired ticket from other failures. Any other failure is wrapped with the
                // original as inner exception. This includes a NullReferenceException when no
                // client has been created.
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The ListGroupsForUser method generates an exception", ex);
            }
            // Past this check the reply is non-null with status 0, so the field reads below need
            // no further guard on the reply object.
            CheckWebServiceV2Response(userGroupResponse);
            // A missing result block or a null groups array returns null, while a present but
            // empty array returns an empty list, so callers must handle both outcomes for "no
            // groups".
            if (userGroupResponse.listGroupsResults == null || userGroupResponse.listGroupsResults.groups == null)
                return null;
            return GetV2Groups(userGroupResponse.listGroupsResults.groups);
        }

        /// <summary>
        /// Single-call lookup with the same null-versus-empty return rules as ListGroupsForUser;
        /// only the service operation and its id argument differ.
        /// </summary>
        public virtual List<DalmemexGroup> ListGroupsForGroup(string groupId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListGroupsForGroup groupId={0}", groupId);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken =  AuthenticationTicket;

            userGroupResponse userGroupResponse = null;
            try
            {
                // groupId is forwarded unchanged; nothing is paged here, so the whole result must
                // fit in one reply.
                userGroupResponse = _dalmemexWebSvc.getGroupsForGroup(ref otAuthentication, groupId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::ListGroupsForGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The ListGroupsForGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            if (userGroupResponse.listGroupsResults == null || userGroupResponse.listGroupsResults.groups == null)
                return null;
            return GetV2Groups(userGroupResponse.listGroupsResults.groups);
        }
    
        /// <summary>
        /// Collects all member users of a group by following page cookies until the service stops
        /// sending one. Unlike the single-call list methods, it returns an empty list, not null,
        /// when nothing comes back.
        /// </summary>
        public virtual List<DalmemexUser> ListGroupMemberUsers(string groupId, int countlimit)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListGroupMemberUsers groupId={0} countlimit={1}", groupId, countlimit);
            }

            // Created once outside the loop, so each page request carries the token returned by
            // the previous page rather than the value AuthenticationTicket had on entry.
            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            // Null on the first request, which asks the service for the first page.
            byte[] pageCookie = null;
            List<DalmemexUser> listUsers = new List<DalmemexUser>();
            // A do-while so at least one request is made. Example: replies with cookies C1, then
            // C2, then null make three calls, and the users of all three pages are appended in
            // reply order.
            do
            {
                userGroupResponse userGroupResponse = null;
                try
                {
                    // The null sits between groupId and the page size. DefaultPageSize sets the
                    // page size, and countlimit is passed unchanged on every page.
                    userGroupResponse = _dalmemexWebSvc.listGroupMemberUsers(ref otAuthentication, groupId, null, DalmemexAsGlobals.DefaultPageSize, pageCookie, countlimit);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::ListGroupMemberUsers: generates an exception {0}", ex);
                    }
                    // A failure on any page discards the users already gathered on earlier pages;
                    // the caller sees only the exception.
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The ListGroupMemberUsers method generates an exception", ex);
                }
                CheckWebServiceV2Response(userGroupResponse);
                // A page without a users block ends the loop even if an earlier page sent a
                // cookie, because pageCookie is cleared in the else branch.
                if (userGroupResponse.listUsersResults != null && userGroupResponse.listUsersResults.users != null)
                {
                    listUsers.AddRange(GetV2Users(userGroupResponse.listUsersResults.users));
                    // A page with users but a null nextPageCookie also ends the loop, after its
                    // users have been added.
                    pageCookie = userGroupResponse.listUsersResults.nextPageCookie;
                }
                else
                {
                    pageCookie = null;
                }
            }
            while (pageCookie != null);
            return listUsers;
        }
        
        /// <summary>
        /// Paged like ListGroupMemberUsers, but reads listGroupsResults and builds DalmemexGroup
        /// objects.
        /// </summary>
        public virtual List<DalmemexGroup> ListGroupMemberGroups(string groupId, int countlimit)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListGroupMemberGroups groupId={0} countlimit={1}", groupId, countlimit);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            // The cookie is sent back exactly as the service gave it; the client never inspects or
            // changes its bytes.
            byte[] pageCookie = null;
            List<DalmemexGroup> listGroups = new List<DalmemexGroup>();
            do
            {
                userGroupResponse userGroupResponse = null;
                try
                {
                    userGroupResponse = _dalmemexWebSvc.listGroupMemberGroups(ref otAuthentication, groupId, null, DalmemexAsGlobals.DefaultPageSize, pageCookie, countlimit);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::ListGroupMemberGroups: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The ListGroupMemberGroups method generates an exception", ex);
                }
                CheckWebServiceV2Response(userGroupResponse);
                // Both the result block and its groups array must be present for the page to count
                // and for paging to continue.
                if (userGroupResponse.listGroupsResults != null && userGroupResponse.listGroupsResults.groups != null)
                {
                    listGroups.AddRange(GetV2Groups(userGroupResponse.listGroupsResults.groups));
                    pageCookie = userGroupResponse.listGroupsResults.nextPageCookie;
                }
                else
                {
                    pageCookie = null;
                }
            }
            while (pageCookie != null);
            return listGroups;
        }

        /// <summary>
        /// Lists users matching filter across all pages. filter is forwarded without parsing or
        /// validation, and an empty result gives an empty list.
        /// </summary>
        public virtual List<DalmemexUser> ListAllUsers(string filter, int countlimit)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListAllUsers filter={0} countlimit={1}", filter, countlimit);
            }

            // One OTAuthentication spans all pages, as in the other paged methods, so the token is
            // carried from page to page.
            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            byte[] pageCookie = null;
            List<DalmemexUser> listUsers = new List<DalmemexUser>();
            do
            {
                userGroupResponse userGroupResponse = null;
                try
                {
                    // No partition argument here. The partition-scoped variant is
                    // ListAllUsersFromPartition, which also reduces countlimit per page.
                    userGroupResponse = _dalmemexWebSvc.listAllUsers(ref otAuthentication, filter, DalmemexAsGlobals.DefaultPageSize, pageCookie, countlimit);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::ListAllUsers: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The ListAllUsers method generates an exception", ex);
                }
                CheckWebServiceV2Response(userGroupResponse);
                if (userGroupResponse.listUsersResults != null && userGroupResponse.listUsersResults.users != null)
                {
                    // AddRange keeps page order, so the final list holds page one's users, then
                    // page two's, and so on.
                    listUsers.AddRange(GetV2Users(userGroupResponse.listUsersResults.users));
                    pageCookie = userGroupResponse.listUsersResults.nextPageCookie;
                }
                else
                {
                    pageCookie = null;
                }
            }
            while (pageCookie != null);
            return listUsers;
        }

        /// <summary>
        /// Same paging loop as ListAllUsers over listGroupsResults. countlimit stays constant
        /// across pages here, unlike ListAllGroupsFromPartition.
        /// </summary>
        public virtual List<DalmemexGroup> ListAllGroups(string filter, int countlimit)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListAllGroups filter={0} countlimit={1}", filter, countlimit);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            byte[] pageCookie = null;
            List<DalmemexGroup> listGroups = new List<DalmemexGroup>();
            do
            {
                userGroupResponse userGroupResponse = null;
                try
                {
                    userGroupResponse = _dalmemexWebSvc.listAllGroups(ref otAuthentication, filter, DalmemexAsGlobals.DefaultPageSize, pageCookie, countlimit);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::ListAllGroups: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The ListAllGroups method generates an exception", ex);
                }
                CheckWebServiceV2Response(userGroupResponse);
                if (userGroupResponse.listGroupsResults != null && userGroupResponse.listGroupsResults.groups != null)
                {
                    listGroups.AddRange(GetV2Groups(userGroupResponse.listGroupsResults.groups));
                    pageCookie = userGroupResponse.listGroupsResults.nextPageCookie;
                }
                else
                {
                    // Clearing the cookie is what exits the do-while. The loop has no other stop
                    // condition, so the number of requests depends entirely on the cookies the
                    // service returns.
                    pageCookie = null;
                }
            }
            while (pageCookie != null);
            return listGroups;
        }
     
        /// <summary>
        /// Sends dalmemexUserName and resourceId in one request and returns the first user of the
        /// reply, or null when the reply has none.
        /// </summary>
        public DalmemexUser GetUserInResource(string dalmemexUserName, string resourceId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetUserInResource dalmemexUserName={0} resourceId={1}", dalmemexUserName, resourceId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.getUserInResource(ref otAuthentication, dalmemexUserName, resourceId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetUserInResource: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetUserInResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // A reply with no users block gives null. With several users, only the first is
            // returned and the rest are dropped.
            if (userGroupResponse.listUsersResults == null || userGroupResponse.listUsersResults.users == null)
                return null;
            List<DalmemexUser> listUser = GetV2Users(userGroupResponse.listUsersResults.users);
            // An empty users array maps to an empty list and also yields null here.
            if (listUser != null && listUser.Count > 0) return listUser[0];
            return null;
        }

        /// <summary>
        /// Same single-user pattern as GetUserInResource, but the first argument is sent as
        /// nameInResource to a different service operation.
        /// </summary>
        public DalmemexUser GetUserFromResourceUserName(string nameInResource, string resourceId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetUserFromResourceUserName nameInResource={0} resourceId={1}", nameInResource, resourceId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.getUserFromResourceUserName(ref otAuthentication, nameInResource, resourceId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetUserFromResourceUserName: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetUserInResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // Null is returned both when the block is missing and when the users array is empty,
            // so a user that is not found does not throw at this level.
            if (userGroupResponse.listUsersResults == null || userGroupResponse.listUsersResults.users == null)
                return null;
            List<DalmemexUser> listUser = GetV2Users( userGroupResponse.listUsersResults.users);
            if (listUser != null && listUser.Count > 0) return listUser[0];
            return null;
        }

        /// <summary>
        /// Creates a partition and, unlike CreateGroup and CreateUser, reads the result straight
        /// from the same reply's listUserPartitionResult instead of making a follow-up read.
        /// </summary>
        public DalmemexPartition CreateUserPartition(string name, string description, List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateUserPartition name={0} description={1}", name, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                // Attribute conversion runs inside the try, so an attribute with null Values
                // surfaces as the generic wrapped exception before anything is sent.
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.createUserPartition(ref otAuthentication, name, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateUserPartition: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateUserPartition method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // listUserPartitionResult is a bare array, not a result block with an inner array, so
            // a single null test covers the no-data case.
            if (userGroupResponse.listUserPartitionResult == null)
                return null;
            List<DalmemexPartition> listPartition = GetV2Partitions(userGroupResponse.listUserPartitionResult);
            // Only the first partition of the reply is returned; an empty array gives null.
            if (listPartition != null && listPartition.Count > 0) return listPartition[0];
            return null;
        }

        /// <summary>
        /// Fetches one partition by name. UpdateUserPartition also calls it to read back its
        /// result, so it runs as a second request there.
        /// </summary>
        public DalmemexPartition GetUserPartition(string name)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetUserPartition name={0}", name);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.getUserPartition(ref otAuthentication, name);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetUserPartition: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetUserPartition method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // No partition data gives null, so a missing partition does not throw here unless the
            // service itself reports a nonzero status.
            if (userGroupResponse.listUserPartitionResult == null)
                return null;
            List<DalmemexPartition> listPartition = GetV2Partitions(userGroupResponse.listUserPartitionResult);
            if (listPartition != null && listPartition.Count > 0) return listPartition[0];
            return null;
        }

        /// <summary>
        /// Returns every partition from a single unpaged call. Unlike the other service methods, it
        /// writes no debug entry on entry.
        /// </summary>
        public List<DalmemexPartition> ListUserPartitions()
        {
            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.listUserPartitions(ref otAuthentication);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::ListUserPartitions: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The ListUserPartitions method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // A null array returns null, while an empty array returns an empty list.
            if (userGroupResponse.listUserPartitionResult == null)
                return null;
            return GetV2Partitions(userGroupResponse.listUserPartitionResult);
        }
        
        /// <summary>
        /// Updates a partition, then makes a second round trip through GetUserPartition, using the
        /// reply's createdObjectId as the partition name.
        /// </summary>
        public DalmemexPartition UpdateUserPartition(string name, string description, List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::UpdateUserPartition name={0} description={1}", name, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.updateUserPartition(ref otAuthentication, name, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::UpdateUserPartition: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The UpdateUserPartition method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // Only a null id skips the read-back; an empty string is still passed to
            // GetUserPartition. If that second call throws, the caller gets the exception even
            // though the update already passed its status check.
            if (userGroupResponse.createdObjectId != null)
                return GetUserPartition(userGroupResponse.createdObjectId);
            return null;
        }

        /// <summary>
        /// Sends only the name, with no attribute conversion and no follow-up read; the ticket is
        /// refreshed as in every other call.
        /// </summary>
        public int DeleteUserPartition(string name)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteUserPartition name={0}", name);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.deleteUserPartition(ref otAuthentication, name);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteUserPartition: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteUserPartition method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }

        /// <summary>
        /// Creates a group under parentEntryDN and returns it through a follow-up GetGroup on the
        /// reply's createdObjectId, or null when no id comes back.
        /// </summary>
        public DalmemexGroup CreateGroup(string parentEntryDN, string name, string description,List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateGroup parentEntryDN={0} name={1} description={2}", parentEntryDN, name, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                // A null attributes list sends a null array; an empty list sends an empty one.
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.createGroup(ref otAuthentication, parentEntryDN, name, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // GetGroup builds its own OTAuthentication from AuthenticationTicket, which already
            // holds the token this call returned. If the read fails, the group still exists on the
            // service while the caller receives an exception.
            if (userGroupResponse.createdObjectId != null)
                return GetGroup(userGroupResponse.createdObjectId);
            return null;
        }

        /// <summary>
        /// Same create-then-read pattern as CreateGroup, keyed by parentGroupId instead of a parent
        /// DN.
        /// </summary>
        public DalmemexGroup CreateSubGroup(string parentGroupId, string subGroupName, string description, List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateSubGroup parentGroupId={0} subGroupName={1} description={2}", parentGroupId, subGroupName, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.createSubGroup(ref otAuthentication, parentGroupId, subGroupName, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateSubGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateSubGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // A null createdObjectId returns null even though the create passed its status check,
            // so the caller gets no object to inspect in that case.
            if (userGroupResponse.createdObjectId != null)
                return GetGroup(userGroupResponse.createdObjectId);
            return null;
        }

        /// <summary>
        /// Single-group read used directly and by CreateGroup, CreateSubGroup and UpdateGroup for
        /// their read-back.
        /// </summary>
        public DalmemexGroup GetGroup(string groupId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetGroup groupEntryDN={0}", groupId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.getGroup(ref otAuthentication, groupId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // A missing block, a null groups array or an empty one all give null. Only the first
            // group is returned when several arrive.
            if (userGroupResponse.listGroupsResults == null || userGroupResponse.listGroupsResults.groups == null)
                return null;
            List<DalmemexGroup> listGroup = GetV2Groups(userGroupResponse.listGroupsResults.groups);
            if (listGroup != null && listGroup.Count > 0) return listGroup[0];
            return null;
        }

        /// <summary>
        /// Sends groupId alone, with no read-back; the value returned is the status of the checked
        /// reply.
        /// </summary>
        public int DeleteGroup(string groupId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteGroup groupId={0}", groupId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.deleteGroup(ref otAuthentication, groupId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }

        /// <summary>
        /// Updates a group and returns a fresh copy through GetGroup on createdObjectId, so the
        /// result reflects what the service stored, not the arguments passed in.
        /// </summary>
        public DalmemexGroup UpdateGroup(string groupId, string name, string description, List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::UpdateUser groupEntryDN={0} name={1} description={2}", groupId, name, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.updateGroup(ref otAuthentication, groupId, name, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::UpdateGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The UpdateGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // Two requests on success, updateGroup then getGroup, and each refreshes
            // AuthenticationTicket in turn.
            if (userGroupResponse.createdObjectId != null)
                return GetGroup(userGroupResponse.createdObjectId);
            return null;
        }

        /// <summary>
        /// Paged listing scoped to partitionId. Unlike the other paged methods, it can stop early
        /// based on countlimit as well as on the page cookie.
        /// </summary>
        public List<DalmemexGroup> ListAllGroupsFromPartition(string partitionId, string filter, int countlimit)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListAllGroupsFromPartition partitionId={0} filter={1} countlimit={2}", partitionId, filter, countlimit);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            byte[] pageCookie = null;
            List<DalmemexGroup> listGroups = new List<DalmemexGroup>();
            // countlimit 0 sets bForce, which disables the early stop below, so paging runs until
            // the service sends no cookie.
            bool bForce = countlimit == 0 ? true : false;
            do
            {
                userGroupResponse userGroupResponse = null;
                try
                {
                    // countlimit acts as a loop variable here: the value sent with each page is
                    // the one left after the subtractions of earlier pages.
                    userGroupResponse = _dalmemexWebSvc.listAllGroupsFromPartition(ref otAuthentication, partitionId, filter, DalmemexAsGlobals.DefaultPageSize, pageCookie, countlimit);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::ListAllGroupsFromPartition: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The ListAllGroupsFromPartition method generates an exception", ex);
                }
                CheckWebServiceV2Response(userGroupResponse);
                if (userGroupResponse.listGroupsResults != null && userGroupResponse.listGroupsResults.groups != null)
                {
                    listGroups.AddRange(GetV2Groups(userGroupResponse.listGroupsResults.groups));
                    pageCookie = userGroupResponse.listGroupsResults.nextPageCookie;
                }
                else
                {
                    pageCookie = null;
                }
                if (!bForce)
                {
                    // The step is a literal 1000 and does not read DefaultPageSize. Example:
                    // countlimit 2500 sends 2500, then 1500, then 500; after the third page it
                    // reaches -500 and the loop breaks even if a cookie remains. A negative start
                    // such as -5 becomes -1005 after the first page and stops there.
                    countlimit = countlimit - 1000;
                    if (countlimit <= 0) break;
                }
            }
            while (pageCookie != null);
            return listGroups;
        }

        /// <summary>
        /// Creates a user under parentEntryDN and returns the stored user through GetUser on
        /// createdObjectId.
        /// </summary>
        public DalmemexUser CreateUser(string parentEntryDN, string name, string description, List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateUser parentEntryDN={0} name={1} description={2}", parentEntryDN, name, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.createUser(ref otAuthentication, parentEntryDN, name, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateUser: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateUser method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // A null id returns null without a second request.
            if (userGroupResponse.createdObjectId != null)
                return GetUser(userGroupResponse.createdObjectId);
            return null;
        }

        /// <summary>
        /// Reads one user by id; CreateUser and UpdateUser use it for their read-back. The
        /// custom-attribute methods call the service's getUser directly instead, but read the reply
        /// in the same way.
        /// </summary>
        public DalmemexUser GetUser(string userId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetUser userId={0}", userId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.getUser(ref otAuthentication, userId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetUser: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetUser method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // Returns null when no users come back, and only the first user when several do.
            if (userGroupResponse.listUsersResults == null || userGroupResponse.listUsersResults.users == null)
                return null;
            List<DalmemexUser> lstUser = GetV2Users(userGroupResponse.listUsersResults.users);
            if (lstUser != null && lstUser.Count > 0) return lstUser[0];
            return null;
        }

        /// <summary>
        /// Sends userId alone and returns the status of the checked reply; there is no read-back.
        /// </summary>
        public int DeleteUser(string userId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteUser userId={0}", userId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.deleteUser(ref otAuthentication, userId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteUser: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteUser method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }

        /// <summary>
        /// Mirrors UpdateGroup: the update is followed by a read through GetUser using
        /// createdObjectId, so the reply's id, not the userId argument, decides which user is
        /// returned.
        /// </summary>
        public DalmemexUser UpdateUser(string userId, string name, string description, List<DalmemexAttribute> attributes)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::UpdateUser userId={0} name={1} description={2}", userId, name, description);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                attribute[] loAttributes = GetV2AttributesArray(attributes);
                userGroupResponse = _dalmemexWebSvc.updateUser(ref otAuthentication, userId, name, description, loAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::UpdateUser: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The UpdateUser method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // If createdObjectId differs from userId, the returned user is the one the reply
            // names.
            if (userGroupResponse.createdObjectId != null)
                return GetUser(userGroupResponse.createdObjectId);
            return null;
        }

        /// <summary>
        /// Users counterpart of ListAllGroupsFromPartition, with the same countlimit reduction and
        /// the same rule that zero turns the early stop off.
        /// </summary>
        public List<DalmemexUser> ListAllUsersFromPartition(string partitionId,string filter, int countlimit)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::ListAllUsersFromPartition partitionId={0} filter={1} countlimit={2}",partitionId, filter, countlimit);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            byte[] pageCookie = null;
            List<DalmemexUser> listUsers = new List<DalmemexUser>();
            // Example with countlimit 1000: one page is requested, countlimit drops to 0, and the
            // loop breaks whatever the cookie holds.
            bool bForce = countlimit == 0 ? true : false;
            do
            {
                userGroupResponse userGroupResponse = null;
                try
                {
                    userGroupResponse = _dalmemexWebSvc.listAllUsersFromPartition(ref otAuthentication, partitionId, filter, DalmemexAsGlobals.DefaultPageSize, pageCookie, countlimit);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::ListAllUsersFromPartition: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The ListAllUsersFromPartition method generates an exception", ex);
                }
                CheckWebServiceV2Response(userGroupResponse);
                if (userGroupResponse.listUsersResults != null && userGroupResponse.listUsersResults.users != null)
                {
                    listUsers.AddRange(GetV2Users(userGroupResponse.listUsersResults.users));
                    pageCookie = userGroupResponse.listUsersResults.nextPageCookie;
                }
                else
                {
                    pageCookie = null;
                }
                // Checked after the page's users are appended, so the page that crosses the limit
                // is kept in full.
                if (!bForce) 
                {
                    countlimit = countlimit - 1000;
                    if (countlimit <= 0) break;
                }
            }
            while (pageCookie != null);
            return listUsers;
        }

        /// <summary>
        /// Sets a new password for userId. Only userId goes into the debug entry; newPassword is
        /// sent to the service and not passed to the logger.
        /// </summary>
        public int ResetPasswordByAdministrator(string userId, string newPassword)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCaller::UserGroupWebServiceCallerV2 userId={0}", userId);
            }

            userGroupResponse userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
               userGroupResponse = _dalmemexWebSvc.resetPasswordByAdministrator(ref otAuthentication, userId, newPassword);
               AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::ResetPasswordByAdministrator: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The ResetPasswordByAdministrator method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }

        /// <summary>
        /// Any nonzero status, for this password or otherwise, reaches the caller as DalmemexException,
        /// so the returned value is always 0. Only the partition name is logged.
        /// </summary>
        public int CheckPasswordValidity(string partitionName, string password)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CheckPasswordValidity partitionName={0}", partitionName);
            }

            // userGroupResponseV2 is accepted by CheckWebServiceV2Response, so it converts to
            // dsResponse like the other reply types used here.
            userGroupResponseV2 userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                // The password is sent in the request; the method applies no checks of its own and
                // reports the outcome only through the reply status.
                userGroupResponse = _dalmemexWebSvc.CheckPasswordValidity(ref otAuthentication, partitionName, password);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CheckPasswordValidity: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CheckPasswordValidity method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }

        /// <summary>
        /// Reads a partition's password policy and copies it field by field into a
        /// DalmemexPasswordPolicy.
        /// </summary>
        public DalmemexPasswordPolicy GetDalmemexPasswordPolicy(string partitionName)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetDalmemexPasswordPolicy partitionName={0}", partitionName);
            }
            // Stays null when the reply carries no policy object, and that null is what the method
            // returns.
            DalmemexPasswordPolicy passwordPolicy = null;

            userGroupResponseV2 userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                userGroupResponse = _dalmemexWebSvc.getDalmemexPasswordPolicy(ref otAuthentication, partitionName);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetDalmemexPasswordPolicy: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetPasswordPolicy method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            if (userGroupResponse.dalmemexPasswordPolicy != null)
            {
                passwordPolicy = new DalmemexPasswordPolicy();
                // Thirteen fields are copied one to one by name. Adding a policy field requires a
                // matching line here and in SetDalmemexPasswordPolicy.
                passwordPolicy.ComplexPasswordValidationEnabled = userGroupResponse.dalmemexPasswordPolicy.complexPasswordValidationEnabled;
                passwordPolicy.DaysBeforeNewPasswordMayBeChanged = userGroupResponse.dalmemexPasswordPolicy.daysBeforeNewPasswordMayBeChanged;
                passwordPolicy.DaysBeforeOldPasswordMayBeReused = userGroupResponse.dalmemexPasswordPolicy.daysBeforeOldPasswordMayBeReused;
                passwordPolicy.MinimumNumberOfCharacters = userGroupResponse.dalmemexPasswordPolicy.minimumNumberOfCharacters;
                passwordPolicy.PasswordHistoryMaximumCount = userGroupResponse.dalmemexPasswordPolicy.passwordHistoryMaximumCount;
                passwordPolicy.PasswordMaximumDuration = userGroupResponse.dalmemexPasswordPolicy.passwordMaximumDuration;
                passwordPolicy.MinimumNumberOfDigits = userGroupResponse.dalmemexPasswordPolicy.minimumNumberOfDigits;
                passwordPolicy.MinimumNumberOfSymbols = userGroupResponse.dalmemexPasswordPolicy.minimumNumberOfSymbols;
                passwordPolicy.MinimumNumberOfUppercase = userGroupResponse.dalmemexPasswordPolicy.minimumNumberOfUppercase;
                passwordPolicy.MinimumNumberOfLowercase = userGroupResponse.dalmemexPasswordPolicy.minimumNumberOfLowercase;
                passwordPolicy.MinimumChangesToPreviousPassword = userGroupResponse.dalmemexPasswordPolicy.minimumChangesToPreviousPassword;
                passwordPolicy.LockoutFailureCount = userGroupResponse.dalmemexPasswordPolicy.lockoutFailureCount;
                passwordPolicy.LockoutDuration = userGroupResponse.dalmemexPasswordPolicy.lockoutDuration;
            }
            return passwordPolicy;
        }
            
        /// <summary>
        /// passwordPolicy must be non-null. A null is dereferenced inside the try and reaches the
        /// caller as the generic wrapped DalmemexException.
        /// </summary>
        public int SetDalmemexPasswordPolicy(string partitionName, DalmemexPasswordPolicy passwordPolicy)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetDalmemexPasswordPolicy partitionName={0}", partitionName);
            }

            userGroupResponseV2 userGroupResponse = null;

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            try
            {
                // The wire policy is built inside the try, before the request. The field order
                // differs from GetDalmemexPasswordPolicy, but each value is set by name, so the
                // order has no effect.
                dalmemexPasswordPolicy dalmemexPasswordPolicy = new dalmemexPasswordPolicy();
                dalmemexPasswordPolicy.complexPasswordValidationEnabled = passwordPolicy.ComplexPasswordValidationEnabled;
                dalmemexPasswordPolicy.daysBeforeNewPasswordMayBeChanged = passwordPolicy.DaysBeforeNewPasswordMayBeChanged;
                dalmemexPasswordPolicy.daysBeforeOldPasswordMayBeReused = passwordPolicy.DaysBeforeOldPasswordMayBeReused;
                dalmemexPasswordPolicy.passwordHistoryMaximumCount = passwordPolicy.PasswordHistoryMaximumCount;
                dalmemexPasswordPolicy.passwordMaximumDuration = passwordPolicy.PasswordMaximumDuration;
                // The wire type carries both minimumNumberOfCaracters and
                // minimumNumberOfCharacters, and both receive MinimumNumberOfCharacters.
                // GetDalmemexPasswordPolicy reads back only minimumNumberOfCharacters.
                dalmemexPasswordPolicy.minimumNumberOfCaracters = passwordPolicy.MinimumNumberOfCharacters;
                dalmemexPasswordPolicy.minimumNumberOfCharacters = passwordPolicy.MinimumNumberOfCharacters;
                dalmemexPasswordPolicy.minimumNumberOfDigits = passwordPolicy.MinimumNumberOfDigits;
                dalmemexPasswordPolicy.minimumNumberOfSymbols = passwordPolicy.MinimumNumberOfSymbols;
                dalmemexPasswordPolicy.minimumNumberOfUppercase = passwordPolicy.MinimumNumberOfUppercase;
                dalmemexPasswordPolicy.minimumNumberOfLowercase = passwordPolicy.MinimumNumberOfLowercase;  
                dalmemexPasswordPolicy.minimumChangesToPreviousPassword = passwordPolicy.MinimumChangesToPreviousPassword;
                dalmemexPasswordPolicy.lockoutFailureCount = passwordPolicy.LockoutFailureCount;
                dalmemexPasswordPolicy.lockoutDuration = passwordPolicy.LockoutDuration;

                // partitionName is sent alongside the policy in a single setPasswordPolicy
                // request.
                userGroupResponse = _dalmemexWebSvc.setPasswordPolicy(ref otAuthentication, partitionName, dalmemexPasswordPolicy);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetDalmemexPasswordPolicy: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetDalmemexPasswordPolicy method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            // Always 0 on return; rejection by the service arrives as DalmemexException.
            return userGroupResponse.status;
        }

        /// <summary>
        /// Creates a resource with no connector. The request carries a name, a description, and one
        /// user mapping plus one group mapping, both sourced from authenticationPrincipalAttribute.
        /// The returned value is the resourceId from the checked reply.
        /// </summary>
        public string CreateNonSynchronizedResource(string resourceName, string resourceDescription, string authenticationPrincipalAttribute)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateNonSynchronizedResource resourceName={0} authenticationPrincipalAttribute={1}", resourceName, authenticationPrincipalAttribute);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                // A null attribute name falls back to DalmemexAsGlobals.OTEXTERNALID3_NAME. An empty
                // string is kept as given.
                if (authenticationPrincipalAttribute == null)
                {
                    authenticationPrincipalAttribute = DalmemexAsGlobals.OTEXTERNALID3_NAME;
                }

                // Built fresh, and this method never calls SetConnectorInfo, so connectorid and
                // connectionParamInfo are left unset.
                resourceConfigParam resourceConfigParam = new resourceConfigParam();
                resourceConfigParam.resourceName = resourceName;
                resourceConfigParam.description = resourceDescription;

                // User attribute mapping
                List<attributeMapping> userAttributeMappings = resourceConfigParam.userAttributeMapping == null  ? new List<attributeMapping>() : resourceConfigParam.userAttributeMapping.ToList<attributeMapping>();
                // The ternary starts from any array the generated type already holds, or from an
                // empty list, and this method appends exactly one mapping to it.
                attributeMapping userAttributeMapping = new attributeMapping();
                // sourceAttr on a new attributeMapping is treated the same way, so the resulting
                // array ends with the principal attribute name.
                List<string> sourceAttrs =  userAttributeMapping.sourceAttr == null ? new List<string>() : userAttributeMapping.sourceAttr.ToList<string>();
                sourceAttrs.Add(authenticationPrincipalAttribute);
                userAttributeMapping.sourceAttr = sourceAttrs.ToArray();
                // User mappings target CONNECTOR_SPECIAL_NAME_ATTRIBUTE_NAME, while the group
                // mapping below targets CN_NAME; both use the same source attribute and format.
                userAttributeMapping.destAttr = DalmemexAsGlobals.CONNECTOR_SPECIAL_NAME_ATTRIBUTE_NAME;
                // %s is the format string sent with the mapping; the client does not expand it.
                userAttributeMapping.mappingFormat = "%s";
                userAttributeMappings.Add(userAttributeMapping);

                // Groups attribute mapping
                List<attributeMapping> groupAttributeMappings = resourceConfigParam.groupAttributeMapping == null ? new List<attributeMapping>() : resourceConfigParam.groupAttributeMapping.ToList<attributeMapping>();
                attributeMapping groupAttributeMapping = new attributeMapping();
                sourceAttrs = groupAttributeMapping.sourceAttr == null ? new List<string>() : groupAttributeMapping.sourceAttr.ToList<string>();
                sourceAttrs.Add(authenticationPrincipalAttribute);
                groupAttributeMapping.sourceAttr = sourceAttrs.ToArray();
                groupAttributeMapping.destAttr = DalmemexAsGlobals.CN_NAME;
                groupAttributeMapping.mappingFormat = "%s";
                groupAttributeMappings.Add(groupAttributeMapping);

                // Both lists are written back as arrays only after both are built, replacing
                // whatever the param held.
                resourceConfigParam.groupAttributeMapping = groupAttributeMappings.ToArray();
                resourceConfigParam.userAttributeMapping = userAttributeMappings.ToArray();

                // createResource is also used by CreateSynchronizedResource; the two methods
                // differ only in the param they build.
                resourceConfigResponse = _dalmemexWebSvc.createResource(ref otAuthentication, resourceConfigParam);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateNonSynchronizedResource: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateNonSynchronizedResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            // resourceId is read after the status check, so this line is reached only when the
            // reply has status 0.
            return resourceConfigResponse.resourceId;
        }

        /// <summary>
        /// Writes the connector id and connection parameters into resourceConfigParam. It throws
        /// DALMEMEX_INVALID_PARAMETER for a null param or connectorId, and connectorParamInfo must be
        /// non-null for the loop. Callers invoke it inside their try blocks, so these
        /// DalmemexExceptions reach the application as the inner exception of the caller's generic
        /// DalmemexException.
        /// </summary>
        private void SetConnectorInfo(resourceConfigParam resourceConfigParam, string connectorId, List<DalmemexAttribute> connectorParamInfo)
        {
            if (resourceConfigParam == null || connectorId == null)
            {
                throw new DalmemexException("Missing parameters", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            // The list is built completely before anything is written into resourceConfigParam, so
            // a rejected parameter leaves the param's connector fields untouched.
            List<resourceConnectionParam> connectionParams = new List<resourceConnectionParam>();

            resourceConnectionParam resourceConnectionParam;

            foreach(DalmemexAttribute p in connectorParamInfo)
            {
                // Zero or one value passes, and so does a null Values; two or more throw. Example:
                // an attribute with values [a] becomes one connection param with value a, while
                // [a, b] aborts the whole build.
                if (p.Values != null && p.Values.Count() > 1)
                {
                    // ConnectionParam do not support list of value
                    throw new DalmemexException("Invalid parameter: " + p.Id + " in connectorParamInfo", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
                }

                resourceConnectionParam = new resourceConnectionParam();
                resourceConnectionParam.name = p.Id;
                // Convert.ToString turns the first value into the wire string; the type of the
                // value is not otherwise checked.
                resourceConnectionParam.value = Convert.ToString(p.GetFirstValue());
                connectionParams.Add(resourceConnectionParam);
            }

            // Only null is rejected for connectorId; an empty string is written as given.
            resourceConfigParam.connectorid = connectorId;
            resourceConfigParam.connectionParamInfo = connectionParams.ToArray();
        }

        /// <summary>
        /// Creates a connector-backed resource in one createResource request: name and description,
        /// connector id and parameters through SetConnectorInfo, caller-supplied user and group
        /// attribute mappings, and three permission flags.
        /// </summary>
        public string CreateSynchronizedResource(string resourceName, string resourceDescription, string connectorId, List<DalmemexAttribute> connectorParamInfo, List<DalmemexAttributeMapping> userAttributeMappingList, List<DalmemexAttributeMapping> groupAttributeMappingList, bool createPermission, bool modifyPermission, bool deletePermission)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateSynchronizedResource resourceName={0} connectorId={1}", resourceName, connectorId);
            }
 
            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigParam resourceConfigParam = new resourceConfigParam();
                resourceConfigParam.resourceName = resourceName;
                resourceConfigParam.description = resourceDescription;

                // Runs before the mapping loops, so a connector problem is reported even when a
                // mapping list is also invalid.
                SetConnectorInfo(resourceConfigParam, connectorId, connectorParamInfo);

                // User attribute mapping
                List<attributeMapping> userAttributeMappings = resourceConfigParam.userAttributeMapping == null ? new List<attributeMapping>() : resourceConfigParam.userAttributeMapping.ToList<attributeMapping>();
                // userAttributeMappingList must be non-null. Each entry converts itself through
                // GetAttributeMapping and is appended in list order.
                foreach (DalmemexAttributeMapping m in userAttributeMappingList)
                {
                    DalmemexAttributeMapping dalmemexAttributeMapping = (DalmemexAttributeMapping)m;
                    userAttributeMappings.Add(dalmemexAttributeMapping.GetAttributeMapping());
                }

                // Groups attribute mapping
                List<attributeMapping> groupAttributeMappings = resourceConfigParam.groupAttributeMapping == null ? new List<attributeMapping>() : resourceConfigParam.groupAttributeMapping.ToList<attributeMapping>();
                // groupAttributeMappingList has the same non-null requirement; an empty list sends
                // an empty array.
                foreach (DalmemexAttributeMapping m in groupAttributeMappingList)
                {
                    DalmemexAttributeMapping dalmemexAttributeMapping = (DalmemexAttributeMapping)m;
                    groupAttributeMappings.Add(dalmemexAttributeMapping.GetAttributeMapping());
                }

                // The three booleans are copied onto the param as given, with no defaults applied.
                resourceConfigParam.pcCreatePermissionAllowed = createPermission;
                resourceConfigParam.pcModifyPermissionAllowed = modifyPermission;
                resourceConfigParam.pcDeletePermissionAllowed = deletePermission;

                resourceConfigParam.groupAttributeMapping = groupAttributeMappings.ToArray();
                resourceConfigParam.userAttributeMapping = userAttributeMappings.ToArray();
                resourceConfigResponse = _dalmemexWebSvc.createResource(ref otAuthentication, resourceConfigParam);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateSynchronizedResource: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateSynchronizedResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            return resourceConfigResponse.resourceId;
        }

        /// <summary>
        /// Fetches a resource by name and wraps the whole reply in a DalmemexResource.
        /// </summary>
        public DalmemexResource GetResource(string resourceName)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetResource resourceName={0}", resourceName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigResponse = _dalmemexWebSvc.getResource(ref otAuthentication, resourceName);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetResource: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);

            // The whole reply goes to DalmemexResource, and only after the status check has passed.
            DalmemexResource dalmemexResource = new DalmemexResource(resourceConfigResponse);

            return dalmemexResource;
        }

        /// <summary>
        /// Builds its request exactly like CreateSynchronizedResource and differs only in calling
        /// updateResource; the returned id is read from the reply in the same way.
        /// </summary>
        public string UpdateSynchronizedResource(string resourceName, string resourceDescription, string connectorId, List<DalmemexAttribute> connectorParamInfo, List<DalmemexAttributeMapping> userAttributeMappingList, List<DalmemexAttributeMapping> groupAttributeMappingList, bool createPermission, bool modifyPermission, bool deletePermission)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetResource resourceName={0}", resourceName);
            }
            
            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;
            
            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigParam resourceConfigParam = new resourceConfigParam();
                resourceConfigParam.resourceName = resourceName;
                resourceConfigParam.description = resourceDescription;

                // Same connector validation as the create path, run inside the try so its
                // exceptions are wrapped the same way.
                SetConnectorInfo(resourceConfigParam, connectorId, connectorParamInfo);

                // User attribute mapping
                List<attributeMapping> userAttributeMappings = resourceConfigParam.userAttributeMapping == null ? new List<attributeMapping>() : resourceConfigParam.userAttributeMapping.ToList<attributeMapping>();
                // A null mapping list fails here inside the try and comes back as the generic
                // wrapped exception.
                foreach (DalmemexAttributeMapping m in userAttributeMappingList)
                {
                    DalmemexAttributeMapping dalmemexAttributeMapping = (DalmemexAttributeMapping)m;
                    userAttributeMappings.Add(dalmemexAttributeMapping.GetAttributeMapping());
                }

                // Groups attribute mapping
                List<attributeMapping> groupAttributeMappings = resourceConfigParam.groupAttributeMapping == null ? new List<attributeMapping>() : resourceConfigParam.groupAttributeMapping.ToList<attributeMapping>();
                foreach (DalmemexAttributeMapping m in groupAttributeMappingList)
                {
                    DalmemexAttributeMapping dalmemexAttributeMapping = (DalmemexAttributeMapping)m;
                    groupAttributeMappings.Add(dalmemexAttributeMapping.GetAttributeMapping());
                }

                resourceConfigParam.pcCreatePermissionAllowed = createPermission;
                resourceConfigParam.pcModifyPermissionAllowed = modifyPermission;
                resourceConfigParam.pcDeletePermissionAllowed = deletePermission;

                resourceConfigParam.groupAttributeMapping = groupAttributeMappings.ToArray();
                resourceConfigParam.userAttributeMapping = userAttributeMappings.ToArray();

                // The request names the resource through resourceConfigParam.resourceName; there
                // is no separate id argument.
                resourceConfigResponse = _dalmemexWebSvc.updateResource(ref otAuthentication, resourceConfigParam);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::UpdateSynchronizedResource: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The UpdateSynchronizedResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            return resourceConfigResponse.resourceId;
        }
            
        /// <summary>
        /// Sends the header of each given DalmemexAccessRole for the named resource. The result is
        /// always 0 on return.
        /// </summary>
        public int SetResourceAcessRoles(string resourceName, List<DalmemexAccessRole> dalmemexAccessRoleList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetResourceAcessRoles resourceName={0}", resourceName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                List<accessRoleHeader> dalmemexAccessRoleHeaderList = null;
                if (dalmemexAccessRoleList != null || dalmemexAccessRoleList.Count > 0)
                {
                    dalmemexAccessRoleHeaderList = new List<accessRoleHeader>();
                    // One header per role, in list order, produced by each role's
                    // GetAccessRoleHeader.
                    foreach (DalmemexAccessRole accessRole in dalmemexAccessRoleList)
                    {
                        dalmemexAccessRoleHeaderList.Add(accessRole.GetAccessRoleHeader());
                    }
                }
                resourceConfigResponse = _dalmemexWebSvc.setResourceAcessRoles(ref otAuthentication, resourceName, dalmemexAccessRoleHeaderList.ToArray());

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetResourceAcessRoles: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetResourceAcessRoles method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            return resourceConfigResponse.status;
        }

        /// <summary>
        /// Deletes a resource by name in one call and returns the checked status.
        /// </summary>
        public int DeleteResource(string resourceName)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteResource resourceName={0}", resourceName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigResponse = _dalmemexWebSvc.deleteResource(ref otAuthentication, resourceName);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteResource: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteResource method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            return resourceConfigResponse.status;
        }
        
        /// <summary>
        /// Builds one accessRole with a name, a description, members in four categories and
        /// optional resources, then sends it in a single createAccessRole call.
        /// </summary>
        public int CreateAccessRole(string accessRoleName, string description, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers, List<string> accessRoleResourcesList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::CreateAccessRole accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRole accessRole = new accessRole();
                accessRole.name = accessRoleName;
                accessRole.description = description;

                // Each of the four member lists may be null or empty; GetAccessRoleMembers leaves
                // that category unset instead of sending an empty array.
                accessRoleMembers accessRoleMembers = GetAccessRoleMembers(accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);

                accessRole.accessRoleMembers = accessRoleMembers;
                // This guard means a null or empty resources list leaves accessRole.resources
                // unset. SetAccessRoleResources and the add and remove resource methods have no
                // such guard.
                if (accessRoleResourcesList != null && accessRoleResourcesList.Count > 0)
                {
                    List<resourceConfig> accessRoleResourcesConfig = GetAccessRoleResourcesConfigList(accessRoleResourcesList);
                    accessRole.resources = accessRoleResourcesConfig.ToArray();
                }
                accessRoleConfigResponse = _dalmemexWebSvc.createAccessRole(ref otAuthentication, accessRole);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::CreateAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The CreateAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }

        /// <summary>
        /// Wraps each resource name in a resourceConfig that carries only resourceName. An empty
        /// input gives an empty list, and a null input throws from the foreach.
        /// </summary>
        private List<resourceConfig> GetAccessRoleResourcesConfigList(List<string> accessRoleResourcesList)
        {
            List<resourceConfig> accessRoleResourcesConfig = new List<resourceConfig>();
            resourceConfig resourceConfig;
            foreach(string s in accessRoleResourcesList)
            {
                resourceConfig = new resourceConfig(); 
                // Duplicate names are not merged: [r1, r1] yields two entries.
                resourceConfig.resourceName = s;
                accessRoleResourcesConfig.Add(resourceConfig);
            }
            return accessRoleResourcesConfig;
        }

        /// <summary>
        /// Converts members to the wire type by copying five fields per member, in list order.
        /// </summary>
        private List<Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMember> GetAccessRoleMemeberList(List<DalmemexAccessRoleMember> dalmemexAccessRoleMemberList)
        {
            // Null and empty both return null, which lets GetAccessRoleMembers skip the category
            // altogether.
            if (dalmemexAccessRoleMemberList == null || dalmemexAccessRoleMemberList.Count == 0) return null;

            List<Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMember> accessRoleMemberList = new List<Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMember>();
            Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMember accessRoleMember ;
            foreach (DalmemexAccessRoleMember dalmemexAccessRoleMember in dalmemexAccessRoleMemberList)
            {
                accessRoleMember = new Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMember();
                accessRoleMember.description = dalmemexAccessRoleMember.Description;
                accessRoleMember.displayName = dalmemexAccessRoleMember.DisplayName;
                accessRoleMember.location = dalmemexAccessRoleMember.Location;
                accessRoleMember.name = dalmemexAccessRoleMember.Name;
                // UserPartition is copied per member, so members of one list may name different
                // partitions.
                accessRoleMember.userPartition = dalmemexAccessRoleMember.UserPartition;

                accessRoleMemberList.Add(accessRoleMember);
            }
            return accessRoleMemberList;
        }

        /// <summary>
        /// Assembles the four member categories, in the order partitions, organizational units,
        /// groups and users, onto one accessRoleMembers object.
        /// </summary>
        private accessRoleMembers GetAccessRoleMembers(List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            accessRoleMembers accessRoleMembers = new accessRoleMembers();

            List<Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.accessRoleMember> accessRoleMemberList = GetAccessRoleMemeberList(accessRoleMemberParttions);
            // Assigned only when non-null, so a category with no members keeps the wire type's
            // default.
            if (accessRoleMemberList != null) accessRoleMembers.userPartitions = accessRoleMemberList.ToArray();

            accessRoleMemberList = GetAccessRoleMemeberList(accessRoleMemberOrgUnits);
            if (accessRoleMemberList != null) accessRoleMembers.organizationalUnits = accessRoleMemberList.ToArray();

            accessRoleMemberList = GetAccessRoleMemeberList(accessRoleMemberGroups);
            if (accessRoleMemberList != null) accessRoleMembers.groups = accessRoleMemberList.ToArray();

            accessRoleMemberList = GetAccessRoleMemeberList(accessRoleMemberUsers);
            if (accessRoleMemberList != null) accessRoleMembers.users = accessRoleMemberList.ToArray();

            return accessRoleMembers;   
        }

        /// <summary>
        /// Sends a complete member set for the role. Example: passing only a groups list with two
        /// entries sends an accessRoleMembers whose groups array has two members and whose other
        /// three arrays are unset.
        /// </summary>
        public int SetAccessRoleMembers(string accessRoleName, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetAccessRoleMembers accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleMembers accessRoleMembers = GetAccessRoleMembers(accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);

                accessRoleConfigResponse = _dalmemexWebSvc.setAccessRoleMembers(ref otAuthentication, accessRoleName, accessRoleMembers);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetAccessRoleMembers: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetAccessRoleMembers method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }

        /// <summary>
        /// A null list fails inside the try and arrives as the generic wrapped DalmemexException. An
        /// empty list sends an empty array.
        /// </summary>
        public int SetAccessRoleResources(string accessRoleName, List<string> accessRoleResourcesList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetAccessRoleResources accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                // Each name becomes a resourceConfig with only resourceName set.
                List<resourceConfig> accessRoleResourcesConfig = GetAccessRoleResourcesConfigList(accessRoleResourcesList);
                accessRoleConfigResponse = _dalmemexWebSvc.setAccessRoleResources(ref otAuthentication, accessRoleName, accessRoleResourcesConfig.ToArray());

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetAccessRoleResources: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetAccessRoleMSetAccessRoleResourcesembers method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }

        /// <summary>
        /// Deletes the named role in one call. No lookup is made first, so a missing role is
        /// reported only through the reply status.
        /// </summary>
        public int DeleteAccessRole(string accessRoleName)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteAccessRole accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleConfigResponse = _dalmemexWebSvc.deleteAccessRole(ref otAuthentication, accessRoleName);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }

        /// <summary>
        /// Fetches one role by name and wraps it in a DalmemexAccessRole.
        /// </summary>
        public DalmemexAccessRole GetAccessRole(string accessRoleName)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetAccessRole accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleConfigResponse = _dalmemexWebSvc.getAccessRole(ref otAuthentication, accessRoleName);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            
            // A missing role throws DALMEMEX_NO_SUCH_OBJECT instead of returning null, unlike GetGroup
            // and GetUser. When several roles come back, only the first is used.
            if (accessRoleConfigResponse.accessRoles == null || accessRoleConfigResponse.accessRoles.Length == 0)
            {
                throw new DalmemexException("Access role does not exist", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
            }

            DalmemexAccessRole dalmemexAccessRole = new DalmemexAccessRole(accessRoleConfigResponse.accessRoles.First<accessRole>());

            return dalmemexAccessRole;
        }

        /// <summary>
        /// Returns every role the service reports, each wrapped in a DalmemexAccessRole in reply
        /// order.
        /// </summary>
        public List<DalmemexAccessRole> GetAccessRoles()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetAccessRoles");
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleConfigResponse = _dalmemexWebSvc.getAccessRoles(ref otAuthentication);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetAccessRoles: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetAccessRoles method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            
            // An empty role set is reported as DALMEMEX_NO_SUCH_OBJECT, not as an empty list.
            if (accessRoleConfigResponse.accessRoles == null || accessRoleConfigResponse.accessRoles.Length == 0)
            {
                throw new DalmemexException("Access role does not exist", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
            }
            List<DalmemexAccessRole> dalmemexAccessRoleList = new List<DalmemexAccessRole>();
            foreach (accessRole accessRole in accessRoleConfigResponse.accessRoles)
            {
                dalmemexAccessRoleList.Add(new DalmemexAccessRole(accessRole));
            }
            return dalmemexAccessRoleList;
        }

        /// <summary>
        /// Lists the roles tied to resourceName. As in GetAccessRoles, an empty result throws
        /// instead of returning an empty list.
        /// </summary>
        public List<DalmemexAccessRole> GetGroupOfAccessRoles(string resourceName)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetGroupOfAccessRoles resourceName={0}", resourceName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleConfigResponse = _dalmemexWebSvc.getGroupOfAccessRoles(ref otAuthentication, resourceName);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetGroupOfAccessRoles: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetGroupOfAccessRoles method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            
            // A resource with no access roles throws DALMEMEX_NO_SUCH_OBJECT rather than returning an
            // empty list.
            if (accessRoleConfigResponse.accessRoles == null || accessRoleConfigResponse.accessRoles.Length == 0)
            {
                throw new DalmemexException("Access role does not exist", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
            }
            List<DalmemexAccessRole> dalmemexAccessRoleList = new List<DalmemexAccessRole>();
            foreach (accessRole accessRole in accessRoleConfigResponse.accessRoles)
            {
                dalmemexAccessRoleList.Add(new DalmemexAccessRole(accessRole));
            }
            return dalmemexAccessRoleList;
        }

        /// <summary>
        /// Asks the service for the connection parameters of connectorId and returns them inside an
        /// otherwise empty DalmemexResource.
        /// </summary>
        public DalmemexResource GetConnectionParamInformation(string connectorId)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetConnectionParamInformation connectorId={0}", connectorId);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigResponse = _dalmemexWebSvc.getConnectionParamInformation(ref otAuthentication, connectorId);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetConnectionParamInformation: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetConnectionParamInformation method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);

            // Missing parameter info is treated as an unknown connector and throws
            // DALMEMEX_NO_SUCH_OBJECT.
            if (resourceConfigResponse.connectionParamInfo == null || resourceConfigResponse.connectionParamInfo.Length == 0)
            {
                throw new DalmemexException("Connector does not exist", DalmemexAsGlobals.DALMEMEX_NO_SUCH_OBJECT);
            }

            DalmemexResource dalmemexResource = new DalmemexResource();
            // The returned DalmemexResource carries only connector parameter information, and no
            // resource name or mappings.
            dalmemexResource.SetConnectorParamInfoFromResourceConnectionParamInfo(resourceConfigResponse.connectionParamInfo.ToList<resourceConnectionParamInfo>());

            return dalmemexResource;
        }

        /// <summary>
        /// Lists the available connectors. Unlike the access-role listings, a missing list returns
        /// an empty result instead of throwing.
        /// </summary>
        public List<DalmemexConnectorInfo> GetConnectorsInfo()
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::GetConnectorsInfo");
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigResponse = _dalmemexWebSvc.getConnectorsInfo(ref otAuthentication);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::GetConnectorsInfo: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The GetConnectorsInfo method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            List<DalmemexConnectorInfo> dalmemexConnectorInfoList = new List<DalmemexConnectorInfo>();
            if (resourceConfigResponse.connectorsInfoList != null )
            {
                foreach (connectorInfo cI in resourceConfigResponse.connectorsInfoList)
                {
                    // Each wire connectorInfo is wrapped one to one, in reply order.
                    dalmemexConnectorInfoList.Add(new DalmemexConnectorInfo(cI));
                }
            }

            return dalmemexConnectorInfoList;
        }

        /// <summary>
        /// Adds members to an existing role. The request is built as in SetAccessRoleMembers; only
        /// the service operation differs.
        /// </summary>
        public int AddMembersToAccessRole(string accessRoleName, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::AddMembersToAccessRole accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleMembers accessRoleMembers = GetAccessRoleMembers(accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);
                
                accessRoleConfigResponse = _dalmemexWebSvc.addMembersToAccessRole(ref otAuthentication, accessRoleName, accessRoleMembers);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::AddMembersToAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The AddMembersToAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }
        /// <summary>
        /// Removes the given members from the role. The request has the same shape as in
        /// AddMembersToAccessRole, so categories with no members are simply absent.
        /// </summary>
        public int RemoveMembersFromAccessRole(string accessRoleName, List<DalmemexAccessRoleMember> accessRoleMemberParttions, List<DalmemexAccessRoleMember> accessRoleMemberOrgUnits, List<DalmemexAccessRoleMember> accessRoleMemberGroups, List<DalmemexAccessRoleMember> accessRoleMemberUsers)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::RemoveMembersFromAccessRole accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                accessRoleMembers accessRoleMembers = GetAccessRoleMembers(accessRoleMemberParttions, accessRoleMemberOrgUnits, accessRoleMemberGroups, accessRoleMemberUsers);
                
                accessRoleConfigResponse = _dalmemexWebSvc.removeMembersFromAccessRole(ref otAuthentication, accessRoleName, accessRoleMembers);

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::RemoveMembersFromAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The RemoveMembersFromAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }


        /// <summary>
        /// Adds resources by name to a role. The debug entry carries no arguments.
        /// </summary>
        public int AddResourcesToAccessRole(string accessRoleName, List<string> accessRoleResourcesList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::AddResourcesToAccessRole");
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                // A null list throws here inside the try and comes back as the generic wrapped
                // exception; an empty list sends an empty array.
                List<resourceConfig> accessRoleResourcesConfig = GetAccessRoleResourcesConfigList(accessRoleResourcesList);
                accessRoleConfigResponse = _dalmemexWebSvc.addResourcesToAccessRole(ref otAuthentication, accessRoleName, accessRoleResourcesConfig.ToArray());

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::AddResourcesToAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The AddResourcesToAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }

        /// <summary>
        /// Counterpart of AddResourcesToAccessRole, with the same list handling, calling
        /// removeResourcesFromAccessRole.
        /// </summary>
        public int RemoveResourcesFromAccessRole(string accessRoleName, List<string> accessRoleResourcesList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::RemoveResourcesFromAccessRole accessRoleName={0}", accessRoleName);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            accessRoleConfigResponse accessRoleConfigResponse = null;
            try
            {
                List<resourceConfig> accessRoleResourcesConfig = GetAccessRoleResourcesConfigList(accessRoleResourcesList);
                accessRoleConfigResponse = _dalmemexWebSvc.removeResourcesFromAccessRole(ref otAuthentication, accessRoleName, accessRoleResourcesConfig.ToArray());

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::RemoveResourcesFromAccessRole: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The RemoveResourcesFromAccessRole method generates an exception", ex);
            }
            CheckWebServiceV2Response(accessRoleConfigResponse);
            return accessRoleConfigResponse.status;
        }


        /// <summary>
        /// Adds member ids to a group. memberList is copied to an array inside the try, so a null
        /// list surfaces as the generic wrapped DalmemexException.
        /// </summary>
        public int AddMembersToGroup(string groupId, List<string> memberList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::AddMembersToGroup groupId={0}", groupId);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            userGroupResponse userGroupResponse = null;
            try
            {
                // Entries are sent as given; duplicates and empty strings are not filtered by the
                // client.
                userGroupResponse = _dalmemexWebSvc.addMembersToGroup(ref otAuthentication, groupId, memberList.ToArray());

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::AddMembersToGroup: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The AddMembersToGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }
        /// <summary>
        /// Same shape as AddMembersToGroup, calling removeMembersFromGroup.
        /// </summary>
        public int RemoveMembersFromGroup(string groupId, List<string> memberList)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::RemoveMembersFromGroup groupId={0}", groupId);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            userGroupResponse userGroupResponse = null;
            try
            {
                userGroupResponse = _dalmemexWebSvc.removeMembersFromGroup(ref otAuthentication, groupId, memberList.ToArray());

                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::RemoveMembersFromGroup: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The RemoveMembersFromGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(userGroupResponse);
            return userGroupResponse.status;
        }

        /// <summary>
        /// Sends the integer status for resourceName with no range check; the client does not
        /// interpret the value.
        /// </summary>
        public int SetResourceStatus(string resourceName, int status)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetResourceStatus resourceName={0} status={1}", resourceName, status);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            resourceConfigResponse resourceConfigResponse = null;
            try
            {
                resourceConfigResponse = _dalmemexWebSvc.setResourceStatus(ref otAuthentication, resourceName, status);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetResourceStatus: generates an exception {0}", ex);
                }

                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetResourceStatus method generates an exception", ex);
            }
            CheckWebServiceV2Response(resourceConfigResponse);
            // Returns the reply's status, which is 0 after the check, not the status argument that
            // was sent.
            return resourceConfigResponse.status;
        }
    
        /// <summary>
        /// Converts custom attributes to the wire array, copying Name, Type and Value for each
        /// entry in list order.
        /// </summary>
        protected Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[] GetV2CustomAttributesArray(List<DalmemexCustomAttribute> attributes)
        {
            // A null list gives a null array in the request, while an empty list gives a
            // zero-length array.
            if (attributes == null) return null;
            Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[] customAttributes = new Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[attributes.Count];
            for (int i = 0; i < attributes.Count; i++)
            {
                customAttributes[i] = new Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute();
                customAttributes[i].name = attributes[i].Name;
                customAttributes[i].type = attributes[i].Type;
                customAttributes[i].value = attributes[i].Value;         
            }
            return customAttributes;
        }

        //-----------------------------------------------------------------------------
        // Method DeleteCustomAttributesForGroup
        public DalmemexGroup DeleteCustomAttributesForGroup(string groupID, List<DalmemexCustomAttribute> customAttributeList)
        {
            // Stays null, and is returned as such, when the reply carries no object id or when the
            // follow-up read finds no group.
            DalmemexGroup dalmemexGroup = null;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteCustomAttributesForGroup groupID={0}", groupID);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            userGroupResponse response = null;
            try
            {
                // Conversion happens inside the try, so a null entry in customAttributeList fails
                // as the generic wrapped exception before anything is sent.
                Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[] customAttributes = GetV2CustomAttributesArray(customAttributeList);
                response = _dalmemexWebSvc.deleteCustomAttributesForGroup(ref otAuthentication, groupID, customAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteCustomAttributesForGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteCustomAttributesForGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(response);
            // createdObjectId from the reply, not the groupID argument, decides which group is
            // read back.
            string groupIDResult = response.createdObjectId;
            // IsNullOrEmpty means both a null and an empty id skip the second request, unlike
            // UpdateGroup, which reads back on any non-null id.
            if (!string.IsNullOrEmpty(groupIDResult))
            {
                try
                {
                    // Calls the service's getGroup directly instead of GetGroup, reusing
                    // otAuthentication, which already holds the token returned by the first call.
                    response = _dalmemexWebSvc.getGroup(ref otAuthentication, groupIDResult);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteCustomAttributesForGroup: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The DeleteCustomAttributesForGroup method generates an exception", ex);
                }
                // The read-back reply is checked like the first one; a nonzero status here throws
                // even though the delete already passed its own check.
                CheckWebServiceV2Response(response);
                listGroupsResult listGroupsResults = response.listGroupsResults;
                if (listGroupsResults != null && listGroupsResults.groups != null)
                {
                    List<DalmemexGroup> listGroup = GetV2Groups(response.listGroupsResults.groups);
                    // Only the first group of the read-back is returned.
                    if (listGroup != null && listGroup.Count > 0) return listGroup[0];
                }
            }
            return dalmemexGroup;

        }

        //-----------------------------------------------------------------------------
        // Method DeleteCustomAttributesForUser
        public DalmemexUser DeleteCustomAttributesForUser(string userID, List<DalmemexCustomAttribute> customAttributeList)
        {
            // Returned as null when no id comes back or when the read-back finds no user.
            DalmemexUser dalmemexUser = null;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::DeleteCustomAttributesForUser userID={0}", userID);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            userGroupResponse response = null;
            try
            {
                Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[] customAttributes = GetV2CustomAttributesArray(customAttributeList);
                response = _dalmemexWebSvc.deleteCustomAttributesForUser(ref otAuthentication, userID, customAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteCustomAttributesForUser: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The DeleteCustomAttributesForUser method generates an exception", ex);
            }
            CheckWebServiceV2Response(response);
            // Same read-back pattern as the group variant, but reading listUsersResults.
            string userIDResult = response.createdObjectId;
            if (!string.IsNullOrEmpty(userIDResult))
            {
                try
                {
                    // Direct getUser call with the same otAuthentication, so the token returned by
                    // the delete call is the one sent here.
                    response = _dalmemexWebSvc.getUser(ref otAuthentication, userIDResult);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::DeleteCustomAttributesForGroup: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The DeleteCustomAttributesForGroup method generates an exception", ex);
                }
                CheckWebServiceV2Response(response);
                listUsersResult listUsersResults = response.listUsersResults;
                // A missing users block or a null array leaves the null result in place.
                if (listUsersResults != null && listUsersResults.users != null)
                {
                    List<DalmemexUser> listUser = GetV2Users(response.listUsersResults.users);
                    if (listUser != null && listUser.Count > 0) return listUser[0];
                }
            }
            return dalmemexUser;
        }

        //-----------------------------------------------------------------------------
        // Method SetCustomAttributesForUser
        public DalmemexUser SetCustomAttributesForUser(string userID, List<DalmemexCustomAttribute> customAttributeList)
        {
            // Returned as null unless the read-back yields at least one user.
            DalmemexUser dalmemexUser = null;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetCustomAttributesForUser userID={0}", userID);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            userGroupResponse response = null;
            try
            {
                // A null customAttributeList becomes a null array in the request.
                Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[] customAttributes = GetV2CustomAttributesArray(customAttributeList);
                response = _dalmemexWebSvc.setCustomAttributesForUser(ref otAuthentication, userID, customAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetCustomAttributesForUser: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetCustomAttributesForUser method generates an exception", ex);
            }
            CheckWebServiceV2Response(response);
            // A non-empty createdObjectId triggers a second request; a null or empty one returns
            // null at once.
            string userIDResult = response.createdObjectId;
            if (!string.IsNullOrEmpty(userIDResult))
            {
                try
                {
                    // Both requests refresh AuthenticationTicket in turn, so on success it ends up
                    // holding the token from the getUser reply.
                    response = _dalmemexWebSvc.getUser(ref otAuthentication, userIDResult);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::SetCustomAttributesForUser: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The SetCustomAttributesForUser method generates an exception", ex);
                }
                CheckWebServiceV2Response(response);
                listUsersResult listUsersResults = response.listUsersResults;
                if (listUsersResults != null && listUsersResults.users != null)
                {
                    List<DalmemexUser> listUser = GetV2Users(response.listUsersResults.users);
                    if (listUser != null && listUser.Count > 0) return listUser[0];
                }
            }
            return dalmemexUser;
        }

        //-----------------------------------------------------------------------------
        // Method SetCustomAttributesForGroup
        public DalmemexGroup SetCustomAttributesForGroup(string groupID, List<DalmemexCustomAttribute> customAttributeList)
        {
            // Returned as null unless the read-back yields at least one group.
            DalmemexGroup dalmemexGroup = null;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("UserGroupWebServiceCallerV2::SetCustomAttributesForGroup groupID={0}", groupID);
            }

            OTAuthentication otAuthentication = new OTAuthentication();
            otAuthentication.AuthenticationToken = AuthenticationTicket;

            userGroupResponse response = null;
            try
            {
                // Converted inside the try, as in the other custom-attribute methods.
                Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2.customAttribute[] customAttributes = GetV2CustomAttributesArray(customAttributeList);
                response = _dalmemexWebSvc.setCustomAttributesForGroup(ref otAuthentication, groupID, customAttributes);
                AuthenticationTicket = otAuthentication.AuthenticationToken;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.ErrorFormat("UserGroupWebServiceCallerV2::SetCustomAttributesForGroup: generates an exception {0}", ex);
                }
                if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                    throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                else
                    throw new DalmemexException("The SetCustomAttributesForGroup method generates an exception", ex);
            }
            CheckWebServiceV2Response(response);
            // As in DeleteCustomAttributesForGroup, the reply's id, not groupID, decides which
            // group is read back.
            string groupIDResult = response.createdObjectId;
            if (!string.IsNullOrEmpty(groupIDResult))
            {
                try
                {
                    // Reuses otAuthentication, so this getGroup sends the token returned by
                    // setCustomAttributesForGroup.
                    response = _dalmemexWebSvc.getGroup(ref otAuthentication, groupIDResult);
                    AuthenticationTicket = otAuthentication.AuthenticationToken;
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.ErrorFormat("UserGroupWebServiceCallerV2::SetCustomAttributesForGroup: generates an exception {0}", ex);
                    }
                    if (string.Compare(ex.Message, DalmemexAsGlobals.RCS_TTL_EXPIRED, true) == 0)
                        throw new DalmemexException(ex.Message, DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED);
                    else
                        throw new DalmemexException("The SetCustomAttributesForGroup method generates an exception", ex);
                }
                CheckWebServiceV2Response(response);
                listGroupsResult listGroupsResults = response.listGroupsResults;
                if (listGroupsResults != null && listGroupsResults.groups != null)
                {
                    List<DalmemexGroup> listGroup = GetV2Groups(response.listGroupsResults.groups);
                    // Only the first group of the read-back reply is returned.
                    if (listGroup != null && listGroup.Count > 0) return listGroup[0];
                }
            }
            return dalmemexGroup;
        }
    }
}
