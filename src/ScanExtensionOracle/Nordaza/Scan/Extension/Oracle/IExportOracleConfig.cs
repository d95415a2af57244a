/*
 * Declares the COM-visible contract for building an indexing payload file from a document's
 * indexing values and a configuration node.
 */
using System;
using System.Runtime.InteropServices;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Extension.Oracle
{
	// electronic Scan Oracle Indexing Extension Interface
	[ComVisible(true), Guid("5E2937BA-BCE9-4c46-954D-315D8D01FEBA")]
	public interface IExportOracleConfig
	{
		/// <summary>
		/// The shown implementation tolerates a null node, skipping the OracleFieldCount subnode
		/// lookup, and still writes the payload to payloadPath.
		/// </summary>
		void CreatePayLoad(IIndexingValues indexingValues, string payloadPath, IConfigNode node, IDocument document);
	}
}
