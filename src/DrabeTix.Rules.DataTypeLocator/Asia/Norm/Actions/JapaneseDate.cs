namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions
{
    using System;
    using DrabeTix.Data.Xml.Norm;
    using DrabeTix.Rules.OcrNorm;

    /// <summary>
    /// Normalization for japanese dates.
    /// </summary>
    [NormActionDescriptorAttribute(@"DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design.JapaneseDateDescriptor,DrabeTix.Rules.DataTypeLocator")]
    public class JapaneseDate : NormAction
    {
        /// <summary>
        /// Initializes a new instance of the JapaneseDate class.
        /// </summary>
        public JapaneseDate()
        {
        }

        /// <summary>
        /// Initializes a new instance of the JapaneseDate class.
        /// </summary>
        /// <param name="norm">Normalization</param>
        /// <param name="name">Name of the action.</param>
        public JapaneseDate(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        /// <summary>
        /// Normalizes the value, converting the japanese date to a european formatted date.
        /// </summary>
        /// <param name="value">Value to be normalized.</param>
        /// <returns>Returns the result of the normalization.</returns>
        public override NormResult Normalize(string value)
        {
            DateTime result;
            // A direct ja-JP parse is tried first and gives a de-DE short date on success.
            if (DateTime.TryParse(value, System.Globalization.CultureInfo.GetCultureInfo("ja-JP"), System.Globalization.DateTimeStyles.None, out result))
            {
                return new NormResult(result.ToString("d", System.Globalization.CultureInfo.GetCultureInfo("de-DE")));
            }

            if (value.Contains("末日"))
            {
                // 末日 is replaced by day 1 before recursing. The new value holds no 末日, so the
                // recursion always stops after one level.
                NormResult temp = this.Normalize(value.Replace("末日", "1日"));
                if (!temp.Succeeded)
                {
                    return new NormResult(value, "?");
                }

                // The recursive result is in de-DE format, so it must be parsed back with the same
                // culture.
                DateTime tempDate = DateTime.Parse(temp.Value, System.Globalization.CultureInfo.GetCultureInfo("de-DE"));
                tempDate = tempDate.AddMonths(1);
                // First of month plus one month minus one day gives the last day. For example,
                // 01.02.2012 becomes 29.02.2012.
                tempDate = tempDate.AddDays(-1);

                return new NormResult(tempDate.ToString("d", System.Globalization.CultureInfo.GetCultureInfo("de-DE")));
            }

            // As a last step, the generic date normalization handles anything else.
            DateNormAction dateNormAction = new DateNormAction();
            dateNormAction.DateType = DateType.Date;
            NormResult result2 = dateNormAction.Normalize(value);

            return result2;
        }
    }
}
