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

        internal static string Export { get { return "Export"; } }

        internal static string ExportProfile { get { return "Export profile"; } }

        internal static string ExportDone { get { return "The export is done."; } }

        internal static string ExportTrainedDatabase { get { return "Export learning data"; } }

        internal static string Import { get { return "Import"; } }

        internal static string ImportProfile { get { return "Import profile"; } }

        internal static string ImportDone { get { return "The import is done."; } }

        internal static string ImportTrainedDatabase { get { return "Import learning data"; } }

        internal static string ImportImages { get { return "Import images"; } }

        internal static string Profile { get { return "Profile"; } }

        internal static string ProfileFileFilter { get { return "Profile (*.zip)|*.zip"; } }

        internal static string OverwriteQuestion { get { return "An application with this name exists. Do you want to overwrite it?"; } }

        internal static string OldProfileWarning { get { return "The learning data of this application are of an old version and cannot be imported."; } }
    }
}
