/*
 * Builds FeatureSets from XML and finds the feature definition files to load. Load takes the first
 * element named after FeatureSet's full type name, requires its name attribute, and adds each
 * Feature element below it whose key is set and whose value converts through the TypeConverter of
 * its type. LoadFeatures collects directories in a fixed order, stopping at the first source that
 * yields any. It tries the Directory entries of a config file beside the calling assembly, then a
 * registry installation path, then the common and per-user application data Features folders. It
 * then clears FeaturesManager and adds every *.fd file found in those directories.
 */
namespace BELRAVEL.Features
{
    using BELRAVEL.Security;
    using Lannevia.Version;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Security.Permissions;
    using Microsoft.Win32;
    using System.Xml;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
    internal sealed partial class FeatureSetLoader
    {
        private static string XmlRootElementName = typeof(FeatureSet).FullName; 
        private static string XmlFeatureElementName = "Feature";
        private static string XmlDefaultTypeElementName = "defaulttype";

        private static string XmlNameAttributeName = "name";
        private static string XmlKeyAttributeName = "key";
        private static string XmlTypeAttributeName = "type";
        private static string XmlValueAttributeName = "value";

        internal static FeatureSet Load(XmlDocument document)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The "//" prefix searches the whole document, so the root element may be nested; only
            // the first match is used.
            XmlNode root = document.SelectSingleNode(string.Concat("//", XmlRootElementName));

            if (root == null)
            {
                return null;
            }

            object value;

            string type;

            string name = GetAttributeValue(root, XmlNameAttributeName);

            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            FeatureSet fs = new FeatureSet(name);

            System.Diagnostics.Debug.Assert(name.Equals(fs.Name));

            // Read as an attribute of the root; when absent or empty, System.Boolean is used, so a
            // Feature with value "true" and no type attribute becomes a bool.
            type = GetAttributeValue(root, XmlDefaultTypeElementName);

            if (string.IsNullOrEmpty(type))
            {
                type = typeof(bool).FullName;
            }

            // ".//" selects Feature elements at any depth below the root, in document order.
            foreach (XmlNode node in root.SelectNodes(string.Concat(".//", XmlFeatureElementName)))
            {
                string key;

                key = GetKey(node);

                // The assert only fires in debug builds; in release builds features without a key
                // are skipped silently, and the same holds for unconvertible values below.
                System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(key));

                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                value = CreateValue(node, type);

                System.Diagnostics.Debug.Assert(value != null);

                if (value == null)
                {
                    continue;
                }

                fs.Add(key, value);
            }

            return fs;
        }


        [ExecutionAccess]
        internal static void LoadFeatures()
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);
            string featurePath;
            List<string> paths;

            // The calling assembly's directory; relative Path entries in the config are combined
            // with it.
            string definition = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
          
            string configFile = Path.Combine(new Uri(definition).LocalPath, "BELRAVEL.Features.config");

            paths = new List<string>();

            if (File.Exists(configFile))
            {
                XmlDocument doc = new XmlDocument();

                // A malformed config file makes Load throw XmlException, which leaves this method
                // before the manager is cleared.
                doc.Load(configFile);

                foreach(XmlNode node in doc.SelectNodes("//Directories/Directory"))
                {
                    XmlNode pathAttribute = node.Attributes.GetNamedItem("Path");

                    if (pathAttribute == null || string.IsNullOrEmpty(pathAttribute.Value))
                    {
                        continue;
                    }

                    featurePath = pathAttribute.Value;

                    if (!Path.IsPathRooted(featurePath))
                    {
                        featurePath = Path.Combine(definition, featurePath);
                    }

                    // featurepath is an uri. so to use the right path conversion we have to use the Path of the local uri path.
                    featurePath = new Uri(featurePath).LocalPath;

                    paths.Add(featurePath);
                }
            }

            // The registry is consulted only when the config gave no directories and
            // IsAssemblyFromProduct is false.
            if (paths.Count == 0)
            {
                if (!IsAssemblyFromProduct)
                {
                    // Reads InstallationPath under HKLM at Product.RegistrySDKPath plus
                    // "Directories", and adds its Features subfolder only if that folder exists.
                    string registryPath = string.Format("{0}Directories", Product.RegistrySDKPath);
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(registryPath);
                    if (regKey != null)
                    {
                        string directory = regKey.GetValue("InstallationPath") as string;
                        if (!string.IsNullOrEmpty(directory))
                        {
                            directory = Path.Combine(directory, "Features");

                            if (Directory.Exists(directory))
                            {
                                paths.Add(directory);
                            }
                        }
                    }
                }
            }
        
            // The last fallback adds both folders without checking that they exist; missing ones
            // are skipped by the scan below.
            if (paths.Count == 0)
            {
                string[] folders = new string[] { Product.CommonApplicationDataFolder, Product.ApplicationDataFolder };

                foreach (string path in folders)
                {
                    paths.Add(Path.Combine(path, "Features"));
                }
            }

            FeaturesManager manager = FeaturesManager.Instance;

            // Existing sets are cleared before the scan, so a repeat call replaces them, and the
            // manager ends empty when no listed directory exists.
            manager.ClearFeatureSets();

            foreach (string directory in paths)
            {
                if (Directory.Exists(directory))
                {
                    // Only files directly in each directory are picked up; subfolders are not
                    // searched.
                    foreach (string file in Directory.GetFiles(directory, "*.fd"))
                    {
                        manager.AddFeatureSet(file);
                    }
                }
            }
        
        }

        /// <summary>
        /// Returns null for a null node, an empty name or an absent attribute, so callers treat all
        /// three the same way.
        /// </summary>
        private static string GetAttributeValue(XmlNode node, string name)
        {
            if (node != null && !string.IsNullOrEmpty(name))
            {
                XmlNode attribute = node.Attributes.GetNamedItem(name);
                return attribute != null ? attribute.Value : null;
            }

            return null;
        }

        private static string GetKey(XmlNode node)
        {
            return GetAttributeValue(node, XmlKeyAttributeName);
        }

        /// <summary>
        /// A type attribute on the node overrides the default, and a missing or empty value gives
        /// null. A type name Type.GetType cannot resolve also gives null, as does a converter that
        /// cannot read strings. For example type "System.Int32" with value "5" yields a boxed 5,
        /// while a bare "Int32" does not resolve.
        /// </summary>
        private static object CreateValue(XmlNode node, string defaultType)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);

            string type = GetAttributeValue(node, XmlTypeAttributeName);

            if (string.IsNullOrEmpty(type))
            {
                type = defaultType;
            }

            string value = GetAttributeValue(node, XmlValueAttributeName);

            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            Type t = Type.GetType(type, false);

            if (t == null)
            {
                return null;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(t);

            if (converter == null)
            {
                return null;
            }

            if (!converter.CanConvertFrom(typeof(string)))
            {
                return null;
            }

            // Text the converter cannot parse, such as "abc" for System.Int32, throws from here
            // and is not caught by Load.
            return converter.ConvertFromString(value);
        }
    }
}
