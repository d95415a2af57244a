/*
 * Wraps the amount format rule as a named norm; each new instance, including one made by the base
 * Clone, builds its own rule.
 */
using System;
using DrabeTix.Rules.OcrNorm.OCRFormat;

namespace DrabeTix.Rules.OcrNorm
{
    [OcrNorm("Amount normalization")]
    public class Amount : NormBase
    {
        public Amount()
        {
            rule = new OCRFormat.Amount();
        }

        #region ICloneable Members

        public override object Clone()
        {
            Amount myobj=(Amount)base.Clone();
            return myobj;
        }

        #endregion
    }
}
