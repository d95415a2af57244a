/*
 * Sends the files whose names are given in the array.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	public interface ISendFiles
	{
		void Send(string[] filenames);
	}
}
