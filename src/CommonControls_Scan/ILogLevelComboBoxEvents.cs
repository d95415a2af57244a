/*
 * Declares the IUnknown-based callback interface that reports a log-level combo box selection
 * change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("D1D5EE29-4830-4722-9981-E569E9B52ED0")]
	public interface ILogLevelComboBoxEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SelectionChanged();
	}
}
