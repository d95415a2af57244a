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

        internal static string NoQualifier { get { return "Enter a qualifier in this row first."; } }

        internal static string NoQualifierTitle { get { return "No qualifier"; } }

        internal static string QualifierExist { get { return "This qualifier exists already."; } }

        internal static string QualifierExistTitle { get { return "Qualifier exists"; } }

        internal static string ExpensesExist { get { return "The phrase stands already at qualifier {0}, column {1}."; } }

        internal static string ExpensesExistTitle { get { return "Phrase exists"; } }

        internal static string CurrencyExist { get { return "This currency stands already in row {0}."; } }

        internal static string CurrencyExistTitle { get { return "Currency exists"; } }

        // the country names of the invoice application strategies
        internal static string Austria { get { return "Austria"; } }
        internal static string Australia { get { return "Australia"; } }
        internal static string Belgium { get { return "Belgium"; } }
        internal static string Brazil { get { return "Brazil"; } }
        internal static string Canada { get { return "Canada"; } }
        internal static string China { get { return "China"; } }
        internal static string Czechia { get { return "Czechia"; } }
        internal static string Denmark { get { return "Denmark"; } }
        internal static string Finland { get { return "Finland"; } }
        internal static string Germany { get { return "Germany"; } }
        internal static string Italy { get { return "Italy"; } }
        internal static string Netherlands { get { return "Netherlands"; } }
        internal static string Norway { get { return "Norway"; } }
        internal static string Poland { get { return "Poland"; } }
        internal static string Portugal { get { return "Portugal"; } }
        internal static string Russia { get { return "Russia"; } }
        internal static string Singapore { get { return "Singapore"; } }
        internal static string Slovakia { get { return "Slovakia"; } }
        internal static string Spain { get { return "Spain"; } }
        internal static string Sweden { get { return "Sweden"; } }
        internal static string Switzerland { get { return "Switzerland"; } }
        internal static string Turkey { get { return "Turkey"; } }
        internal static string USA { get { return "USA"; } }
        internal static string France { get { return "France"; } }
        internal static string UnitedKingdom { get { return "United Kingdom"; } }
        internal static string Hungary { get { return "Hungary"; } }
        internal static string India { get { return "India"; } }
        internal static string Japan { get { return "Japan"; } }
        internal static string Korea { get { return "Korea"; } }
        internal static string Thailand { get { return "Thailand"; } }

        // the profile import wizard's page titles, buttons and result
        internal static string SelectVersion { get { return "Select version"; } }
        internal static string SAPConnection { get { return "SAP connection"; } }
        internal static string ImportingProfile { get { return "Importing profile"; } }
        internal static string Ready { get { return "Ready"; } }
        internal static string Next { get { return "Next >"; } }
        internal static string Close { get { return "Close"; } }
        internal static string ProfileImported { get { return "The profile is imported."; } }

        // the invoice properties dialog and its field editor
        internal static string AGroupCannotBeAddedToAGroup { get { return "A group cannot be added to a group."; } }
        internal static string CreditMemoListEmpty { get { return "Please enter at least one credit memo phrase."; } }
        internal static string CultureListInvalid { get { return "The display culture is not at the top of the sending countries' cultures. Do you want to move it there?"; } }
        internal static string DoubleDefinedVatRate { get { return "This VAT rate is already defined."; } }
        internal static string Fields { get { return "Fields"; } }
        internal static string InvoiceCaptureCenter { get { return "Invoice Capture Center"; } }
        internal static string NoRangeForPO { get { return "Please enter at least one order number range."; } }
        internal static string NoRegExpForPO { get { return "Please enter a regular expression for the order numbers."; } }
        internal static string PleaseEnterAValidVatRate { get { return "Please enter a valid VAT rate."; } }
        internal static string TabPageTitleExpenses { get { return "Expenses"; } }
        internal static string TabPageTitleUOM { get { return "Units of measure"; } }
        internal static string VatRate { get { return "VAT rate"; } }
        internal static string PurchaseOrder { get { return "Purchase order"; } }
    }
}
