using System;
using System.Collections;
using System.Text.RegularExpressions;
using DrabeTix.Data.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Data.SqlClient;
using System.Collections.Specialized;
using DrabeTix.Diagnostics.Tracing;

namespace CymeVio
{
	/// <summary>
	/// Dividomat interface class for scripting normalization functions.
	/// </summary>
	// defining guid inside of class defninition, avoiding interference of constants in common interface with VBA enum resolution
	[Guid("8D66E0E2-70DA-45a5-997C-DE8F18FFBDA4"),]
    public class NormOps : INormOps
    {
        private static ITrace trace;
        public object NormedDataObj { get; private set; }
        private static readonly Hashtable Patterns = new Hashtable();
		
		// used to extract date from calendar year (KW)
		private Regex kwDateRex = new Regex(@"^([^0-9]?W) *([0-9]{1,2}) */ *(([0-9]{2}){1,2})$");

		// for approximate lookupFile()
		private LookupFile dbApprox;
		// for exact file lookup() (as well as for partial key list)
		private LookupFile dbExtract;		
		// for complete database lookup: stays opened as long as possible
		private ListDictionary dbList = new ListDictionary();
		private ListDictionary dbListInfo = new ListDictionary();

        public DateTime DateUpperLimit { private get; set; }

        public DateTime DateLowerLimit { private get; set; }

        public int DateType => DateTypeVal;
        public int AmountType => AmountTypeVal;
        public int DecimalType => DecimalTypeVal;
        public int NonNegativeType => NonNegativeTypeVal;

        private const int DateTypeVal = 1;
        private const int AmountTypeVal = 2;
        private const int DecimalTypeVal = 3;
        private const int NonNegativeTypeVal = 4;

        public NormOps()
        {
            trace = TraceManager.GetTracer(this.GetType());
        }

        Dictionary<int, List<CultureInfo>> NormCultures = new Dictionary<int, List<CultureInfo>>();
        
        public void Dispose()
        {
            NormedDataObj = null;
        }

        /// <summary>
        /// Sets the list of cultures used to normalize values of the given datatype.
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="cultureList">culture names separated by blanks or commas; "IVL" stands for a British culture with dotted dates</param>
        public void setCultureList(int dataType, string cultureList)
        {
            // An empty or blank list leaves the previous cultures for this datatype untouched. A
            // non-empty list replaces them completely.
            if (cultureList.Trim() != "")
            {
                NormCultures[dataType] = new List<CultureInfo>();
            }
            string culture, delimiter, pattern;
            // Splits on blanks and commas into at most 100 parts. Consecutive separators produce
            // empty entries, which become cultures with an empty name that the normalization loop
            // skips.
            foreach (string entry in cultureList.Split(" ,".ToCharArray(), 100))
            {
                culture = entry.Trim();
                // An entry of the form "#x...x", starting with '#' and whose second and last
                // characters match, is a delimited body rather than a culture name. An entry of
                // exactly "#" makes culture[1] throw IndexOutOfRangeException, and that exception
                // is not caught here.
                if (culture.IndexOf("#") == 0 && culture[1] == culture[culture.Length - 1])
                {
                    delimiter = culture.Substring(1, 1);
                    string body = culture.Substring(2, culture.Length - 3);
                    pattern = "[^\\\\]\\" + delimiter;
                    if (Regex.IsMatch(body, pattern))
                    {
                        try
                        {
                            NormCultures[dataType].Add(new CultureInfo(culture));
                        }
                        catch (Exception)
                        {
                            trace.WriteWarning(string.Format("culture '{0}' ignored as not available", culture));
                        }
                    }
                }
                else
                {
                    try
                    {
                        // "IVL" is en-GB with dd.MM.yyyy short dates and a dot decimal with comma
                        // grouping, so "31.12.2024" and "1,234.50" both parse.
                        if (culture.ToUpper() == "IVL")
                        {
                            CultureInfo ivlCulture = new CultureInfo("en-GB");
                            ivlCulture.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
                            ivlCulture.NumberFormat.CurrencyDecimalSeparator = ".";
                            ivlCulture.NumberFormat.CurrencyGroupSeparator = ",";
                            ivlCulture.NumberFormat.NumberDecimalSeparator = ".";
                            ivlCulture.NumberFormat.NumberGroupSeparator = ",";
                            NormCultures[dataType].Add(ivlCulture);
                        }
                        else
                        {
                            NormCultures[dataType].Add(new CultureInfo(culture));
                        }
                    }
                    catch (Exception)
                    {
                        // Unknown culture names are logged and skipped, so one bad name does not
                        // drop the others in the list.
                        trace.WriteWarning(string.Format("culture '{0}' ignored as not available, install respective language pack if needed", culture));
                    }
                }
            }
        }

        /// <summary>
        /// Parse the given string normString, and if successfull, return the according value as a string in NormedString
        /// value depends on the given datatype
        /// </summary>
        /// <param name="DataType"></param>
        /// <param name="ToNormString"></param>
        /// <param name="NormedString"></param>
        /// <param name="cultures"></param>
        /// <param name="outCult"></param>
        /// <param name="usedCultureInfo"></param>
        /// <returns></returns>
        public DataState normalizeFormat(int DataType, string ToNormString, ref string NormedString, string format, string cultures, CultureInfo outCult, out CultureInfo usedCultureInfo)
        {
            DataState ds;
            if (!string.IsNullOrEmpty(cultures))
            {
                trace.WriteFine("normalizeFormat cultures: " + cultures);
                List<CultureInfo> normCulturesBackup;
                // If no culture list was ever set for this datatype, the backup stays null and the
                // entry is removed again afterwards.
                NormCultures.TryGetValue(DataType, out normCulturesBackup);
                setCultureList(DataType, cultures);

                ds = normalizeForm(DataType, ToNormString, ref NormedString, format, outCult, out usedCultureInfo);
                // The per-call cultures replace the configured list only for this one call. If
                // normalizeForm throws, the restore is skipped and the temporary list stays in
                // place.
                if (normCulturesBackup != null)
                    NormCultures[DataType] = normCulturesBackup; // restore setting of cultures for given datatype
                else
                    NormCultures.Remove(DataType);
            }
            else
            {
                ds = normalizeForm(DataType, ToNormString, ref NormedString, format, outCult, out usedCultureInfo);
            }
            return ds;
        }

