/*
 * A list of TextLine objects with a debug helper that writes a labelled listing of each line's
 * zone, page index and text to a fixed file path.
 */
using System.Collections.Generic;

namespace DrabeTix.Algorithms.TextSorter
{
    public class TextLines : List<TextLine>
    {
        public TextLines()
        {
        }

        public void Dump(string label)
        {
            // The append flag keeps earlier dumps in the file.
            using (System.IO.StreamWriter wr = new System.IO.StreamWriter("d:\\temp\\TextLines.txt", true))
            {
                wr.WriteLine("---   {0}   ---", label);

                for (int i = 0; i < Count; i++)
                {
                    TextLine line = this[i];
                    Box box = line.Zone;
                    wr.WriteLine("TextLine {0,2:d}: ({1} {2})({3} {4}) p{5}  [{6}]",
                        i, box.Left, box.Top, box.Width, box.Height, box.PageIndex, line.GetText());
                }
            }
        }
    }
}
