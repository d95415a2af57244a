/*
 * COM-visible contract that returns the scan folder names to offer, given the folder settings and
 * the persistent stock.
 */
using System;
using Nordaza.Scan.DocumentModel;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore
{
	/// <summary>
	/// Enumerates the available scan folders
	/// </summary>
	[ComVisible(true)]
	[Guid("77E30A79-49B3-413f-A92D-BD673F82F6F6")]
	public interface IFolderEnumerator
	{
		string[] Enumerate(IScanFolderSettings settings, Nordaza.Scan.DocumentModel.IPersistentStock stock);
	}
}
