using System.Runtime.InteropServices;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.DocumentModel.CommonClass;
using Nordaza.Scan.DocumentModel.Dialogs;
using Nordaza.Scan.DocumentModel.Scripting;
using Nordaza.Scan.ScanCore.ProcessingExtension;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Provides the selected batch, group and folder names of a document.
	/// </summary>
	[
        ComVisible(true)
	    ,Nordaza.Scan.App.Attributes.ExposeMembers(Nordaza.Scan.App.Attributes.ExposeMembersTarget.AssemblyThatContainsType)
	]
	public class DocAttrProxy
	{
		/// <summary>
		/// All three getters forward to this field unchanged. The proxy adds no caching or checks,
		/// so values and exceptions come straight from IDocumentAttributes.
		/// </summary>
		Nordaza.Scan.ScanCore.ProcessingExtension.IDocumentAttributes m_docAttrs = new DocumentAttributes();		

        /// <summary>
        /// Returns the selected batch name
        /// </summary>
        public string GetSelectedBatchName()
        {
            return m_docAttrs.GetSelectedBatchName();
        }

        /// <summary>
        /// Returns the selected group name
        /// </summary>
        public string GetSelectedGroupName()
        {
            return m_docAttrs.GetSelectedGroupName();
        }

        /// <summary>
        /// Returns the selected folder name
        /// </summary>
        public string GetSelectedFolderName()
        {
            return m_docAttrs.GetSelectedFolderName();
        }
	}
}
