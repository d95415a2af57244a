/*
 * Splits and builds assembly-qualified type name strings by treating the comma-separated parts by
 * position: type name, assembly name, version, culture and public key token. Each Get method
 * splits on every comma, trims the part at its index and returns an empty string for null, empty
 * or too-short input, so callers never receive null from them. GetAssemblyQualifiedName joins the
 * parts back in the same order. AreEqual compares two names by calling the Get methods one part at
 * a time.
 */
using System;
using System.Globalization;

namespace DrabeTix.Cluster.Gui
{
	/// <summary>
    /// Handle the AssemblyQualifiedName of a type.
    /// </summary>
	class AssemblyQualifiedType
	{
        /// <summary>
        /// Returns the text before the first comma, so a name with no comma comes back trimmed but
        /// otherwise whole; for "A.B, Lib" the result is "A.B".
        /// </summary>
        public static string GetTypeName(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return string.Empty;
            }
            else
            {
                return assemblyQualifiedName.Split(new char[] { ',' })[0].Trim();
            }
        }

        /// <summary>
        /// Takes the second comma part: "A.B, Lib, Version=2.0" gives "Lib", while "A.B" alone has
        /// only one part and gives an empty string.
        /// </summary>
        public static string GetAssemblyName(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return string.Empty;
            }
            else
            {
                string[] splits = assemblyQualifiedName.Split(new char[] { ',' });
                if (splits.Length >= 2)
                {
                    return splits[1].Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Third comma part, returned as written, so the result still includes any "Version="
        /// prefix rather than just the number.
        /// </summary>
        public static string GetVersion(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return string.Empty;
            }
            else
            {
                string[] splits = assemblyQualifiedName.Split(new char[] { ',' });
                if (splits.Length >= 3)
                {
                    return splits[2].Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Fourth comma part; it needs at least four parts, so a name without a version part has no
        /// culture either.
        /// </summary>
        public static string GetCultureName(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return string.Empty;
            }
            else
            {
                string[] splits = assemblyQualifiedName.Split(new char[] { ',' });
                if (splits.Length >= 4)
                {
                    return splits[3].Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Fifth comma part, with any "PublicKeyToken=" prefix left in place.
        /// </summary>
        public static string GetPublicKeyToken(string assemblyQualifiedName)
        {
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return string.Empty;
            }
            else
            {
                string[] splits = assemblyQualifiedName.Split(new char[] { ',' });
                if (splits.Length >= 5)
                {
                    return splits[4].Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// These shorter overloads pass null for the omitted parts, which the full overload treats
        /// the same as empty strings.
        /// </summary>
        public static string GetAssemblyQualifiedName(string typeName, string assemblyName)
        {
            return GetAssemblyQualifiedName(typeName, assemblyName, null,null,null);
        }

        public static string GetAssemblyQualifiedName(string typeName, string assemblyName, string version)
        {
            return GetAssemblyQualifiedName(typeName, assemblyName, version,null,null);
        }

        public static string GetAssemblyQualifiedName(string typeName, string assemblyName, string version,string culture)
        {
            return GetAssemblyQualifiedName(typeName,assemblyName,version,culture,null);
        }

        /// <summary>
        /// Each optional part is appended only when every earlier one is present, so a culture
        /// without a version, or a token without a culture, is dropped. For ("A.B", "Lib.DLL",
        /// "Version=2.0", null, "PublicKeyToken=x") the result is "A.B, Lib, Version=2.0".
        /// </summary>
        public static string GetAssemblyQualifiedName(string typeName, string assemblyName, string version,string culture, string publicKeyToken)
        {
            if (string.IsNullOrEmpty(typeName) || string.IsNullOrEmpty(assemblyName))
            {
                return string.Empty;
            }

            //remove '.dll' or '.exe' extension
            if (assemblyName.EndsWith(".dll",true,CultureInfo.InvariantCulture) || assemblyName.EndsWith(".exe",true,CultureInfo.InvariantCulture))
            {
                // The extension check ignores case under the invariant culture, so ".DLL" and
                // ".Exe" are stripped too; the four removed characters are the dot and the three
                // letters.
                assemblyName = assemblyName.Substring(0, assemblyName.Length - 4);
            }


            string result = string.Format("{0}, {1}", typeName,assemblyName);
            if (!string.IsNullOrEmpty(version))
            {
                result += ", " + version;

                if (!string.IsNullOrEmpty(culture))
                {
                    result += ", " + culture;

                    if (!string.IsNullOrEmpty(publicKeyToken))
                    {
                        result += ", " + publicKeyToken;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Type names must match exactly and assembly names match ignoring case; with ignoreVersion
        /// the check stops there. Otherwise each later part is compared only while both sides have
        /// it, and once either side lacks a part the names count as equal. So "A.B, Lib,
        /// Version=2.0" equals "A.B, lib" but not "A.B, Lib, Version=3.0".
        /// </summary>
        public static bool AreEqual(string assemblyQualifiedName1, string assemblyQualifiedName2, bool ignoreVersion)
        {
            if (AssemblyQualifiedType.GetTypeName(assemblyQualifiedName1) != AssemblyQualifiedType.GetTypeName(assemblyQualifiedName2))
            {
                return false;
            }

            if (string.Compare(AssemblyQualifiedType.GetAssemblyName(assemblyQualifiedName1), AssemblyQualifiedType.GetAssemblyName(assemblyQualifiedName2), true) != 0)
            {
                return false;
            }

            if (ignoreVersion)
            {
                return true;
            }

            string version1 = AssemblyQualifiedType.GetVersion(assemblyQualifiedName1);
            string version2 = AssemblyQualifiedType.GetVersion(assemblyQualifiedName2);
            // A missing version on either side ends the comparison as a match, so culture and
            // token are not compared in that case.
            if (string.IsNullOrEmpty(version1) || string.IsNullOrEmpty(version2))
            {
                return true;
            }

            if(version1 != version2)
            {
                return false;
            }


            string culture1 = AssemblyQualifiedType.GetCultureName(assemblyQualifiedName1);
            string culture2 = AssemblyQualifiedType.GetCultureName(assemblyQualifiedName2);
            if (string.IsNullOrEmpty(culture1) || string.IsNullOrEmpty(culture2))
            {
                return true;
            }

            if (culture1 != culture2)
            {
                return false;
            }

            string pkt1 = AssemblyQualifiedType.GetPublicKeyToken(assemblyQualifiedName1);
            string pkt2 = AssemblyQualifiedType.GetPublicKeyToken(assemblyQualifiedName2);
            if (string.IsNullOrEmpty(pkt1) || string.IsNullOrEmpty(pkt2))
            {
                return true;
            }

            if (pkt1 != pkt2)
            {
                return false;
            }

            return true;
        }
	}
}
