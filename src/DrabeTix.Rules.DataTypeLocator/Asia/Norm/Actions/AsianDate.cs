namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions
{
    using System;
    using DrabeTix.Data.Xml.Norm;
    using DrabeTix.Rules.OcrNorm;

    /// <summary>
    /// Normalization for asian dates.
    /// </summary>
    [NormActionDescriptorAttribute(@"DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design.AsianDateDescriptor,DrabeTix.Rules.DataTypeLocator")]
    public class AsianDate : NormAction
    {
        /// <summary>
        /// Initializes a new instance of the AsianDate class.
        /// </summary>
        public AsianDate()
        {
        }

        /// <summary>
        /// Initializes a new instance of the AsianDate class.
        /// </summary>
        /// <param name="norm">Normalization</param>
        /// <param name="name">Name of the action.</param>
        public AsianDate(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        /// <summary>
        /// Normalizes the value, converting the asian date to a european formatted date.
        /// </summary>
        /// <param name="value">Value to be normalized.</param>
        /// <returns>Returns the result of the normalization.</returns>
        public override NormResult Normalize(string value)
        {
            // The cultures are tried in this order, and the first acceptable parse wins.
            string[] cultures = new[] { "zh-HK", "zh-CN", "zh-TW", "zh-SG", "zh-MO", "ko-KR" };

            // Both variants are rewritten to 日 so that every culture parser sees the same day
            // marker.
            value = value.Replace("号", "日").Replace("號", "日");

            // translate year based on taiwan calendar (民國XXX年 = xxxx年) http://zh.wikipedia.org/wiki/中華民國紀年
            var taiwanYearRegex = new System.Text.RegularExpressions.Regex(@"民國(\d{1,3})(年.*)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match taiwanMatch = taiwanYearRegex.Match(value);
            if (taiwanMatch.Success)
            {
                string taiwaneseYearPart = taiwanMatch.Groups[1].Value;

                int taiwaneseYear;
                if (int.TryParse(taiwaneseYearPart, out taiwaneseYear))
                {
                    // Era year plus 1911 gives the Gregorian year, e.g. 民國101年 becomes 2012年. The
                    // rest of the text after the year is kept through $2.
                    taiwaneseYear += 1911;
                    string normalYear = taiwaneseYear.ToString();
                    value = taiwanMatch.Result(normalYear + "$2");
                }
            }

            // try a number of different asian calendar cultures 
            foreach (string culture in cultures)
            {
                DateTime result;
                if (DateTime.TryParse(value, System.Globalization.CultureInfo.GetCultureInfo(culture), System.Globalization.DateTimeStyles.None, out result))
                {
                    // Parses before 1990 are rejected, so the next culture gets a chance and the
                    // JapaneseDate fallback still runs.
                    if (result >= new DateTime(1990, 1, 1))
                    {
                        // The result uses the de-DE short date, e.g. 05.03.2012.
                        return new NormResult(result.ToString("d", System.Globalization.CultureInfo.GetCultureInfo("de-DE")));
                    }
                }
            }

            // and as last resort: try common norm action
            NormResult result2 = new JapaneseDate().Normalize(value);

            // When nothing above succeeds, this result is returned as is, including a failure.
            return result2;
        }
    }
}
