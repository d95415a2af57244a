/*
 * Holds per-page fields that a processor can read and write: a document index, a group name and a
 * flag to delete the page.
 */
using Nordaza.Scan.DocumentModel;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("D1172056-189A-4bcc-A4EC-597F99BDF993")]
	public interface IPageProcessorInfo
	{
		IDocumentIndex DocumentIndex { get; set; }

		string Group { get; set; }

		bool DeletePage { get; set; }
	}
}
