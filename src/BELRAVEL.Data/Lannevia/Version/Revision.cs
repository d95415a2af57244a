namespace Lannevia.Version
{
    /// <summary>
    /// The build's revision values that Product reads; the same values as the Product classes of
    /// the other BELRAVEL libraries.
    /// </summary>
    internal static class Revision
    {
        /// <summary>The SDK version part of the registry path.</summary>
        public const string Version = "22.4.0";

        /// <summary>The version part of the activation registry path; it stays at "1.0".</summary>
        public const string RegistryActivationVersion = "1.0";
    }
}
