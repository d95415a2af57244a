/*
 * Exposes a write-only splash screen that can be shown or hidden, given status text and raised to
 * the top.
 */
namespace AlraVia.Cafe.Views
{
	public interface ISplashView
	{
		bool Displayed { set; }
		string StatusText { set; }
		void BringToTop();
	}
}
