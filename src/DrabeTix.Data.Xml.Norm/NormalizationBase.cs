namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// The actions and sequences of a normalization. Sequences may share the normalization's
    /// actions: after loading, HandleReferences makes each shared action one object again.
    /// </summary>
    public class NormalizationBase
    {
        private NormActionList actions = new NormActionList();
        private NormSequenceList sequences = new NormSequenceList();

        public NormActionList Actions { get { return actions; } set { actions = value; } }

        public NormSequenceList Sequences { get { return sequences; } set { sequences = value; } }

        public void HandleReferences()
        {
            HandleReferences(true);
        }

        /// <summary>
        /// Gives every action and sequence this normalization, and puts in the place of each action
        /// of a sequence the action of Actions with its Id. With addActions, the actions that
        /// sequences hold and Actions lacks join Actions.
        /// </summary>
        public virtual void HandleReferences(bool addActions)
        {
            foreach (NormAction action in actions)
                action.Normalization = this;
            foreach (NormSequence sequence in sequences)
                HandleReferences(sequence, addActions);
        }

        private void HandleReferences(NormSequence sequence, bool addActions)
        {
            sequence.Normalization = this;
            for (int i = 0; i < sequence.Actions.Count; i++)
            {
                NormAction action = sequence.Actions[i];
                NormAction shared = FindById(action.Id);
                if (shared != null && !object.ReferenceEquals(shared, action))
                    sequence.Actions[i] = shared;
                else if (action is NormSequence)
                    HandleReferences((NormSequence)action, addActions);
                else if (shared == null && addActions)
                {
                    action.Normalization = this;
                    actions.Add(action);
                }
            }
        }

        private NormAction FindById(string id)
        {
            foreach (NormAction action in actions)
            {
                if (action.Id == id)
                    return action;
            }
            return null;
        }

        /// <summary>
        /// Takes in a clone of the sequence (a sequence of another normalization, such as a
        /// sample), under a name no sequence here bears unless replace puts it in the place of the
        /// sequence of that name; its actions join Actions.
        /// </summary>
        public NormSequence ImportSequence(NormSequence sequence, bool replace)
        {
            NormSequence copy = (NormSequence)sequence.Clone();
            NormSequence existing = sequences[copy.Name];
            if (existing != null && replace)
                sequences[sequences.IndexOf(existing)] = copy;
            else
            {
                if (existing != null)
                    copy.Name = sequences.GetUniqueName(copy.Name, 1);
                sequences.Add(copy);
            }
            HandleReferences(copy, true);
            return copy;
        }

        /// <summary>
        /// Adds the action to Actions, under a name no action bears unless replace puts it in the
        /// place of the action of that name.
        /// </summary>
        public NormAction ImportAction(NormAction action, bool replace)
        {
            action.Normalization = this;
            NormAction existing = actions[action.Name];
            if (existing != null && replace)
                actions[actions.IndexOf(existing)] = action;
            else
            {
                if (existing != null)
                    action.Name = actions.GetUniqueName(action.Name, 1);
                actions.Add(action);
            }
            return action;
        }
    }
}
