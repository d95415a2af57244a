using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.USE
{
    /// <summary>
    /// Das Suchergebnis.
    /// </summary>
    public class SearchResult
    {
        /// <summary>
        /// Bezeichnung, auch als Entitaetenname bekannt, z.B. 'VatID'.
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// Der Wert, technisch gesehen der Inhalt, z.B. 'DE3654789'.
        /// </summary>
        public string Value { get; set; } = "";

        /// <summary>
        /// Pruefbereich.
        /// </summary>
        public Rectangle Zone { get; set; } = Rectangle.Empty;

        /// <summary>
        /// Die Ocr-Zuverlaessigkeit oder Ocr-Confidence von 0 ... 100 Prozent.
        /// </summary>
        public int Confidence { get; set; }

        /// <summary>
        /// Naehere Erlaeuterung zum Prüfwert.
        /// </summary>
        public SearchResult key;

        /// <summary>
        /// Kurzform aus dem Suchergebnis.
        /// </summary>
        public List<SearchResult> DiagResults
        {
            // The list is created with the object and never replaced, so callers add to it
            // directly.
            get { return diagResults; }
        }

        /// <summary>
        /// Verschiedene Ocr-Qualitätswerte
        /// -1 : unbestimmt
        /// 0 : schlecht
        /// 1 : akzeptabel
        /// 2 : gut
        /// </summary>
        public int OcrQuality { get; set; } = -1;

        /// <summary>
        /// Referenzen in der DOM-Struktur, auch unnoetige, lang gewordene Info,  
        /// aber (noch) fuer einige Enwickler eine schnelle Info
        /// </summary>
        protected List<SearchResult> diagResults = new List<SearchResult>();

        /// <summary>
        /// offset of found match index within this DBrecord
        /// </summary>
        public int matchIndex = -1;
    }
}
