// Stand-in for the text library of the recognition engines (not served by any registry): the
// page that the address engine reads, built from the recognition server's full text of a page
// (drabetix/result/belravel/ocr/characterdetails: a line element a line, a geoword with its box
// "x y width height" a word, its characters the first choice of each logword/char).
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace CaptureEngines.MLText
{
    public class TextWord
    {
        public string Text { get; set; }
        public RectangleF Bounds { get; set; }
    }

    public class TextLine
    {
        public TextWord[] Words { get; set; }

        public string Text => string.Join(" ", Words.Select(w => w.Text));

        public RectangleF Bounds => Words.Select(w => w.Bounds).Aggregate(RectangleF.Union);
    }

    public class AddressDocument
    {
        public int PageNumber { get; set; }
        public int PagesCount { get; set; }

        /// <summary>The page's lines with words, from top to bottom.</summary>
        public TextLine[] Lines { get; }

        public AddressDocument(XmlDocument fulltext)
        {
            Lines = fulltext.SelectNodes("//characterdetails/line").Cast<XmlNode>()
                .Select(line => new TextLine
                {
                    Words = line.SelectNodes("geoword").Cast<XmlNode>()
                        .Select(word => new TextWord { Text = Text(word), Bounds = Box(word) })
                        .Where(word => word.Text.Length > 0).ToArray()
                })
                .Where(line => line.Words.Length > 0)
                .OrderBy(line => line.Bounds.Top).ThenBy(line => line.Bounds.Left).ToArray();
        }

        /// <summary>A character without choices (" 0" or no blank) is read as "?".</summary>
        private static string Text(XmlNode word)
        {
            return string.Concat(word.SelectNodes("logword/char/choices").Cast<XmlNode>()
                .Select(c => c.InnerText.Contains(" ") && c.InnerText != "0" ? c.InnerText.Split(' ')[1] : "?"));
        }

        private static RectangleF Box(XmlNode node)
        {
            float[] box = (node.SelectSingleNode("box")?.InnerText ?? "0 0 0 0").Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new RectangleF(box[0], box[1], box[2], box[3]);
        }
    }
}
