namespace Scan.Configuration
{
    /// <summary>
    /// The usage scopes that OCCRegistrySettings takes (not in the first commit; written from its
    /// callers): 0 reads and writes the machine hive, 1 the current user's, 2 reads the user's
    /// value before the machine's.
    /// </summary>
    public static class RegistrySettingsScope
    {
        /// <summary>The settings as they are in effect for this user.</summary>
        public const int Export = 2;
    }
}
