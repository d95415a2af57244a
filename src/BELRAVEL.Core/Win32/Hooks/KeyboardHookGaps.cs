// The keyboard hook and the hook types that the hook files and the adapters call; the first
// commit holds only their delegates. The hook filters the key messages of the application's
// message loop.
using System;
using System.Windows.Forms;

namespace BELRAVEL.Win32.Hooks
{
	/// <summary>Win32 hit-test codes (WM_NCHITTEST results).</summary>
	public enum HitTestCode
	{
		HTERROR = -2, HTTRANSPARENT = -1, HTNOWHERE = 0, HTCLIENT = 1, HTCAPTION = 2, HTSYSMENU = 3,
		HTGROWBOX = 4, HTMENU = 5, HTHSCROLL = 6, HTVSCROLL = 7, HTMINBUTTON = 8, HTMAXBUTTON = 9,
		HTLEFT = 10, HTRIGHT = 11, HTTOP = 12, HTTOPLEFT = 13, HTTOPRIGHT = 14, HTBOTTOM = 15,
		HTBOTTOMLEFT = 16, HTBOTTOMRIGHT = 17, HTBORDER = 18, HTCLOSE = 20, HTHELP = 21
	}

	public class KeyboardHookKeyEventArgs : KeyEventArgs
	{
		public KeyboardHookKeyEventArgs(Keys keyData) : base(keyData) { }
	}

	public class KeyboardHook : IMessageFilter
	{
		private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
		private bool installed;

		public event KeyboardHookEventHandler KeyDown;
		public event KeyboardHookEventHandler KeyUp;

		public void Install()
		{
			if (!installed)
				Application.AddMessageFilter(this);
			installed = true;
		}

		public void Uninstall()
		{
			if (installed)
				Application.RemoveMessageFilter(this);
			installed = false;
		}

		/// <summary>Raises KeyDown or KeyUp; a handled key does not reach the window.</summary>
		public bool PreFilterMessage(ref Message m)
		{
			KeyboardHookEventHandler handler;
			if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
				handler = KeyDown;
			else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
				handler = KeyUp;
			else
				return false;
			if (handler == null)
				return false;
			KeyboardHookKeyEventArgs e = new KeyboardHookKeyEventArgs((Keys)(int)m.WParam | Control.ModifierKeys);
			handler(this, e);
			return e.Handled;
		}
	}
}
