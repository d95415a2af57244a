using System.Linq;
using System.Diagnostics;
namespace Nordaza.Scan.Extension.Livelink.Rest
{
    /// <summary>
    /// an implementation of ILapiGroupInfo, holding Groupinfo read via REST
    /// </summary>
    internal class RestGroupInfoImpl : ILapiGroupInfo
    {
        #region private member variables

        /// <summary>
        /// Internal member variable of public property s_GroupName
        /// </summary>
        string m_sGroupName = "";

        // Internal member variable of public property i_GroupId
        int m_nGroupId = -1;

        #endregion

        #region public instantiation

        /// <summary>
        /// Instantiate an RestGroupInfoImpl object from the Record object
        /// </summary>
        /// <param name="aRec"></param>
        public RestGroupInfoImpl(dynamic aRec)
        {
            // Both the key check and the null check are needed: indexing a missing key can throw,
            // and a key present with a null value would give a null name. Either case falls back
            // to the empty name, and an id falls back to -1, so callers never see null.
            m_sGroupName = aRec.ContainsKey("name") && aRec["name"] != null ? aRec["name"] : "";
            m_nGroupId = aRec.ContainsKey("id") && aRec["id"] != null ? aRec["id"] : -1;

            // The message is built from the properties after the fallbacks, so it shows the stored
            // values, with -1 for a missing id.
            Trace.WriteLine(string.Format("LLGroupInfoImpl instance created :: GroupName = {0}, GroupID = {1}",
                s_GroupName, i_GroupId), "7.LOGSEV");

        }


        #endregion

        #region public ILapiGroupInfo implementation


        /// <summary>
        /// Name of the group - Read-Only Property in ILapiGroupInfo
        /// </summary>
        public string s_GroupName { get { return m_sGroupName; } }


        /// <summary>
        /// Group ID in Content Server - Read-Only Property in ILapiGroupInfo
        /// </summary>
        public int i_GroupId { get { return m_nGroupId; } }


        #endregion
    }
}
