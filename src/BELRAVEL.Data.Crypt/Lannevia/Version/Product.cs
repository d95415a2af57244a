using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Lannevia.Version
{
	/// <summary>
	/// Static Class with Basic Infotmation about the Product.
	/// </summary>
	internal class Product
	{
		#region Properties

		/// <summary>
		/// Full version information for description in dialog "Help - About" and others.
		/// </summary>
		public static string VersionInfo => $"Version 22.4{""}{"  (Service Pack 1289)"}";

		/// <summary>
		/// Version as major.minor.release.build, e.g. "22.4.0.1289".
		/// </summary>
		public static string Version => "22.4.0.1289";

		/// <summary>
		/// Extended build-number for the version-resource.
		/// </summary>
		public static string BuildVersionEx => "22.4.0.1289";

		/// <summary>
		/// Version used in assemblies.
		/// </summary>
		public static string BuildVersion => "22.4.0.1289";

		/// <summary>
		/// Name of the product.
		/// </summary>
		public static string Name => "Single Click Entry" + "";

		/// <summary>
		/// Registry name of the Company. Usually "Lorvidex".
		/// </summary>
		public static string RegistryCompanyName => "Lorvidex";

		/// <summary>
		/// Registry name of the product name.
		/// </summary>
		public static string RegistryName => "Single Click Entry";

		/// <summary>
		/// Registry name of the SDK.
		/// </summary>
		public static string RegistrySDKName => "Single Click Entry SDK";

		/// <summary>
		/// Registry version. Usually Major.Minor
		/// </summary>
		public static string RegistryVersion => "22.4";

		/// <summary>
		/// 'Lorvidex\Single Click Entry\x.y.z\'
		/// </summary>
		public static string RegistryBasePlain => $@"{RegistryCompanyName}\{RegistryName}\{RegistryVersion}\";

		/// <summary>
		/// 'SOFTWARE\Lorvidex\Single Click Entry\x.y.z\'
		/// </summary>
		public static string RegistryBase => $@"SOFTWARE\{RegistryBasePlain}";

		/// <summary>
		/// Name of the company, copyright...
		/// </summary>
		public static string Company => "Lorvidex Document Technologies GmbH";

		/// <summary>
		/// Copyright information for the version-resource.
		/// </summary>
		public static string Copyright
		{
			// The company name is repeated here rather than read from Company, so both must be
			// changed together.
			get
			{
				string company = "Lorvidex Document Technologies GmbH";
				return $"Copyright © {company} 2004-2008. All rights reserved.";
			}
		}

		/// <summary>
		/// Minimal build-number in the branch where compatibility is gurateed to. 32-Bit value.
		/// </summary>
		public static int BuildMin => 1191;

		/// <summary>
		/// String based version of the build-number.
		/// </summary>
		public static string BuildEx => "1289";		//Max = 8295

		/// <summary>
		/// Min:Max build-number inside the branch that is compatible with this build.
		/// </summary>
		public static string BuildRange => "1191:8295M";

		/// <summary>
		/// Date of the the creation of the build.
		/// </summary>
		public static string BuildDate => "$Date: 2012/03/28 14:46:15 $";

		/// <summary>
		/// Head-URL of this build.
		/// </summary>
		public static string HeadURL => "$HeadURL: https://vcs.example/svn/repos/dev/belravel++/product/trunk/include/build.h.template $";

		/// <summary>
		/// Part of the path to the activation-data.
		/// </summary>
		public static string RegistryActivationPath
		{
			// Activation data lives under a fixed "1.0" path independent of the product version,
			// so every release finds the same key.
			get
			{
				const string oldRegistryName = "Single Click Entry";
				const string oldRegistryCompanyName = "Lorvidex";
				const string oldRegistryVersion = "1.0";

				// Example: "Software\Lorvidex\Single Click Entry\Activation\1.0\"; used relative to
				// a hive, without the SOFTWARE prefix of RegistryBase.
				return $@"Software\{oldRegistryCompanyName}\{oldRegistryName}\Activation\{oldRegistryVersion}\";
			}
		}

		/// <summary>
		/// Part of the path to the activation-data.
		/// </summary>
		public static string RegistrySDKPath
		{
			get
			{
				const string oldRegistryName = "Single Click Entry SDK";
				const string oldRegistryCompanyName = "Lorvidex";
				const string sdkVersion_1_0_0 = "22.4.0";

				// Example: "Software\Lorvidex\Single Click Entry SDK\22.4.0\"; the trailing
				// backslash is part of the returned path.
				return $@"Software\{oldRegistryCompanyName}\{oldRegistryName}\{sdkVersion_1_0_0}\";
			}
		}

		/// <summary>
		/// Directory in the application-data-folder.
		/// </summary>
		public static string ApplicationDataFolder
		{
			get
			{
				string appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// Example: "%APPDATA%\Lorvidex\Single Click Entry\22.4\", always ending in a
				// separator so callers can append a file name directly.
				return $@"{appPath}{Path.DirectorySeparatorChar}Lorvidex{Path.DirectorySeparatorChar}Single Click Entry{Path.DirectorySeparatorChar}22.4{Path.DirectorySeparatorChar}";
			}
		}

		/// <summary>
		/// Directory in the common-application-data-folder.
		/// </summary>
		public static string CommonApplicationDataFolder
		{
			get
			{
				string appPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				// The version folder "22.4" is written literally and must match RegistryVersion by
				// hand.
				return $@"{appPath}{Path.DirectorySeparatorChar}Lorvidex{Path.DirectorySeparatorChar}Single Click Entry{Path.DirectorySeparatorChar}22.4{Path.DirectorySeparatorChar}";
			}
		}

		/// <summary>
		/// Development directory in the common-application-data-folder.
		/// </summary>
		public static string CommonApplicationDevelopmentDataFolder
		{
			get
			{
				string appPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				// The arguments give e.g. "C:\ProgramData\Lorvidex\Single Click Entry
				// Development\22.4\"; " Development" is joined to the product name with no
				// separator between them.
				return string.Format(@"{0}{1}Lorvidex{2}{3}{4}{5}{6}{7}", appPath, Path.DirectorySeparatorChar, Path.DirectorySeparatorChar, "Single Click Entry", " Development", Path.DirectorySeparatorChar, "22.4", Path.DirectorySeparatorChar);
			}
		}

		/// <summary>
		/// Directory for test-environments.
		/// </summary>
		public static string CommonApplicationTestDataFolder => CommonApplicationDevelopmentDataFolder;

		#endregion Properties

		#region Fields

		/// <summary>
		/// Version is beta release.
		/// </summary>
		public static bool IsBetaBuild = false;

		/// <summary>
		/// Major version Of CaptureNet.
		/// </summary>
		public static int Major = 22;

		/// <summary>
		/// Minor version Of CaptureNet.
		/// </summary>
		public static int Minor = 4;

		/// <summary>
		/// Release of a Service-Pack.
		/// </summary>
		public static int Release = 0;

		/// <summary>
		/// Build number Of CaptureNet.
		/// </summary>
		public static int Build = 1289;

		/// <summary>
		/// Patch release of a Service-Pack.
		/// </summary>
		public static int Patch = 1289;

		#endregion Fields
	}
}
