using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace AlraVia.Cafe.Win32
{
	/// <summary>
	/// The user32 calls that the list views use for their header control and for redrawing.
	/// </summary>
	public sealed class WinAPI
	{
		private WinAPI() {}

		[DllImport("user32.dll")]
		public static extern bool LockWindowUpdate(IntPtr hWndLock);

		[DllImport("user32.dll")]
		public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, int bErase);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref RECT lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(IntPtr hWnd, HeaderControlMessages msg, int wParam, ref HDITEM lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(IntPtr hWnd, ListViewMessages msg, int wParam, ref LV_COLUMN lParam);

		/// <summary>The mouse position of a mouse message: x in the low word, y in the high word, both signed.</summary>
		public static Point GetPointFromLPARAM(int lParam)
		{
			return new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));
		}
	}
}
