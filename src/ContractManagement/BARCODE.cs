using System;
using Nordaza.Scan.Extension.Livelink;

namespace ContractManagement
{
    public class BARCODE
    {
        protected internal LLConnectInfo m_conInfo;


        /// <summary>
        /// Initializes a new instance of the <see cref="BARCODE"/> class.
        /// </summary>
        /// <param name="conInfo">The con info.</param>
        public BARCODE(LLConnectInfo conInfo)
        {
            m_conInfo = conInfo;
        }



        /// <summary>
        /// Gets the data for barcode.
        /// </summary>
        /// <param name="barcodeID">The barcode ID.</param>
        /// <param name="nodeID">The node ID.</param>
        /// <param name="volID">The vol ID.</param>
        /// <param name="docName">Name of the doc.</param>
        /// <param name="targetPath">The target path.</param>
        public int GetDataForBarcode(int barcodeID, out long nodeID, out long volID, out string docName, out string targetPath)
        {
            // Out values are set before the lookup, so a caller still gets Int32.MinValue and
            // empty strings when the session or lookup throws and -1 is returned.
            nodeID = volID = Int32.MinValue;
            docName = targetPath = String.Empty;

            ILapiSession dataSession = null;
            try
            {
                dataSession = SessionManager.GetApiManager().GetSession(m_conInfo);
                // If this call throws partway, the out values may hold whatever it had assigned
                // before failing, not the defaults.
                dataSession.GetBarcodelinkedData(barcodeID, out nodeID, out volID, out docName, out targetPath);
            }
            catch (Exception)
            {
                // Any exception becomes -1, so callers cannot tell a failed session from a failed
                // barcode lookup.
                return -1;
            }

            return 0;
        }


    }
}
