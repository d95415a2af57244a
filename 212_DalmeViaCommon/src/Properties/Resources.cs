namespace DalmeVia.Common.Properties
{
    /// <summary>
    /// The user-visible texts of the project model.
    /// </summary>
    internal static class Resources
    {
        internal static string ProjectManager_CreateProfile_ErrorNoFreeSlot { get { return "No free profile slot is available."; } }

        internal static string Other { get { return "Other"; } }

        internal static string Sap { get { return "SAP"; } }
    }
}
