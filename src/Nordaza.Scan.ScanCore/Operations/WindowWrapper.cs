/*
 * Exposes a raw window handle through the IWin32Window interface that Windows Forms accepts for
 * owner windows.
 */
using System;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{

	public class WindowWrapper : IWin32Window
	{
		private IntPtr _hwnd;

		public WindowWrapper( IntPtr handle )       { _hwnd = handle; }
		public IntPtr Handle { get { return _hwnd; } }
	}
}
