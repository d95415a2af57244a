/*
 * Wraps a raw window handle, kept as given, in an IWin32Window so it can be passed where WinForms
 * expects an owner window.
 */
using System;
using System.Windows.Forms;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for WindowWrapper.
	/// </summary>
	public class WindowWrapper : IWin32Window
	{
		IntPtr _hwnd;
		public WindowWrapper(IntPtr handle)
		{
			_hwnd = handle;
		}
		
		#region IWin32Window Members

		public IntPtr Handle
		{
			get
			{

				return _hwnd;
			}
		

		}

		#endregion
	}
}
