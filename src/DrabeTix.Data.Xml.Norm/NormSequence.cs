using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// A norm action made of actions: run one after the other (sequential), each on the result of
    /// the one before, or tried in turn on the input until one succeeds (firstOf).
    /// </summary>
    [NormActionDescriptor("DrabeTix.Data.Xml.Norm.Design.NormSequenceDescriptor,DrabeTix.Data.Xml.Norm.Design")]
    public class NormSequence : NormAction
    {
        public enum SequenceMode
        {
            sequential,
            firstOf
        }

        private NormActionList actions = new NormActionList();
        private SequenceMode mode = SequenceMode.sequential;

        public NormSequence()
        {
            actions.ListChanged += new ListChangedEventHandler(actions_ListChanged);
        }

        /// <summary>
        /// The sequence belongs to the normalization; adding it to Sequences is the caller's.
        /// </summary>
        public NormSequence(NormalizationBase norm)
            : this()
        {
            this.norm = norm;
            this.Name = norm == null ? "Sequence1" : norm.Sequences.GetUniqueName("Sequence", 1);
        }

        public NormSequence(NormalizationBase norm, string name)
            : this()
        {
            this.norm = norm;
            this.Name = name;
        }

        [XmlAttribute]
        public SequenceMode Mode { get { return mode; } set { if (mode != value) { mode = value; OnPropertyChanged("Mode"); } } }

        public NormActionList Actions
        {
            get { return actions; }
            set
            {
                actions.ListChanged -= new ListChangedEventHandler(actions_ListChanged);
                actions = value;
                actions.ListChanged += new ListChangedEventHandler(actions_ListChanged);
            }
        }

        private void actions_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged("Actions");
        }

        /// <summary>
        /// Sequential: the first failure stops the run and is returned. FirstOf: the first success
        /// is returned, else a failure with the input.
        /// </summary>
        public override NormResult Normalize(string value)
        {
            if (mode == SequenceMode.firstOf)
            {
                NormResult failed = null;
                foreach (NormAction action in actions)
                {
                    NormResult result = action.Normalize(value);
                    if (result.Succeeded)
                        return result;
                    if (failed == null)
                        failed = result;
                }
                if (failed == null)
                    return new NormResult(value);
                return CheckErrorMessage(new NormResult(value, failed.Message));
            }
            foreach (NormAction action in actions)
            {
                NormResult result = action.Normalize(value);
                if (!result.Succeeded)
                    return CheckErrorMessage(result);
                value = result.Value;
            }
            return new NormResult(value);
        }

        /// <summary>
        /// The clone's actions follow those its own constructor made, each a clone of this one's.
        /// </summary>
        public override object Clone()
        {
            NormSequence clone = (NormSequence)base.Clone();
            clone.mode = mode;
            foreach (NormAction action in actions)
                clone.actions.Add((NormAction)action.Clone());
            return clone;
        }
    }

    /// <summary>
    /// Sequences by position or by name (null when no sequence has the name).
    /// </summary>
    public class NormSequenceList : BindingList<NormSequence>
    {
        public NormSequence this[string name]
        {
            get
            {
                foreach (NormSequence sequence in this)
                {
                    if (sequence.Name == name)
                        return sequence;
                }
                return null;
            }
        }

        public string GetUniqueName(string baseName, int start)
        {
            for (int i = start; ; i++)
            {
                if (this[baseName + i] == null)
                    return baseName + i;
            }
        }
    }
}
