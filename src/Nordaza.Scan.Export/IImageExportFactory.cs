/*
 * Declares a COM-visible factory that returns an image export for a parent window and an export
 * configuration, with one overload each for a document selection, a document, a maximum bit depth
 * and a page selection.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for IImageExportFactory.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), Guid("F25CD260-3C80-3857-81CB-FE98866E72E1")]
	public interface IImageExportFactory
	{
		IImageExport GetImageExport(IWin32Window parent, IDocumentSelection selection, IExportConfig config);
		IImageExport GetImageExport(IWin32Window parent, IDocument document, IExportConfig config);
		IImageExport GetImageExport(IWin32Window parent, int maxBpp, IExportConfig config);
		IImageExport GetImageExport(IWin32Window parent, IPageSelection selection, IExportConfig config);
		IImageExportFactory StaticInstance {get;}
	}
}
