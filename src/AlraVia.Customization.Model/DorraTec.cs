/*
 * Looks up localized strings in the LocStrings resources of this assembly through one shared
 * ResourceManager. Enum values are labelled by the key "TypeName.MemberName". The array overload
 * turns a set of values into parallel display names, and it puts a placeholder in place of a name
 * when a lookup throws.
 */
using System;
using System.Diagnostics;

using System.Resources;
using System.Reflection;

namespace AlraVia.Customization.Model
{
    public class DorraTec
    {
        private const string messageIdPrefix = "03";
        
        public DorraTec()
        {
        }

        private const string resourceFile = "AlraVia.Customization.Model.LocStrings";
        
        private static readonly ResourceManager rm = new ResourceManager(resourceFile, Assembly.GetExecutingAssembly());

        public static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// When the key is missing, GetString yields null and String.Format throws
        /// ArgumentNullException.
        /// </summary>
        public static string FormatString(string name, params object[] args)
        {
            return String.Format(rm.GetString(name), args);
        }

        public static ResourceManager ResourceManager
        {
            get { return rm; }
        }

        public static string[] GetDisplayNamesForEnum(Type enumType)
        {
            return GetDisplayNamesForEnum(GetValuesForEnum(enumType));
        }

        /// <summary>
        /// A missing key does not throw, so its slot holds null; only an exception from the
        /// resource lookup produces the "Could not get resource" text. Output index i matches input
        /// index i.
        /// </summary>
        public static string[] GetDisplayNamesForEnum(Array enumValues)
        {
            string[] names = new string[CountOfArray(enumValues)];
            int i = 0;
            foreach (Object enumValue in enumValues)
            {
                try
                {
                    names[i] = GetDisplayNameForEnumValue(enumValue);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                    names[i] = "Could not get resource for " + GetEnumResourceName(enumValue);
                }
                i++;
            }
            return names;
        }

        private static int CountOfArray(Array array)
        {
            return array.Length;
        }

        /// <summary>
        /// Returns null for a non-enum type, so GetDisplayNamesForEnum(Type) then fails with a
        /// NullReferenceException in CountOfArray.
        /// </summary>
        public static Array GetValuesForEnum(Type enumType)
        {
            if (enumType.IsEnum)
            {
                return Enum.GetValues(enumType);
            }
            return null;
        }

        private static string GetEnumResourceName(Object enumValue)
        {
            string name = enumValue.GetType().Name + "." + enumValue.ToString();
            return name;
        }
        
        public static string GetDisplayNameForEnumValue(Object enumValue)
        {
            string name = GetEnumResourceName(enumValue);
            return GetString(name);
        }
    }
}
