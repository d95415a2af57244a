using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The start screen: shown on its own thread while the application loads, until the frame
	/// becomes visible.
	/// </summary>
	internal class Splash : System.IDisposable
	{
		private Form m_form;
		private Thread m_thread;

		/// <summary>Shows the screen; the event is set once it is on screen.</summary>
		public AutoResetEvent On()
		{
			AutoResetEvent shown = new AutoResetEvent(false);
			m_thread = new Thread(delegate()
			{
				m_form = new Form();
				m_form.FormBorderStyle = FormBorderStyle.None;
				m_form.StartPosition = FormStartPosition.CenterScreen;
				m_form.Size = new Size(400, 160);
				m_form.ShowInTaskbar = false;
				Label label = new Label();
				label.Text = "Enterprise Scan";
				label.Font = new Font(SystemFonts.DefaultFont.FontFamily, 18);
				label.TextAlign = ContentAlignment.MiddleCenter;
				label.Dock = DockStyle.Fill;
				m_form.Controls.Add(label);
				m_form.Shown += delegate { shown.Set(); };
				Application.Run(m_form);
			});
			m_thread.Name = "SplashThread";
			m_thread.IsBackground = true;
			m_thread.SetApartmentState(ApartmentState.STA);
			m_thread.Start();
			return shown;
		}

		/// <summary>Closes the screen.</summary>
		public void Off()
		{
			Form form = m_form;
			if (form != null && form.IsHandleCreated)
				form.BeginInvoke((MethodInvoker)delegate { form.Close(); });
		}

		public void Dispose()
		{
			m_form = null;
		}
	}
}
