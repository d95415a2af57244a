using AlraVia.Cafe.Events;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.UndoBack {
    /// <summary>
    /// The Back/Forward history
    /// </summary>
    public class NavigationHistory : History {
        /// <summary>
        /// Creates a new instance of the <c>NavigationHistory</c> class.
        /// </summary>
        /// <param name="size">The size(history count).</param>
        public NavigationHistory(int size) : base(size, true) {
        }

        /// <summary>
        /// Add a object to this history.
        /// </summary>
        /// <param name="historyObject">A history item object.</param>
        public void Add(NavigationHistoryItem navigationHistoryItem) {
            base.Add(navigationHistoryItem);
        }

        /// <summary>
        /// Undo action.
        /// </summary>
        /// <param name="peekOnly">Specifies if you just want to take a peek.</param>
        /// <returns>The event to be undone.</returns>
        public new NavigationHistoryItem Undo(bool peekOnly) {
            // create return
            NavigationHistoryItem navigationHistoryItem = new NavigationHistoryItem();

            // get current item and next item
            int undoIndex = UndoIndex;
            // The index is read before base.Undo moves the position, so this is the target item
            // and undoIndex+1 is the entry being left.
            NavigationHistoryItem thisHistory = this[undoIndex];
            NavigationHistoryItem previousHistory = this[undoIndex + 1];

            // process the selectopenevent
            if (thisHistory.SelectOpenEvent != null) {
                // The open event is replayed only when the document changes or the item has no
                // select event, so a repeated open is not sent for the same document.
                if (thisHistory.SelectEvent == null || previousHistory.SelectOpenEvent != thisHistory.SelectOpenEvent) {
                    // The stored events are changed in place, so their mode and area type stay set
                    // after this call, even on a peek.
                    thisHistory.SelectOpenEvent.Mode = SelectEventMode.Undo;
                    thisHistory.SelectOpenEvent.SelectedAreaType = AlraVia.Cafe.Config.AreaType.Unknown;
                    navigationHistoryItem.SelectOpenEvent = thisHistory.SelectOpenEvent;
                }
            }

            // process the selectevent
            if (thisHistory.SelectEvent != null) {
                thisHistory.SelectEvent.Mode = SelectEventMode.Undo;
                thisHistory.SelectEvent.SelectedAreaType = AlraVia.Cafe.Config.AreaType.Unknown;
                navigationHistoryItem.SelectEvent = thisHistory.SelectEvent;
            }

            // process the tabselectevent
            if (thisHistory.TabSelectEvent != null) {
                navigationHistoryItem.TabSelectEvent = thisHistory.TabSelectEvent;
            }

            // The returned item is built before this point, so a peek returns the same events
            // without moving the position.
            if (!peekOnly) {
                base.Undo(peekOnly);
            }

            return navigationHistoryItem;
        }

        /// <summary>
        /// Redo action.
        /// </summary>
        /// <param name="peekOnly">Specifies if you just want to take a peek.</param>
        /// <returns>The event to be redone.</returns>
        public new NavigationHistoryItem Redo(bool peekOnly) {
            // create return
            NavigationHistoryItem navigationHistoryItem = new NavigationHistoryItem();

            // get current item and next item
            int redoIndex = RedoIndex;
            // redoIndex-1 is the current entry; when nothing can be redone, both lookups return
            // null and reading thisHistory's events throws.
            NavigationHistoryItem thisHistory = this[redoIndex];
            NavigationHistoryItem nextHistory = this[redoIndex - 1];

            if (thisHistory.SelectOpenEvent != null) {
                // As in Undo, an open event shared with the current entry is not sent again.
                if (nextHistory == null || nextHistory.SelectOpenEvent != thisHistory.SelectOpenEvent) {
                    thisHistory.SelectOpenEvent.Mode = SelectEventMode.Redo;
                    thisHistory.SelectOpenEvent.SelectedAreaType = AlraVia.Cafe.Config.AreaType.Unknown;
                    navigationHistoryItem.SelectOpenEvent = thisHistory.SelectOpenEvent;
                }
            }

            if (thisHistory.SelectEvent != null) {
                thisHistory.SelectEvent.Mode = SelectEventMode.Redo;
                thisHistory.SelectEvent.SelectedAreaType = AlraVia.Cafe.Config.AreaType.Unknown;
                navigationHistoryItem.SelectEvent = thisHistory.SelectEvent;
            }

            if (thisHistory.TabSelectEvent != null) {
                navigationHistoryItem.TabSelectEvent = thisHistory.TabSelectEvent;
            }

            if (!peekOnly) {
                base.Redo(peekOnly);
            }

            return navigationHistoryItem;
        }

        /// <summary>
        /// Gets a item from this history.
        /// </summary>
        /// <param name="index">An index.</param>
        /// <returns>The item at the specified index.</returns>
        public new NavigationHistoryItem this[int index] {
            get {
                // Returns null both for out-of-range indexes and for stored objects that are not
                // navigation items.
                return base[index] as NavigationHistoryItem;
            }
        }
    }
}
