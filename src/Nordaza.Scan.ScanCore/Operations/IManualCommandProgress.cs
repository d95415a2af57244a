/*
 * OnStart takes a total count, while Step takes no arguments, so progress advances by the number
 * of calls rather than by values passed in.
 */
namespace Nordaza.Scan.ScanCore.Operations
{
	public interface IManualCommandProgress
	{
		void OnStart(int total);
		void Step();
	}
}
