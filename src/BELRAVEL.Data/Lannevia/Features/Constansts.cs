namespace Lannevia.Features
{
    /// <summary>
    /// Constansts
    /// </summary>
    internal static class Constansts
    {
        /// <summary>
        /// Open dialog
        /// </summary>
        internal const string Open_Dialog = "Open Dialog";
        /// <summary>
        /// Visioneer Registration Dialog
        /// </summary>
        internal const string Visioneer_Registration_Dialog = "Visioneer Registration Dialog";
        /// <summary>
        /// Access to DrabeTixResults
        /// </summary>
        internal const string Access_to_DrabeTixResults = "Access to DrabeTixResults";
        /// <summary>
        /// Access to full text
        /// </summary>
        internal const string Access_to_full_text = "Access to full text";
        /// <summary>
        /// Barcode
        /// </summary>
        internal const string Barcode = "Barcode";
        /// <summary>
        /// Define data types
        /// </summary>
        internal const string Define_data_types = "Define data types";
        /// <summary>
        /// RecoStar Engine
        /// </summary>
        internal const string RecoStar_Engine = "RecoStar-Engine";
        /// <summary>
        /// Target Excel
        /// </summary>
        internal const string Target_Excel = "Target Excel";
        /// <summary>
        /// Target Win32 (FieldFinder)
        /// </summary>
        internal const string Target_Win32_FieldFinder = "Target Win32 (FieldFinder)";
        /// <summary>
        /// Target SAP
        /// </summary>
        internal const string Target_SAP = "Target SAP";
        /// <summary>
        /// Target HMTL
        /// </summary>
        internal const string Target_HMTL = "Target HMTL";
        /// <summary>
        /// Allow Auto Fill
        /// </summary>
        internal const string Allow_AutoFill = "Allow AutoFill";
        /// <summary>
        /// Allow PDF creation
        /// </summary>
        internal const string Allow_PDF_Creation = "Allow PDF creation";
        /// <summary>
        /// Defaults
        /// </summary>
        internal static class Defaults
        {
            /// <summary>
            /// Open dialog
            /// </summary>
            internal const bool Open_Dialog = true;
            /// <summary>
            /// Visioneer Registration Dialog
            /// </summary>
            internal const bool Visioneer_Registration_Dialog = false;
            /// <summary>
            /// Access to DrabeTixResults
            /// </summary>
            internal const bool Access_to_DrabeTixResults = false;
            /// <summary>
            /// Access to full text
            /// </summary>
            internal const bool Access_to_full_text = false;
            /// <summary>
            /// Barcode
            /// </summary>
            internal const bool Barcode = false;
            /// <summary>
            /// Define data types
            /// </summary>
            internal const bool Define_data_types = true;
            /// <summary>
            /// RecoStar Engine
            /// </summary>
            internal const bool RecoStar_Engine = true;
            /// <summary>
            /// Target Excel
            /// </summary>
            internal const bool Target_Excel = true;
            /// <summary>
            /// Target Win32 (FieldFinder)
            /// </summary>
            internal const bool Target_Win32_FieldFinder = true;
            /// <summary>
            /// Target SAP
            /// </summary>
            internal const bool Target_SAP = true;
            /// <summary>
            /// Target HMTL
            /// </summary>
            internal const bool Target_HMTL = true;
            /// <summary>
            /// Allow Auto Fill
            /// </summary>
            internal const bool Allow_AutoFill = true;
            /// <summary>
            /// Allow PDF creation
            /// </summary>
            internal const bool Allow_PDF_Creation = false;
        }
    }
}
