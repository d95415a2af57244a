using System;
using System.Windows.Forms;

namespace BELRAVEL.GUI
{
	/// <summary>
	/// A window handle as owner of the library's modal dialogs.
	/// </summary>
	public class Win32Window : IWin32Window
	{
		public Win32Window(IntPtr handle)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; }

		/// <summary>
		/// The active form of the application, else its first open form; null without any, so a
		/// dialog shown with it has no owner.
		/// </summary>
		public static IWin32Window TopLevelWindow
		{
			get
			{
				Form form = Form.ActiveForm;
				if (form == null && Application.OpenForms.Count > 0)
				{
					form = Application.OpenForms[0];
				}
				return form == null ? null : new Win32Window(form.Handle);
			}
		}
	}
}
