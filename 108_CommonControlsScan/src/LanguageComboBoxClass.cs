using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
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

		/// <summary>
		/// Must keep dispatch id 7 to match ILanguageComboBox, or late-bound calls reach another
		/// member.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetItemString([In] int index);
	}
}
