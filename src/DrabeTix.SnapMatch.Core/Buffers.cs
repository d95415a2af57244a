using System;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// A chain of equally sized Buffer objects addressed by one global offset: bufferIndex *
    /// capacity + local offset. Only the last buffer receives appends, so offsets already handed
    /// out stay valid.
    /// </summary>
    [Serializable]
    class Buffers
    {
        internal List<Buffer> BufferArray = new List<Buffer>();

        private int capacity;

        internal Buffers(int capacity)
        {
            this.capacity = capacity;
        }

        /// <summary>
        /// Einfügen des Arrays an die nächste verfügbare freie Stelle
        /// </summary>
        /// <param name="documentLinks">Array der DocumentIDs</param>
        /// <returns>der Offset der eingefügten Elemente in diesen Puffer</returns>
        internal int AppendDocumentLinks(int[] documentLinks)
        {
            Buffer buffer;
            // A new buffer is started when the last one lacks room for the links plus their head
            // slot.
            if (BufferArray.Count == 0 || !(BufferArray[BufferArray.Count-1].CanAppend(documentLinks.Length)))
            {
                buffer = new Buffer(this.capacity);
                BufferArray.Add(buffer);
            }
            else
            {
                buffer = BufferArray[BufferArray.Count-1];
            }

            int offset = buffer.AppendDocumentLinks(documentLinks);
            // For example, capacity 1000 and local offset 17 in the third buffer give 2017.
            offset += (BufferArray.Count - 1) * this.capacity;

            return offset;
        }

        /// <summary>
        /// Holen der DocumentIDs aus dem Puffer
        /// </summary>
        /// <param name="offset">Wert des Offset</param>
        /// <returns>DocumentIDs</returns>
        internal int[]  GetDocumentLinks(int offset)
        {
            int i;

            // Reverses the global offset: 2017 with capacity 1000 gives buffer 2, local offset 17.
            // The chain capacity is used rather than each buffer's own, so buffers shrunk by
            // ReduceCapacity still resolve.
            i = offset / this.capacity;
            Buffer buffer = BufferArray[i];
            offset -= (i * this.capacity);

            return buffer.GetDocumentLinks(offset);
        }

        /// <summary>
        /// löscht eine DocumentID an Stelle offset aus dem Puffer
        /// </summary>
        /// <param name="offset">Speicherplatz des Values</param>
        /// <param name="documentLink">das zu löschende Element</param>
        /// <returns>die Kapazität des Puffers nach dem Löschen</returns>
        internal int RemoveDocumentLink(int offset, int documentLink)
        {
            int i = offset / this.capacity;
            Buffer buffer = BufferArray[i];
            offset -= (i * this.capacity);

            return buffer.RemoveDocumentLink(offset, documentLink);
        }

        internal void ReduceCapacity()
        {
            foreach (Buffer buffer in BufferArray)
            {
                buffer.ReduceCapacity();
            }
        }

        #region Persistence

        /// <summary>
        /// Schreibt die Instanz in den Stream bzw. liest die Instanz aus dem Stream
        /// </summary>
        /// <param name="stream">Stream, aus dem gelesen bzw. in den geschrieben werden soll</param>
        /// <param name="write">true, um Instanz in den Stream zu schreiben; false, um sie daraus zu lesen</param>
        internal void ReadWrite(Stream stream, bool write)
        {
            // capacity comes first because reading needs it to construct the buffers; the count
            // and then each buffer follow in order.
            Persistence.ReadWrite(stream, write, ref capacity);

            int count = BufferArray.Count;
            Persistence.ReadWrite(stream, write, ref count);

            if (!write)
            {
                // Reading replaces all buffers held before.
                BufferArray.Clear();
                for (int i = 0; i < count; i++)
                {
                    BufferArray.Add(new Buffer(this.capacity));
                }
            }

            foreach (Buffer buffer in BufferArray)
            {
                buffer.ReadWrite(stream, write);
            }
        }

        #endregion Persistence
    }
}
