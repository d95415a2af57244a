/*
 * Builds a fixed snapshot of one user from a dynamic REST member record. Each field is copied from
 * its key when the key is present and non-null, and falls back to "" or 0 otherwise. When the
 * record has no usable group name, the constructor calls users.GetMemberInfo with the group ID to
 * fill it. The properties only return the stored fields.
 */
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    class RestUserInfoImpl : ILapiUserInfo
    {
        public RestUserInfoImpl(dynamic aUser, Alravia.REST.IMembers users)
        {
            // aUser must support ContainsKey and an indexer, as a dictionary-like record does.
            m_sUserName = aUser.ContainsKey("name") && aUser["name"] != null ? aUser["name"] : "";
            Trace.WriteLine(string.Format("Creating LLUserInfoImpl instance: UserName = {0}", m_sUserName), "7.LOGSEV");
            m_nUserId = aUser.ContainsKey("id") && aUser["id"] != null ? aUser["id"] : 0;
            m_sGroupName = aUser.ContainsKey("group_name") && aUser["group_name"] != null ? aUser["group_name"] : "";
            m_nGroupId = aUser.ContainsKey("group_id") && aUser["group_id"] != null ? aUser["group_id"] : 0;
            m_sEMail = aUser.ContainsKey("business_email") && aUser["business_email"] != null ? aUser["business_email"] : "";
            // The lookup runs only for a null, empty or whitespace group name. It uses m_nGroupId,
            // which is 0 when group_id was missing, and reads the name from data.name of the
            // response.
            if (string.IsNullOrWhiteSpace(m_sGroupName))
            {
                dynamic groupInfo = users.GetMemberInfo(m_nGroupId);
                m_sGroupName = groupInfo.data.name;
            }
            m_sFirstname = aUser.ContainsKey("first_name") && aUser["first_name"] != null ? aUser["first_name"] : "";
            // The middle name is used only in the full name and the trace, and is not stored.
            string s_MiddleName = aUser.ContainsKey("middle_name") && aUser["middle_name"] != null ? aUser["middle_name"] : "";
            m_sLastname = aUser.ContainsKey("last_name") && aUser["last_name"] != null ? aUser["last_name"] : "";
            // Each part is appended after a space, and the result is trimmed after every step so
            // that a missing part leaves no extra space. For example, "Ann", "", "Lee" becomes
            // "Ann", then "Ann ", then "Ann", then "Ann Lee".
            m_sFullName = m_sFirstname;
            m_sFullName = m_sFullName.Trim();
            m_sFullName = m_sFullName + " " + s_MiddleName;
            m_sFullName = m_sFullName.Trim();
            m_sFullName = m_sFullName + " " + m_sLastname;
            m_sFullName = m_sFullName.Trim();
            Trace.WriteLine(string.Format("LLUserInfoImpl instance created :: UserName = {0}, UserID = {1}, GroupName = {2}, GroupID = {3}, FirstName = {4}, MiddleName = {5}, LastName = {6}, FullName = {7}, EMail = {8}", m_sUserName, m_nUserId, m_sGroupName, m_nGroupId, m_sFirstname, s_MiddleName, m_sLastname, m_sFullName, m_sEMail), "7.LOGSEV");
        }

        readonly string m_sUserName;

        readonly int m_nUserId;

        readonly string m_sGroupName;

        readonly int m_nGroupId;

        readonly string m_sFullName;

        readonly string m_sEMail;

        readonly string m_sFirstname;

        readonly string m_sLastname;

        public string s_uiUsername
        {
            get
            {
                return m_sUserName;
            }
        }
        public int i_uiUserId
        {
            get
            {
                return m_nUserId;
            }
        }
        public string s_uiGroupname
        {
            get { return m_sGroupName; }
        }
        public int i_uiGroupId
        {
            get { return m_nGroupId; }
        }
        public string s_uiFullname
        {
            get { return m_sFullName; }
        }
        public string s_uiEmail
        {
            get { return m_sEMail; }
        }
        public string s_Firstname
        {
            get { return m_sFirstname; }
        }
        public string s_Lastname
        {
            get { return m_sLastname; }
        }
    }
}
