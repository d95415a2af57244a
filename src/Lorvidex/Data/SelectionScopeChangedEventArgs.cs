/*
 * Event data carrying the selection before and after a change. Both values are fixed in the
 * constructor, and either may be null.
 */
using System;

namespace Lorvidex.Data
{
    public class SelectionScopeChangedEventArgs : EventArgs
    {
        public SelectionScopeChangedEventArgs(ISelectable previousSelection, ISelectable newSelection)
        {
            PreviousSelection = previousSelection;
            NewSelection = newSelection;
        }

        public ISelectable NewSelection { get; }
        public ISelectable PreviousSelection { get; }
    }
}
