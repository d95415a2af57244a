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
		[DllImport("gdi32.dll", EntryPoint = "SetMapMode")] private static extern int NativeSetMapMode(IntPtr hdc, int mode);
		[DllImport("gdi32.dll", EntryPoint = "SetViewportOrgEx")] private static extern bool NativeSetViewportOrgEx(IntPtr hdc, int x, int y, int point);

		private static readonly System.Collections.Generic.Dictionary<IntPtr, System.Drawing.Point> viewportOrigins = new System.Collections.Generic.Dictionary<IntPtr, System.Drawing.Point>();

		/// <summary>Where gdi32 lacks the call (Mono maps it to libgdiplus) only the text mode exists: 1 is answered.</summary>
		public static int SetMapMode(IntPtr hdc, int mode)
		{
			try { return NativeSetMapMode(hdc, mode); }
			catch (EntryPointNotFoundException) { return 1; }
			catch (DllNotFoundException) { return 1; }
		}

		/// <summary>Where gdi32 lacks the call the origin is kept for managed drawing on the context (GetViewportOrigin).</summary>
		public static bool SetViewportOrgEx(IntPtr hdc, int x, int y, int point)
		{
			try { return NativeSetViewportOrgEx(hdc, x, y, point); }
			catch (EntryPointNotFoundException) { }
			catch (DllNotFoundException) { }
			lock (viewportOrigins)
			{
				viewportOrigins[hdc] = new System.Drawing.Point(x, y);
			}
			return true;
		}

		/// <summary>The origin that SetViewportOrgEx kept for the context; empty where gdi32 moved it itself.</summary>
		public static System.Drawing.Point GetViewportOrigin(IntPtr hdc)
		{
			lock (viewportOrigins)
			{
				System.Drawing.Point origin;
				return viewportOrigins.TryGetValue(hdc, out origin) ? origin : System.Drawing.Point.Empty;
			}
		}
		[DllImport("ole32.dll")] public static extern int CreateBindCtx(int reserved, out IBindCtx bindCtx);
		[DllImport("ole32.dll", CharSet = CharSet.Unicode)] public static extern int CreateItemMoniker(string delim, string item, out IMoniker moniker);
	}
}
