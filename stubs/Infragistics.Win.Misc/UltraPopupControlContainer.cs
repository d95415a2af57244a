// Stand-in for the Infragistics popup control container (Infragistics.Win.Misc): shows its popup
// control in a drop-down at the mouse position until the user clicks elsewhere.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	public class UltraPopupControlContainer : Component
	{
		private ToolStripDropDown dropDown;

		public UltraPopupControlContainer(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		public Control PopupControl { get; set; }

		public void Show()
		{
			if (PopupControl == null)
				return;
			if (dropDown != null)
				dropDown.Close();
			dropDown = new ToolStripDropDown();
			dropDown.Items.Add(new ToolStripControlHost(PopupControl));
			dropDown.Show(Cursor.Position);
		}
	}
}
