using DrabeTix.Runtime.Yn;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A viewer that the test documents view opens a document's result with ("Open with Validation"),
	/// where one is installed.
	/// </summary>
	public interface IViewerExtension
	{
		bool IsAvailable();

		void Open(InputItem item);
	}
}
