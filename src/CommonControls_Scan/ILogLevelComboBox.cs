/*
 * Declares the dual COM interface for a native log-level combo box. It has no caption or
 * parent-window members. Callers refresh the control, read its label and items, and get or set the
 * selected index. Every member is dispatched to the native object by its DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	[ComImport]
	[Guid("B2F18C66-9A0B-408E-9ACD-790EB294374A")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ILogLevelComboBox
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UpdateSettings();

		[DispId(2)]
		int IsInsidePropertyPage
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(3)]
		string Label
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(4)]
		int ItemCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetItemString([In] int index);

		[DispId(6)]
		int SelectedIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}
	}
}
