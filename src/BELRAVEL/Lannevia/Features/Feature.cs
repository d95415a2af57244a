/*
 * Names the licensable features as display strings and, in the nested Defaults class, gives each
 * feature a default switch under the same member name.
 */
namespace Lannevia.Features {
    internal static class Constansts {
	public const string Open_Dialog = "Open Dialog";
	public const string Velbevan_Registration_Dialog = "Velbevan Registration Dialog";
	public const string Access_to_DrabeTixResults = "Access to DrabeTixResults";
	public const string Access_to_full_text = "Access to full text";
	public const string Barcode = "Barcode";
	public const string Define_data_types = "Define data types";
	public const string RecoStar_Engine = "RecoStar-Engine";
	public const string Target_Excel = "Target Excel";
	public const string Target_Win32_FieldFinder = "Target Win32 (FieldFinder)";
	public const string Target_SAP = "Target SAP";
	public const string Target_HMTL = "Target HMTL";
	public const string Allow_AutoFill = "Allow AutoFill"; 
	public const string Allow_PDF_Creation = "Allow PDF creation";

	/// <summary>
	/// Defaults mirrors all 13 names one to one, with eight on and five off, so a new feature needs
	/// an entry in both classes under the same member name.
	/// </summary>
	internal static class Defaults {
	    public const bool  Open_Dialog = true;
	    public const bool  Velbevan_Registration_Dialog = false;
	    public const bool  Access_to_DrabeTixResults = false;
	    public const bool  Access_to_full_text = false;
	    public const bool  Barcode = false;
	    public const bool  Define_data_types = true;
	    public const bool  RecoStar_Engine = true;
	    public const bool  Target_Excel = true;
	    public const bool  Target_Win32_FieldFinder = true;
	    public const bool  Target_SAP = true;
	    public const bool  Target_HMTL = true;
	    public const bool  Allow_AutoFill = true;
	    public const bool  Allow_PDF_Creation = false;
	}
    }
}
