/*
 * Packs strings into one ushort array, each stored as a length slot followed by its UTF-16 code
 * units, and returns the offset of the length slot for later reads. Example: with capacity 10,
 * appending "abc" at length 0 stores 3 in slot 0 and the characters in slots 1-3, returns 0 and
 * moves length to 4.
 */
using System;

namespace DrabeTix.Act.Core {
    [Serializable]
    class StringBuffer {
        int capacity;
        int length;
        ushort[] data;

        internal StringBuffer(int capacity) {
            this.length = 0;
            this.capacity = capacity;
            data = new ushort[capacity];
        }

        internal int Length {
            get {
                return length;
            }
        }

        internal string GetString(int offset) {
            ushort size = data[offset];
            char[] charData = new char[size];
            System.Buffer.BlockCopy(data, (offset + 1) * sizeof(ushort), charData, 0, size * sizeof(ushort));
            return new string(charData);
        }

        internal bool CanAppend(int size) {
            // Requires strictly more room than the current length plus size plus one prefix slot,
            // so after ReduceCapacity no append fits.
            return (size + 1 + length) < capacity;
        }

        internal int AppendDocumentLinks(string documentLinks) {
            if ((documentLinks.Length + 1 + Length) >= capacity) {
                throw new OverflowException("AppendDocumentLinks");
            }
            int result = Length;
            data[length] = (ushort)documentLinks.Length;
            System.Buffer.BlockCopy(documentLinks.ToCharArray(), 0, data, (length + 1) * sizeof(ushort), documentLinks.Length * sizeof(ushort));
            length += (documentLinks.Length + 1);
            return result;
        }

        internal void ReduceCapacity() {
            var newData = new ushort[length];
            System.Buffer.BlockCopy(data, 0, newData, 0, length * sizeof(ushort));
            data = newData;
            capacity = length;
        }
    }
}
