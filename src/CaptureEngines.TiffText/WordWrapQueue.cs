/*
 * Breaks text from a TextReader into lines that fit a bitmap's pixel width in a given font, and
 * hands them out one at a time. The constructor estimates a per-line character limit from the
 * measured width of ten digits. DequeueWrappedLine reads a new source line only when the queue is
 * empty, and EnqueueLine wraps that line word by word by measuring pixel widths.
 * SplitWordOverLines cuts words longer than the character limit into fixed-size pieces. Null comes
 * back once the reader is exhausted and the queue is drained.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CaptureEngines.TiffText
{
    public class WordWrapQueue
    {
        private TextReader sr;
        private Font font;
        private Size bitmapSize;
        private int maxLineLength;

        /// <summary>
        /// Holds the not-yet-returned pieces of the current source line; as a non-generic Queue,
        /// each item is cast back to string.
        /// </summary>
        private Queue wrappedLines = new Queue();

        public WordWrapQueue(TextReader sr, Font font, Size bitmapSize)
        {
            this.sr = sr;
            this.font = font;
            this.bitmapSize = bitmapSize;

            ComputeMaximumLineLength();
        }

        public string DequeueWrappedLine()
        {
            if(wrappedLines.Count > 0)
                return (string) wrappedLines.Dequeue();

            string textLine = sr.ReadLine();
            if(textLine == null)
                return null;

            // Every source line enqueues at least one entry, so the Dequeue that follows always
            // finds an item.
            EnqueueLine(textLine);
            return (string) wrappedLines.Dequeue();
        }

        private void EnqueueLine(string textLine)
        {
            string bufferline = string.Empty;

            if(textLine.Length > 0)
            {
                const string spaceChar = " ";

                // a single space stays a single space
                if(textLine == spaceChar)
                    bufferline = spaceChar;
                else
                {
                    // Consecutive spaces yield empty words, and each of those adds back one space
                    // below.
                    string[] words = textLine.Split(spaceChar.ToCharArray());
                    for(int i = 0; i < words.Length; i++)
                    {
                        string word = words[i];
                        if(word.Length > maxLineLength)
                        {
                            // Flushes the pending buffer before the long word's pieces; the last
                            // piece becomes the new buffer, so following words can join it.
                            if(i > 0)
                                wrappedLines.Enqueue(bufferline);

                            bufferline = SplitWordOverLines(word);
                        }
                        else if(word.Length > 0)
                        {
                            string bufferSpaceChar = (i > 0 && (words[i - 1].Length > 0)) ? spaceChar : "";
                            string newBuffer = bufferline + bufferSpaceChar + word;
                            int newBufferLineLength = TextRenderer.MeasureText(newBuffer, font).Width;

                            // check if the word fits in the buffer
                            if(newBufferLineLength > bitmapSize.Width)
                            {
                                wrappedLines.Enqueue(bufferline);
                                bufferline = word;
                            }
                            else
                            {
                                if(i > 0)
                                    bufferline += spaceChar;
                                bufferline += word;
                            }
                        }
                        else
                        {
                            bufferline += spaceChar;
                        }
                    }
                }
            }
            // The trailing buffer is always enqueued, so an empty source line comes out as one
            // empty string.
            wrappedLines.Enqueue(bufferline);
        }

        private void ComputeMaximumLineLength()
        {
            // Example: ten digits measuring 70 px give 7.0 px per character, so a 500 px width
            // yields floor(71.4) = 71.
            int textLength = TextRenderer.MeasureText("0123456789", font).Width;
            double textLengthPerChar = textLength/((double) 10);
            maxLineLength = (int) System.Math.Floor(bitmapSize.Width/textLengthPerChar);
        }

        private string SplitWordOverLines(string word)
        {
            // Example: a 150-character word with a limit of 71 gives 3 lines, so two 71-character
            // pieces are enqueued and the last 8 characters are returned.
            int lines = (int) System.Math.Ceiling((double) word.Length/(double) maxLineLength);
            int startPos = 0;
            for(int i = 0; i < lines - 1; i++)
            {
                string text = word.Substring(startPos, maxLineLength);
                wrappedLines.Enqueue(text);
                startPos += maxLineLength;
            }
            return word.Substring(startPos);
        }
    }
}
