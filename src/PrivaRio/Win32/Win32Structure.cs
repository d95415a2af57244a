/*
 * Interop declarations whose sequential layout must match native memory: the COM allocator
 * interface, the folder-browse info and its callback, and the notify and custom-draw headers. Also
 * covers the header item and hit-test structs, the list-view column, and RECT and POINT. Because
 * the structs are marshaled by position, reordering or retyping a field breaks every native call
 * that uses it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlraVia.Cafe.Win32
{
	#region MALLOC
	/// <summary>
	/// A COM import calls its methods by vtable slot, so the members must stay in this order.
	/// PreserveSig returns each raw native result instead of converting failure codes into
	/// exceptions.
	/// </summary>
	[ComImport]
	[Guid("00000002-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMalloc
	{
		[PreserveSig]
		IntPtr Alloc(IntPtr cb);

		[PreserveSig]
		IntPtr Realloc(IntPtr pv, IntPtr cb);

		[PreserveSig]
		void Free(IntPtr pv);

		[PreserveSig]
		IntPtr GetSize(IntPtr pv);

		[PreserveSig]
		int DidAlloc(IntPtr pv);

		[PreserveSig]
		void HeapMinimize();
	}
	#endregion



	/// <summary>
	/// CharSet.Ansi makes the LPTStr string fields marshal as ANSI text.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct BrowseInfo
	{
		public IntPtr hwndOwner;
		public IntPtr pidlRoot;
		[MarshalAs (UnmanagedType.LPTStr)] 
		public string displayname;
		[MarshalAs (UnmanagedType.LPTStr)] 
		public string title;
		public int flags;
		/// <summary>
		/// The delegate is marshaled as a function pointer, so it must stay referenced for as long
		/// as native code can call it, or the garbage collector may collect it.
		/// </summary>
		[MarshalAs (UnmanagedType.FunctionPtr)] 
		public BrowseCallBackProc callback;
		public IntPtr lparam;
	}

	public delegate int BrowseCallBackProc(IntPtr hwnd, int msg, IntPtr lp, IntPtr wp);

	#region NMHDR
	/// <summary>
	/// Sits at the start of every WM_NOTIFY payload, so its code field is read first to decide
	/// which larger struct the payload holds.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
		public struct NMHDR
	{
		public IntPtr hwndFrom;
		public int idFrom;
		public int code;    // NM_ code
	}
	#endregion

	#region NMCUSTOMDRAW
	/// <summary>
	/// Because it begins with an NMHDR, the same pointer can be read first as NMHDR to check the
	/// code and then as NMCUSTOMDRAW.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
		public struct NMCUSTOMDRAW
	{
		public NMHDR hdr;
		/// <summary>
		/// This field is compared against CustomDrawDrawStateFlags values such as CDDS_PREPAINT or
		/// CDDS_ITEMPREPAINT.
		/// </summary>
		public int    dwDrawStage;
		public IntPtr hdc;
		public RECT   rc;
		public Int32  dwItemSpec;    // this is control specific, but it's how to specify an item.  valid only with CDDS_ITEM bit set
		public Int32  uItemState;
		public IntPtr lItemlParam;
	}
	#endregion

	#region HEADERCONTORL HDITEM
	/// <summary>
	/// Only the fields selected by mask are read or written by HDM_GETITEMW and HDM_SETITEMW; for
	/// example, fmt needs HDI_FORMAT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HDITEM
	{
		public HeaderItemFlags mask;
		public int cxy;
		public IntPtr pszText;
		public IntPtr hbm;
		public int cchTextMax;
		public int fmt;
		public int lParam;
		public int iImage;
		public int iOrder;
	};
	#endregion

	#region LIST VIEW LV_COLUMN 
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct LV_COLUMN 
	{
		public uint mask;
		public int fmt;
		public int cx;
		public string pszText;
		public int cchTextMax;
		public int iSubItem;
		public int iImage;
		public int iOrder;
	}
	#endregion

	#region HEADERCONTROL HD HITTESTINFO
	/// <summary>
	/// Used with HDM_HITTEST: pt is supplied, and flags and iItem are filled in with what lies at
	/// that point.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HD_HITTESTINFO
	{
		public POINT pt; 
		public HeaderControlHitTestFlags flags;
		public int iItem;
	} 

	#endregion

	#region RECT, POINT

	/// <summary>
	/// Edges in pixels, where width is right - left: left 10 and right 50 give a width of 40.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x; 
		public int y;
	}
	#endregion

}
