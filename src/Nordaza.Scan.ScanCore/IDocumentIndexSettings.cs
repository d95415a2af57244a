/*
 * COM-visible contract giving scan code read-only switches for index inheritance and index
 * checking, the check configuration node, and a per-document test of whether the index may change.
 */
using System;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore
{
	/// <summary>
	/// Access for document index related scan configurations
	/// </summary>
	[ComVisible(true)]
	[Guid("1a9092d9-dc7a-3254-83a8-0d14c1113127")]
	public interface IDocumentIndexSettings
	{
		bool InheritIndexAtSeparation {get;}
		bool CheckEnteredIndex {get;}
		IConfigNode GetCheckIndexConfig();
		bool CanModifyIndex(IDocument document);
	}
}
