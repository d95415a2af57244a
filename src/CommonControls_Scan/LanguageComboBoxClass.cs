/*
 * Wraps a creatable COM combo box control: creating the class asks COM for the object by its class
 * id, each member has no managed body and the runtime forwards it to that object by dispatch id,
 * and SelectionChanged is raised from the control's event interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	/// <summary>
	/// With no generated class interface, callers reach the object only through the interfaces
	/// listed below.
	/// </summary>
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("81A707B9-2548-4D41-B664-54D4C03EB2D9")]
	[ComSourceInterfaces("CommonControls_Scan.ILanguageComboBoxEvents\0\0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class LanguageComboBoxClass : ILanguageComboBox, LanguageComboBox, ILanguageComboBoxEvents_Event
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void UpdateSettings();

		[DispId(2)]
		public virtual extern string Caption
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(3)]
		public virtual extern int IsInsidePropertyPage
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(4)]
		public virtual extern long ParentWindow
		{
			// Set-only: a 64-bit value goes in and cannot be read back through this wrapper.
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(5)]
		public virtual extern string Label
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(6)]
		public virtual extern int ItemCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Must keep dispatch id 7 to match ILanguageComboBox, or late-bound calls reach another
		/// member.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetItemString([In] int index);

		[DispId(8)]
		public virtual extern int SelectedIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// Handlers attach through the event interface named in ComSourceInterfaces, not through a
		/// managed delegate field.
		/// </summary>
		public virtual extern event ILanguageComboBoxEvents_SelectionChangedEventHandler SelectionChanged;
	}
}
