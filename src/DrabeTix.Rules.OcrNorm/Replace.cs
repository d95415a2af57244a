/*
 * Norm that runs a search-and-replace rule, mapping SearchFor and ReplaceWith onto the rule's old
 * and new values; Clone copies both onto the clone's new rule.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using DrabeTix.Rules.OcrNorm.OCRFormat;

namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("Replace normalization")]
    [DefaultProperty("SearchFor")]
    public class Replace : NormBase
    {
    public Replace ()
        {
            rule = new OCRFormat.Replace();
        }

        /// <summary>
        /// Typed view of the rule set in the constructor.
        /// </summary>
        private OCRFormat.Replace ReplaceRule
        {
            get { return rule as OCRFormat.Replace; }
        }

        [Category("StringRuleParameter")]
        [Description("Text to search in the value")]
        public string SearchFor
        {
            get { return ReplaceRule.OldValue; }
            set
            {
                if (ReplaceRule.OldValue != value)
                {
                    ReplaceRule.OldValue = value;
                    // Raised as "OldValue", the rule's name, not as "SearchFor", so listeners
                    // matching on names see that string.
                    OnPropertyChanged("OldValue");
                }
            }
        }

        [Category("StringRuleParameter")]
        [Description("Text to replace when the value has been found. Empty to ignore text")]
        public string ReplaceWith
        {
            get
            {
                return ReplaceRule.NewValue;
            }
            set
            {
                if (ReplaceRule.NewValue != value)
                {
                    ReplaceRule.NewValue = value;
                    // Raised as "NewValue", not "ReplaceWith".
                    OnPropertyChanged("NewValue");
                }
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            Replace myobj = (Replace)base.Clone();
            // Copied through the setters onto the fresh rule base.Clone created.
            myobj.SearchFor = SearchFor;
            myobj.ReplaceWith = ReplaceWith;
            return myobj;
        }

        #endregion
    }
}
