using System.Drawing;

namespace FENVABEX
{
    /// <summary>
    /// A phrase of a page (a keyword candidate or a value candidate) with its zone: what the
    /// keyword learning and usage, the syntax models and the results hand on.
    /// </summary>
    public class LUPLPhrase
    {
        public string content;
        public Rectangle zone;
        public int OcrQuality { get; set; } = -1;

        public LUPLPhrase(string content, Rectangle zone)
        {
            this.content = content ?? "";
            this.zone = zone;
        }

        public LUPLPhrase(SearchResult sr) : this(sr.Value, sr.Zone)
        {
            OcrQuality = sr.OcrQuality;
        }

        /// <summary>
        /// Extends this phrase in place by the following line of a multi-line value.
        /// </summary>
        public void Union(LUPLPhrase nextLine)
        {
            content = content + "\n" + nextLine.content;
            zone = OcrObject.Add2Zone(nextLine.zone, zone);
        }

        public override string ToString()
        {
            return content;
        }
    }
}
