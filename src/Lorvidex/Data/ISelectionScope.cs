/*
 * Scope that holds a single SelectedItem. It raises Changing and Changed events around selection
 * changes, and SelectItem and DeselectItem report their outcome as a bool.
 */
using System;

namespace Lorvidex.Data
{
    public interface ISelectionScope
    {
        event EventHandler<SelectionScopeChangedEventArgs> SelectedItemChanging;
        event EventHandler<SelectionScopeChangedEventArgs> SelectedItemChanged;

        ISelectable SelectedItem { get;}
        bool HasSelectedItem { get;}
        bool IsSelectedItem(ISelectable item);
        bool SelectItem(ISelectable item);
        bool DeselectItem(ISelectable item);
    }
}
