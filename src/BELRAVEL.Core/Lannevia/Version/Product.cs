using System;
using System.Xml;
using System.IO;
using BELRAVEL.Runtime;

namespace Lannevia.Version
{
	class Product
	{
		/// <summary>
		/// Major and Minor feed every version string and, through RegistryVersion, most registry
		/// and folder paths, so changing them relocates stored settings.
		/// </summary>
		public const int Major = 22;
		public const int Minor = 4;
		public const int Release = 0;
		public const int Build = 1289;
		/// <summary>
		/// Patch holds the same number as Build: the four-part strings use Patch, while VersionInfo
		/// prints Build.
		/// </summary>
		public const int Patch = 1289;

		public const bool IsBetaBuild = false;

		/// <summary>
		/// Filled by ParameterDocument only after a successful load, and stays null while the file
		/// is missing or cannot be parsed.
		/// </summary>
		protected static XmlDocument parameterDoc;
		/// <summary>
		/// Failures are not cached, so every read repeats the file check while Names.config is
		/// absent, and a malformed file is reparsed on each call with its exception swallowed.
		/// </summary>
		protected static XmlDocument ParameterDocument 
		{
			get			
			{
				if (parameterDoc != null)
					return parameterDoc;
				String productNamesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Names.config");
				if (!File.Exists(productNamesPath))
					return null;

				try
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.Load(productNamesPath);
					parameterDoc = xmlDoc;
					return parameterDoc;
				}
				catch
				{
					return null;
				}
			}
		}

		protected static string GetNamesValue(string name)
		{
			XmlDocument document = ParameterDocument;
			if (document == null)
				return null;

			// The XPath "//Name" matches the first element with that tag at any depth, and
			// InnerText joins all text beneath it; a missing element gives null, so callers use
			// their default.
			XmlNode node = document.SelectSingleNode(String.Format("//{0}", name));
			return node == null ? null : node.InnerText;
		}
		
		
		static private int PrivateRelease
		{
			get		
			{
				return 0; 
			}
		}
		static private int PrivatePatch
		{
			get		
			{
				return Build; 
			}
		}
		static private bool PrivateIsBetaBuild
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// PrivateRelease is always 0, so the release part stays empty, while PrivatePatch returns
		/// Build (1289), so the result is "Version 22.4  (Service Pack 1289)".
		/// </summary>
		public static string VersionInfo
		{
			get
			{
				string release = string.Empty;
				if (PrivateRelease > 0)
					release = String.Format("  Service Release {0:d2}", Release);

				string patch = string.Empty;
				if (PrivatePatch > 0)
					patch = String.Format("  (Service Pack {0})", Build);

				return String.Format("Version {0}.{1}{2}{3}", Major, Minor, release, patch);
			}
		}

		public static string Version
		{
			// M.m.b.p, do not change
			get
			{
				// Yields "22.4.0.1289"; BuildVersion and BuildVersionEx build the same text.
				return String.Format("{0}.{1}.{2}.{3}", Major, Minor, Release, Patch);
			}
		}



		public static string BuildVersion
		{
			get
			{
				return String.Format("{0}.{1}.{2}.{3}", Major, Minor, Release, Patch);
			}
		}

		public static string BuildVersionEx
		{
			get
			{
				return String.Format("{0}.{1}.{2}.{3}",
						Major, Minor, Release, Patch);
			}
		}

		public static string Name
		{
			get
			{
				// Check if the Names.config file is there (added in 11.1)
				String name = GetNamesValue("Name"); 
				if (name == null)
					name = "Single Click Entry";

				// PrivateIsBetaBuild is always false, so nothing is appended and the configured or
				// default name comes back unchanged.
				return name += PrivateIsBetaBuild ? " [BETA]" : String.Empty;
			}
		}

		public static string RegistryCompanyName
		{
			get { return "Lorvidex"; }
		}

		public static string RegistryName
		{
			get { return "Single Click Entry"; }
		}

		public static string RegistrySDKName
		{
			get { return "Single Click Entry SDK"; }
		}

		public static string RegistryVersion
		{
			// M.m, do not change
			get { return String.Format("{0}.{1}", Major, Minor); }
		}

