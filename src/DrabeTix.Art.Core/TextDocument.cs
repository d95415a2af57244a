/*
 * Pairs a document's information with its text segments and lets the segments be reordered by a
 * sorter configured from that information.
 */
using DrabeTix.Algorithms.TextSorter;

namespace DrabeTix.Art.Core
{
    public class TextDocument
    {
        private DocumentInformation info;
        private TextSegments segments;

        public TextDocument()
        {
            info = new DocumentInformation();
            segments = new TextSegments();
        }

        public DocumentInformation Info
        {
            get { return info; }
            set { info = value; }
        }

        public TextSegments Segments
        {
            get { return segments; }
            set { segments = value; }
        }

        public void SortSegments()
        {
            // A new sorter is built on each call from the current Info.
            TextSorter sorter = new TextSorter(info);
            // Segments is reassigned to whatever Sort returns.
            segments = sorter.Sort(segments);
        }
    }
}
