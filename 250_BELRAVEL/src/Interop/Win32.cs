// The Win32 calls and constants that the controls, cursors and adapters use as
// BELRAVEL.Interop.Win32; the first commit holds only DispId of this namespace.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace BELRAVEL.Interop
{
	public static class Win32
	{
		public const int VK_BACK = 0x08, VK_TAB = 0x09, VK_RETURN = 0x0D, VK_CONTROL = 0x11, VK_ALT = 0x12, VK_ESCAPE = 0x1B;
		public const int SW_SHOWNORMAL = 1;
		public const int WM_NCHITTEST = 0x84;
		public const int HTTRANSPARENT = -1;
		public const int WS_CLIPSIBLINGS = 0x04000000, WS_CLIPCHILDREN = 0x02000000;
		public const int WS_EX_TOPMOST = 0x8, WS_EX_TOOLWINDOW = 0x80, WS_EX_NOACTIVATE = 0x08000000;

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT { public int x; public int y; }

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT { public int left; public int top; public int right; public int bottom; }

		[StructLayout(LayoutKind.Sequential)]
		public struct ICONINFO
		{
			public bool fIcon;
			public int xHotspot;
			public int yHotspot;
			public IntPtr hbmMask;
			public IntPtr hbmColor;
		}

		/// <summary>True while the virtual key is down.</summary>
		public static bool IsKeyPressed(int virtualKey)
		{
			return (GetAsyncKeyState(virtualKey) & 0x8000) != 0;
		}

		public static bool IsMouseButtonPressed(MouseButtons button)
		{
			return (Control.MouseButtons & button) == button;
		}

		[DllImport("user32.dll")] private static extern short GetAsyncKeyState(int vKey);
		[DllImport("user32.dll")] public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll")] public static extern bool ClientToScreen(IntPtr hWnd, ref POINT point);
		[DllImport("user32.dll")] public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);
		[DllImport("user32.dll")] public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
		[DllImport("user32.dll")] public static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO info);
		[DllImport("user32.dll")] public static extern IntPtr CreateIconIndirect(ref ICONINFO info);
		[DllImport("gdi32.dll")] public static extern bool DeleteObject(IntPtr hObject);
		[DllImport("gdi32.dll")] public static extern int SetMapMode(IntPtr hdc, int mode);
		[DllImport("gdi32.dll")] public static extern bool SetViewportOrgEx(IntPtr hdc, int x, int y, int point);
		[DllImport("ole32.dll")] public static extern int CreateBindCtx(int reserved, out IBindCtx bindCtx);
		[DllImport("ole32.dll", CharSet = CharSet.Unicode)] public static extern int CreateItemMoniker(string delim, string item, out IMoniker moniker);
	}
}
