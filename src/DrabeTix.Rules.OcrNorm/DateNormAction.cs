/*
 * Date normalization inside a norm action. The date type chooses the input and output format names
 * of the date rule; the setter's switch is the only place they are set, and only when the type
 * actually changes. Normalize resets and runs the rule, and for US dates turns dots into slashes
 * in the result. Clone reapplies the date type through the property.
 */
using System;
using DrabeTix.Data.Xml.Norm;
using System.Xml.Serialization;
using DrabeTix.Rules.OcrNorm.OCRFormat;
using System.ComponentModel;

namespace DrabeTix.Rules.OcrNorm
{
    [NormActionDescriptor("DrabeTix.Rules.OcrNorm.Design.DateNormActionDescriptor,DrabeTix.Rules.OcrNorm")]
    public class DateNormAction : NormAction
    {
        /// <summary>
        /// Starts at the enum's default value; the rule's formats follow only once the setter sees
        /// a different value.
        /// </summary>
        DateType dateType;
        private OCRFormat.Date rule = new OCRFormat.Date();

        public DateNormAction()
            : base()
        {
        }

        public DateNormAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        public override NormResult Normalize(string value)
        {
            // Reset because the same rule serves every call.
            rule.Reset();
            string result;
            result = rule.Interpret(value);
            // Negative status returns the input unchanged with the action's error message.
            if (rule.Status < 0)
                return new NormResult(value, ErrorMessage);
            else
            {
                // US output only: dots become slashes, e.g. "12.31.99" becomes "12/31/99".
                if ( dateType == DateType.USDate )
                    result = result.Replace(".", "/");
                return CheckErrorMessage(new NormResult(result));
            }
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
                // Unchanged values skip the switch and the event; a type not listed in the switch
                // leaves the formats as they were.
                if (dateType != value)
                {
                    dateType = value; switch (dateType)
                    {
                        case DateType.USDate:
                            // Month first for US input and output.
                            rule.DateFormat = "DateMMDDYY";
                            rule.DateOutputFormat = "DateMM_DD_YY";
                            break;
                        case DateType.InternationalDate:
                            // Day first for international input and output.
                            rule.DateFormat = "DateDDMMYY";
                            rule.DateOutputFormat = "DateDD_MM_YY";
                            break;

                    }
                    OnPropertyChanged("DateType");
                }
            }
        }
        public override object Clone()
        {
            // Set through the property, so the setter's switch gives the clone's rule the formats
            // of its date type.
            DateNormAction myobj = (DateNormAction)(object)base.Clone();
            myobj.DateType = dateType;
            return myobj;
        }
    }
}
