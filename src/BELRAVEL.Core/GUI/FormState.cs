using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BELRAVEL.GUI
{
	/// <summary>
	/// Keeps the size, position and window state of a form under a key of the current user's
	/// registry: read when the form loads, written when it closes. The form's own values go to
	/// the same key through LoadStateEvent and SaveStateEvent.
	/// </summary>
	public class FormState
	{
		public delegate void WindowStateDelegate(object sender, RegistryKey key);

		/// <summary>Raised after loading with the key, or null when nothing is stored yet.</summary>
		public event WindowStateDelegate LoadStateEvent;

		/// <summary>Raised before closing with the opened key.</summary>
		public event WindowStateDelegate SaveStateEvent;

		/// <summary>When handled, places the form instead of the stored position.</summary>
		public event WindowStateDelegate LoadPositionEvent;

		private Form parent;

		public string RegistryPath { get; set; }

		public Form Parent
		{
			get { return parent; }
			set
			{
				if (parent != null)
				{
					parent.Load -= parent_Load;
					parent.Closing -= parent_Closing;
				}
				parent = value;
				if (parent != null)
				{
					parent.Load += parent_Load;
					parent.Closing += parent_Closing;
				}
			}
		}

		private void parent_Load(object sender, EventArgs e)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath, false))
			{
				if (key != null)
				{
					int width = (int)key.GetValue("Width", parent.Width);
					int height = (int)key.GetValue("Height", parent.Height);
					parent.Size = new Size(width, height);
				}
				if (LoadPositionEvent != null)
				{
					LoadPositionEvent(this, key);
				}
				else if (key != null)
				{
					parent.StartPosition = FormStartPosition.Manual;
					parent.Location = new Point((int)key.GetValue("Left", parent.Left), (int)key.GetValue("Top", parent.Top));
					if ((int)key.GetValue("WindowState", (int)FormWindowState.Normal) == (int)FormWindowState.Maximized)
					{
						parent.WindowState = FormWindowState.Maximized;
					}
				}
				LoadStateEvent?.Invoke(this, key);
			}
		}

		private void parent_Closing(object sender, CancelEventArgs e)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
			{
				Rectangle bounds = parent.WindowState == FormWindowState.Normal ? parent.Bounds : parent.RestoreBounds;
				key.SetValue("Left", bounds.Left);
				key.SetValue("Top", bounds.Top);
				key.SetValue("Width", bounds.Width);
				key.SetValue("Height", bounds.Height);
				key.SetValue("WindowState", parent.WindowState == FormWindowState.Maximized ? (int)FormWindowState.Maximized : (int)FormWindowState.Normal);
				SaveStateEvent?.Invoke(this, key);
			}
		}
	}
}
