using BELRAVEL.Runtime; 
using System;
using System.Windows.Forms;

namespace BELRAVEL.Win32.Hooks
{
	/// <summary>
	/// KeyboardHookEventHandler class
	/// </summary>
	public delegate void
		KeyboardHookEventHandler(Object sender, KeyboardHookKeyEventArgs e );
	/// <summary>
	/// KeyboardPressHookEventHandler class
	/// </summary>
	public delegate void
		KeyboardPressHookEventHandler(Object sender, KeyPressEventArgs e );
	/// <summary>
	/// KeyboardLowLevelHookEventHandler class
	/// </summary>
	public delegate void 
		KeyboardLowLevelHookEventHandler(Object sender, KeyEventArgs e);
}
