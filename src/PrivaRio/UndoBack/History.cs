namespace AlraVia.Cafe.UndoBack {
    /// <summary>
    /// Represents a History.
    /// </summary>
    public class History {
        /// <summary>
        /// Contains history objects.
        /// </summary>
        private object[] historyObjects;

        /// <summary>
        /// Contains present index.
        /// </summary>
        private int presentIndex;

        /// <summary>
        /// Contains begin index.
        /// </summary>
        private int beginIndex;

        /// <summary>
        /// Contains record count.
        /// </summary>
        private int count;

        /// <summary>
        /// Contains backward record count.
        /// </summary>
        private int backCount;

        /// <summary>
        /// This flag determines whether the Record skip function is used or not.
        /// </summary>
        private bool withSkip;

        /// <summary>
        /// Creates a new instance of the <c>History</c> class.
        /// </summary>
        /// <param name="size">The size(history count).</param>
        /// <param name="withSkip">Specifies a value to determine whether the skip function is used or not.</param>
        public History(int size, bool withSkip) {
            // The buffer is circular: once size items are stored, each new Add overwrites the
            // oldest one.
            historyObjects = new object[size];
            this.withSkip = withSkip;

            Reset();
        }

        /// <summary>
        /// Resets this history.
        /// </summary>
        public void Reset() {
            presentIndex = -1;
            beginIndex = 0;
            count = 0;
            backCount = 0;
            for (int i = 0; i < historyObjects.Length; i++) {
                historyObjects[i] = null;
            }
        }

        /// <summary>
        /// Add a object to this history.
        /// </summary>
        /// <param name="historyObject">A object.</param>
        public void Add(object historyObject) {
            // When the buffer is full, the start moves forward to drop the oldest item; otherwise
            // the count grows. In both cases, adding after an undo discards every redoable item,
            // because count is set to backCount.
            if (historyObjects.Length == backCount) {
                beginIndex = this.Increment(beginIndex);
            }
            else {
                backCount++;
                count = backCount;
            }
            // Starting from -1, the first Add lands in slot 0.
            presentIndex = Increment(presentIndex);
            historyObjects[presentIndex] = historyObject;
        }

        /// <summary>
        /// Undo action.
        /// </summary>
        /// <param name="peekOnly">Specifies if you just want to take a peek.</param>
        /// <returns>The object to be undone.</returns>
        public object Undo(bool peekOnly) {
            object retval = null;
            if (IsUndoable()) {
                // Without skip, undo returns the current item. With skip, it returns the item
                // before it, so the current position itself is never replayed.
                if (!withSkip) {
                    retval = historyObjects[presentIndex];
                }
                presentIndex = Decrement(presentIndex);
                if (withSkip) {
                    retval = historyObjects[presentIndex];
                }
                // A peek moves the index back to where it was and leaves backCount unchanged.
                if (peekOnly) {
                    presentIndex = Increment(presentIndex);
                }
                else {
                    backCount--;
                }
            }
            return retval;
        }

        /// <summary>
        /// Redo action.
        /// </summary>
        /// <param name="peekOnly">Specifies if you just want to take a peek.</param>
        /// <returns>The object to be redone.</returns>
        public object Redo(bool peekOnly) {
            object retval = null;
            if (IsRedoable()) {
                presentIndex = Increment(presentIndex);
                retval = historyObjects[presentIndex];
                if (peekOnly) {
                    presentIndex = Decrement(presentIndex);
                }
                else {
                    backCount++;
                }
            }
            return retval;
        }

        /// <summary>
        /// Gets the present index value.
        /// </summary>
        public int PresentIndex {
            get {
                return presentIndex;
            }
        }

        /// <summary>
        /// Gets the undo index value.
        /// </summary>
        public int UndoIndex {
            get {
                int index = -1;
                if (IsUndoable()) {
                    // Converts the physical ring position into a logical position counted from the
                    // oldest item; for example, size 5, begin 3 and present 1 give 1-3+5 = 3.
                    index = presentIndex - beginIndex;
                    if (index < 0) {
                        index = index + historyObjects.Length;
                    }
                    if (withSkip) {
                        // Decrement wraps using the buffer length, so if the logical index is 0
                        // the result is size-1, not -1.
                        index = Decrement(index);
                    }
                }
                return index;
            }
        }

        /// <summary>
        /// Gets the redo index value.
        /// </summary>
        public int RedoIndex {
            get {
                int index = -1;
                if (IsRedoable()) {
                    index = presentIndex - beginIndex;
                    if (index < 0) {
                        index = index + historyObjects.Length;
                    }
                    // Points to the logical slot after the present one, which is the item that
                    // Redo will return.
                    index = Increment(index);
                }
                return index;
            }
        }

        /// <summary>
        /// Determines if this history is undoable.
        /// </summary>
        /// <returns>True if this history is undoable.</returns>
        public bool IsUndoable() {
            if (!withSkip) {
                return backCount > 0;
            }
            else {
                // With skip, the first item only marks the starting position, so at least two
                // entries are needed before undo is possible.
                return backCount > 1;
            }
        }

        /// <summary>
        /// Determines if this history is redoable.
        /// </summary>
        /// <returns>True if this history is redoable.</returns>
        public bool IsRedoable() {
            return backCount < count;
        }

        /// <summary>
        /// Gets an object from this history.
        /// </summary>
        /// <param name="index">An index</param>
        /// <returns>The object at the specified index.</returns>
        public object this[int index] {
            get {
                object retval = null;
                // Indexes are logical (0 is the oldest item) and may point past backCount;
                // out-of-range indexes return null instead of throwing.
                if (0 <= index && index < count) {
                    int getIndex = beginIndex + index;
                    if (historyObjects.Length <= getIndex) {
                        getIndex = getIndex - historyObjects.Length;
                    }
                    retval = historyObjects[getIndex];
                }
                return retval;
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count {
            get {
                return count;
            }
        }

        /// <summary>
        /// Gets the backward count indicating the number that the redo function can be used.
        /// </summary>
        public int BackCount {
            get {
                int retval = backCount;
                if (withSkip) {
                    // With skip, the starting entry is not counted as undoable.
                    if (backCount > 0) {
                        retval--;
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Increments the index.
        /// </summary>
        /// <param name="index">An index.</param>
        /// <returns>A incremented index.</returns>
        private int Increment(int index) {
            if (historyObjects.Length - 1 == index) {
                index = 0;
            }
            else {
                index++;
            }
            return index;
        }

        /// <summary>
        /// Decrements the index.
        /// </summary>
        /// <param name="index">An index.</param>
        /// <returns>A decremented index.</returns>
        private int Decrement(int index) {
            if (index == 0) {
                index = historyObjects.Length - 1;
            }
            else {
                index--;
            }
            return index;
        }
    }
}
