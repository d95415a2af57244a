/*
 * Norm that upper-cases the value with the invariant culture; its overridden Norm does not use the
 * amount rule the constructor installs.
 */
using System;
using DrabeTix.Rules.OcrNorm.OCRFormat;

namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("Convert to upper")]
    public class ToUpper : NormBase
    {
        public ToUpper()
        {
            rule = new OCRFormat.Amount();
        }

        public override string Norm(string value)
        {
            return value.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }

    }
}
