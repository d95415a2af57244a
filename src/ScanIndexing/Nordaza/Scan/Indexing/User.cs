/*
 * Holds a user's identity as plain settable properties: a user name, numeric user id, full name,
 * email address, group name and numeric group id, with no validation or logic tying them together.
 */
namespace Nordaza.Scan.Indexing
{
    /// <queryInclude>
    /// <include file='Doc/includes.xml' path='refs/api-member[@name="User"]'/>
    /// </queryInclude>
    public class User
    {

        #region --[Properties: Public]-----------------------------------------

        /// <summary>
        /// A freshly constructed User reports null for every string property and 0 for both ids
        /// until they are assigned.
        /// </summary>
        private string  m_Username  = null;
        private int     m_UserId    = 0;
        private string  m_Fullname  = null;
        private string  m_Email     = null;
        private string  m_Groupname = null;
        private int     m_GroupId   = 0;


        public string Username
        {
            get { return m_Username; }
            set { m_Username = value;}
        }

        public int UserId
        {
            get { return m_UserId; }
            set { m_UserId = value;}
        }

        public string Fullname
        {
            get { return m_Fullname; }
            set { m_Fullname = value;}
        }

        public string Email
        {
            get { return m_Email; }
            set { m_Email = value;}
        }

        public string Groupname
        {
            get { return m_Groupname; }
            set { m_Groupname = value;}
        }

        public int GroupId
        {
            get { return m_GroupId; }
            set { m_GroupId = value;}
        }
        #endregion

        public User()
        {
        }
    }
}
