/*
 * Describes the outcome an extension's Execute yields: bool flags for delete, separate,
 * mark-delete and update, plus document index, group, batch and folder strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	[ComVisible(true)]
	[Guid("7553FB85-50E6-4e5d-9FCB-BA03F8D4BB66")]
	public interface ISeparationAction
	{
		bool Delete();

		bool Separate();

		bool MarkDelete();

		string DocumentIndex();

		string DocumentGroup();

		string DocumentBatch();

		string DocumentFolder();

		bool Update();
	}
	
}
