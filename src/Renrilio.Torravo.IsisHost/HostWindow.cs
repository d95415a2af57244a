using System.Drawing;
using System.Windows.Forms;

namespace Renrilio.Torravo.IsisHost
{
	/// <summary>
	/// The host's main window: its message loop serves the scanner host, and its list shows the
	/// log (HostWindowListener). When the UI is not shown, the window stays hidden.
	/// </summary>
	public class HostWindow : Form
	{
		readonly ListBox loggerList = new ListBox();
		bool showUI;

		public ListBox LoggerList
		{
			get { return loggerList; }
		}

		public void Init(bool showUI)
		{
			this.showUI = showUI;
			Text = "Renrilio.Torravo.IsisHost";
			ClientSize = new Size(640, 320);
			loggerList.Dock = DockStyle.Fill;
			loggerList.HorizontalScrollbar = true;
			Controls.Add(loggerList);
			ShowInTaskbar = showUI;
			// Creates the handle now, so the host thread can Invoke on this window before it shows.
			CreateHandle();
		}

		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(showUI && value);
		}
	}
}
