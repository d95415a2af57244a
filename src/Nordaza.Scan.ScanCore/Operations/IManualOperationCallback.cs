/*
 * Defines a COM-visible callback for a manual operation. Progress takes done and total counts,
 * Canceled is read-only, Finished receives the resulting selection, and two silent-mode settings
 * can be read.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("7F1612B3-C3C6-4B32-A18D-EC25EA52EAAF")]
	public interface IManualOperationCallback
	{
		void Progress(int done, int total);

		bool Canceled { get; }

		void Finished(Nordaza.Scan.DocumentModel.IDocumentSelection selection);

		int SilentArchiveMode { get; }
		bool SilentScanOfFax { get; }
	}
}
