using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The fallback view that the view manager gives for an unknown view id: an empty window
	/// with no menus and no operations.
	/// </summary>
	public class ViewWindowEmpty : UserControl, IViewWindow
	{
		public ViewWindowEmpty(ViewInitParams initParams, IConfigNode config, IViewManager manager)
		{
		}

		public bool LockGUI
		{
			set { Enabled = !value; }
		}

		public MenuItem[] ViewMenuItems
		{
			get { return new MenuItem[0]; }
		}

		public bool BlockAccelerators
		{
			get { return false; }
		}

		public void Save(IConfigNode node)
		{
		}

		public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
		{
		}

		public GetMenuItems PageOperations { get; set; }
		public GetMenuItems DocumentOperations { get; set; }
		public bool DocumentHierarchyOperations { get; set; }
		public ToolStripMenuItem viewMenu { get; set; }
	}
}