		public static string RegistryBasePlain
		{
			// The verbatim-free literal "\\\\" yields two backslashes per separator, giving
			// "Lorvidex\\Single Click Entry\\22.4\\" with doubled separators.
			get { return String.Format("{0}\\\\{1}\\\\{2}\\\\", RegistryCompanyName, RegistryName, RegistryVersion); }
		}

		public static string RegistryBase
		{
			// Prefixes RegistryBasePlain with "SOFTWARE", joined by the same doubled separator.
			get { return String.Format("SOFTWARE\\\\{0}", RegistryBasePlain); }
		}

		public static string Company
		{
			get	
			{
				// Check if the Names.config file is there (added in 11.1)
				String company = GetNamesValue("Company");
				if (company != null)
					return company;

				return "Example Software";
			}
		}

		public static string Copyright
		{
			get		
			{
				// Check if the Names.config file is there (added in 11.1)
				String copyright = GetNamesValue("Copyright");
				if (copyright != null)
					return copyright;

				return "Copyright © 2022 Example Software. All Rights Reserved.";
			}
		}

		public static string ActivationLink
		{
			get		
			{
				// Check if the Names.config file is there (added in 11.1)
				String link = GetNamesValue("ActivationLink");
				if (link != null)
					return link;

				return null;
			}
		}

		public static int BuildMin
		{
			get { return Int32.Parse("1191"); }
		}

		public static string BuildEx
		{
			// A literal, not derived from the Build constant, although both read 1289.
			get { return "1289"; }
		}

		public static string BuildRange
		{
			get { return "1191:8295M"; }
		}

		public static string BuildDate
		{
			get { return "11/20/2022 00:07:53"; }
		}

		public static string HeadURL
		{
			get { return "$HeadURL: file://buildhost.example/SVN-this/repository/dev/belravel++/product/trunk/build/build.cs.template $"; }
		}

		public static String RegistryActivationPath
		{
			// Uses single separators and a fixed "1.0" segment in place of RegistryVersion, so
			// this key stays put when Major or Minor change.
			get { return String.Format("Software\\{0}\\{1}\\Activation\\{2}\\", 
										RegistryCompanyName, RegistryName, 
										"1.0"); }
		}

		public static String RegistrySDKPath
		{
			// The version segment is the literal "22.4.0" and is not built from Major, Minor and
			// Release.
			get { return String.Format("Software\\{0}\\{1}\\{2}\\", 
										RegistryCompanyName, 
										RegistrySDKName, 
										"22.4.0"); }
		}

		public static String ApplicationDataFolder
		{
			get			{
				// Per-user roaming path ending in a separator, e.g. "...\Lorvidex\Single Click
				// Entry\22.4\".
				return	Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)
						+ Path.DirectorySeparatorChar
						+ RegistryCompanyName
						+ Path.DirectorySeparatorChar
						+ RegistryName
						+ Path.DirectorySeparatorChar
						+ RegistryVersion 
						+ Path.DirectorySeparatorChar;
				}
		}

		public static String CommonApplicationDataFolder
		{
			get			{
				return	Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
						+ Path.DirectorySeparatorChar
						+ RegistryCompanyName
						+ Path.DirectorySeparatorChar
						+ RegistryName
						+ Path.DirectorySeparatorChar
						+ RegistryVersion 
						+ Path.DirectorySeparatorChar;
			}
		}
		public static String CommonApplicationDevelopmentDataFolder
		{
			get			{
				// Appends " Development" to the product-name segment, giving a sibling of the
				// CommonApplicationDataFolder directory under the same company folder.
				return	Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
						+ Path.DirectorySeparatorChar
						+ RegistryCompanyName
						+ Path.DirectorySeparatorChar
						+ RegistryName
						+ " Development"
						+ Path.DirectorySeparatorChar
						+ RegistryVersion 
						+ Path.DirectorySeparatorChar;
			}
		}

		public static String CommonApplicationTestDataFolder
		{
			get			{
				// Test data shares the development folder, so both properties return the same
				// path.
				return	CommonApplicationDevelopmentDataFolder;
			}
		}

		public static String CommonProgramFilesFolder
		{
			get			{
				return	Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles)
						+ Path.DirectorySeparatorChar
						+ RegistryCompanyName
						+ Path.DirectorySeparatorChar
						+ RegistryName
						+ Path.DirectorySeparatorChar
						+ RegistryVersion
						+ Path.DirectorySeparatorChar;
			}
		}
	};
}
