using System;

namespace DrabeTix.Act.Design
{
	/// <summary>
	/// Names an editor of the workbench and the sitemap and module whose editor it is.
	/// </summary>
	public class EditorEventArgs : EventArgs
	{
		public string EditorName { get; set; }

		public string SitemapName { get; set; }

		public string ModuleName { get; set; }
	}
}
