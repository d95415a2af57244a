/*
 * Single export entry point. Save takes config, document, transaction and indexing values, returns
 * an EResult, and passes back a byte count and error text.
 */
using System;
using System.Runtime.InteropServices;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Exports a document into Livelink.
	/// </summary>
	[Guid("4BA020F7-F593-4e38-B60F-29DB95801564")]
	[ComVisible(true)]
	public interface ILivelinkExport
	{
		EResult Save( IExportLivelinkConfig a_config, IDocument document, ITransaction transaction, IIndexingValues indexingValues, out int exportedBytes, out string errMessage );
	}
}
