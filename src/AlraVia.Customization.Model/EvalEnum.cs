/*
 * Maps between enum values and their localized display names, handing every lookup to DorraTec.
 */
using System;

namespace AlraVia.Customization.Model
{
    public class EvalEnum
    {
        public static Array GetEnumValues(Type enumType)
        {
            return DorraTec.GetValuesForEnum(enumType);
        }

        public static string[] GetEnumNames(Type enumType)
        {
            return DorraTec.GetDisplayNamesForEnum(enumType);
        }

        public static string[] GetEnumNames(Array enumValues)
        {
            return DorraTec.GetDisplayNamesForEnum(enumValues);
        }

        /// <summary>
        /// Finds the index of the first display name equal to displayValue, then walks the value
        /// array to that same index. This works because both arrays come from the same GetValues
        /// order. The comparison is culture-sensitive and case-sensitive. When nothing matches, the
        /// result is null; when display names repeat, the first one wins.
        /// </summary>
        public static object GetEnumValueForDisplayValue(string displayValue, Type enumType)
        {
            Array enumValues = GetEnumValues(enumType);
            string[] enumNames = GetEnumNames(enumType);
            object foundValue = null;
            int i =0;
            foreach (string enumName in enumNames)
            {
                if (String.Compare(enumName, displayValue) == 0)
                {
                    int found = 0;
                    foreach (object enumValue in enumValues)
                    {
                        if (found == i)
                        {
                            foundValue = enumValue;
                            break;
                        }
                        found++;
                    }
                    break;
                }
                i++;
            }
            return foundValue;
        }
    }
}
