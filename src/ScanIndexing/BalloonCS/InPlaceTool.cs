using System.Runtime.InteropServices; // UnmanagedType
using System.Windows.Forms; // NativeWindow, CreateParams


namespace BalloonCS
{
	/// <summary>
	/// NativeWindow class for the ToolTip, allows for message processing
	/// </summary>
	internal class InPlaceTool : NativeWindow
	{
		/// <summary>
		/// Every message goes straight to the default handling, and none is intercepted.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
		}
	}
}
