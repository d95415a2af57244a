namespace AlraVia.Cafe.Controllers
{
	using System;

	/// <summary>
	/// A class to store the configurable settings for the Cafe root controller
	/// </summary>
	public class CafeRootControllerSettings
	{
		/// <summary>
		/// A name of the root folder to look to for plugins
		/// </summary>
		public String pluginFolderName = "Plugins";

		/// <summary>
		/// The attribute name to search for the plugin path
		/// </summary>
		public String pluginPathAttributeName = "pluginPath";

		/// <summary>
		/// The attribute name to search for the plugin name
		/// </summary>
		public String pluginNameAttributeName = "pluginName";

		/// <summary>
		/// The attribute name to search for the plugin description
		/// </summary>
		public String pluginDescriptionAttributeName = "pluginDescription";

		/// <summary>
		/// The attribute name to search for the plugin disabled
		/// </summary>
		public String pluginDisabledAttributeName = "pluginDisabled";

		/// <summary>
		/// The attribute name to search for the plugin load by default switch
		/// </summary>
		public String pluginLoadByDefaultAttributeName = "pluginLoadByDefault";

		/// <summary>
		/// The default application controller to use to load the plugin if not specified in the plugin definition
		/// </summary>
		public String defaultPluginsAppController = "";
	}
}
