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

        public override string ToString()
        {
            return content;
        }
    }
}
