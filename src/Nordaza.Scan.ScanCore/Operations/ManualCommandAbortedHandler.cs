/*
 * Parameterless delegate type of the ManualCommandAborted event.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	public delegate void ManualCommandAbortedHandler();
}
