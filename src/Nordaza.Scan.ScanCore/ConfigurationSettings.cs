/*
 * Groups settings into five plain classes whose public fields carry the ConfigNodeValue attribute.
 * Each class also has a SubNodeName string constant. Field initializers set the values a new
 * instance starts with, and fields without one start as false or zero.
 */
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanCore
{
	public class ConfigurationSettings
	{
		[ConfigNodeValue ()] public bool SelectScannedDoc;
		[ConfigNodeValue ()] public bool LogStatistics;
		[ConfigNodeValue ()] public bool ArchiveLogging;
		[ConfigNodeValue ()] public bool SkipArchiveConfirmationDialog;
		[ConfigNodeValue ()] public bool ShowEmptyTreeviewNodes;
		[ConfigNodeValue ()] public bool NoteEncoding;
		[ConfigNodeValue ()] public bool UpdateConfigurationWarning = true;
		/// <summary>
		/// Being const, SubNodeName is static and has no ConfigNodeValue attribute, unlike the
		/// instance fields around it.
		/// </summary>
		public const string SubNodeName = "ConfigurationSetting";
		[ConfigNodeValue ()] public bool KeepOnTop = true;
		[ConfigNodeValue ()] public bool PersistGlobalFieldValues = true;
		[ConfigNodeValue ()] public bool UseLAPI;

		[ConfigNodeValue ()] public bool RunInitScriptOnArchSubProfileChange;

		[ConfigNodeValue ()] public string ImprintFontName = "Arial";

		[ConfigNodeValue ()] public int ImprintFontSize = 14;

		[ConfigNodeValue ()] public bool LookForTKLKeysInBothDirections;
	}

	public class ScanningViewSettings
	{
		[ConfigNodeValue ()] public Nordaza.Scan.ScanProcessing.ScanningSettings.ScanningViewType ScanningView =
			ScanProcessing.ScanningSettings.ScanningViewType.Page;

		public const string SubNodeName = "ScanningViewSetting";
		/// <summary>
		/// With no initializer, UpdateInterval starts at zero.
		/// </summary>
		[ConfigNodeValue ()] public int UpdateInterval;
	}

	public class ReleaseViewSettings
	{
		public const string SubNodeName = "ReleaseViewSetting";

		[ConfigNodeValue ()] public Nordaza.Scan.ScanProcessing.ReleaseSettings.ReleaseViewType ReleaseView =
			ScanProcessing.ReleaseSettings.ReleaseViewType.ProgressOnly;
	}

	public class UndoSettings
	{
		[ConfigNodeValue ()] public bool Enabled;
		public const string SubNodeName = "UndoSetting";
		/// <summary>
		/// Level starts at 100 even though Enabled starts false.
		/// </summary>
		[ConfigNodeValue ()] public int Level = 100;
	}

	public class DocumentIndexSettings
	{
		/// <summary>
		/// Every flag in this class has no initializer, so a new instance has all of them false.
		/// </summary>
		[ConfigNodeValue ()] public bool InheritIndexForSeparation;

		[ConfigNodeValue ()] public bool NoneOrManualEnabled;

		[ConfigNodeValue ()] public bool AutomaticRecognizedEnabled;

		[ConfigNodeValue ()] public bool WrongRecognizedEnabled;

		[ConfigNodeValue ()] public bool CheckEnteredIndex;
		public const string SubNodeName = "DocumentIndex";
	}
}
