/*
 * Currency norm whose rule takes a culture name that decides how ambiguous abbreviations are read.
 * The culture can be set as an object or by its name; both paths end in the CultureInfo setter,
 * which passes the name to the rule and raises a change. Clone carries the culture over to the
 * clone's fresh rule.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using DrabeTix.Rules.OcrNorm.OCRFormat;
using System.Globalization;


namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("Currency normalization")]
    [DefaultProperty("CultureInfo")]
    public class Currency : NormBase
    {
        /// <summary>
        /// Null until a culture is set. The rule receives a culture name from the setter and in Clone.
        /// </summary>
        private CultureInfo cultureInfo;

        public Currency()
        {
            rule = new OCRFormat.Currency();
        }

        [Category("StringRuleParameter")]
        [Description("KR will be interpreted as SEK if the Swedish culture is used, otherwise as DKK.F or FRS will be interpreted as CHF in Switzerland, otherwise as FRF.")]
        [XmlIgnore()]
        public CultureInfo CultureInfo
        {
            get { return cultureInfo; }
            set 
            {
                // CultureInfo has no == overload, so this compares references: a different object
                // for the same culture still updates the rule and raises the event.
                if (cultureInfo != value)
                {
                    cultureInfo = value;
                    (rule as OCRFormat.Currency).cultureString = cultureInfo.Name;
                    OnPropertyChanged("CultureInfo");
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string CultureInfoString
        {
            get 
            {
                // Returns an empty string rather than null when no culture has been set.
                if (cultureInfo == null)
                    return "";
                else
                    return cultureInfo.Name; 
            }
            set 
            {
                // Builds the culture from its name, e.g. "sv-SE"; a name the framework does not
                // know makes the constructor throw.
                CultureInfo c = new CultureInfo(value);
                // Goes through the property so the rule gets the name and listeners see the
                // change.
                this.CultureInfo = c;
            }
        }


        #region ICloneable Members

        public override object Clone()
        {
            Currency myobj = (Currency)base.Clone();
            // Sets the field directly, so the clone raises no change event; the rule therefore
            // gets the name by hand below.
            myobj.cultureInfo = this.cultureInfo;
            // Only when a culture exists; otherwise the clone's new rule keeps its own default.
            if (myobj.cultureInfo != null)
                (myobj.rule as OCRFormat.Currency).cultureString = myobj.cultureInfo.Name;
            return myobj;
        }

        #endregion
    }
}
