/*
 * Chain of norms applied in list order, each taking the previous one's output; an OcrNormException
 * from any of them stops the chain and propagates to the caller. The bindable list reports its
 * changes as a NormSequence property change, and Clone deep-copies each norm into the clone's own
 * list.
 */
using System;
using System.ComponentModel;

namespace DrabeTix.Rules.OcrNorm
{
    public class StringRuleSequence: NormBase, ICloneable
    {
        NormBaseList normSequence;
        public StringRuleSequence()
        {
            this.normSequence = new NormBaseList();
            // Any add, remove or reset in the list is reported as a NormSequence change.
            normSequence.ListChanged += new ListChangedEventHandler(normSequence_ListChanged);
        }

        void normSequence_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged("NormSequence");
        }

        public override string Norm(string value)
        {
            // Overrides the base, so the sequence needs no rule of its own; an empty list returns
            // the value unchanged.
            foreach (IOcrNorm rule in normSequence)
            {
                value = rule.Norm(value);
            }
            return value;
        }

        public NormBaseList NormSequence
        {
            get { return normSequence; }
            // The ListChanged handler stays on the list made in the constructor; a list assigned
            // here is not subscribed.
            set { normSequence = value; }
        }

        #region ICloneable Members

        public override object Clone()
        {
            // base.Clone runs this constructor, so the copy starts with an empty, subscribed list.
            StringRuleSequence normSequence = (StringRuleSequence)base.Clone();
            foreach (NormBase rule in this.normSequence)
            {
                // Each norm copies its own settings; every add raises the clone's change event.
                normSequence.normSequence.Add(rule.Clone() as NormBase);
            }
            return normSequence;
        }

        #endregion
    }


    public class NormBaseList : BindingList<NormBase>
    {
        public NormBaseList()
        {
        }
    }

}
