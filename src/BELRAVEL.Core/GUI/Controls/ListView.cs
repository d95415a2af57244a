/*
 * Extends the Windows Forms list view with helpers that send list-view messages to its native
 * window, to add extended styles or set icon spacing. Each helper uses Handle, so the native
 * control is created if it does not exist yet.
 */
#region Using directives

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using BELRAVEL.Interop;
using System.Windows.Forms;

#endregion

namespace BELRAVEL.GUI.Controls
{
	using Win32 = BELRAVEL.Interop.Win32;
	[ToolboxBitmap(typeof(System.Windows.Forms.ListView))]
	public class ListView : System.Windows.Forms.ListView
	{

		/// <summary>
		/// Holds the last mask written. Each call re-reads the current mask first, so bits already
		/// set stay set.
		/// </summary>
		private LVS_EX styles;

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr handle, int messg, int wparam, int lparam);

		public void SetExStyles()
		{
			styles = (LVS_EX)SendMessage(Handle, (int)LVM.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			styles |= LVS_EX.LVS_EX_DOUBLEBUFFER;
			SendMessage(Handle, (int)LVM.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, (int)styles);
		}

		public void SetExStyles(LVS_EX exStyle)
		{
			styles = (LVS_EX)SendMessage(Handle, (int)LVM.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			styles |= exStyle;
			SendMessage(Handle, (int)LVM.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, (int)styles);
		}

		public void SetIconSpacing(int cx, int cy)
		{
			// Packs cx into the low 16 bits and cy into the high 16 bits. Example: cx 80 and cy 90
			// give 90*65536+80 = 5898320.
			int spacing = (cy * 65536) + (cx & 0xFFFF);

			Win32.SendMessage(Handle, (int)LVM.LVM_SETICONSPACING, 0, spacing);
		}
	}
}
