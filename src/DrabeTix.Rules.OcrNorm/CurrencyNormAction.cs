/*
 * Currency normalization inside a norm action, with its own currency rule and culture. The culture
 * field starts as the current culture, but the rule receives a culture name only when CultureInfo
 * is set; CultureInfoString builds a culture from a name and routes through that same setter.
 * Normalize resets and runs the rule and returns the input with the action's error message on a
 * negative status. Clone copies the culture and the rule's culture string onto the copy.
 */
using DrabeTix.Data.Xml.Norm;
using System.Xml.Serialization;
using DrabeTix.Rules.OcrNorm.OCRFormat;
using System.ComponentModel;
using System.Globalization;

namespace DrabeTix.Rules.OcrNorm
{
    [NormActionDescriptor("DrabeTix.Rules.OcrNorm.Design.CurrencyNormActionDescriptor,DrabeTix.Rules.OcrNorm")]
    public class CurrencyNormAction : NormAction
    {
        /// <summary>
        /// Typed as the concrete currency rule so its cultureString can be set without a cast.
        /// </summary>
        private OCRFormat.Currency rule = new OCRFormat.Currency();
        /// <summary>
        /// The rule receives a culture name through the CultureInfo setter and in Clone.
        /// </summary>
        private CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;

        public CurrencyNormAction()
            : base()
        {
        }

        public CurrencyNormAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        public override NormResult Normalize(string value)
        {
            // Reset before each use because this one rule instance serves every call.
            rule.Reset();
            string result;
            result = rule.Interpret(value);
            // A negative status means the value could not be read; the untouched input is returned
            // with the error message.
            if (rule.Status < 0)
                return new NormResult(value, ErrorMessage);
            else
                return CheckErrorMessage(new NormResult(result));
        }

        [Category("StringRuleParameter")]
        [Description("KR will be interpreted as SEK if the Swedish culture is used, otherwise as DKK.F or FRS will be interpreted as CHF in Switzerland, otherwise as FRF.")]
        [XmlIgnore()]
        public CultureInfo CultureInfo
        {
            get { return cultureInfo; }
            set
            {
                // Reference comparison, so assigning the same CultureInfo object again does
                // nothing.
                if (cultureInfo != value)
                {
                    cultureInfo = value;
                    rule.cultureString = cultureInfo.Name;
                    OnPropertyChanged("CultureInfo");
                }
            }
        }


        [System.ComponentModel.Browsable(false)]
        public string CultureInfoString
        {
            get
            {
                if (cultureInfo == null)
                    return "";
                else
                    return cultureInfo.Name;
            }
            set
            {
                // An unknown culture name makes the CultureInfo constructor throw before anything
                // changes.
                CultureInfo c = new CultureInfo(value);
                this.CultureInfo = c;
            }
        }


        public override object Clone()
        {
            CurrencyNormAction myobj = (CurrencyNormAction)(object)base.Clone();
            // Field copied directly, bypassing the setter, so no change event is raised on the
            // clone.
            myobj.cultureInfo = this.cultureInfo;
            // Copies this rule's culture string itself rather than deriving it from the culture.
            myobj.rule.cultureString = rule.cultureString;
            return myobj;
        }
    }
}