        /// <summary>
        /// Computes the normalized value using the configured cultures.
        /// </summary>
        /// <remarks>
        /// Equivalent to normalizeFormat with  empty format string and no output culture specified,
        /// given <paramref name="DataType"/>, <paramref name="ToNormString"/>, and <paramref name="NormedString"/>.
        /// </remarks>
        /// <seealso cref="normalizeFormat"/>
        /// <param name="DataType"></param>
        /// <param name="ToNormString"></param>
        /// <param name="NormedString"></param>
        /// <returns></returns>
        public DataState normalize(int DataType, string ToNormString, ref string NormedString)
        {
            CultureInfo outputCultureInfo; // unused
            return normalizeForm(DataType, ToNormString, ref NormedString, "", null, out outputCultureInfo);
        }
        /// <summary>
        /// Computes the normalized value using the cultures list.
        /// </summary>
        /// <remarks>Equivalent to normalizeFormat with an empty format string, 
        /// given <paramref name="DataType"/>, <paramref name="ToNormString"/>, <paramref name="NormedString"/>
        /// and <paramref name="cultures"/>.
        /// </remarks>
        /// <seealso cref="normalizeFormat"/>
        /// <param name="DataType"></param>
        /// <param name="ToNormString"></param>
        /// <param name="NormedString"></param>
        /// <param name="cultures"></param>
        /// <param name="usedCultureInfo"></param>
        /// <returns>If the string could be normalized using one of the configured cultures, sets the <paramref name="NormedString"/>
        /// in invariant culture, the culture dependent data object in <see cref="NormedDataObj"/>, returns <code>DataState.dsDone</code>, 
        /// else returns <code>DataState.dsDirty</code>.</returns>
        public DataState normalize2(int DataType, string ToNormString, ref string NormedString, string cultures, out CultureInfo usedCultureInfo)
        {
            DataState ds;
            if (!string.IsNullOrEmpty(cultures))
            {
                trace.WriteFine("normalize2 cultures: " + cultures);
                
                List <CultureInfo> normCulturesBackup;
                // Same temporary swap as in normalizeFormat.
                NormCultures.TryGetValue(DataType, out normCulturesBackup);
                setCultureList(DataType, cultures);

                ds = normalizeForm(DataType, ToNormString, ref NormedString, "", null, out usedCultureInfo);
                if (normCulturesBackup != null)
                    NormCultures[DataType] = normCulturesBackup; // restore setting of cultures for given datatype
                else
                    NormCultures.Remove(DataType);
            }
            else
            {
                ds = normalizeForm(DataType, ToNormString, ref NormedString, "", null, out usedCultureInfo);
            }
            return ds;
        }
        /// <summary>
        /// According to the datatype, tries to parse the toNormString string. If successfull, returns a normalized representation
        /// of this string in NormedString. In addition, if there is any data object corresponding to this normalization (see more 
        /// hereafter), is set in <see cref="NormedDataObj"/>. If parsing is not successfull, then returns <code>DataState.dsDirty</code>.
        /// </summary>
        /// <remarks>If a format is not set, then the normalized representation, and the corresponding data object are returned as following :<br/>
        /// <list type="">
        /// <item>
        /// for a date for example : the data object is a culture independent datetime object, and the 
        /// normalized representation is the culture independent textual representation of the date. 
        /// </item>
        /// <item>
        /// for a datatype equal to AmountType or DecimalType: data object is a culture independent decimal. 
        /// Normalized string is the trivial textual representation of the decimal.
        /// </item>
        /// </list>
        /// If a format is set, the data object is formatted with it using the output culture.</remarks>
        /// <param name="DataType"></param>
        /// <param name="ToNormString"></param>
        /// <param name="NormedString"></param>
        /// <param name="format"></param>
        /// <param name="outCult"></param>
        /// <param name="usedCultureInfo"></param>
        /// <returns>If the string could be normalized using one of the configured cultures, sets the <paramref name="NormedString"/>
        /// in invariant culture and formatted according to the <paramref name="format"/>,  the culture dependent data object in 
        /// <see cref="NormedDataObj"/>, returns <code>DataState.dsDone</code>, else returns 
        /// <code>DataState.dsDirty</code>.</returns>
        private DataState normalizeForm(int DataType, string ToNormString, ref string NormedString, string format, CultureInfo outCult, out CultureInfo usedCultureInfo)
        {
            usedCultureInfo = null;
            trace.WriteFinest(string.Format( "IN: normalizeForm() DataType:{0}, toNorm:{1}, NormedStr:{2}, Format:{3}, OutCultStr:{4}", DataType, ToNormString, NormedString, format, outCult == null ? "" : outCult.Name));

            // Null input or a datatype without configured cultures is reported as dirty, not as an
            // error.
            if ((ToNormString == null) || (!NormCultures.ContainsKey(DataType)))
            {
                return DataState.dsDirty;
            }
            Int32 index = 0;  // Used to save index successfully used
            NormedDataObj = null;
            DateTime date = new DateTime(0);
            // NormedString and NormedDataObj are cleared before any parsing, so on failure the
            // caller sees an empty string and null.
            NormedString = "";
            List<CultureInfo> CultList = NormCultures[DataType];
            string val = ToNormString.Trim();

            switch (DataType)
            {
                case AmountTypeVal:
                case DecimalTypeVal:
                    val = val.Replace(" ", "");  //recognized as individual thousand separators (German or Chinese notation) 

                    val = val.Replace("O", "0");
                    val = val.Replace("I", "1");
                    val = val.Replace("'", "");
                    // If decimal has a missing zero, do not forget to say it is a decimal !!
                    Regex rexMissingComma = new Regex(@"^([0-9.,']*)([.,])-$");
                    if (rexMissingComma.IsMatch(val))
                    {
                        val = rexMissingComma.Replace(val, "${1}${2}00");
                    }
                    // A trailing minus becomes a leading one: "123-" becomes "-123". This runs
                    // after the rule above, so "12,-" has already been turned into digits and is
                    // not negated.
                    Regex rexMissingAmount = new Regex(@"^([0-9.,']*[0-9]+)-$");
                    if (rexMissingAmount.IsMatch(val))
                    {
                        val = rexMissingAmount.Replace(val, "-$1");
                    }

                    break;
                case NonNegativeTypeVal:
                    val = val.Replace(" ", "");
                    val = val.Replace("O", "0");
                    val = val.Replace("I", "1");
                    break;
                case DateTypeVal:
                    break;
                default:
                    return DataState.dsDirty;
            }

            bool specialParsingReady = false; // does not have to enter the loop over the cultures anymore
            if (DataType == DateTypeVal)
            {
                trace.WriteFinest("Check date for CW (calendar week)");
                // A calendar-week value such as "W 12/24" or "KW12/2024" bypasses the culture loop
                // entirely. The test runs on the untrimmed input, so surrounding blanks make it
                // fall through to ordinary date parsing instead.
                if (kwDateRex.IsMatch(ToNormString))
                {
                    specialParsingReady = true;
                    string[] kwDate = kwDateRex.Replace(ToNormString, "$2/$3").Split('/');
                    // A two-digit year is always placed in the 2000s, so "24" becomes "2024" and
                    // "99" becomes "2099".
                    if (kwDate[1].Length == 2)
                    {
                        kwDate[1] = "20" + kwDate[1];
                    }
                    
                    // converting CW date to exact day, writing into NormedDataObj

                    var preDate = new DateTime(1, 1, 1);
                    // Starts from 1 January of the target year and moves forward (week - 1) * 7
                    // days. Week 12 of 2024 gives 1 Jan + 77 days = 18 March 2024.
                    preDate = preDate.AddYears(int.Parse(kwDate[1]) - 1);
                    preDate = preDate.AddDays((double.Parse(kwDate[0]) - 1) * 7);

                    // If the landing day is Friday, Saturday or Sunday, the loop steps forward to
                    // the next Monday; otherwise it steps back. Example: week 1 of 2021 lands on
                    // Friday 1 January and moves forward to Monday 4 January. Week 1 of 2020 lands
                    // on Wednesday 1 January and moves back to Monday 30 December 2019.
                    int start = -1;
                    if (preDate.DayOfWeek == DayOfWeek.Friday || preDate.DayOfWeek == DayOfWeek.Saturday || preDate.DayOfWeek == DayOfWeek.Sunday)
                        start = 1;

                    while (preDate.DayOfWeek != DayOfWeek.Monday)
                        preDate = preDate.AddDays(start);

                    NormedDataObj = preDate;
                }
            }
                    
            trace.WriteFinest("Loop over CultList");

            if (!specialParsingReady)   // shall we enter the loop over CultList?
            {
                for (index = 0; index < CultList.Count; index++)
                {
                    CultureInfo ci;
                    try
                    {
                        ci = CultList[index];
                        trace.WriteFinest("Culture = " + ci);
                        // Cultures with an empty name, including the invariant culture and empty
                        // list entries, are never used for parsing.
                        if (string.IsNullOrEmpty(ci.Name))
                        {
                            continue;
                        }

                        switch (DataType)
                        {
                            case DateTypeVal:
                                // Dates are parsed from the untrimmed original text, while numbers
                                // use the cleaned val.
                                bool dateParsed = TryParseDate(ToNormString, ci, out date);
                                // A zh-TW era year such as 113 parses as a year below 1000, which
                                // special parsing reads again with the 1911 offset.
                                if (!dateParsed || (ci.Name == "zh-TW" && date.Year < 1000))
                                {
                                    dateParsed = SpecialCountryParsing(ToNormString, ci, out date);
                                    if (dateParsed)
                                    {
                                        trace.WriteFinest("SpecialCountryParsing for date succeeded");
                                    }
                                }
                                if (!dateParsed)
                                {
                                    trace.WriteFinest("Date not valid: " + ToNormString);
                                    continue;        // "continue": try next culture
                                }
                                trace.WriteFinest("Valid date:" + date.ToString());
                                NormedDataObj = date;
                                break;

                            case AmountTypeVal:
                            case DecimalTypeVal:
                                // Everything before the last dot or comma is taken as the integer
                                // part. With no separator, or one at position 0, the fallback "1"
                                // is used, so only an integer part that parses to exactly zero
                                // changes the decision below.
                                int dotpos = val.LastIndexOfAny(",.".ToCharArray());
                                var decimals = "1";
                                if (dotpos > 0)
                                {
                                    // split at last comma or dot
                                    decimals = val.Substring(0, dotpos);
                                }
                                // clean the part which was not a decimal separator
                                decimals.Replace(".", "");
                                decimals.Replace(",", "");
                                decimals.Replace("'", "");
                                decimals.Replace(" ", "");
                                decimal decimalPartOnly;
                                // An integer part that still contains separators, such as "1.234"
                                // from "1.234,56", fails this parse and also falls back to 1.
                                if (false == decimal.TryParse(decimals, out decimalPartOnly))
                                {
                                    // it was no numeric string: fallback to 1
                                    decimalPartOnly = 1;
                                }

                                if (DataType == AmountTypeVal)
                                {
                                    // A separator followed by exactly three digits, as in "1.234",
                                    // may be a thousands separator, so the value goes straight to
                                    // parsing. Any other separator position, as in "12,50", must
                                    // equal the culture's currency decimal separator or the
                                    // culture is skipped. Input without a separator leaves dotpos
                                    // at -1 and skips this check, unless the part before the
                                    // separator is zero.
                                    if ((dotpos >= 0 &&                                       // e.g. AAA-x.y
                                         val.Length - dotpos != 4) ||                         // separator not followed by exactly three digits
                                         decimalPartOnly == 0)                                // or the part before it is zero
                                    {
                                        // Under ja-JP the separator check is waived, so a value
                                        // such as "63-1" is passed on to the parser.
                                        if (ci.Name != CultureInfo.GetCultureInfo("ja-JP").Name &&    // japanese "-x" is also amount, e.g. "63-1"
                                            val.Substring(dotpos, 1) != ci.NumberFormat.CurrencyDecimalSeparator)
                                        {
                                            continue; // no valid amount !
                                        }
                                    }

                                    decimal dResult;

                                    // NumberStyles.Currency allows the culture's currency symbol,
                                    // group separators, parentheses and a leading or trailing
                                    // sign.
                                    if (!decimal.TryParse(val, NumberStyles.Currency, ci, out dResult))
                                    {
                                        continue;    // no valid amount ! try next
                                    }

                                    NormedDataObj = dResult;
                                }
                                else
                                {
                                    // Same rule as for amounts, compared against the number
                                    // decimal separator instead of the currency one.
                                    if ((dotpos >= 0 &&                                       // e.g. AAA-x.y
                                         val.Length - dotpos != 4) ||                         // separator not followed by exactly three digits
                                         decimalPartOnly == 0)                                // or the part before it is zero
                                    {
                                        if (val.Substring(dotpos, 1) != ci.NumberFormat.NumberDecimalSeparator)
                                        {
                                            continue; // no valid decimal !
                                        }
                                    }
                                    decimal dResult;

                                    if (!decimal.TryParse(val, NumberStyles.Number, ci, out dResult))
                                    {
                                        continue; // no valid decimal ! try next
                                    }

                                    NormedDataObj = dResult;
                                }
                                break;

                            case NonNegativeTypeVal:
                                Int32 iTestParse;
                                // NumberStyles.Integer allows only surrounding white space and a
                                // leading sign, so "-5" is accepted and group separators are not.
                                // Values above Int32.MaxValue fail here.
                                if (!Int32.TryParse(val, NumberStyles.Integer, ci, out iTestParse))
                                {
                                    continue;    // no valid int! try next
                                }
                                NormedDataObj = iTestParse;
                                break;

                            default:
                                return DataState.dsDirty;
                        }
                    }
                    catch (FormatException)
                    {
                        trace.WriteFinest("FormatException");
                        continue;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        trace.WriteFinest("IndexOutOfRangeException");
                        continue;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        trace.WriteFinest("ArgumentOutOfRangeException");
                        continue;
                    }
                    catch (OverflowException)
                    {
                        trace.WriteFinest("OverflowException");
                        continue;
                    }

                    // Reached only after a successful parse, so index keeps the winning culture.
                    break;
                }
            }
            // The culture loop breaks early only on success, so index < Count means some culture
            // parsed the value. The calendar-week path leaves index at 0, so it succeeds only if
            // the list has at least one entry, and reports the first culture as the one used.
            if (index < CultList.Count)
            {
                usedCultureInfo = CultList[index];

                if ((format != null) && (format.Length > 0))
                {
                    switch (DataType)
                    {
                        case DateTypeVal:
                            //Bug 9405 external formatting of SAP-invariant culture requested by MfgMgr Team
                            //-should not be here, but we have no choice to normalize external dates in SAP at the moment
                            if (null != outCult && outCult.Name == "login-SAP")
                            {
                                // outCult may be null here, in which case string.Format falls back
                                // to the current culture for formatting.
                                NormedString = string.Format(outCult, "{0:" + outCult.DateTimeFormat.ShortDatePattern + "}", (DateTime)NormedDataObj);
                            }
                            else
                            {
                                NormedString = string.Format(outCult, "{0:" + format + "}", (DateTime)NormedDataObj);
                            }
                            trace.WriteFinest("Normed string:" + NormedString);
                            return DataState.dsDone;
                        case AmountTypeVal:
                        case DecimalTypeVal:
                            NormedString = string.Format(outCult, "{0:" + format + "}", (decimal)NormedDataObj);
                            return DataState.dsDone;
                        case NonNegativeTypeVal:
                            NormedString = string.Format(outCult, "{0:" + format + "}", (Int32)NormedDataObj);
                            return DataState.dsDone;
                        default:
                            return DataState.dsDirty;
                    }
                }
                else
                {
                    switch (DataType)
                    {
                        case DateTypeVal:
                            // The sortable "s" pattern cut to 10 characters gives yyyy-MM-dd, for
                            // example "2024-03-18".
                            NormedString = ((DateTime)NormedDataObj).ToString("s", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 10);
                            return DataState.dsDone;
                        case AmountTypeVal:
                        case DecimalTypeVal:
                            // Without a format, numbers use the invariant culture, so 1234.50m
                            // becomes "1234.50".
                            NormedString = ((decimal)NormedDataObj).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            return DataState.dsDone;
                        case NonNegativeTypeVal:
                            NormedString = ((Int32)NormedDataObj).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            return DataState.dsDone;
                        default:
                            return DataState.dsDirty;
                    }
                }
            }
            return DataState.dsDirty;
        }

