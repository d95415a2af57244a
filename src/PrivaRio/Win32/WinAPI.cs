using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace AlraVia.Cafe.Win32
{
	/// <summary>
	/// The user32 calls that the list views use for their header control and for redrawing.
	/// Where there is no user32 (Windows Forms on other systems) the calls do nothing and return
	/// zero, so the list views keep their plain behaviour.
	/// </summary>
	public sealed class WinAPI
	{
		private WinAPI() {}

		private static readonly bool hasUser32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

		public static bool LockWindowUpdate(IntPtr hWndLock)
		{
			return hasUser32 && NativeMethods.LockWindowUpdate(hWndLock);
		}

		public static bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, int bErase)
		{
			return hasUser32 && NativeMethods.InvalidateRect(hWnd, lpRect, bErase);
		}

		public static IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem)
		{
			return hasUser32 ? NativeMethods.GetDlgItem(hDlg, nIDDlgItem) : IntPtr.Zero;
		}

		public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref RECT lParam)
		{
			return hasUser32 ? NativeMethods.SendMessage(hWnd, msg, wParam, ref lParam) : IntPtr.Zero;
		}

		public static IntPtr SendMessage(IntPtr hWnd, HeaderControlMessages msg, int wParam, ref HDITEM lParam)
		{
			return hasUser32 ? NativeMethods.SendMessage(hWnd, msg, wParam, ref lParam) : IntPtr.Zero;
		}

		public static IntPtr SendMessage(IntPtr hWnd, ListViewMessages msg, int wParam, ref LV_COLUMN lParam)
		{
			return hasUser32 ? NativeMethods.SendMessage(hWnd, msg, wParam, ref lParam) : IntPtr.Zero;
		}

		/// <summary>The mouse position of a mouse message: x in the low word, y in the high word, both signed.</summary>
		public static Point GetPointFromLPARAM(int lParam)
		{
			return new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));
		}

		private static class NativeMethods
		{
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
		}
	}
}
