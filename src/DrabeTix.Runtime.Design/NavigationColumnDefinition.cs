using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A column that the test documents view adds for each document: its header and the XPath whose
	/// text it shows from the document's result (e.g. "//field[@name='Total']/value"). The view keeps the
	/// columns in the project's ".sitemapSettings" file.
	/// </summary>
	public class NavigationColumnDefinition
	{
		public string Name { get; set; }

		public string XPath { get; set; }
	}

	/// <summary>A header of the test documents view that stands for a column definition.</summary>
	public class NavigationColumnHeader : ColumnHeader
	{
		private readonly NavigationColumnDefinition columnDefinition;

		public NavigationColumnHeader(NavigationColumnDefinition columnDefinition)
		{
			this.columnDefinition = columnDefinition;
			this.Text = columnDefinition.Name;
			this.Width = 100;
		}

		public NavigationColumnDefinition ColumnDefinition
		{
			get { return this.columnDefinition; }
		}
	}
}
