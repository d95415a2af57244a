using System;
using System.Xml.Serialization;
using System.ComponentModel;
using DrabeTix.Rules.OcrNorm.OCRFormat;

namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("Date normalization")]
    [DefaultProperty("DateType")]
    public class Date : NormBase
    {
        /// <summary>
        /// Starts at the enum's default. The rule's formats change only when the setter sees a
        /// different value.
        /// </summary>
        private DateType dateType;

        public Date ()
        {
           rule = new OCRFormat.Date();
        }

        private OCRFormat.Date DateRule
        {
            get { return rule as OCRFormat.Date; }
        }

        [Category("StringRuleParameter")]
        [Description("Specifies how a date string will be interpreted. USDate expects the month before the day")]
        public DateType DateType
        {
            get
            {
                return dateType;
            }
            set
            {
                if (dateType != value)
                {
                    // Each date type sets both the input and output format on the rule. Any other
                    // value leaves both unchanged.
                    dateType = value; switch(dateType)
                    {
                        case DateType.USDate:
                            DateRule.DateFormat = "DateMMDDYY";
                            DateRule.DateOutputFormat = "DateMM_DD_YY";
                            break;
                        case DateType.InternationalDate:
                            DateRule.DateFormat = "DateDDMMYY";
                            DateRule.DateOutputFormat = "DateDD_MM_YY";
                            break;
                            
                    }
                    OnPropertyChanged("DateType");
                }
            }
        }

        public override string Norm(string value)
        {
            string s;
            // Throws OcrNormException when the date cannot be read, so the replacement below runs
            // only on success.
            s=base.Norm(value);
            //we only need to replace dot for USDate, since the use defines swedish culture but can not decide if date is in US format
            if (dateType == DateType.USDate)
                s = s.Replace(".", "/");
            return s;
        }


        #region ICloneable Members

        public override object Clone()
        {
            Date myobj = (Date)base.Clone();
            // Set through the property, so the setter's switch gives the clone's rule the formats
            // of its date type.
            myobj.DateType = this.dateType;
            return myobj;
        }
        #endregion
    }
}
