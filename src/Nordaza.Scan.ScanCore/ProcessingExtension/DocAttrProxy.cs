/*
 * Forwards batch, group and folder name queries to the IDocumentAttributes given to its
 * constructor.
 */
using Nordaza.Clients.CommonLibrary;
using System.IO.Compression;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
    public class DocAttrProxy
    {
        IDocumentAttributes m_docAttrs;
        /// <summary>
        /// After this constructor m_docAttrs is null, so every getter throws
        /// NullReferenceException.
        /// </summary>
        public DocAttrProxy()
        {
            m_docAttrs = null;
        }
        public DocAttrProxy(IDocumentAttributes docAttrs)
        {
            m_docAttrs = docAttrs;
        }
        public string GetSelectedBatchName()
        {
            return m_docAttrs.GetSelectedBatchName();
        }
        public string GetSelectedGroupName()
        {
            return m_docAttrs.GetSelectedGroupName();
        }

        public string GetSelectedFolderName()
        {
            return m_docAttrs.GetSelectedFolderName();
        }
    }
}