        private bool TryParseDate(string toNormString, CultureInfo ci, out DateTime date)
        {
            date = DateTime.MinValue;
            if (!DateTime.TryParse(toNormString, ci, DateTimeStyles.None, out date))      // does the parse
            {
                return false;
            }
            return CheckDateLegal(toNormString, date);
        }
        private bool CheckDateLegal(string toNormString, DateTime date)
        {
            // DateTime.TryParse fills in today's date when the input holds only a time of day. A
            // result with a time of day and today's date is therefore rejected as a time rather
            // than a date. A genuine date-and-time for today is rejected too.
            if ((date.Hour != 0) || (date.Minute != 0) || (date.Second != 0))
            { //has real time
                if ((DateTime.Now.Date) == (date.Date))
                {                   // PREFIX WARNING: No NUll check necessary
                    //wrong.. it is a time, not a date
                    trace.WriteFinest("Is this a time?: " + toNormString);
                    return false;       // okay, try next culture
                }
            }
            // Dates outside DateLowerLimit or DateUpperLimit are rejected per culture, so the next
            // culture may still accept a different reading of the same string.
            if (checkDateLimits(date) != 0)
            {            // legal but out of limits !
                trace.WriteFinest("Date out of limit: " + toNormString);
                return false;       // okay, try next culture
            }
            return true;
        }

