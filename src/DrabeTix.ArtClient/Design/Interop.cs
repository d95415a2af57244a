using System;
using System.Runtime.InteropServices;

// Written from its callers (the info control and its web browser site): the declarations of the
// browser-hosting interfaces of the operating system that the info control's browser uses to
// handle its context menu, keys and host flags itself, and the call that switches off the
// browser's navigation sounds. Where there is no such browser (Mono), none of it is reached.
namespace DrabeTix.ArtClient.Design
{
	public static class Interop
	{
		public enum INTERNETFEATURELIST
		{
			FEATURE_DISABLE_NAVIGATION_SOUNDS = 21
		}

		/// <summary>Switches a feature of the browser on or off (flags 2: for this process).</summary>
		[DllImport("urlmon.dll")]
		[return: MarshalAs(UnmanagedType.Error)]
		public static extern int CoInternetSetFeatureEnabled(INTERNETFEATURELIST featureEntry, [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fEnable);

		[StructLayout(LayoutKind.Sequential)]
		public class POINT
		{
			public int x;
			public int y;

			public POINT()
			{
			}

			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public class COMRECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MSG
		{
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}

		[StructLayout(LayoutKind.Sequential)]
		[ComVisible(true)]
		public class DOCHOSTUIINFO
		{
			[MarshalAs(UnmanagedType.U4)]
			public int cbSize = Marshal.SizeOf(typeof(DOCHOSTUIINFO));
			[MarshalAs(UnmanagedType.I4)]
			public int dwFlags;
			[MarshalAs(UnmanagedType.I4)]
			public int dwDoubleClick;
			[MarshalAs(UnmanagedType.I4)]
			public int dwReserved1;
			[MarshalAs(UnmanagedType.I4)]
			public int dwReserved2;
		}

		[ComImport, Guid("00000117-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceActiveObject
		{
		}

		[ComImport, Guid("b722bccb-4e68-101b-a2bc-00aa00404770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleCommandTarget
		{
		}

		[ComImport, Guid("00000116-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceFrame
		{
		}

		[ComImport, Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceUIWindow
		{
		}

		[ComImport, Guid("00000122-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleDropTarget
		{
		}

		/// <summary>The document of the browser, which takes the host's UI handler.</summary>
		[ComImport, Guid("3050f3f0-98b5-11cf-bb82-00aa00bdce0b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ICustomDoc
		{
			[PreserveSig]
			int SetUIHandler(IDocHostUIHandler pUIHandler);
		}

		/// <summary>The host's side of the browser: its menu, keys, flags and script object.</summary>
		[ComImport, Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IDocHostUIHandler
		{
			[PreserveSig]
			int ShowContextMenu(int dwID, POINT pt, [MarshalAs(UnmanagedType.Interface)] object pcmdtReserved, [MarshalAs(UnmanagedType.Interface)] object pdispReserved);
			[PreserveSig]
			int GetHostInfo([In, Out] DOCHOSTUIINFO info);
			[PreserveSig]
			int ShowUI(int dwID, IOleInPlaceActiveObject activeObject, IOleCommandTarget commandTarget, IOleInPlaceFrame frame, IOleInPlaceUIWindow doc);
			[PreserveSig]
			int HideUI();
			[PreserveSig]
			int UpdateUI();
			[PreserveSig]
			int EnableModeless(bool fEnable);
			[PreserveSig]
			int OnDocWindowActivate(bool fActivate);
			[PreserveSig]
			int OnFrameWindowActivate(bool fActivate);
			[PreserveSig]
			int ResizeBorder(COMRECT rect, IOleInPlaceUIWindow doc, bool fFrameWindow);
			[PreserveSig]
			int TranslateAccelerator(ref MSG msg, ref Guid group, int nCmdID);
			[PreserveSig]
			int GetOptionKeyPath([Out, MarshalAs(UnmanagedType.LPArray)] string[] pbstrKey, int dw);
			[PreserveSig]
			int GetDropTarget(IOleDropTarget pDropTarget, out IOleDropTarget ppDropTarget);
			[PreserveSig]
			int GetExternal([MarshalAs(UnmanagedType.Interface)] out object ppDispatch);
			[PreserveSig]
			int TranslateUrl(int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string strURLIn, [MarshalAs(UnmanagedType.LPWStr)] out string pstrURLOut);
			[PreserveSig]
			int FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet);
		}
	}
}
