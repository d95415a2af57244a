/*
 * Exposes a FinishedEvent of type FinishedDelegate to listeners that wait for completion.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	public interface INotifyFinished
	{
		event FinishedDelegate FinishedEvent;
	}
}
