using System;
using System.Windows.Forms;

namespace BELRAVEL.Win32.Hooks
{
	/// <summary>
	/// Represents a delegate method that handles the <see cref="MouseHook.MouseDown"/>, event.
	/// </summary>
	/// <seealso cref="MouseHook"/>
	public delegate void MouseHookEventHandler(Object sender, MouseHookEventArgs e);    
}
