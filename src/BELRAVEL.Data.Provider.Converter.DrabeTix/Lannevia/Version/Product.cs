using System;
using System.IO;
using System.Xml;

namespace Lannevia.Version {
    internal class Product {

        /// <summary>
        /// public const int Major: Major version of product
        /// </summary>
        public const int Major = 22;

        /// <summary>
        /// public const int Minor: Minor version of product
        /// </summary>
        public const int Minor = 4;

        /// <summary>
        /// public const int Release: Release version of product
        /// </summary>
        public const int Release = 0;

        /// <summary>
        /// public const int Build: Build version of product
        /// </summary>
        public const int Build = 1289;

        /// <summary>
        /// public const int Patch: Patch version of product
        /// </summary>
        public const int Patch = 1289;

        /// <summary>
        /// public const bool IsBetaBuild: Is this assembly build as beta
        /// </summary>
        public const bool IsBetaBuild = false;

    #region local members

    /// <summary>
    /// Only a successful load is cached. If the file is missing or fails to load, every access
    /// retries the file lookup.
    /// </summary>
    protected static XmlDocument parameterDoc = null;
    protected static XmlDocument ParameterDocument {
      get {
        if (parameterDoc != null) return parameterDoc;

        // The file is looked up in the application base directory, not the current working
        // directory.
        string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Names.config");
        if (!File.Exists(fileName)) return null;

        try {
          XmlDocument doc = new XmlDocument();
          doc.Load(fileName);
          parameterDoc = doc;
          return parameterDoc;
        }
        catch { return null; }
      }
    }

    protected static string GetNamesValue(string name) {
      XmlDocument doc = ParameterDocument;
      if (doc == null) return null;

      // The name is inserted raw into the XPath "//name", so it must be a valid element name. The
      // first match at any depth wins.
      XmlNode node = doc.SelectSingleNode(string.Format("//{0}", name));
      if (node == null) return null;

      return node.InnerText;
    }

    #endregion

    #region Version

        /// <summary>
        /// private static int PrivateRelease: Release value
        /// </summary>
        private static int PrivateRelease {
            get {
                return 0;
            }
        }

        /// <summary>
        /// private static int PrivatePatch: Patch value
        /// </summary>
        private static int PrivatePatch {
            get {
                return 1289;
            }
        }

        /// <summary>
        /// private static bool PrivateIsBetaBuild: Beta value
        /// </summary>
        private static bool PrivateIsBetaBuild {
            get {
                return false;
            }
        }

        /// <summary>
        /// public static string VersionInfo: Make a fancy version string
        /// </summary>
        public static string VersionInfo {
            get {
                string release = string.Empty;
                // Because PrivateRelease is 0, no release suffix is added.
                if (Product.PrivateRelease > 0) {
                    release = string.Format("  Service Release {0:d2}", Product.PrivateRelease);
                }
                string packName = string.Empty;
                // Because PrivatePatch is 1289, the result is "Version 22.4  (Service Pack 1289)",
                // with two spaces before the parenthesis.
                if (Product.PrivatePatch > 0) {
                    packName = string.Format("  (Service Pack {0})", Product.PrivatePatch);
                }
                return string.Format("Version {0}.{1}{2}{3}", Product.Major, Product.Minor, release, packName);
            }
        }

        /// <summary>
        /// public static string Version: return the standard Version string
        /// </summary>
        public static string Version {
            get {
                return "22.4.0.1289";
            }
        }

        /// <summary>
        /// public static string BuildVersion: return the buildversion string
        /// </summary>
        public static string BuildVersion {
            get {
                return "22.4.0.1289";
            }
        }

        /// <summary>
        /// public static string BuildVersionEx: return the extended buildversion string
        /// </summary>
        public static string BuildVersionEx {
            get {
                return "22.4.0.1289";
            }
        }
        #endregion


        #region Company
        /// <summary>
        /// public static string Name: Returns the name of the product
        /// </summary>
        public static string Name {
            get {
                string value = GetNamesValue("Name");
                if (value == null) value = "Single Click Entry";
                // The beta suffix is appended even to a name that comes from Names.config.
                return value += Product.PrivateIsBetaBuild ? " [BETA]" : string.Empty;
            }
        }

        /// <summary>
        /// public static string RegistryCompanyName: Returns the company name for the registration info.
        /// </summary>
        public static string RegistryCompanyName {
            get {
                return "Lorvidex";
            }
        }

        /// <summary>
        /// public static string RegistryName: Returns the product name for the registration info.
        /// </summary>
        public static string RegistryName {
            get {
                return "Single Click Entry";
            }
        }

        /// <summary>
        /// public static string RegistrySDKName: Returns  the SDK product name for the registration info.
        /// </summary>
        public static string RegistrySDKName {
            get {
                return "Single Click Entry SDK";
            }
        }

        /// <summary>
        /// public static string RegistryVersion: Returns the Version for the registration info.
        /// </summary>
        public static string RegistryVersion {
            get {
                return "22.4";
            }
        }

        /// <summary>
        /// public static string RegistryBasePlain: Forms the plain registry Base path
        /// </summary>
        public static string RegistryBasePlain {
            get {
                // The verbatim-free literal "\\\\" produces two backslash characters. For example,
                // the result is Lorvidex\\Single Click Entry\\22.4\\ with doubled separators.
                return "Lorvidex\\\\" + Product.RegistryName + "\\\\" + Product.RegistryVersion + "\\\\";
            }
        }

