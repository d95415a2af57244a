using System.Drawing;
using System.Globalization;

namespace FENVABEX
{
    /// <summary>
    /// An OCR page read back from the exported feedback data: tab-separated records
    /// "Line|Word, Raw, value, state, page, x, y, width, height", a line record followed by the
    /// records of its words. The page is built as the extraction result's page is: lines of words
    /// of characters (the word's box shared evenly among its characters), a blank before each
    /// following word and, with lineFeeds, a line feed after each line and before the first.
    /// </summary>
    public class FeedbackOcrPage : OcrPage
    {
        /// <summary>
        /// Reads the page whose records start at or after index i; i ends on the first record of
        /// the next page (or past the end), page is the page number read, -1 when none was found.
        /// </summary>
        public FeedbackOcrPage(string[] ocrElements, ref int i, out int page, bool lineFeeds)
        {
            page = -1;
            OcrLine line = null;
            while (i < ocrElements.Length && !isRecord(ocrElements[i], "Line"))
            {
                i++;
            }
            for (; i < ocrElements.Length; i++)
            {
                string[] cols = ocrElements[i].TrimEnd('\r').Split('\t');
                if (!isRecord(ocrElements[i], "Line") && !isRecord(ocrElements[i], "Word"))
                {
                    break;
                }
                int recordPage = int.Parse(cols[4], CultureInfo.InvariantCulture);
                if (page != -1 && recordPage != page)
                {
                    break;
                }
                page = recordPage;
                Rectangle box = new Rectangle(int.Parse(cols[5], CultureInfo.InvariantCulture), int.Parse(cols[6], CultureInfo.InvariantCulture),
                                              int.Parse(cols[7], CultureInfo.InvariantCulture), int.Parse(cols[8], CultureInfo.InvariantCulture));
                if (cols[0] == "Line")
                {
                    endLine(line, lineFeeds);
                    line = new OcrLine() { Zone = box };
                    if (lineFeeds && Sons.Count == 0)
                    {
                        OcrLine first = new OcrLine();
                        first.Sons.Add(lineFeed(new Rectangle(box.X - 1, box.Y - 1, 1, 0)));
                        Sons.Add(first);
                    }
                    Sons.Add(line);
                }
                else if (line != null && cols[2].Length > 0)
                {
                    line.Sons.Add(word(cols[2], box, line.Sons.Count > 0 ? line.Sons[line.Sons.Count - 1].Zone : Rectangle.Empty));
                }
            }
            endLine(line, lineFeeds);
            Update();
        }

        private static bool isRecord(string record, string kind)
        {
            string[] cols = record.Split('\t');
            return cols.Length >= 9 && cols[0] == kind && cols[1] == "Raw";
        }

        private static OcrWord word(string text, Rectangle box, Rectangle previous)
        {
            OcrWord word = new OcrWord();
            if (!previous.IsEmpty)
            {
                int right = previous.Right;
                word.Sons.Add(new OcrChar() { Content = " ", OcrQuality = 100, Choices = "1   100", Zone = new Rectangle(right, previous.Bottom, box.X - right, 0) });
            }
            int width = text.Length > 0 ? box.Width / text.Length : 0;
            for (int c = 0; c < text.Length; c++)
            {
                word.Sons.Add(new OcrChar()
                {
                    Content = text[c].ToString(),
                    OcrQuality = 100,
                    Choices = "1 " + text[c] + " 100",
                    Zone = new Rectangle(box.X + c * width, box.Y, c == text.Length - 1 ? box.Width - c * width : width, box.Height),
                });
            }
            return word;
        }

        private static OcrWord lineFeed(Rectangle zone)
        {
            OcrWord word = new OcrWord();
            word.Sons.Add(new OcrChar() { Content = "\n", OcrQuality = 100, Choices = "1 \n 100", Zone = zone });
            return word;
        }

        private static void endLine(OcrLine line, bool lineFeeds)
        {
            if (line != null && lineFeeds && line.Sons.Count > 0)
            {
                Rectangle last = line.Sons[line.Sons.Count - 1].Zone;
                line.Sons.Add(lineFeed(new Rectangle(last.Right - 1, last.Bottom - 1, 1, 0)));
            }
        }
    }
}
