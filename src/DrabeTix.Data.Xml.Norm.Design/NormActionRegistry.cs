/*
 * Keeps one NormActionDescription per action type, which callers look up through the
 * ActionDescriptors dictionary.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Data.Xml.Norm.Design
{
    public class NormActionRegistry
    {
        public void Register(NormActionDescription actionDescriptor)
        {
            // The indexer assignment replaces any earlier description for the same ActionType
            // instead of throwing.
            actionDescriptors[actionDescriptor.ActionType] = actionDescriptor;
        }

        public Dictionary<System.Type, NormActionDescription>  ActionDescriptors
        {
            get { return actionDescriptors; }
        }
        private Dictionary<System.Type, NormActionDescription> actionDescriptors =
            new Dictionary<Type, NormActionDescription>();
    }
}
