using System.Drawing;

namespace DrabeTix.Ide
{
	/// <summary>
	/// The one splash screen of the workbench: startup sets its image and colours and shows it,
	/// the workbench writes its status and closes it once the layout is loaded. The form is made
	/// when it is first needed; calls without one do nothing.
	/// </summary>
	public static class Splash
	{
		private static SplashForm form;
		private static string status = string.Empty;

		private static SplashForm Form
		{
			get
			{
				if (form == null || form.IsDisposed)
				{
					form = new SplashForm();
					form.StatusInfo = status;
				}
				return form;
			}
		}

		public static Bitmap Image
		{
			set { Form.Image = value; }
		}

		public static Color BackgroundColor
		{
			set { Form.BackgroundColor = value; }
		}

		public static Color ForegroundColor
		{
			set { Form.ForegroundColor = value; }
		}

		public static string Status
		{
			get { return status; }
			set
			{
				status = value;
				if (form != null && !form.IsDisposed)
					form.StatusInfo = value;
			}
		}

		public static void Show()
		{
			Form.Show();
			form.Refresh();
		}

		public static void Close()
		{
			if (form != null && !form.IsDisposed)
				form.Close();
			form = null;
		}

		/// <summary>Keeps the splash above other windows, or lets a dialog come in front of it.</summary>
		public static void SetOnTopProperty(bool onTop)
		{
			if (form != null && !form.IsDisposed)
				form.TopMost = onTop;
		}
	}
}
