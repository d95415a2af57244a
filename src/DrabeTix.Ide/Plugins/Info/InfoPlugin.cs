using System.Collections.Generic;

namespace DrabeTix.Ide.Plugins.Info
{
	/// <summary>
	/// The IDE's product information plug-in: the designer plug-ins fill in the title, version,
	/// copyright lines and installed products that the information dialog shows.
	/// </summary>
	public class InfoPlugin
	{
		private readonly Dictionary<string, string> installedProducts = new Dictionary<string, string>();

		public string Title { get; set; }
		public string Product { get; set; }
		public string Version { get; set; }
		public string Description { get; set; }
		public string AdditionalInfo { get; set; }
		public string Copyright { get; set; }
		public string PortionsCopyright { get; set; }

		/// <summary>
		/// The installed products by name, each with its version.
		/// </summary>
		public IDictionary<string, string> InstalledProducts
		{
			get { return installedProducts; }
		}

		public void AddInstalledProduct(string name, string version)
		{
			installedProducts[name] = version;
		}
	}
}
