using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore
{
	/// <summary>
	/// Interface for the settings of classification targets
	/// </summary>
	[ComVisible(true)]
	[Guid("98D8DEE4-46E2-4844-AEC7-E54073E78B0D")]
	public interface IClassificationTargetSettings
	{
		/// <summary>
		/// Whether classification targets are shown, and the target names.
		/// </summary>
		bool TargetsVisible {get;}
		string[] Targets {get;}
	}
}
