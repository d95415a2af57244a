using System.Windows.Forms;

namespace DrabeTix.Runtime.HotFolders.Connectors.Mail
{
	/// <summary>
	/// The editor of a mail connector instance: the configuration's properties in a property grid.
	/// </summary>
	public class MailConfigurationControl : UserControl, IConfigurationControl
	{
		private readonly PropertyGrid propertyGrid = new PropertyGrid();

		public MailConfigurationControl()
		{
			propertyGrid.Dock = DockStyle.Fill;
			Controls.Add(propertyGrid);
		}

		public IConnectorConfiguration Configuration
		{
			get { return (IConnectorConfiguration)propertyGrid.SelectedObject; }
			set { propertyGrid.SelectedObject = value; }
		}
	}
}
