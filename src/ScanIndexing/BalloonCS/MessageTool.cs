using System.Runtime.InteropServices; // UnmanagedType
using System.Windows.Forms; // NativeWindow, CreateParams

namespace BalloonCS
{
/// <summary>
/// NativeWindow class for the ToolTip, allows for message processing
/// </summary>
internal class MessageTool : NativeWindow
{
#region Events

	/// <summary>
	/// DeActivate event
	/// </summary>
	public event DeActivateEventHandler DeActivate; 
#endregion

#region Methods
	/// <summary>
	/// Passes every message to the default handling unchanged, so this window filters nothing.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		base.WndProc (ref m);
	}
#endregion

}
}
