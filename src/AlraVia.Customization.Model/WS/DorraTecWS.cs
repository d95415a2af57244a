/*
 * Gives static access to the localized strings in this assembly's resource set, and turns enum
 * values into display names. GetDisplayNamesForEnum gets the values from GetValuesForEnum, then
 * calls GetDisplayNameForEnumValue for each one. That call builds a key from the enum type's short
 * name and the value name, then looks the key up through GetString. All lookups share one
 * ResourceManager, created when the class is first used.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using AlraVia.Cafe;
using AlraVia.Cafe.Util;
using System.Diagnostics;

namespace AlraVia.Customization.Model.WS
{
    /// <summary>
    /// Summary description for DorraTecWS.
    /// </summary>
    public class DorraTecWS
    {
        #region Static Vars

        public const string StaticConnectorClassName = "com.ixos.dc.recordmanager.OneStaticRecordManager";

        private const string messageIdPrefix = "03";
        private const string resourceFile = "AlraVia.Customization.Model.WS.LocStrings";
        private static readonly ResourceManager rm = new ResourceManager(resourceFile, Assembly.GetExecutingAssembly());

        #endregion

        #region Resource Methods

        public static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// A key that is not found gives a null format string, which makes string.Format throw;
        /// placeholders beyond args.Length throw FormatException.
        /// </summary>
        public static string FormatString(string name, params object[] args)
        {
            return string.Format(rm.GetString(name), args);
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                return rm;
            }
        }

        public static string[] GetDisplayNamesForEnum(Type enumType)
        {
            // Returns null when enumType is not an enum, so the Length call below throws
            // NullReferenceException.
            Array valuesArray = GetValuesForEnum(enumType);
            string[] displayNameArray = new string[valuesArray.Length];
            int index = 0;

            foreach (object value in valuesArray)
            {
                try
                {
                    displayNameArray[index] = GetDisplayNameForEnumValue(value);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    // Covers only lookups that throw, such as a missing resource set. A key that
                    // is simply absent comes back as null from GetString and is stored as null.
                    displayNameArray[index] = "Could not get resource for " + GetEnumResourceName(value);
                }

                index++;
            }

            return displayNameArray;
        }

        public static Array GetValuesForEnum(Type enumType)
        {
            Array valuesArray = null;
            if (enumType.IsEnum)
            {
                valuesArray = Enum.GetValues(enumType);
            }

            return valuesArray;
        }

        private static string GetEnumResourceName(object enumValue)
        {
            // The key uses the type name without its namespace. An enum Color with value Red gives
            // "Color.Red"; a combined flags value gives the comma-joined names from ToString.
            string enumResourceName = enumValue.GetType().Name + "." + enumValue.ToString();
            return enumResourceName;
        }

        public static string GetDisplayNameForEnumValue(object enumValue)
        {
            string enumResourceName = GetEnumResourceName(enumValue);
            return GetString(enumResourceName);
        }  
        #endregion
    }
}
