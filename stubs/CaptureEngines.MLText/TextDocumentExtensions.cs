// Stand-in for the text library of the recognition engines (not served by any registry): splitting
// an address text into tokens, and finding the words of such tokens on a page's lines.
using System;
using System.Drawing;
using System.Linq;

namespace CaptureEngines.MLText
{
    public static class TextFeatures
    {
        public static string[] SplitTextToAddressTokens(string text)
        {
            return (text ?? "").Split(new[] { ' ', '\t', '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    public static class TextDocumentExtensions
    {
        /// <summary>The lines of the page that cross the zone; null when none does.</summary>
        public static TextLine[] GetLinesIntersectingWithZone(AddressDocument document, Rectangle zone)
        {
            TextLine[] lines = document.Lines.Where(l => l.Bounds.IntersectsWith(zone)).ToArray();
            return lines.Length == 0 ? null : lines;
        }

        /// <summary>
        /// Looks for the tokens, in their order, among the words of the lines (read line by line)
        /// from the word at startPos on; a token not found is passed over. Gives the bounds of the
        /// words found and the position after the last of them, or an empty rectangle and -1 when
        /// no token is found.
        /// </summary>
        public static (RectangleF, int) GetContainingRectangleOfTokensMixture(TextLine[] lines, string[] tokens, int startPos)
        {
            TextWord[] words = lines.SelectMany(l => l.Words).ToArray();
            RectangleF bounds = RectangleF.Empty;
            int position = startPos, end = -1;
            foreach (string token in tokens)
            {
                int found = Array.FindIndex(words, Math.Max(position, 0), w => Trim(w.Text).Equals(Trim(token), StringComparison.OrdinalIgnoreCase));
                if (found < 0)
                {
                    continue;
                }
                bounds = bounds.IsEmpty ? words[found].Bounds : RectangleF.Union(bounds, words[found].Bounds);
                position = end = found + 1;
            }
            return (bounds, end);
        }

        private static string Trim(string text)
        {
            return text.Trim(',', ';', ':', '.');
        }
    }
}
