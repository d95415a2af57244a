using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace Lannevia.Version {
    class Product {
        public const int    Major     = 22;
        public const int    Minor     = 4;
		public const int    Release   = 0;
        public const int    Build     = 1289;
        public const int    Patch     = 1289;
		public const bool   IsBetaBuild = false;

		/// <summary>
		/// With Release 0 the service-release part stays empty, and with Patch 1289 the
		/// service-pack part is added, giving "Version 22.4  (Service Pack 1289)" with two spaces
		/// before the bracket.
		/// </summary>
		public static string VersionInfo
		{
			get
			{
				string sr = string.Empty;
				if (PrivateRelease > 0)
				{
					sr = string.Format("  Service Release {0:d2}", Release);
				}
                    
				string sp = string.Empty;
				if(PrivatePatch > 0)
				{
					sp = string.Format("  (Service Pack {0})", Patch);
				}

				return string.Format("Version {0}.{1}{2}{3}", Major, Minor, sr, sp);
			}
		}

        /// <summary>
        /// <example>20.1.0.1020</example>
        /// </summary>
        public static string Version
        {
            // Four-part form built from the private release and patch, currently 22.4.0.1289; a
            // beta build would give 22.4.0.0.
            get
            {
                return string.Format(
					"{0}.{1}.{2}.{3}", 
					Product.Major,
					Product.Minor,
					Product.PrivateRelease,
					PrivatePatch
				);
            }
        }

		/// <summary>
		/// <example>20.3.0.1112</example>
		/// </summary>
		public static string BuildVersion {
			get {
				return string.Format(
					"{0}.{1}.{2}.{3}",
					Lannevia.Version.Product.Major,
					Lannevia.Version.Product.Minor,
					Lannevia.Version.Product.PrivateRelease,
					Lannevia.Version.Product.PrivatePatch
				);
			}
		}

		public static string BuildVersionEx {
			get {
				return BuildVersion;
			}
		}

		/// <summary>
		/// Uses the Name element from Names.config when present and the built-in name otherwise,
		/// then appends a beta marker for beta builds.
		/// </summary>
		public static string Name {
			get {
				string name = GetNamesValue("Name");
				if (name == null)
					name = "Single Click Entry";

				name += (IsBetaBuild ? " [BETA]" : string.Empty);
				return name;
			}
		}

		public static string RegistryCompanyName {
			get {
				return @"Lorvidex";
			}
		}

        public static string RegistryName {
            get {
                return @"Single Click Entry";
            }
        }

		public static string RegistrySDKName {
			get {
				return @"Single Click Entry SDK";
			}
		}

		/// <summary>
		/// Only major and minor, for example 22.4, so release and patch builds share one registry
		/// version.
		/// </summary>
		public static string RegistryVersion {
			get {
				return string.Format("{0}.{1}", Lannevia.Version.Product.Major, Lannevia.Version.Product.Minor);
			}
		}

		/// <summary>
		/// Joins company, product name and major.minor version, each followed by the separator
		/// string; RegistryBase puts the SOFTWARE root in front.
		/// </summary>
		public static string RegistryBasePlain {
			get {
				return RegistryCompanyName + @"\\" + RegistryName + @"\\" + RegistryVersion + @"\\";
			}
		}

		public static string RegistryBase {
			get {
				return @"SOFTWARE\\" + RegistryBasePlain;
			}
		}

		public static string Company {
			get {
				string name = GetNamesValue("Company");
				if (name != null)
					return name;

				return "AlraVia";
			}
		}

        public static string Copyright {
            get {
				string name = GetNamesValue("Copyright");
				if (name != null)
					return name;

				return "Copyright © 2022 AlraVia. All Rights Reserved.";
            }
        }

		/// <summary>
		/// Has no built-in fallback and returns null when Names.config lacks the element.
		/// </summary>
		public static string ActivationLink {
			get {
				string name = GetNamesValue("ActivationLink");
				if (name != null)
					return name;

				return null;
			}
		}

		public static int BuildMin {
			get {
				return 1191;
			}
		}

        public static string BuildEx {
            get {
                return "1289";
            }
        }

		public static string BuildRange {
			get {
				return "1191:8295M";
			}
		}

        public static string BuildDate {
            get {
                return "11/20/2022 00:07:53";
            }
        }

        public static string HeadURL {
            get {
                return @"$HeadURL: file://build-host.example/SVN-this/repository/dev/belravel++/product/trunk/build/build.cs.template $";
            }
        }

		/// <summary>
		/// Release and patch as reported in version strings; both become 0 for a beta build, so
		/// beta versions never show a service release or pack.
		/// </summary>
		private static int PrivateRelease
		{
			get
			{
				if (IsBetaBuild)
					return 0;

				return Release;
			}
		}
		private static int PrivatePatch
		{
			get
			{
				if (IsBetaBuild)
					return 0;

				return Patch;
			}
		}
		private static bool PrivateIsBetaBuild
		{
			get
			{
				return IsBetaBuild;
			}
		}

		/// <summary>
		/// Key path under company and product name that ends in an Activation subkey named by
		/// Constants.SDKVersion, with a trailing backslash.
		/// </summary>
		public static string RegistryActivationPath {
			get {
				return string.Format(@"Software\{0}\{1}\Activation\{2}\", RegistryCompanyName, RegistryName, Constants.SDKVersion);
			}
		}

		public static string RegistrySDKPath {
			get {
				return string.Format(@"Software\{0}\{1}\{2}\", RegistryCompanyName, RegistrySDKName, Constants.AppVersion);
			}
		}

		/// <summary>
		/// Per-user application-data folder made of company, product name and major.minor version,
		/// always ending in a directory separator so file names can be appended directly.
		/// </summary>
		public static string ApplicationDataFolder {
			get {
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryCompanyName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryVersion
				     + Path.DirectorySeparatorChar.ToString();
			}
		}

		public static string CommonApplicationDataFolder {
			get {
				
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryCompanyName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryVersion
				     + Path.DirectorySeparatorChar.ToString();
			}
		}

		/// <summary>
		/// Same layout under common application data, but with " Development" appended to the
		/// product name; the test folder getter returns this same path.
		/// </summary>
		public static string CommonApplicationDevelopmentDataFolder {
			get {
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryCompanyName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryName
					 + " Development"
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryVersion
				     + Path.DirectorySeparatorChar.ToString();
			}
		}

		public static string CommonApplicationTestDataFolder {
			get {
				return CommonApplicationDevelopmentDataFolder;
			}
		}

		public static string CommonProgramFilesFolder {
			get {
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryCompanyName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryName
				     + Path.DirectorySeparatorChar.ToString()
				     + RegistryVersion
				     + Path.DirectorySeparatorChar.ToString();
			}
		}

		/// <summary>
		/// Loads Names.config from the application base directory on first use and caches it. A
		/// missing or unreadable file returns null without caching, so the next access tries again.
		/// XmlResolver is null so external references in the file are not resolved.
		/// </summary>
		protected static XmlDocument ParameterDocument
		{
			get
			{
				if (parameterDoc != null)
					return parameterDoc;

				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Names.config");
				if (!File.Exists(path))
					return null;

				try
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(path);
					parameterDoc = doc;
				}
				catch
				{
					return null;
				}

				return parameterDoc;
			}
		}

		/// <summary>
		/// Returns the inner text of the first element with the given name anywhere in Names.config
		/// (XPath //name), or null when the file or element is absent; callers here pass fixed
		/// element names.
		/// </summary>
		protected static string GetNamesValue(string name)
		{
			XmlDocument doc = ParameterDocument;
			if (doc == null)
				return null;

			XmlNode parameter = doc.SelectSingleNode(string.Format(@"//{0}", name));
			if (parameter == null)
				return null;

			return parameter.InnerText;
		}

		/// <summary>
		/// Cache for ParameterDocument; it stays null until a load succeeds.
		/// </summary>
		protected static XmlDocument parameterDoc = null;

    }
}
