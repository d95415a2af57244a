using System;

namespace Lorvidex.Data
{
    /// <summary>
    /// The selection scope that the aspect manager registers (written from its callers): holds the
    /// one selected item of the scope; a change raises SelectedItemChanging, then
    /// SelectedItemChanged.
    /// </summary>
    public class SelectionScope : ISelectionScope
    {
        public event EventHandler<SelectionScopeChangedEventArgs> SelectedItemChanging;
        public event EventHandler<SelectionScopeChangedEventArgs> SelectedItemChanged;

        public ISelectable SelectedItem { get; private set; }

        public bool HasSelectedItem
        {
            get { return this.SelectedItem != null; }
        }

        public bool IsSelectedItem(ISelectable item)
        {
            return item != null && object.Equals(this.SelectedItem, item);
        }

        /// <summary>Selects the item (null clears the selection); false when it is selected already.</summary>
        public bool SelectItem(ISelectable item)
        {
            if (object.Equals(this.SelectedItem, item))
            {
                return false;
            }
            ISelectable previous = this.SelectedItem;
            SelectionScopeChangedEventArgs args = new SelectionScopeChangedEventArgs(previous, item);
            this.SelectedItemChanging?.Invoke(this, args);
            this.SelectedItem = item;
            this.SelectedItemChanged?.Invoke(this, args);
            return true;
        }

        /// <summary>Clears the selection if the item is the selected one.</summary>
        public bool DeselectItem(ISelectable item)
        {
            return this.IsSelectedItem(item) && this.SelectItem(null);
        }
    }
}
