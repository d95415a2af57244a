/*
 * Holds a group's name and numeric id, read once from a record's NAME and ID entries and then
 * exposed only through read-only properties. A missing or null entry gives an empty name or the id
 * -1.
 */
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
    internal class LLGroupInfoImpl : ILapiGroupInfo
    {
        #region Fields
        private string m_sGroupName = "";
        private int m_nGroupId = -1;

        #endregion

        #region Constructors
        public LLGroupInfoImpl(LLRecord aRec)
        {
            LLValue item;

            m_sGroupName = aRec.TryGetValue("NAME", out item) && item != null ? (LLString)item : "";
            m_nGroupId = aRec.TryGetValue("ID", out item) && item != null ? (LLInteger)item : -1;

            // Each creation is written to the trace at info level with both values.
            Trace.WriteLine(string.Format("LLGroupInfoImpl instance created :: GroupName = {0}, GroupID = {1}", m_sGroupName, m_nGroupId), LOGSEV.INFO);
        }

        #endregion

        #region Methods
        #endregion

        #region Properties
        public string s_GroupName
        {
            get
            {
                return m_sGroupName;
            }
        }

        public int i_GroupId
        {
            get
            {
                return m_nGroupId;
            }
        }

        #endregion
    }
}
