using System;
using System.Globalization;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Verweis auf einen von der InvertedIndex-Klasse verwalteten Datensatz
    /// </summary>
    [Serializable]
    public class RecordReference
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public RecordReference()
        {
            // New references start active until IsActive is set or a stream is read.
            isActive = true;
        }

        #region Properties

        private int documentID;
        private string recordName;
        private int documentNameInteger;
        private bool isActive;
        private long recordId;

        /// <summary>
        /// Dokument-ID
        /// </summary>
        public int DocumentId
        {
            get { return documentID; }
            set { documentID = value; }
        }

        /// <summary>
        /// Ist der Datensatz aktiv?
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Eindeutige Id des Datensatzes
        /// </summary>
        public long RecordID
        {
            get { return recordId; }
            set { recordId = value; }
        }

        /// <summary>
        /// Datensatz-Name
        /// </summary>
        public string DocumentName
        {
            // Returns the text name if one is stored, otherwise the numeric name in invariant
            // culture. A fresh instance therefore reports "0".
            get
            {
                if (recordName != null)
                {
                    return recordName;
                }
                else
                {
                    return documentNameInteger.ToString(CultureInfo.InvariantCulture);
                }
            }
            // A name that parses as int is stored as a number, so "0042" reads back as "42". A
            // null fails to parse and clears the text name, so the previously stored number shows
            // again.
            set
            {
                if (int.TryParse(value, out int documentNameNumber))
                {
                    documentNameInteger = documentNameNumber;
                    recordName = null;
                }
                else
                {
                    recordName = value;
                }
            }
        }

        #endregion Properties

        #region Persistence

        /// <summary>
        /// Schreibt die Instanz in den Stream bzw. liest die Instanz aus dem Stream
        /// </summary>
        /// <param name="stream">Stream, aus dem gelesen bzw. in den geschrieben werden soll</param>
        /// <param name="write">true, um Instanz in den Stream zu schreiben; false, um sie daraus zu lesen</param>
        public void ReadWrite(Stream stream, bool write)
        {
            // The field order here is the stream layout. Reading and writing share this sequence,
            // so reordering or inserting a field makes earlier streams unreadable.
            Persistence.ReadWrite(stream, write, ref documentID);
            Persistence.ReadWrite(stream, write, ref recordName);
            Persistence.ReadWrite(stream, write, ref documentNameInteger);
            Persistence.ReadWrite(stream, write, ref isActive);
            Persistence.ReadWrite(stream, write, ref recordId);
        }

        #endregion Persistence
    }
}
