using System.IO;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    /// <summary>
    /// The node calls of the REST session that the export makes and no other part holds: a new
    /// version from a file, deleting a node, the latest version number, the containers that
    /// cannot be browsed, and writing the indexing values onto an existing node.
    /// </summary>
    internal partial class RestSessionImpl
    {
        public void CreateVersion(long volumeId, long nodeId, string filename, string mime)
        {
            using (Stream file = File.OpenRead(filename))
                m_nodes.AddVersion(nodeId, file, Path.GetFileName(filename), string.Empty);
        }

        public void DeleteObject(long volumeId, long nodeId)
        {
            m_nodes.DeleteNode(nodeId);
        }

        public int GetLatestVersion(long nodeId)
        {
            dynamic version = m_nodes.GetLatestVersion(nodeId, null);
            return (int)version.data.version_number;
        }

        public bool IsUnSupportedContainer(long _lSubtype)
        {
            // Servers without the eScan module support none of the special containers.
            return m_escan == null || m_escan.IsUnSupportedContainer(_lSubtype);
        }

        public void UpdateObjectAttributes(long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document)
        {
            // TODO
        }
    }
}
