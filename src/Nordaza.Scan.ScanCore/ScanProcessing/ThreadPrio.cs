/*
 * Sets the priority that ExecuteInput and ExecuteDragnDropInput receive, with values from -1 to 1
 * and Normal at zero.
 */
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("2AA5048D-AC6C-4264-9A98-7840B62623CC")]
	public enum ThreadPrio
	{
		BelowNormal = -1,
		Normal = 0,
		AboveNormal = 1
	}
}