        /// <summary>
        /// public static string RegistryBase: Forms the registry Base path
        /// </summary>
        public static string RegistryBase {
            get {
                return "SOFTWARE\\\\" + Product.RegistryBasePlain;
            }
        }

        /// <summary>
        /// public static string Company: Returns the company
        /// </summary>
        public static string Company {
            get {
                string value = GetNamesValue("Company");
                // An empty element in Names.config still counts as a value, so it returns an empty
                // string instead of the default.
                if (value != null) return value;
                return "Example Corp";
            }
        }

        /// <summary>
        /// public static string Copyright: Get the current Copyright information
        /// </summary>
        public static string Copyright {
            get {
                string value = GetNamesValue("Copyright");
                if (value != null) return value;
                return "Copyright © 2022 Example Corp. All Rights Reserved.";
            }
        }

        /// <summary>
        /// public static string ActivationLink: Gets the url where to get more information about the license of the product.
        /// </summary>
        public static string ActivationLink {
            get {
                string value = GetNamesValue("ActivationLink");
                if (value != null) return value;
                // Without a Names.config entry the result is null. There is no fallback.
                return null;
            }
        }


        #endregion

        #region Build
        /// <summary>
        /// public static int BuildMin: minimum buildnumber of all components
        /// </summary>
        public static int BuildMin {
            get {
                return 1191;
            }
        }

        /// <summary>
        /// public static string BuildEx: the build as string
        /// </summary>
        public static string BuildEx {
            get {
                return "1289";
            }
        }

        /// <summary>
        /// public static string BuildRange: Build range of buildnumber of all components
        /// </summary>
        public static string BuildRange {
            get {
                return "1191:8295M";
            }
        }

        /// <summary>
        /// public static string BuildDate: build date of this assembly
        /// </summary>
        public static string BuildDate {
            get {
                return "11/20/2022 00:07:53";
            }
        }

        /// <summary>
        /// public static string HeadURL: the Subversion repository URL for this build
        /// </summary>
        public static string HeadURL {
            get {
                return "$HeadURL: file://buildserver.example/SVN-this/repository/dev/belravel++/product/trunk/build/build.cs.template $";
            }
        }

        #endregion

        #region Registry & Application paths
        /// <summary>
        /// public static string RegistryActivationPath: Returns the registry path for activation
        /// </summary>
        public static string RegistryActivationPath {
            get {
                // This uses single backslashes, unlike RegistryBase, and has a fixed activation
                // version segment.
                return string.Format("Software\\{0}\\{1}\\Activation\\{2}\\", Product.RegistryCompanyName, Product.RegistryName, "1.0");
            }
        }

        /// <summary>
        /// public static string RegistrySDKPath: Returns the registry path for SDK
        /// </summary>
        public static string RegistrySDKPath
        {
          get
          {
            return string.Format("Software\\{0}\\{1}\\{2}\\", Product.RegistryCompanyName, Product.RegistrySDKName, "22.4.0");
          }
        }

        /// <summary>
        /// public static string ApplicationDataFolder: returns the Application Data folder used by the product
        /// </summary>
        public static string ApplicationDataFolder {
            get {
                // The result ends with a separator. Format indexes are reused, so {1} is the
                // separator each time. For example, the layout is AppData\Lorvidex\Single Click
                // Entry\22.4\.
                return string.Format("{0}{1}{2}{1}{3}{1}{4}{1}",
                  System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                  System.IO.Path.DirectorySeparatorChar, Product.RegistryCompanyName,
                  Product.RegistryName, Product.RegistryVersion);
            }
        }

        /// <summary>
        /// public static string CommonApplicationDataFolder: returns the Application Data folder used by the product
        /// </summary>
        public static string CommonApplicationDataFolder {
            get {
                return string.Format("{0}{1}{2}{1}{3}{1}{4}{1}",
                  System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                  System.IO.Path.DirectorySeparatorChar, Product.RegistryCompanyName,
                  Product.RegistryName, Product.RegistryVersion);
            }
        }

        /// <summary>
        /// public static string CommonApplicationDevelopmentDataFolder: returns the Application Data folder used by the development product
        /// </summary>
        public static string CommonApplicationDevelopmentDataFolder {
            get {
                // The same layout as the common folder, but with " Development" appended to the
                // product name segment.
                return string.Format("{0}{1}{2}{1}{3} Development{1}{4}{1}",
                  System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                  System.IO.Path.DirectorySeparatorChar, Product.RegistryCompanyName,
                  Product.RegistryName, Product.RegistryVersion);
            }
        }

        /// <summary>
        /// public static string CommonApplicationTestDataFolder: returns the Application Data folder used by the test product
        /// </summary>
        public static string CommonApplicationTestDataFolder {
          get {
            // The test folder shares the development folder, so both point to the same path.
            return Product.CommonApplicationDevelopmentDataFolder;
          }
        }

        /// <summary>
        /// public static string CommonProgramFilesFolder: returns the Program Files folder used by the product
        /// </summary>
        public static string CommonProgramFilesFolder {
            get {
                return string.Format("{0}{1}{2}{1}{3}{1}{4}{1}",
                  System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles),
                  System.IO.Path.DirectorySeparatorChar, Product.RegistryCompanyName,
                  Product.RegistryName, Product.RegistryVersion);
            }
        }
        #endregion

    }
}
