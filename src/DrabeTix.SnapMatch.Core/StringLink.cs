using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Mapping StringBuffers Nr auf Feature-Indizes
    /// </summary>
    [Serializable]
    public struct StringLink
    {
        /// <summary>
        /// A negative key has meaning only to StringLinkValueComparer, which treats it as the
        /// search value.
        /// </summary>
        private int key;//Key = StringBuffer-Nr
        private int id;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="linkString">der zu speichernde (zu referenzierende) String (indirekt)</param>
        /// <param name="linkId">Id des Index-Features; -1 für Wildcard-Features (Wortanfangssuche)</param>
        public StringLink(int linkString, int linkId)
        {
            this.key = linkString;
            this.id = linkId;
        }

        /// <summary>
        /// indirekt der referenzierte String
        /// </summary>
        public int Key
        {
            get { return key; }
        }

        /// <summary>
        /// Id des Index-Features; -1 für Wildcard-Features (Wortanfangssuche)
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        #region Persistence

        /// <summary>
        /// Schreibt die Instanz in den Stream bzw. liest die Instanz aus dem Stream
        /// </summary>
        /// <param name="stream">Stream, aus dem gelesen bzw. in den geschrieben werden soll</param>
        /// <param name="write">true, um Instanz in den Stream zu schreiben; false, um sie daraus zu lesen</param>
        public void ReadWrite(Stream stream, bool write)
        {
            // Key then Id is the stream layout; reading and writing must keep this order.
            Persistence.ReadWrite(stream, write, ref key);
            Persistence.ReadWrite(stream, write, ref id);
        }

        #endregion Persistence
    }

    /// <summary>
    /// Vergleichsobjekt für StringLink
    /// </summary>
    [Serializable]
    public class StringLinkComparer : Comparer<StringLink>
    {
        Features features;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="features">Feature object</param>
        public StringLinkComparer(Features features)
        {
            this.features = features;
        }

        /// <summary>
        /// Feature object
        /// </summary>
        public Features Features
        {
            get { return features; }
        }

        #region IComparer<StringLink> Members

        /// <summary>
        /// Orders links by the text their keys point to, using invariant culture and
        /// Definitions.StdCompareOption. Two links with different keys but equal text compare as 0.
        /// </summary>
        public override int Compare(StringLink x, StringLink y)
        {
            var xString = features.StringBuffers.GetString(x.Key);
            var yString = features.StringBuffers.GetString(y.Key);

            return string.Compare(xString, yString, CultureInfo.InvariantCulture, Definitions.StdCompareOption);
        }

        #endregion

    }

    /// <summary>
    /// Vergleichsobjekt zum Suchen eines speziellen Features
    /// </summary>
    [Serializable]
    public class StringLinkValueComparer : Comparer<StringLink>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="stringLinkComparer">ein StringLink-Comparer</param>
        /// <param name="searchValue">der gesuchte String (Feature)</param>
        public StringLinkValueComparer(object stringLinkComparer, string searchValue)
        {
            // The argument must be a StringLinkComparer; for any other type "as" yields null and
            // reading Features throws. Taking the features from it makes lookups resolve keys
            // against the same buffers the list was sorted with.
            this.features = (stringLinkComparer as StringLinkComparer).Features;
            this.searchValue = searchValue;
        }

        protected Features features;
        protected string searchValue;

        #region IComparer<StringLink> Members

        public override int Compare(StringLink x, StringLink y)
        {
            // A negative key stands for searchValue, so a probe link such as new StringLink(-1, 0)
            // can be compared against stored links without adding its text to the buffers. Using
            // the same culture and options as StringLinkComparer keeps the search consistent with
            // the sort order.
            var xString = x.Key >= 0 ? features.StringBuffers.GetString(x.Key) : searchValue;
            var yString = y.Key >= 0 ? features.StringBuffers.GetString(y.Key) : searchValue;

            return string.Compare(xString, yString, CultureInfo.InvariantCulture, Definitions.StdCompareOption);
        }

        #endregion

    }

}
