/*
 * Normalizes a string by trying to parse it under each culture in a list and, on the first
 * successful parse, formatting the value for one output culture. The INormFormat passed in does
 * the preparing, parsing and formatting. A helper builds the culture list from a comma- or
 * space-separated string.
 */
using System;
using System.Globalization;

namespace DrabeTix.Data.Xml
{
    /// <summary>
    /// Summary description for Formatter.
    /// </summary>
    public class Formatter
    {
        public object Format(INormFormat normFormat, string toNormString, ref string normedString,
            string format, CultureInfo[] parseCultures, CultureInfo outCulture)
        {
            toNormString = normFormat.PrepareNormString(toNormString);

            object result = null;
            // The first culture whose Parse returns non-null wins. Format, index-range and
            // argument-range exceptions move on to the next culture; any other exception
            // propagates.
            foreach (CultureInfo nfi in parseCultures)
            {
                try
                {
                    result = normFormat.Parse(toNormString, nfi);
                    if (result != null)
                    {
                        break;
                    }
                }
                catch (FormatException)
                {
                    // ignore
                }
                catch (IndexOutOfRangeException)
                {
                    // ignore
                }
                catch (ArgumentOutOfRangeException)
                {
                    // ignore
                }
            }

            // If no culture parsed the string, or parseCultures was empty, this returns null and
            // leaves normedString unchanged.
            if (result == null)
            {
                return null;
            }

            normedString = normFormat.Format(result, format, outCulture);
            return normedString;
        }

        public static CultureInfo[] ConvertToCultureInfoArray(string cultures)
        {
            string[] cults = cultures.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            CultureInfo[] cis = new CultureInfo[cults.Length];
            for (int i = 0; i < cults.Length; i++)
            {
                cis[i] = new CultureInfo(cults[i]);
            }
            return cis;
        }
    }
}
