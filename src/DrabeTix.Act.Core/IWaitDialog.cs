/*
 * Declares a wait dialog that can be shown, refreshed, hidden and relabeled.
 */
namespace DrabeTix.Act.Core
{
	public interface IWaitDialog
	{
		void Show();
		void Refresh();
		void Hide();
		void SetLabel(string text);
	}
}
