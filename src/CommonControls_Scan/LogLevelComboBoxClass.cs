/*
 * Wraps a second creatable COM combo box control the same way: COM creates the object by class id,
 * the runtime forwards each extern member to it by dispatch id, and SelectionChanged is raised
 * from its own event interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	/// <summary>
	/// The class id here differs from the language box's, so the two wrappers create different COM
	/// classes.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("88DC07D5-6383-433E-9B8A-939D08971B69")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("CommonControls_Scan.ILogLevelComboBoxEvents\0\0")]
	public class LogLevelComboBoxClass : ILogLevelComboBox, LogLevelComboBox, ILogLevelComboBoxEvents_Event
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void UpdateSettings();

		[DispId(2)]
		public virtual extern int IsInsidePropertyPage
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(3)]
		public virtual extern string Label
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(4)]
		public virtual extern int ItemCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Must keep dispatch id 5 to match ILogLevelComboBox, or late-bound calls reach another
		/// member.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetItemString([In] int index);

		[DispId(6)]
		public virtual extern int SelectedIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// This event uses its own handler type from ILogLevelComboBoxEvents, so handlers written
		/// for the language box do not fit.
		/// </summary>
		public virtual extern event ILogLevelComboBoxEvents_SelectionChangedEventHandler SelectionChanged;
	}
}
