namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions
{
    using System;
    using System.Text.RegularExpressions;
    using DrabeTix.Data.Xml.Norm;

    /// <summary>
    /// Normalization for japanese amounts.
    /// </summary>
    [NormActionDescriptorAttribute(@"DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design.JapaneseAmountDescriptor,DrabeTix.Rules.DataTypeLocator")]
    public class JapaneseAmount : NormAction
    {
        /// <summary>
        /// Matches the already normalized form, such as 1234.56, which must pass through unchanged.
        /// </summary>
        private Regex internalFormatRegex = new Regex(@"^\d+\.\d{2}$");

        /// <summary>
        /// Initializes a new instance of the JapaneseAmount class.
        /// </summary>
        public JapaneseAmount()
        {
        }

        /// <summary>
        /// Initializes a new instance of the JapaneseAmount class.
        /// </summary>
        /// <param name="norm">Normalization</param>
        /// <param name="name">Name of the action.</param>
        public JapaneseAmount(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        /// <summary>
        /// Normalizes the value, converting the japanese amount to a plain integer.
        /// </summary>
        /// <param name="value">Value to be normalized.</param>
        /// <returns>Returns the result of the normalization.</returns>
        public override NormResult Normalize(string value)
        {
            string result = value;

            // Prevent reformatting of internal amount format
            if (this.internalFormatRegex.IsMatch(value))
            {
                return new NormResult(value);
            }

            // Remove currency
            value = value.Replace("円", string.Empty);
            value = value.Replace("￥", string.Empty);

            // All spaces and separators are stripped, so "￥1,234円" becomes 1234.
            value = value.Replace(" ", string.Empty);
            value = value.Replace(",", string.Empty);
            value = value.Replace("，", string.Empty);
            value = value.Replace(".", string.Empty);

            int amount;
            // Values outside the int range, or with leftover text, fail here.
            if (int.TryParse(value, out amount))
            {
                return new NormResult(amount.ToString());
            }

            // On failure the original, unstripped input is returned with "?".
            return new NormResult(result, "?");
        }
    }
}
