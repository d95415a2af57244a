using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Shows the settings of a sitemap project's sitemap in a property grid.
	/// </summary>
	public class ProjectPropertiesDialog : Form
	{
		public ProjectPropertiesDialog(SitemapProject project)
		{
			Text = "Project Settings - " + project.Name;
			Width = 480;
			Height = 520;
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = project.Sitemap;
			Controls.Add(grid);
		}
	}
}
