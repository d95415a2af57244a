using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// File Storage Area.
    /// </summary>
    public class LapiFsa : LLSessionHolder
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="session"></param>
        public LapiFsa(LLSession session) : base(session) { }

        /// <summary>
        /// Retrieves the volume id to inform clients of the current Fsa volume
        /// </summary>
        /// <returns>The volume id as an LLAssoc</returns>
        public LLAssoc GetVolumeId()
        {
            // Takes no arguments; the volume is the one current for the session's server.
            var response = Session.Execute("GetFsaVolumeID");
            return (LLAssoc)response["OBJINFO"];
        }

    }
}
