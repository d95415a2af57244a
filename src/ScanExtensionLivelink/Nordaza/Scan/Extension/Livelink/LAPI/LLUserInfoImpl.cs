/*
 * Builds a user record from a Livelink user LLRecord. Every field is read once in the constructor
 * and then exposed through read-only ILapiUserInfo properties. A missing or null entry becomes an
 * empty string, or -1 for IDs. When the record has no usable group name, the group is fetched by
 * ID through the passed LapiUsers. The full name joins the first, middle and last names with
 * single spaces.
 */
using System;
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
	/// <summary>
	/// LAPI implementation of interface ILapiUserInfo.
	/// </summary>
	internal class LLUserInfoImpl : ILapiUserInfo
	{
        /// <summary>
        /// The empty initialisers are overwritten in the constructor. The ID fields have no
        /// initialiser and are set there too.
        /// </summary>
        private String       m_sUserName = "";

        private Int32  m_nUserId;
        
        private String       m_sGroupName = "";
        
        private Int32  m_nGroupId;

        private String       m_sFullName = "";

        private String       m_sEMail = "";

		#region Constructor
		/// <summary>
		/// users is only used when the record's group name is empty or whitespace.
		/// </summary>
		public LLUserInfoImpl( LLRecord aUser,LapiUsers users)
		{
            // Added getter user name, ID,groupname,group ID,fullname and email address of the user
            
            LLValue temp;
            
            m_sUserName = aUser.TryGetValue("Name", out temp) && temp != null ? (LLString)temp : "";
            Trace.WriteLine(String.Format("Creating LLUserInfoImpl instance: UserName = {0}", m_sUserName), "7.LOGSEV");

            // -1 marks an ID that is absent from the record or null.
            m_nUserId   = aUser.TryGetValue("ID", out temp) && temp != null ? (LLInteger)temp : -1;

            m_sGroupName = aUser.TryGetValue("GroupName", out temp) && temp != null ? (LLString)temp : "";
            
            m_nGroupId   = aUser.TryGetValue("GroupID", out temp) && temp != null ? (LLInteger)temp : -1;

            // A whitespace-only group name also triggers the lookup by m_nGroupId.
            if (string.IsNullOrWhiteSpace(m_sGroupName))
            {
                LLRecord group = users.GetUserOrGroupByID(m_nGroupId);
                // Prefers the fetched record's Name, then its GroupName, and falls back to an
                // empty string.
                m_sGroupName = group.ContainsKey("Name") ? (LLString)group["Name"] : 
                    group.ContainsKey("GroupName") ? (LLString)group["GroupName"] : "";
            }

            m_sEMail = aUser.TryGetValue("MailAddress", out temp) && temp != null ? (LLString)temp : "";
            
            String sFirstName  = aUser.TryGetValue("FirstName", out temp) && temp != null ? (LLString)temp : "";
            
            String sMiddleName = aUser.TryGetValue("MiddleName", out temp) && temp != null ? (LLString)temp : "";
            
            String sLastName   = aUser.TryGetValue("LastName", out temp) && temp != null ? (LLString)temp : "";
            
            // Trimming after each join prevents double or edge spaces when a part is empty. Trace:
            // first F, middle empty, last L gives F, then F with a trailing space, trimmed to F,
            // then F L. Spaces inside a part are kept.
            m_sFullName = sFirstName;
            m_sFullName = m_sFullName.Trim();
            m_sFullName = m_sFullName + " " + sMiddleName;
            m_sFullName = m_sFullName.Trim();
            m_sFullName = m_sFullName + " " + sLastName;
            m_sFullName = m_sFullName.Trim();

            // Logged once all fields are set, under the same trace category as the start message.
            Trace.WriteLine(String.Format("LLUserInfoImpl instance created :: UserName = {0}, UserID = {1}, GroupName = {2}, GroupID = {3}, FirstName = {4}, MiddleName = {5}, LastName = {6}, FullName = {7}, EMail = {8}",
                                           m_sUserName, 
                                           m_nUserId, 
                                           m_sGroupName,
                                           m_nGroupId,
                                           sFirstName,
                                           sMiddleName,
                                           sLastName,
                                           m_sFullName,
                                           m_sEMail), "7.LOGSEV");

		}
		#endregion
		
		#region ILapiUserInfo implementation

        /// <summary>
        /// Each property returns the value fixed in the constructor.
        /// </summary>
        public String s_uiUsername
		{
			get
            {
                return m_sUserName;
			}
		}
		
		public Int32 i_uiUserId
		{
			get
            {
                return m_nUserId;
			}
		}

        public String s_uiGroupname
        {
            get
            {
                return m_sGroupName;
            }
        }

        public Int32 i_uiGroupId
        {
            get
            {
                return m_nGroupId;
            }
        }
        
        public String s_uiFullname
        {
            get
            {
                return m_sFullName;
            }
        }

        public String s_uiEmail
        {
            get
            {
                return m_sEMail;
            }
        }
    
        #endregion
	}
}
