/*
 * Defines feature names as string constants. The nested Defaults class gives a boolean default for
 * each feature under the same identifier, so Constansts.X and Constansts.Defaults.X belong
 * together.
 */
namespace Lannevia.Features
{
	/// <summary>
	/// Summary description for Constansts.
	/// </summary>
	static class Constansts
	{
		#region names
		/// <summary>
		/// Each value is the text of a feature name, and each identifier is repeated in Defaults,
		/// so a feature added here needs a matching entry there.
		/// </summary>
		public const string Open_Dialog                             = "Open Dialog";
		public const string Velbevan_Registration_Dialog           = "Velbevan Registration Dialog";
		public const string Access_to_DrabeTixResults               = "Access to DrabeTixResults";
		public const string Access_to_full_text                     = "Access to full text";
		public const string Barcode                                 = "Barcode";
		public const string Define_data_types                       = "Define data types";
		public const string RecoStar_Engine                         = "RecoStar-Engine";
		public const string Target_Excel                            = "Target Excel";
		public const string Target_Win32_FieldFinder                = "Target Win32 (FieldFinder)";
		public const string Target_SAP                              = "Target SAP";
		public const string Target_HMTL                             = "Target HMTL";
		public const string Allow_AutoFill                          = "Allow AutoFill";
		public const string Allow_PDF_Creation                      = "Allow PDF creation";
		#endregion
		#region defaults
		/// <summary>
		/// Visible only inside the assembly. Open_Dialog, Define_data_types, the engine entry, the
		/// four Target entries and Allow_AutoFill are true; the other five are false.
		/// </summary>
		internal static class Defaults
		{
			#region names
			public const bool Open_Dialog                           = true;
			public const bool Velbevan_Registration_Dialog         = false;
			public const bool Access_to_DrabeTixResults             = false;
			public const bool Access_to_full_text                   = false;
			public const bool Barcode                               = false;
			public const bool Define_data_types                     = true;
			public const bool RecoStar_Engine                       = true;
			public const bool Target_Excel                          = true;
			public const bool Target_Win32_FieldFinder              = true;
			public const bool Target_SAP                            = true;
			public const bool Target_HMTL                           = true;
			public const bool Allow_AutoFill                        = true;
			public const bool Allow_PDF_Creation                    = false;
			#endregion
		}
		#endregion
	}
}
