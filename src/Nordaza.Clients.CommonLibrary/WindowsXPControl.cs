using System;
using System.Windows.Forms;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Static-only helper that switches supported controls to the native system renderer.
	/// </summary>
	public sealed class WindowsXPControl
	{
		// Prevent instantiation.
		private WindowsXPControl() { }

		// Method for applying the WinXP look to the controls, taking in account only Labels, Buttons and GroupBoxes
		// This method actually operates with three types but the act is the same. You may add more if you need to.
		// Calling the method :
		//							WindowsXPControl.SetXPLook(this.Controls);
		public static void SetXPLook(Control.ControlCollection controls)
		{
			// Make sure the platform has WindowsXP support, and if not just bail out.
			if (Environment.OSVersion.Version.Major < 5 & Environment.OSVersion.Version.Minor < 1) return;
			// Run through the list of controls
			foreach (Control child in controls)
			{
				// use FlatStyle.System on whatever controls that are of that type.
				if (child is ButtonBase) ((ButtonBase)child).FlatStyle = FlatStyle.System;
				else if (child is GroupBox) ((GroupBox)child).FlatStyle = FlatStyle.System;
				else if (child is Label) ((Label)child).FlatStyle = FlatStyle.System;
				// finally check to see if the control that was of one of the specific controls was also a container
				// containing controls. If that is the case then you need to recursively traverse through this
				// control also, because it had more controls hiding beneath it. So call the method again.
				if (child.Controls.Count > 0) SetXPLook(child.Controls);
			}
		}
	}
}
