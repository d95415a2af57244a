/*
 * Holds the runtime data of a cloud profile. CloudProfileData bundles the profile's settings,
 * field, custom field and reject reason tables with an ApplicationInfo and a CloudUserSettings,
 * and exposes the user settings' culture as DisplayCulture. CloudUserSettings turns the user's
 * date, time and decimal format codes and a language code into a CultureInfo whose short date and
 * time patterns and number and currency separators are overwritten. CloudCustomFieldSettings only
 * carries a settings string.
 */
using System.Xml.XPath;
using System.Data;
using System.Resources;
using System.Globalization;

namespace DrabeTix.Runtime.Base
{
	/// <summary>
	/// Cloud-Laufzeitinformationen (Profil-Einstellungen)
	/// </summary>
	public class CloudProfileData
	{

		/// <summary>
		/// The constructor stores the references it receives, so callers and this object share the
		/// same DataTable instances and see each other's changes.
		/// </summary>
		DataTable settings, fields, custom, rejectreasons;
		CloudUserSettings usersettings;
		ApplicationInfo applicationinfo;
		/// <summary>
		/// Erzeuge Profill-Einstellung
		/// </summary>
		public CloudProfileData(DataTable settings, DataTable fields, DataTable custom, DataTable rejectreasons, CloudUserSettings usersettings, ApplicationInfo applicationinfo)
		{
			this.settings = settings;
			this.custom = custom;
			this.rejectreasons = rejectreasons;
			this.usersettings = usersettings;
			this.fields = fields;
			this.applicationinfo = applicationinfo;
		}

		/// <summary>
		/// Laufzeitprofil (Zeitstempel etc.)
		/// </summary>
		public DataTable Settings
		{
			get { return this.settings; }
		}

		/// <summary>
		/// Benutzerdefinierte Felderdefinitionen
		/// </summary>
		public DataTable CustomFelder
		{
			get { return this.custom; }
			set { this.custom = value; }
		}

		/// <summary>
		/// Felder
		/// </summary>
		public DataTable Fields
		{
			get { return this.fields; }
		}

		/// <summary>
		///  Ablehngründe
		/// </summary>
		public DataTable RejectReasons
		{
			get { return this.rejectreasons; }
		}

		/// <summary>
		/// Darstellungseinstellungen
		/// </summary>
		public CultureInfo DisplayCulture
		{
			// Reads through usersettings on every call, so a null usersettings given to the
			// constructor throws here. A later change to that object's DisplayCulture also shows
			// up here.
			get { return this.usersettings.DisplayCulture; }
		}

		/// <summary>
		/// Anwendungsinformationen
		/// </summary>
		public ApplicationInfo ApplicationInfo
		{
			get { return this.applicationinfo; }
		}

	}

