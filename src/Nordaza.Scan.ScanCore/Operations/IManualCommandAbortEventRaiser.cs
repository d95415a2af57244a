namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Implementing this interface informs the listener about a aborter manual operation.
	/// </summary>
	public interface IManualCommandAbortEventRaiser
	{
		/// <summary>
		/// Is thrown when a manual operation is aborted.
		/// </summary>
		event ManualCommandAbortedHandler ManualCommandAborted;
	}
}
