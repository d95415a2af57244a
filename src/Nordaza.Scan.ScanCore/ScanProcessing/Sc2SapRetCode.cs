/*
 * Lists COM-visible return codes that IProfileInfoOutput.Error holds. Every member has an explicit
 * value, so reordering the members does not change the codes.
 */
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("7C3FFCBC-9A5D-4f58-9FA3-B64C1511D9CE")]
	public enum Sc2SapRetCode
	{
		Sc2SapRetOK = 0,
		Sc2SapRetArchiveError = 380,
		Sc2SapRetSelectionError = 390,
		Sc2SapRetQueueEmpty = 361
	}
}
