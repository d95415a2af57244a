namespace Lannevia.Version {
    /// <summary>
    /// The version strings of the activation and SDK registry paths, as BELRAVEL.Core's Product
    /// writes them.
    /// </summary>
    internal static class Constants {
        public const string SDKVersion = "1.0";
        public const string AppVersion = "22.4.0";
    }
}