        /// <summary>
        /// Several countries have special formats for date which .Net culture settings do not support. These formats are handled here.
        /// 
        /// </summary>
        /// <param name="toNormString">the date string to be parsed</param>
        /// <param name="ci">The culture which should be used</param>
        /// <param name="date">if there is a successfull special parsing, this is the date object</param>
        /// <returns>true in case the date string in toNormString could be successfully parsed and checked to be legal.</returns>
        private bool SpecialCountryParsing(string toNormString, CultureInfo ci, out DateTime date)
        {
            date = DateTime.MinValue;
            bool ret = false;
            switch (ci.Name)
            {
                case "vi-VN":
                    trace.WriteFinest("Trying SpecialCountryParsing for value' " + toNormString + " 'for culture " + ci.Name);
                    ret = ParseVietnameseDate(toNormString, ref date);
                    break;
                case "zh-TW":
                    trace.WriteFinest("Trying SpecialCountryParsing for value' " + toNormString + " 'for culture " + ci.Name);
                    ret = ParseTaiwanDate(toNormString, ci, ref date);
                    break;
            }
            if(ret)
            {
                ret = CheckDateLegal(toNormString, date);
            }
            return ret;
        }
        private static bool ParseTaiwanDate(string str, CultureInfo ci, ref DateTime date)
        {
            var succ = DateTime.TryParse(str, ci, DateTimeStyles.None, out date);
            if (succ)
            {
                // Only zh-TW results get 1911 added to the parsed year, so "113/05/01" yields
                // 2024-05-01. This runs only after ordinary parsing has failed for this culture
                // or given a year below 1000.
                date = date.AddYears(1911);
            }
            return succ;
        }

