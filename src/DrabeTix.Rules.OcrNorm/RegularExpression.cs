/*
 * Norm that applies a regular expression rule and exposes the rule's expression and output format
 * as designer properties. Both properties read and write the rule directly and raise a change only
 * when the value differs. Clone copies both settings onto the clone's own rule through the
 * setters.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using DrabeTix.Rules.OcrNorm.OCRFormat;

namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("RegularExpression normalization")]
    [DefaultProperty("Expression")]
    public class RegularExpression : NormBase
    {
        public RegularExpression ()
        {
            rule = new OCRFormat.RegularExpression();
        }

        /// <summary>
        /// Typed view of the rule set in the constructor.
        /// </summary>
        private OCRFormat.RegularExpression RegularExpressionRule
        {
            get { return rule as OCRFormat.RegularExpression;}
        }

        [Category("StringRuleParameter")]
        [Description("Regular Expression to apply to the text")]
        public string Expression
        {
            get { return RegularExpressionRule.Expression; }
            set
            {
                // Raises only when the rule's current expression differs.
                if (RegularExpressionRule.Expression != value)
                {
                    RegularExpressionRule.Expression = value;
                    OnPropertyChanged("Expression");
                }
            }
        }

        [Category("StringRuleParameter")]
        [Description("Format string describing how the value will be transformed")]
        public string OutputFormat
        {
            get { return RegularExpressionRule.OutputFormat; }
            set
            {
                // Unchanged format raises no event.
                if (RegularExpressionRule.OutputFormat != value)
                {
                    RegularExpressionRule.OutputFormat = value;
                    OnPropertyChanged("OutputFormat");
                }
            }
        }


        #region ICloneable Members

        public override object Clone()
        {
            RegularExpression myobj = (RegularExpression)base.Clone();
            // Through the setters, because the instance base.Clone made has a new rule without
            // these settings.
            myobj.Expression = Expression;
            myobj.OutputFormat = OutputFormat;
            return myobj;
        }

        #endregion
    }
}
