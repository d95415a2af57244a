using System;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Knoten einer verketteten Liste beinhaltet DocumentLinks eines Features
    /// </summary>
    [Serializable]
    class Buffer
    {
        /// <summary>
        /// Layout of data: each entry starts at its offset with either a count followed by that
        /// many links, or, for a single link x, just ~x, which is negative for any x &gt;= 0. For
        /// example, appending {3,7} and then {5} gives 2,3,7,-6. int.MinValue marks an emptied
        /// single entry, and int.MaxValue marks a removed link inside a longer entry.
        /// </summary>
        private int capacity;
        private int length;
        private int[] data;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="capacity">die Puffergröße</param>
        internal Buffer(int capacity)
        {
            this.length = 0;
            this.capacity = capacity;
            this.data = new int[capacity];
        }

        /// <summary>
        /// Holen der DocumentIDs aus dem Puffer
        /// </summary>
        /// <param name="offset">Offset in diesem Buffer</param>
        /// <returns>DocumentIDs</returns>
        internal int[] GetDocumentLinks(int offset)
        {
            // den Offset in dem Puffer, hole die Anzahl der einzelnen Werte
            int dataLength = data[offset];
            // A negative head means a one-link entry. int.MinValue reads as empty; any other value
            // v gives ~v, so -6 gives 5.
            if (dataLength < 0)
            {
                // ist genau ein negatives Element enthalten, liefere die Positivdarstellung davon, andernfalls ein leeres Array
                if (dataLength == int.MinValue)
                    return new int[0];
                else
                    return new int[] { ~dataLength };
            }

            // andernfalls liefere ein neues Array mit den gesuchten Array-Werten 
            int[] result = new int[dataLength];
            // kopiere die Array-Bytes ab der Position offset+1 bis dataLength
            System.Buffer.BlockCopy(src: data, srcOffset: (offset + 1) * 4, dst: result, dstOffset: 0, count: dataLength * 4);

            // entferne die mit int.MaxValue markierten Werte aus dem Resultat (d.h. die noch an der alten Stelle stehende
            // gelöschte Werte (nur zum Movieren, mit Integer.MaxValue markiert); damit sind sie verschoben worden
            int deleteCount = 0;
            // Removed markers are counted first so the trimmed array can be sized exactly. The
            // count head still includes them.
            foreach (int docLink in result)
            {
                if (docLink == int.MaxValue)
                    deleteCount++;
            }
            if (deleteCount > 0)
            {
                int[] tmpResult = new int[dataLength - deleteCount];
                int ct = 0;
                foreach (int docLink in result)
                {
                    if (docLink != int.MaxValue)
                        tmpResult[ct++] = docLink;
                }
                result = tmpResult;
            }

            return result;
        }

        /// <summary>
        /// können die Elemente in diesen Puffer eingefügt werden?
        /// </summary>
        /// <param name="size">Anzahl der Einfügeelemente</param>
        /// <returns>true, wenn die Kapazität des Puffers eingehalten wird, andernfalls false</returns>
        internal bool CanAppend(int size)
        {
            // The comparison is strict and also reserves one slot for the head. With capacity 10
            // and length 5, three links fit (3+1+5=9) but four do not, so the last slot always
            // stays free. After ReduceCapacity this always returns false.
            return size + 1 + length < capacity;
        }

        /// <summary>
        /// Einfügen des Arrays an die nächste verfügbare freie Stelle
        /// </summary>
        /// <param name="documentLinks">Array der DocumentIDs</param>
        /// <returns>der erste Offset der eingefügten Elemente in diesen Puffer</returns>
        internal int AppendDocumentLinks(int[] documentLinks)
        {
            // This is the same test as CanAppend. A list whose length plus head reaches the
            // capacity of an empty buffer can never be stored and throws here.
            if(documentLinks.Length + 1 + Length >= capacity)
                throw new System.OverflowException($"Overflow AppendDocumentLinks: documentLinks.Length: {documentLinks.Length} + 1 + Length: {Length} >= capacity: {capacity}");

            int oldLength = Length;

            // falls der Buffer nur ein einziges negatives Element enthalten soll, ersetze das Element durch die Negativdarstellung,
            // andernfalls hänge die Elemente an den Buffer an
            if (documentLinks.Length == 1)
            {
                // A single link takes one slot with no count. The complement keeps it apart from
                // count heads, which are never negative.
                data[length++] = ~documentLinks[0];
                return oldLength;
            }

            // An empty array still takes one slot with count 0 and reads back as an empty array.
            data[length] = documentLinks.Length;
            // kopiere die neuen Array-Elemente in den Buffer ab der Position length
            System.Buffer.BlockCopy(src: documentLinks, srcOffset: 0, dst: data, dstOffset: (length + 1) * 4, count: documentLinks.Length * 4);
            length += documentLinks.Length + 1;

            return oldLength;
        }

        /// <summary>
        /// löscht eine DocumentID an Stelle offset aus dem Puffer
        /// </summary>
        /// <param name="offset">Speicherplatz des Values</param>
        /// <param name="documentLink">das zu löschende Element</param>
        /// <returns>die Kapazität des Puffers nach dem Löschen</returns>
        internal int RemoveDocumentLink(int offset, int documentLink)
        {
            // den Offset in dem Puffer, hole die Anzahl der einzelnen Werte
            int dataLength = data[offset];

            // This local shadows the field. The result is the number of links still present in the
            // entry, not a capacity.
            int capacity = 0;

            // falls der Puffer gelöscht werden soll, lösche das letzte Element bzw. setze es auf
            // die Negativ-Darstellung beim letztem Element; ansonsten movieren
            if (dataLength < 0)
            {
                // For a single entry, a match marks it empty with int.MinValue and returns 0;
                // otherwise it is left as is and 1 is returned.
                if (documentLink == ~dataLength)
                    data[offset] = int.MinValue;
                else
                    capacity = 1;
            }
            else
            {
                // Removed links stay in place as int.MaxValue, and the count head is left
                // unchanged. Links greater than the removed one are lowered by one. For example,
                // entry 3,2,5,9 minus 5 becomes 3,2,MaxValue,8 and returns 2.
                int endValue = offset + dataLength + 1;

                // setze die Elemente auf den markierten Wert Integer.MaxValue
                for (int i = offset + 1; i < endValue; i++)
                {
                    if (data[i] == documentLink)
                        data[i] = int.MaxValue;
                    else
                    {
                        if (data[i] > documentLink)
                        {
                            if (data[i] != int.MaxValue)
                                data[i] = data[i] - 1;
                        }
                        if (data[i] != int.MaxValue)
                            capacity++;
                    }
                }
            }

            return capacity;
        }

        /// <summary>
        /// Punkt auf die letzte vom Puffer eingenommene Stelle
        /// </summary>
        internal int Length
        {
            get { return length; }
        }

        /// <summary>
        /// verkleinert den Puffer auf die eingenommene Stelle (-> wird z. B. gebraucht für Auslagern)
        /// </summary>
        internal void ReduceCapacity()
        {
            // neues Array, verkleinern des aktuell genutzen Bereichs eines Array
            int[] newData = new int[length];
            // kopiere die ersten length Array-Elemente
            System.Buffer.BlockCopy(src: data, srcOffset: 0, dst: newData, dstOffset: 0, count: length * sizeof(int));
            // From here on the buffer holds only its used part, so CanAppend always returns false.
            data = newData;
            capacity = length;
        }

        #region Persistence

        /// <summary>
        /// Schreibt die Instanz in den Stream bzw. liest die Instanz aus dem Stream
        /// </summary>
        /// <param name="stream">Stream, aus dem gelesen bzw. in den geschrieben werden soll</param>
        /// <param name="write">true, um Instanz in den Stream zu schreiben; false, um sie daraus zu lesen</param>
        internal void ReadWrite(Stream stream, bool write)
        {
            // capacity is not written; after a read it keeps the value passed to the constructor,
            // while data takes the stored array.
            Persistence.ReadWrite(stream, write, ref length);
            Persistence.ReadWrite(stream, write, ref data);
        }

        #endregion Persistence
    }
}