        private static bool ParseVietnameseDate(string str, ref DateTime date)
        {
            // Expects six comma-separated parts in the order N..Y, day, T..G, month, N..M, year.
            var _arr = str.Split(new Char[] { ',' });
            // Exactly nine parts are reduced to indices 0, 2, 3, 5, 6 and 8 before the six-part
            // check. Any other count that is not six fails.
            if (_arr.Length == 9) // can have dots (leading zeros) inside date-parts => remove those splits
            {
                _arr = new string[] { _arr[0], _arr[2], _arr[3], _arr[5], _arr[6], _arr[8] };
            }
            int d, m, y;
            if (_arr.Length == 6 &&
                _arr[0].StartsWith("N") && _arr[0].EndsWith("Y") &&
                _arr[2].StartsWith("T") && _arr[2].EndsWith("G") &&
                _arr[4].StartsWith("N") && _arr[4].EndsWith("M") &&
                int.TryParse(_arr[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out d) &&
                int.TryParse(_arr[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out m) &&
                int.TryParse(_arr[5], NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
            {
                // Invalid combinations such as day 31 in month 2 make the DateTime constructor
                // throw ArgumentOutOfRangeException. The culture loop catches that and moves on to
                // the next culture.
                date = new DateTime(y, m, d);
                return true;
            }
            return false;
        }



        public DataState normalizeReg(string ToNormString, ref string NormedString, string Pattern, string Replacement)
        {
            if (ToNormString == null)
            {
                return DataState.dsDirty;
            }
            NormedString = "";
            string from = ToNormString;
            // Compiled regexes are cached in a static table keyed by pattern text and shared by
            // all instances. The cache only grows.
            Regex rex = (Regex)Patterns[Pattern];
            if (rex == null)
            {
                // Each match is limited to one second; a timeout is logged and reported as dirty.
                Patterns[Pattern] = rex = new Regex(Pattern, RegexOptions.Compiled, new TimeSpan(0, 0, 1));
            }
            try
            {
                // A pattern that does not match gives dsDirty with NormedString left empty, not
                // the unchanged input.
                if (rex.IsMatch(from))
                {
                    NormedString = rex.Replace(from, Replacement);
                    if (NormedString == null)
                    {
                        return DataState.dsDirty;
                    }
                    return DataState.dsDone;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                //this can be a big problem if relexec is used in order to check user-input.
                trace.WriteWarning(string.Format("regExp timed out, pat='{0}', toNorm='{1}'", Pattern, from));
            }
            return DataState.dsDirty;
        }


        public string translateSubstring(string toTranslate, string fromChars, string toChars, int start, int length)
        {
            string str = toTranslate;
            toTranslate = toTranslate = "";


            if (fromChars == null || fromChars == "")
            {
                if (toChars == null || toChars == "")//no changes made...
                {
                    return str;
                }
            }
            // loop over all characters of the string
            int tmp, startidx;
            // start is 1-based; 0 or negative values are treated as 1. Example: start 2, length 3
            // affects positions 2 to 4 of "abcdef".
            startidx = Math.Max(0, start - 1);
            for (int i = 0; i < str.Length; i++)
            {
                // check if character is in from string ans is within start/length of the string
                if ((tmp = fromChars.IndexOf(str[i])) >= 0 && i >= startidx && i < startidx + length)
                {
                    // add replacing character if any to the result
                    if (tmp < toChars.Length)
                    {
                        toTranslate += toChars[tmp];
                    }
                }
                else
                {
                    // no defined translation: simply add character to the result
                    toTranslate += str[i];
                }
            }
            return toTranslate;
        }

        public string translate(string toTranslate, string fromChars, string toChars)
        {
            // actual work done by  translateSubstring()
            return translateSubstring(toTranslate, fromChars, toChars, 1, toTranslate.Length);
        }

        private void dbRemove(string dbPath)
        {
            if (dbList.Contains(dbPath))
            {
                dbList.Remove(dbPath);
                dbListInfo.Remove(dbPath);
            }
        }

        public DataState lookup(string dbPath, string Key)
        {
            if (dbPath == null || Key == null)
            {
                throw new ArgumentException("CymeVio.lookup: Path or Key null");
            }
            if (!File.Exists(dbPath))
            {
                throw new ArgumentException("CymeVio.lookup: File " + dbPath + " does not exist");
            }
            // The file cache is keyed by path and rebuilt when the last write time differs from
            // the one recorded at load.
            if (!dbListInfo.Contains(dbPath) ||                                              // not found already?
                (File.GetLastWriteTime(dbPath) != (DateTime)dbListInfo[dbPath]))             // or file changed?
            {
                dbList[dbPath] = new Hashtable();                                           // (re-)setup dictionary
                dbListInfo[dbPath] = File.GetLastWriteTime(dbPath);                         // remembering DateTime of this setup
                using (StreamReader reader = new StreamReader(dbPath))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)                             // read all lines of dbfile into list of possible keys
                    {
                        ((Hashtable)dbList[dbPath])[line] = null;                          // Hastable needs a value for each key!
                    }
                }
            }
            if (((Hashtable)dbList[dbPath]).Contains(Key))                                   // if key in list
            {
                return DataState.dsDone;                                                 // dsDone signals existance
            }
            else
            {
                return DataState.dsDirty;                                                // dsDirty signals non-existance
            }
        }



        /// <summary>
        /// Looks up a Key in the newest numbered version of a dbFile or in a database given by a connection string
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public DataState dbContains(string dbPath, string Key)
        {
            if (dbPath == null)
            {
                throw new ArgumentException("CymeVio.dbContains: Path null");
            }
            if (Key == null)
            {
                throw new ArgumentException("CymeVio.dbContains: Key null");
            }
            if (Key.Length == 0)
            {
                return DataState.dsDirty;
            }

            // A path containing both ';' and '=' after the first character is treated as a
            // connection string. One NormOps per connection string is cached in dbList, extracting
            // the whole line as key.
            if (isDBpath(dbPath))
            {
                string dummy;
                if (!dbList.Contains(dbPath))
                {
                    // The cached helper is a separate NormOps, so this instance's dbExtract setup
                    // is not changed.
                    NormOps normOps = new NormOps();
                    normOps.setupDbExtract("(.*)", "$1");
                    normOps.setDbExtractConnection(dbPath);
                    dbList[dbPath] = normOps;
                }
                return ((NormOps)dbList[dbPath]).lookupDbExtract(Key, out dummy);
            } 

            FileInfo finf = new FileInfo(dbPath);
            if (!finf.Exists)
            {
                throw new ArgumentException("CymeVio.dbContains: File " + dbPath + " does not exist");
            }
            // Among "name.N" siblings with numeric extensions, the highest N wins: "keys.txt.3"
            // and "keys.txt.12" give "keys.txt.12". If no such file exists, the plain file is
            // used.
            FileInfo[] finfs = finf.Directory.GetFiles(finf.Name + ".*");
            int counter = -1;
            foreach (FileInfo tmp in finfs)
            {
                if (Regex.IsMatch(tmp.Extension, @"\.\d+"))
                {
                    int count = int.Parse(tmp.Extension.Substring(1));
                    if (count > counter)
                    {
                        counter = count;
                        finf = tmp;
                    }
                }
            }
            // Cached tables of the other matched files in the set are dropped, so only the chosen
            // version stays in memory.
            foreach (FileInfo tmp in finfs)
            {
                if (finf.FullName != tmp.FullName)
                {
                    dbRemove(tmp.FullName);
                }
            }
            return lookup(finf.FullName, Key);
        }
        public int dbContainsApprox(string dbPath, string Key, out string foundKey)
        {
            string dummy;
            // Searches dbPath with a fresh LookupFile and does not use the dbApprox set up
            // by setupDbApprox.
            LookupFile loo = new LookupFile("", "", false);
            loo.DbPath = dbPath;
            return loo.searchFile(Key, out foundKey, out dummy);
        }

        public void setupDbApprox(string pattern, string replace)
        {
            dbApprox = new LookupFile(pattern, replace, false);
        }

        public void setupDbApprox(string pattern, string replace, string valPat, string valRep)
        {
            dbApprox = new LookupFile(pattern, replace, valPat, valRep, false);
        }

        public void setDbApproxPath(string dbPath)
        {
            dbApprox.DbPath = dbPath;
        }

        public void setDbApproxText(string dbText)
        {
            if (dbText == null)
            {
                dbApprox.DbText("");
            }
            else
            {
                dbApprox.DbText(dbText);
            }
        }

        public void setDbApproxSublist(string subs, string cost)
        {
            List<float> costs = new List<float>();

            // Costs are read with a dot decimal regardless of the current culture, as in "0.5,2".
            NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
            nfi.CurrencyDecimalSeparator = ".";

            string[] list = cost.Split(",".ToCharArray());
            float f;
            foreach (string s in list)
            {
                if (s != string.Empty)
                {
                    f = float.Parse(s, nfi);
                    costs.Add(f);
                }
            }
            f = 1;
            // subs holds character pairs. Missing costs are padded with 1 up to one per pair, so
            // subs "0OI1" with cost "0.5" gives costs [0.5, 1].
            for (int i = costs.Count; i < subs.Length / 2; i++)
            {
                costs.Add(f);
            }
            dbApprox.Sublist(subs, costs.ToArray());
        }

        public int lookupDbApprox(string Key, out string foundKey, out string val)
        {
            if (dbApprox == null)
            {
                throw new ArgumentException("CymeVio.lookupDbExtract: missing previous setupDbExtract()");
            }
            return dbApprox.searchFile(Key, out foundKey, out val);
        }

        /// <summary>
        /// Returns how many lines/entries the loaded database has on the moment. Useful for db debugging
        /// </summary>
        public int TableSize
        {
            get
            {
                if (dbExtract != null)
                {
                    return dbExtract.TableSize;
                }
                if (dbApprox != null)
                {
                    return dbApprox.TableSize;
                }
                // -2 means neither lookup has been set up; dbExtract takes precedence when both
                // exist.
                return -2;
            }
        }


        /// <summary>
        /// this function sets up a regular expression search of the partial lookup type,
        /// i.e. you can search for a part of a database column with this and then key in the
        /// results again with lookupDbExtract
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="replace"></param>
        public void setupDbExtract(string pattern, string replace)
        {
            dbExtract = new LookupFile(pattern, replace, true);
        }
        public void setupDbExtract(string pattern, string replace, string valPat, string valRep)
        {
            dbExtract = new LookupFile(pattern, replace, valPat, valRep, true);
        }

        private bool isDBpath(string path)
        {
            // Same rule as in dbContains: ';' and '=' anywhere after the first character mark a
            // connection string.
            return path.IndexOf(";") > 0 && path.IndexOf("=") > 0;
        }

        public void setDbExtractPath(string path)
        {
            if (isDBpath(path))
            {
                dbExtract.DbConnection = path;
            }
            else
            {
                dbExtract.DbPath = path;
            }
        }

        /// <summary>
        /// Uses the caller's open connection and table; the connection string is copied as well.
        /// </summary>
        public void setDbExtractPath(SqlConnection Connection, string Table)
        {
            dbExtract.DbConnection = Connection.ConnectionString;
            dbExtract.Connection = Connection;
            dbExtract.Table = Table;
        }

        /// <summary>
        /// allows for a modification of the column sequence - you can set a sequence of columns that will
        /// replace the original column sequence for the search for valid entries.
        /// 
        /// </summary>
        /// <param name="FieldSequence"></param>
        public void setFieldSequence(string[] FieldSequence)
        {
            dbExtract.FieldSequence = FieldSequence;
        }

        /// <summary>
        /// identical to setDbExtractPath - used to make the new path 'seeable' in VBA
        /// </summary>
        /// <param name="DbConnection"></param>
        public void setDbExtractConnection(string DbConnection)
        {
            dbExtract.DbConnection = DbConnection;
        }

        public DataState lookupDbExtract(string Key, bool caseInsensitive, out string val)
        {
            if (dbExtract == null)
            {
                throw new ArgumentException("CymeVio.lookupDbExtract: missing previous setupDbExtract()");
            }

            string TheKeyTemp;
            // A zero result from searchFile means no match; any other result counts as found.
            if (0 == dbExtract.searchFile(Key, caseInsensitive, out TheKeyTemp, out val))
            {
                return DataState.dsDirty;
            }
            return DataState.dsDone;
        }

        public DataState lookupDbExtract(string Key, out string val)
        {
            if (dbExtract == null)
            {
                throw new ArgumentException("CymeVio.lookupDbExtract: missing previous setupDbExtract()");
            }

            string KeyTemp;
            if (0 == dbExtract.searchFile(Key, out KeyTemp, out val))
            {
                return DataState.dsDirty;
            }
            return DataState.dsDone;
        }


        public DataState lookupDbExtractAll(string Key, ref string[] list)
        {
            if (dbExtract == null)
            {
                throw new ArgumentException("CymeVio.lookupDbExtractList: missing previous setupDbExtract()");
            }
            if (!dbExtract.searchFileAll(Key, ref list))
            {
                return DataState.dsDirty;
            }
            return DataState.dsDone;
        }

        public string getHeader()
        {
            return dbExtract.getHeader();
        }


        /// <summary>
        /// To compare dates with a configureable upper/lower limit,without user parsing "date" objects
        /// </summary>
        /// <param name="fldvalue"></param>
        /// <returns>-1 = too early, 0 = correct/okay, 1 = too late</returns>
        public int checkDateLimits(System.DateTime fldvalue)
        {
            // DateTime.MinValue means that limit is unset. When both limits are violated the later
            // check wins and 1 is returned.
            int ret = 0;
            if ((DateLowerLimit > DateTime.MinValue) && (fldvalue < DateLowerLimit))
            {
                ret = -1;
            }
            if ((DateUpperLimit > DateTime.MinValue) && (fldvalue > DateUpperLimit))
            {
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// converts limit-date configureation into DateTime: Ether fixed "date" or "today+#days"
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        private System.DateTime getDateTime(string limit, System.Globalization.CultureInfo ci)
        {
            System.DateTime val = new DateTime();
            // A null culture or one with an empty name parses with the current culture; otherwise
            // the given culture is used.
            if ((ci == null) || (ci.Name == ""))
            {
                if (!System.DateTime.TryParse(limit, out val))      // if date is not in standard culture => use invariant for parsing date
                {
                    int offset;
                    // A plain integer is an offset in days from now and keeps the current time of
                    // day, so "-30" means 30 days ago.
                    if (int.TryParse(limit, out offset))              // number means offset compared to today
                    {
                        val = System.DateTime.Now.AddDays(offset);
                    }
                    else
                    {
                        // Unparseable text yields MinValue, which checkDateLimits treats as no
                        // limit.
                        val = System.DateTime.MinValue;     //no parsing, no limit
                    }
                }
            }
            else
            {
                if (!System.DateTime.TryParse(limit, ci, System.Globalization.DateTimeStyles.None, out val))      // date is in culture => use culture (e.g. d.M.yyy)
                {
                    int offset;
                    if (int.TryParse(limit, out offset))              // number means offset compared to today
                    {
                        val = System.DateTime.Now.AddDays(offset);
                    }
                    else
                    {
                        val = System.DateTime.MinValue;     //no parsing, no limit
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Odometer-style increment with the first element as the lowest digit. With n = 3, (2,0,0)
        /// becomes (0,1,0) and (2,2,2) wraps to (0,0,0). The array is modified in place.
        /// </summary>
        private int[] NextIndexSet(int[] Index, int n)
        {
            for (int i = 0; i < Index.Length; i++)
            {
                Index[i] += 1;
                if (Index[i] == n)
                {
                    Index[i] = 0;
                    continue;
                }
                break;
            }
            return Index;
        }

        /// <summary>
        /// Very very specialized function (to check bond.axis/sign/table columns only!
        /// takes an index set, n as exclusive maximum variableand gives the next index set. 
        /// In order to get the next/first index set, give the object back again as the index !
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public string NextIndexSetColStr(int[] Index, int n)
        {
            return string.Join(",", NextIndexSetCol(Index, n));
        }
        /// <summary>
        /// Enumerates index triples grouped by their maximum value m. At least three elements are
        /// required. With n = 3: from (1,1,1) the all-equal end case gives (2,0,0); otherwise the
        /// next triple whose largest element equals m is found.
        /// </summary>
        public int[] NextIndexSetCol(int[] Index, int n)
        {
            int m = Index[0];
            int checkEnd = Index[0];
            int[] Index2 = new int[Index.Length];
            for (int i = 0; i < Index.Length; i++)
            {
                if (Index[i] > m)
                {
                    m = Index[i];
                }
                Index2[i] = Index[i];

            }
            for (int i = 0; i < Index.Length; i++)
            {
                if (Index[i] != checkEnd)
                {
                    checkEnd = -1;
                    break;
                }
            }
            // All elements equal and below n - 1 marks the end of the group for m, so the next
            // group starts at (m+1, 0, 0).
            if (checkEnd >= 0 && (checkEnd + 1) < (n))                   // the end , like (2,2,2) for n=3
            {
                m++;
                for (int i = 0; i < Index2.Length; i++)
                {
                    Index2[i] = 0;
                }
                Index2[0] = m;
            }
            else
            {
                do
                {
                    Index2 = NextIndexSet(Index2, n);
                    if (Index2[0] <= m && Index2[1] <= m && Index2[2] <= m &&
                        (Index2[0] == m || Index2[1] == m || Index2[2] == m))
                    {
                        break;
                    }
                } while (Index2[0] != 0 || Index2[1] != 0 || Index2[2] != 0);            // until the end of the count (0,0,0)
            }
            for (int i = 0; i < Index2.Length; i++)
            {
                Index[i] = Index2[i];
            }
            return Index;
        }







        public string isValidConf(string confXmlFile, string confXsdFile)
        {
            // isValid is an instance field reset on each call; only the last validation error
            // message is kept.
            isValid = true;
            using (XmlTextReader tr = new XmlTextReader(confXmlFile))
            {
                using (XmlValidatingReader validator = new XmlValidatingReader(tr))
                {
                    // A null resolver stops the reader from fetching external DTDs or entities
                    // referenced by the configuration file.
                    validator.XmlResolver = null;
                    XmlSchemaCollection myschema = new XmlSchemaCollection();
                    if (!File.Exists(confXsdFile))
                    {
                        return "Schema does not exist";
                    }
                    myschema.Add(null, confXsdFile);

                    validator.Schemas.Add(myschema);

                    validator.ValidationType = ValidationType.Schema;
                    validator.ValidationEventHandler += new ValidationEventHandler(MyValidationEventHandler);
                    // Reading the whole document drives validation; errors arrive through the
                    // handler instead of as exceptions.
                    while (validator.Read())
                    {
                    }
                    myschema = null;
                }
                // An empty string means valid; otherwise the last reported validation message is
                // returned.
                return (isValid ? "" : ValidationErr);
            }
        }
        bool isValid = true;
        string ValidationErr;
        void MyValidationEventHandler(object sender, ValidationEventArgs args)
        {
            isValid = false;
            ValidationErr = "Validation configuration:\n" + args.Message;
        }

    }
}
