using System;
using Nordaza.Scan.DocumentModel;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore
{
	/// <summary>
	/// Enumerates the available scan batches
	/// </summary>
	[ComVisible(true)]
	[Guid("CB943864-7C75-4317-BC13-99970CC644FD")]
	public interface IBatchEnumerator
	{
		/// <summary>
		/// Returns the batch names available for the given settings and stock.
		/// </summary>
		string[] Enumerate(IScanBatchSettings settings, IPersistentStock stock);
	}
}