	/// <summary>
	/// Cloud-Benutzereinstellungen (CUST_ORGDATEN)
	/// </summary>
	public class CloudUserSettings
	{
		/// <summary>
		/// Erstelle Benutzereinstellung
		/// </summary>
		/// <param name="datfm">Datumsformat</param>
		/// <param name="timefm">Zeitformat</param>
		/// <param name="dcpfm">Dezimalformat</param>
		/// <param name="lang">Sprachkürzel</param>
		public CloudUserSettings(string datfm, string timefm, string dcpfm, string lang)
		{
			// A code that matches no case leaves its variable at this initial value, and that
			// value is still written into the culture below.
			string timeformat = "", dateformat = "";
			string decimalsymbol = "", groupsymbol = "";

			// Datum
			switch (datfm)
			{
				// Example: datfm "4" gives "yyyy.MMM.dd", so a date prints as year, abbreviated
				// month name and day, separated by dots.
				case "1":
					dateformat = "dd.MMM.yyyy";
					break;
				case "2":
					dateformat = "MMM/dd/yyyy";
					break;
				case "3":
					dateformat = "MMM/dd/yyyy";
					break;
				case "4":
					dateformat = "yyyy.MMM.dd";
					break;
				case "5":
					dateformat = "yyyy/MMM/dd";
					break;
				case "6":
					dateformat = "yyyy-MMM-dd";
					break;
				case "7":
					dateformat = "yyyy.MMM.dd";
					break;
				case "8":
					dateformat = "yyyy/MMM/dd";
					break;
				case "9":
					dateformat = "yyyy-MMM-dd";
					break;
				case "A":
					dateformat = "yyyy/MMM/dd";
					break;
				case "B":
					dateformat = "yyyy/MMM/dd";
					break;
				case "C":
					dateformat = "yyyy/MMM/dd";
					break;
			}

			// Zeit
			switch (timefm)
			{
				// Code "0" selects a 24-hour pattern (H). Codes "1" to "4" all select the 12-hour
				// pattern with the AM/PM designator (tt).
				case "0":
					timeformat = "H:mm:ss";
					break;
				case "1":
					timeformat = "h:mm:ss tt";
					break;
				case "2":
					timeformat = "h:mm:ss tt";
					break;
				case "3":
					timeformat = "h:mm:ss tt";
					break;
				case "4":
					timeformat = "h:mm:ss tt";
					break;
			}

			// Komma- trennung
			switch (dcpfm)
			{
				// An empty dcpfm gives comma as the decimal separator and period as the group
				// separator. For example, 1234.5 formatted with "N1" becomes "1.234,5". "X" and
				// "Y" both use a period for decimals and differ only in the group separator.
				case "":
					decimalsymbol = ",";
					groupsymbol = ".";
					break;
				case "X":
					decimalsymbol = ".";
					groupsymbol = ",";
					break;
				case "Y":
					decimalsymbol = ".";
					groupsymbol = " ";
					break;
			}

			// A new CultureInfo is writable, which lets the setters below succeed. An unknown
			// language code makes this constructor throw.
			CultureInfo culture = new CultureInfo(lang);
			culture.DateTimeFormat.ShortDatePattern = dateformat;
			culture.DateTimeFormat.ShortTimePattern = timeformat;
			culture.NumberFormat.CurrencyDecimalSeparator = decimalsymbol;
			culture.NumberFormat.CurrencyGroupSeparator = groupsymbol;
			culture.NumberFormat.NumberDecimalSeparator = decimalsymbol;
			culture.NumberFormat.NumberGroupSeparator = groupsymbol;

			// Create a CultureAndRegionInfoBuilder.
			string custom = "login-SAP";
			RegionInfo culturereigon = new RegionInfo("en-GB"); // creates the Metric Reigon Info
			CultureAndRegionInfoBuilder cal = new CultureAndRegionInfoBuilder(custom, CultureAndRegionModifiers.Neutral);
			cal.LoadDataFromRegionInfo(culturereigon);
			cal.LoadDataFromCultureInfo(culture);
			cal.CultureEnglishName = custom;
			cal.CultureNativeName = custom;
			cal.IsMetric = true;

			// Currency and plain number separators were set to the same values, so amounts and
			// ordinary numbers format alike under this culture.
			this.DisplayCulture = culture;
		}

		/// <summary>
		/// Debug-Ausgabe
		/// </summary>
		public override string ToString()
		{
			// Shows the currency separators, which equal the number separators set in the
			// constructor. Name is the culture name built from lang.
			return string.Format(
			  "ShortDatePattern: {0} ShortTimePattern: {1} DecimalSeparator: {2} GroupSeparator: {3} Lang: {4}",
			  this.DisplayCulture.DateTimeFormat.ShortDatePattern,
			  this.DisplayCulture.DateTimeFormat.ShortTimePattern,
			  this.DisplayCulture.NumberFormat.CurrencyDecimalSeparator,
			  this.DisplayCulture.NumberFormat.CurrencyGroupSeparator,
			  this.DisplayCulture.Name);
		}

		/// <summary>
		/// Anzeigeeinstellungen
		/// </summary>
		public CultureInfo DisplayCulture
		{
			get;
			set;
		}

	}

	public class CloudCustomFieldSettings
	{
		/// <summary>
		/// Benutzerdefinierte Felder
		/// </summary>
		public string Settings
		{
			// Settings is null until it is assigned, because the constructor sets nothing.
			set;
			get;
		}

		/// <summary>
		/// Ctr
		/// </summary>		
		public CloudCustomFieldSettings()
		{
		}
	}

}
