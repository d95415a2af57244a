/*
 * Chains StringBuffer blocks of one fixed capacity and turns a block and local offset into one
 * global offset: the block index times capacity, plus the local offset. Example with capacity 100:
 * local offset 5 in the third block gives 205, and GetString(205) reads block 2 at offset 5.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Core {
    [Serializable]
    class StringBuffers {
        int capacity = default(int);
        List<StringBuffer> BufferArray = new List<StringBuffer>();

        internal StringBuffers(int capacity) {
            this.capacity = capacity;
        }

        internal int AppendString(string documentLinks) {
            StringBuffer stringBuffer;
            if ((BufferArray.Count == 0) ||
                !(BufferArray[BufferArray.Count - 1].CanAppend(documentLinks.Length))) {
                stringBuffer = new DrabeTix.Act.Core.StringBuffer(capacity);
                BufferArray.Add(stringBuffer);
            } else {
                stringBuffer = BufferArray[BufferArray.Count - 1];
            }
            // A string needing capacity or more slots throws OverflowException even in a fresh
            // block.
            return stringBuffer.AppendDocumentLinks(documentLinks) + (BufferArray.Count - 1) * capacity;
        }

        internal string GetString(int offset) {
            var arrayIndex = offset / capacity;
            StringBuffer sb = BufferArray[arrayIndex];
            offset -= arrayIndex * capacity;
            return sb.GetString(offset);
        }

        /// <summary>
        /// Offsets stay valid because GetString divides by the original capacity, not by the shrunk
        /// one.
        /// </summary>
        internal void ReduceCapacity() {
            foreach (StringBuffer sb in BufferArray) {
                sb.ReduceCapacity();
            }
        }
    }
}
