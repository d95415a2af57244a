/*
 * Bindable phrase list that can deep-copy itself, plus the case-insensitive comparer used to sort
 * and search phrases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeTix.Rules.OcrNorm
{
    public class PhraseValues:BindingList<PhraseValue>, ICloneable
    {
        public PhraseValues()
            : base()
        {
        }

        /// <summary>
        /// Wraps the given list rather than copying it.
        /// </summary>
        public PhraseValues(IList<PhraseValue>  list)
            : base(list)
        {
        }


        #region ICloneable Members

        public object Clone()
        {
            PhraseValues values = new PhraseValues();
            foreach (PhraseValue value in this)
            {
                // Each entry is copied, so edits to the clone leave the source entries untouched.
                values.Add(value.Clone());
            }
            return values;
        }

        #endregion
    }

    public class PhraseValueComparer : IComparer<PhraseValue>
    {
        System.Collections.CaseInsensitiveComparer caseInsensitiveComparer = new System.Collections.CaseInsensitiveComparer();
        #region IComparer<PhraseValue> Members

        public int Compare(PhraseValue x, PhraseValue y)
        {
            // Compares only Phrase and ignores case and Value, e.g. "kr" and "KR" compare equal.
            return caseInsensitiveComparer.Compare(x.Phrase, y.Phrase);
        }

        #endregion
    }
}
