using System;
using System.IO;
using System.Xml;

namespace Lannevia.Version
{
    /// <summary>
    /// The Single Click Entry PRODUCT class.
    /// </summary>
    internal class Product
    {
        /// <summary>
        /// The major version number.
        /// </summary>
        public const int Major = 22;
        /// <summary>
        /// The minor version number.
        /// </summary>
        public const int Minor = 4;
        /// <summary>
        /// The service release number.
        /// </summary>
        public const int Release = 0;
        /// <summary>
        /// The build number.
        /// </summary>
        public const int Build = 1289;
        /// <summary>
        /// The patch number.
        /// </summary>
        public const int Patch = 1289;
        /// <summary>
        /// Indicates a beta build.
        /// </summary>
        public const bool IsBetaBuild = false;
        /// <summary>
        /// Get the static parameter names xml document.
        /// </summary>
        protected static XmlDocument parameterDoc;
        /// <summary>
        /// Get the static parameter names xml document.
        /// </summary>
        protected static XmlDocument ParameterDocument
        {
            // The document is loaded at most once and kept for the process; a missing or
            // unreadable file is not cached, so every later call checks the disk again.
            get
            {
                if (parameterDoc != null) return parameterDoc;
                // Names.config is looked up next to the application base directory, not the
                // current working directory.
                string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Names.config");
                // Without the file, every name lookup returns null and callers fall back to their
                // built-in text.
                if (!File.Exists(path)) return null;
                // Any load failure, such as malformed XML, is swallowed so that a bad Names.config
                // yields the built-in values instead of an exception.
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
        /// <summary>
        /// Get a value from the Names.config
        /// </summary>
        /// <param name="name">Name of the config request value</param>
        /// <returns>Value of the config request.</returns>
        protected static string GetNamesValue(string name)
        {
            // Returns null when there is no usable Names.config or no element of that name.
            XmlDocument doc = ParameterDocument;
            if (doc == null) return null;
            // The name is used as an XPath element name anywhere in the document, so the first
            // matching element wins; a name that is not a valid XPath step makes SelectSingleNode
            // throw.
            XmlNode node = doc.SelectSingleNode(String.Format("//{0}", name));
            if (node == null) return null;
            // InnerText concatenates all descendant text, and an empty element yields an empty
            // string rather than null, which callers treat as a real override.
            return node.InnerText;
        }
        /// <summary>
        /// Gets the PrivateRelease property.
        /// </summary>
        private static int PrivateRelease
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Gets the PrivatePatch property.
        /// </summary>
        private static int PrivatePatch
        {
            get
            {
                return 1289;
            }
        }

        /// <summary>
        /// Gets the PrivateIsBetaBuild property.
        /// </summary>
        private static bool PrivateIsBetaBuild
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// DO NOT REMOVE !!! RSVersionInfo is replaced with product version in the build process
        /// via a build replacement tool that is compiled using the update_version.bat file.
        /// FileVersion="22.4.0.1289"
        /// FileVersion="22.4.0.1289"
        /// FileVersion="22.4.0.1289"
        /// BELRAVEL.Provider.dll
        /// BELRAVEL.Data.Crypt.dll
        /// BELRAVEL.Imaging.dll
        ///
        /// The version information of the current product.
        /// </summary>
        public static string VersionInfo
        {
            // The service-release and patch parts are gated on the private values but print the
            // public constants.
            get
            {
                string sr = String.Empty;
                // With PrivateRelease at 0 this part is always empty.
                if (PrivateRelease>0)
                    sr = String.Format("  Service Release {0:d2}",Release);
                string sp = String.Empty;
                // With PrivatePatch at 1289, this gives "Version 22.4  (Service Pack 1289)".
                if (PrivatePatch>0)
                    sp = String.Format("  (Service Pack {0})",Patch);
                // The release and build numbers are not part of this string; only major and minor
                // are.
                return String.Format("Version {0}.{1}{2}{3}",Major,Minor,sr,sp);
            }
        }
        /// <summary>
        /// DO NOT REMOVE !!! ei_SdkVersionString is replaced with sdk version in the build process
        /// via a build replacement tool that is compiled using the update_version.bat file.
        /// 
        /// The version of the sdk.
        /// </summary>
        public static string Version
        {
            get
            {
                return "22.4.0.1289";
            }
        }
        /// <summary>
        /// DO NOT REMOVE !!! ei_SdkBuildString is replaced with sdk build in the build process
        /// via a build replacement tool that is compiled using the update_version.bat file.
        /// 
        /// The current version of the sdk package.
        /// </summary>
        public static string BuildVersion
        {
            get
            {
                return "22.4.0.1289";
            }
        }
        /// <summary>
        /// DO NOT REMOVE !!! HS_SDKVEREX is replaced with sdk version extension in the build process
        /// via a build replacement tool that is compiled using the update_version.bat file.
        /// 
        /// The current version of the sdk package with the internal revision.
        /// </summary>
        public static string BuildVersionEx
        {
            get
            {
                return "22.4.0.1289";
            }
        }
        /// <summary>
        /// The name of this product.
        /// </summary>
        public static string Name
        {
            get
            {
                // Names.config may override the product name; the beta suffix is still appended to
                // an override.
                string name = GetNamesValue("Name");
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                if (name == null) name = "Single Click Entry";
                return name + (PrivateIsBetaBuild ? " [BETA]" : String.Empty);
            }
        }
        /// <summary>
        /// The name of this product to be used with the registry.
        /// </summary>
        public static string RegistryCompanyName
        {
            get
            {
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                return "Lorvidex";
            }
        }
        /// <summary>
        /// The name of this product to be used with the registry.
        /// </summary>
        public static string RegistryName
        {
            get
            {
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                return "Single Click Entry";
            }
        }
        /// <summary>
        /// The name of this product to be used with the registry.
        /// </summary>
        public static string RegistrySDKName
        {
            get
            {
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                return "Single Click Entry SDK";
            }
        }
        /// <summary>
        /// The version to be used with the registry.
        /// </summary>
        public static string RegistryVersion
        {
            get
            {
                // Only major and minor are used, so every build of 22.4 shares the key "22.4" and
                // the folders built from it.
                return String.Format("{0}.{1}",Major,Minor);
            }
        }
        /// <summary>
        /// The registry base without unprintable character marks
        /// to be used for creating Guid.
        /// </summary>
        public static string RegistryBasePlain
        {
            get
            {
                // The verbatim-less literal "\\\\" yields two backslash characters per separator,
                // e.g. "Lorvidex\\Single Click Entry\\22.4\\".
                return "Lorvidex\\\\"
                    + RegistryName + "\\\\" + RegistryVersion + "\\\\";
            }
        }
        /// <summary>
        /// The registry base key to be used within Lannevia.
        /// </summary>
        public static string RegistryBase
        {
            get
            {
                // The verbatim literal keeps both backslashes, giving "SOFTWARE\\Lorvidex\\Single
                // Click Entry\\22.4\\" with doubled separators throughout.
                return @"SOFTWARE\\" + RegistryBasePlain;
            }
        }
        /// <summary>
        /// The company name of this product.
        /// </summary>
        public static string Company
        {
            get
            {
                // Names.config may override the company shown to users; the registry company name
                // is fixed and is not affected.
                string name = GetNamesValue("Company");
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                if (name != null) return name;
                return "Example Corp";
            }
        }
        /// <summary>
        /// The copyright notice of this product.
        /// </summary>
        public static string Copyright
        {
            get
            {
                string copyright = GetNamesValue("Copyright");
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                if (copyright != null) return copyright;                
                return "Copyright © 2022 Example Corp. All Rights Reserved.";
            }
        }

        /// <summary>
        /// The engine activation download link, like for example 
        /// http://www.????.com/activation?p={0}&amp;q={1}
        /// </summary>
        public static string ActivationLink
        {
            get
            {
                // CAUTION: do not translate (encoding problem on build server or recognized by Names Checker)
                string link = GetNamesValue("ActivationLink");
                // Null when Names.config has no ActivationLink element; callers must handle the
                // missing link.
                if (link != null) return link;
                return null;
            }
        }

        /// <summary>
        /// The earliest version that this file can be read by.
        /// </summary>
        public static int BuildMin
        {
            get
            {
                return 1191;
            }
        }
        /// <summary>
        /// The version of this product.
        /// </summary>
        public static string BuildEx
        {
            get
            {
                return "1289";
            }
        }
        /// <summary>
        /// The product version range.
        /// </summary>
        public static string BuildRange
        {
            get
            {
                return "1191:8295M";
            }
        }
        /// <summary>
        /// The build date of this product.
        /// </summary>
        public static string BuildDate
        {
            get
            {
                return "11/20/2022 00:07:53";
            }
        }
        /// <summary>
        /// The SVN HeadURL.
        /// </summary>
        public static string HeadURL
        {
            get
            {
                return "$HeadURL: file://build-host.example/SVN-this/repository/dev/belravel++/product/trunk/build/build.cs.template $";
            }
        }
        /// <summary>
        /// The product activation keypath in registry (read only)
        /// </summary>
        public static string RegistryActivationPath
        {
            get
            {
                // Unlike RegistryBase, this path uses single backslashes and its version part
                // comes from Revision rather than RegistryVersion.
                return String.Format(@"Software\{0}\{1}\Activation\{2}\",
                    RegistryCompanyName,
                    RegistryName,
                    Lannevia.Version.Revision.RegistryActivationVersion);
            }
        }
        /// <summary>
        /// The product activation keypath in registry (read only)
        /// </summary>
        public static string RegistrySDKPath
        {
            get
            {
                return String.Format(@"Software\{0}\{1}\{2}\",
                    RegistryCompanyName,
                    RegistrySDKName,
                    Lannevia.Version.Revision.Version);
            }
        }
        /// <summary>
        /// The product application data folder (read only)
        /// </summary>
        public static string ApplicationDataFolder
        {
            get
            {
                // All folder paths end with a trailing backslash, e.g. "<AppData>\Lorvidex\Single
                // Click Entry\22.4\".
                return String.Format(
                    @"{0}\{1}\{2}\{3}\",
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    Product.RegistryCompanyName,
                    Product.RegistryName,
                    Product.RegistryVersion);
            }
        }
        /// <summary>
        /// The product common application data folder (read only).
        /// </summary>
        public static string CommonApplicationDataFolder
        {
            get
            {
                return String.Format(
                    @"{0}\{1}\{2}\{3}\",
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Product.RegistryCompanyName,
                    Product.RegistryName,
                    Product.RegistryVersion);
            }
        }
        /// <summary>
        /// The product common application development data folder (read only).
        /// </summary>
        public static string CommonApplicationDevelopmentDataFolder
        {
            get
            {
                // " Development" is appended to the product name without a separator, giving
                // "...\Single Click Entry Development\22.4\".
                return String.Format(
                    @"{0}\{1}\{2}{3}\{4}\",
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Product.RegistryCompanyName,
                    Product.RegistryName,
                    " Development",
                    Product.RegistryVersion);
            }
        }
        /// <summary>
        /// The product common application test data folder (read only).
        /// </summary>
        public static string CommonApplicationTestDataFolder
        {
            get
            {
                // Test data deliberately shares the development data folder.
                return Product.CommonApplicationDevelopmentDataFolder;
            }
        }
        /// <summary>
        /// The product common program files folder (read only).
        /// </summary>
        public static string CommonProgramFilesFolder
        {
            get
            {
                return String.Format(
                    @"{0}\{1}\{2}\{3}\",
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                    Product.RegistryCompanyName,
                    Product.RegistryName,
                    Product.RegistryVersion);
            }
        }
    }
}
