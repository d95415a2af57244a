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

        internal static string NoQualifier { get { return "Enter a qualifier in this row first."; } }

        internal static string NoQualifierTitle { get { return "No qualifier"; } }

        internal static string QualifierExist { get { return "This qualifier exists already."; } }

        internal static string QualifierExistTitle { get { return "Qualifier exists"; } }

        internal static string ExpensesExist { get { return "The phrase stands already at qualifier {0}, column {1}."; } }

        internal static string ExpensesExistTitle { get { return "Phrase exists"; } }

        internal static string CurrencyExist { get { return "This currency stands already in row {0}."; } }

        internal static string CurrencyExistTitle { get { return "Currency exists"; } }
    }
}
