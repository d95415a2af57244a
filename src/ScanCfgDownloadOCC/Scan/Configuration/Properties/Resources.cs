namespace Scan.Configuration.Properties
{
    /// <summary>
    /// The texts of the configuration download (its generated resource class and .resx were not in
    /// the first commit): read from Resources.resx beside this file.
    /// </summary>
    internal static class Resources
    {
        private static readonly System.Resources.ResourceManager resourceMan =
            new System.Resources.ResourceManager("Scan.Configuration.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Globalization.CultureInfo Culture { get; set; }

        private static string Get(string name) { return resourceMan.GetString(name, Culture); }

        internal static string Configuration0WasSuccessfullyUpdated { get { return Get("Configuration0WasSuccessfullyUpdated"); } }
        internal static string DownloadOfConfiguration0Failed { get { return Get("DownloadOfConfiguration0Failed"); } }
        internal static string InvalidRegistryUri0Details1 { get { return Get("InvalidRegistryUri0Details1"); } }
    }
}
