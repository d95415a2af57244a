/*
 * Normalizes a value as an amount inside a norm action: the rule is reset, interprets the value,
 * and a negative status returns the original value with the action's error message.
 */
using DrabeTix.Data.Xml.Norm;
using System.Xml.Serialization;
using DrabeTix.Rules.OcrNorm.OCRFormat;


namespace DrabeTix.Rules.OcrNorm
{
    [NormActionDescriptor("DrabeTix.Rules.OcrNorm.Design.AmountNormActionDescriptor,DrabeTix.Rules.OcrNorm")]
    public class AmountNormAction : NormAction
    {
        private IOcrFormatRule rule = new OCRFormat.Amount();

        public AmountNormAction()
            : base()
        {
        }

        public AmountNormAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }


        public override NormResult Normalize(string value)
        {
            // Reset first, since the one rule instance is reused for every call.
            rule.Reset();
            string result;
            result = rule.Interpret(value);
            // Only a negative status is failure; otherwise the interpreted text goes through
            // CheckErrorMessage.
            if (rule.Status< 0 )
                return new NormResult(value, ErrorMessage);
            else
                return CheckErrorMessage(new NormResult(result));
        }
    }
}
