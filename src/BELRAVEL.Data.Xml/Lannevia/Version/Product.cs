using System;
using System.IO;
using System.Xml;
[assembly: CLSCompliant(true)]

namespace Lannevia.Version
{
	/// <summary>
	/// Summary description for Product.
	/// </summary>
	internal class Product
	{
		public const int Major = 22;
		public const int Minor = 4;
		public const int Release = 0;
		public const int Build = 1289;
		public const int Patch = 1289;

		public const bool IsBetaBuild = false;

		private static int PrivateRelease { get { return 0; } }
		private static int PrivatePatch { get { return 1289; } }
		private static bool PrivateIsBetaBuild { get { return false; } }

		/// <summary>
		/// Set only after a successful load; it stays null after a missing file or a failed load,
		/// so the next access tries again.
		/// </summary>
		protected static XmlDocument parameterDoc;

		protected static XmlDocument ParameterDocument
		{
			get
			{
				if (parameterDoc != null)
					return parameterDoc;

				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Names.config");
				if (!File.Exists(path))
					return null;

				// Any exception from loading or parsing is swallowed and reported as null, so
				// callers fall back to their built-in values.
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(path);

					parameterDoc = doc;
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
			XmlDocument doc = ParameterDocument;
			if (doc == null)
				return null;

			// "//Name" matches the first element with that name at any depth in the document; its
			// InnerText, which may be empty, is returned as is.
			XmlNode node = doc.SelectSingleNode(string.Format("//{0}", name));
			if (node == null)
				return null;

			return node.InnerText;
		}

		public static string VersionInfo
		{
			get
			{
				string service = String.Empty;
				if( PrivateRelease > 0 )
					service = String.Format("  Service Release {0:d2}", Release);

				string patch = String.Empty;
				if( PrivatePatch > 0 )
					patch = String.Format("  (Service Pack {0})", Patch);

				// With PrivateRelease 0 no service text is added, and PrivatePatch 1289 adds the
				// patch text, so the result is "Version 22.4  (Service Pack 1289)".
				return String.Format("Version {0}.{1}{2}{3}", Major, Minor, service, patch);
			}
		}

		public static string Version
		{
			get { return "22.4.0.1289"; }
		}

		public static string BuildVersion
		{
			get { return "22.4.0.1289"; }
		}

		public static string BuildVersionEx
		{
			get { return "22.4.0.1289"; }
		}

		public static string Name
		{
			get {
				string name = GetNamesValue("Name");
				if (name == null)
					name = "Single Click Entry";

				// The beta suffix is added to configured names as well as to the fallback name,
				// but only while PrivateIsBetaBuild is true.
				return name + (PrivateIsBetaBuild ? " [BETA]" : string.Empty);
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
			get { return "22.4"; }
		}

		public static string RegistryBasePlain
		{
			get
			{
				// The verbatim strings contain doubled backslashes, so this yields
				// "Lorvidex\\Single Click Entry\\22.4\\" with two separators each time.
				return
					@"Lorvidex\\" + RegistryName + @"\\" +
					RegistryVersion + @"\\";
			}
		}

		public static string RegistryBase
		{
			get
			{
				// Adds a SOFTWARE prefix with the same doubled separator as RegistryBasePlain.
				return @"SOFTWARE\\" + RegistryBasePlain;
			}
		}


		public static string Company
		{
			get {
				string company = GetNamesValue("Company");
				if (company != null)
					return company;

				return "Example Software";
			}
		}


		public static string Copyright
		{
			get
			{
				string copyright = GetNamesValue("Copyright");
				if (copyright != null)
					return copyright;

				return "Copyright © 2022 Example Software. All Rights Reserved.";
			}
		}

		public static string ActivationLink
		{
			get
			{
				string link = GetNamesValue("ActivationLink");
				if (link != null)
					return link;

				return null;
			}
		}

		public static int BuildMin { get { return 1191; }}
		public static string BuildEx { get { return "1289"; }}
		public static string BuildRange { get { return "1191:8295M"; }}

		public static string BuildDate
		{
			get { return "11/20/2022 00:07:53";	}
		}

		public static string HeadURL
		{
			get { return "$HeadURL: file://svnhost.example/SVN-this/repository/dev/belravel++/product/trunk/build/build.cs.template $"; }
		}

		public static string RegistryActivationPath
		{
			// Uses single backslashes and a fixed activation segment, unlike the doubled
			// separators of RegistryBase.
			get { return string.Format(@"Software\{0}\{1}\Activation\{2}\", RegistryCompanyName, RegistryName, "1.0"); }
		}

		public static string RegistrySDKPath
		{
			get { return string.Format(@"Software\{0}\{1}\{2}\", RegistryCompanyName, RegistrySDKName, "22.4.0"); }
		}

		public static string ApplicationDataFolder
		{
			// Built from the per-user application data folder and ends with a separator, so
			// callers can append a file name directly.
			get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.IO.Path.DirectorySeparatorChar + RegistryCompanyName + System.IO.Path.DirectorySeparatorChar + RegistryName + System.IO.Path.DirectorySeparatorChar + RegistryVersion + System.IO.Path.DirectorySeparatorChar; }
		}

		public static string CommonApplicationDataFolder
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + System.IO.Path.DirectorySeparatorChar + RegistryCompanyName + System.IO.Path.DirectorySeparatorChar + RegistryName + System.IO.Path.DirectorySeparatorChar + RegistryVersion + System.IO.Path.DirectorySeparatorChar; }
		}

		public static string CommonApplicationDevelopmentDataFolder
		{
			// The " Development" suffix on the product name gives this path its own tree under the
			// shared data folder.
			get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + System.IO.Path.DirectorySeparatorChar + RegistryCompanyName + System.IO.Path.DirectorySeparatorChar + RegistryName + " Development" + System.IO.Path.DirectorySeparatorChar + RegistryVersion + System.IO.Path.DirectorySeparatorChar; }
		}

		public static string CommonApplicationTestDataFolder
		{
			// Returns exactly the same path as CommonApplicationDevelopmentDataFolder.
			get { return CommonApplicationDevelopmentDataFolder; }
		}

		public static string CommonProgramFilesFolder
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + System.IO.Path.DirectorySeparatorChar + RegistryCompanyName + System.IO.Path.DirectorySeparatorChar + RegistryName + System.IO.Path.DirectorySeparatorChar + RegistryVersion + System.IO.Path.DirectorySeparatorChar; }
		}
	}
}
