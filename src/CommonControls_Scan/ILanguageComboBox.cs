/*
 * Declares the dual COM interface that managed code uses to drive a native language combo box.
 * Through it, code sets the caption and parent window, reads the label and items, and gets or sets
 * the selection. Every member is implemented by the native object and reached through its DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("DDF42B8F-62FB-4EE0-B7DC-7A8903615454")]
	public interface ILanguageComboBox
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UpdateSettings();

		[DispId(2)]
		string Caption
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(3)]
		int IsInsidePropertyPage
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(4)]
		long ParentWindow
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(5)]
		string Label
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(6)]
		int ItemCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetItemString([In] int index);

		[DispId(8)]
		int SelectedIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}
	}
}
