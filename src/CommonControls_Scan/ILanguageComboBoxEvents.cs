/*
 * Declares the IUnknown-based callback interface that reports a language combo box selection
 * change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	[ComImport]
	[Guid("B1E9F084-3BC6-4B81-AB5D-5AE91808D631")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ILanguageComboBoxEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SelectionChanged();
	}
}
