/*
 * Holds OCR layout results as a read-only hierarchy: a PageBox owns LineBoxes, each LineBox owns
 * WordBoxes, and each WordBox owns CharBoxes. Every level keeps its own bounding Rectangle and
 * page number. Values are set once in the constructors and exposed only through getters. Defining
 * CODE_ANALYSIS keeps the conditional SuppressMessage attributes in the build, so the analyzer
 * honours them.
 */
#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace DrabeTix.Art.Kernel
{
    public class CharBox
    {
        private char character;
        private Rectangle rectangle;
        private int pageNumber;
        private int confidence;

        public char Char { get { return character; } }
        public Rectangle Rectangle { get { return rectangle; } }
        public int PageNumber { get { return pageNumber; } }
        /// <summary>
        /// Confidence is stored as an int but exposed as an Int16. In the default unchecked
        /// context, values above 32767 wrap around, so 40000 becomes -25536.
        /// </summary>
        public System.Int16 Confidence { get { return ((System.Int16)(confidence)); } }

        public CharBox (char _character, Rectangle _rectangle, int _pageNumber, int _confidence)
        {
            character = _character;
            rectangle = _rectangle;
            pageNumber = _pageNumber;
            confidence = _confidence;
        }
    }

    /// <summary>
    /// A word keeps no confidence of its own, and per-character values sit in its CharBoxes.
    /// </summary>
    public class WordBox
    {
        private string str;
        private Rectangle rectangle;
        private int pageNumber;
        private CharBox[] charBoxes;

        public string String { get { return str; } }
        public Rectangle Rectangle { get { return rectangle; } }
        public int PageNumber { get { return pageNumber; } }
        /// <summary>
        /// The getter hands out the stored array itself, so a caller that changes its elements
        /// changes this box. The attribute silences the analyzer rule about that.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public CharBox[] CharBoxes { get { return charBoxes; } }

        public WordBox (string _string, Rectangle _rectangle, int _pageNumber, CharBox[] _charBoxes)
        {
            str = _string;
            rectangle = _rectangle;
            pageNumber = _pageNumber;
            charBoxes = _charBoxes;
        }
    }

    public class LineBox
    {
        private string str;
        private Rectangle rectangle;
        private int pageNumber;
        private int confidence;
        private WordBox[] wordBoxes;

        public string String { get { return str; } }
        public Rectangle Rectangle { get { return rectangle; } }
        public int PageNumber { get { return pageNumber; } }
        /// <summary>
        /// Narrowed from int to Int16 in the same way as CharBox.Confidence.
        /// </summary>
        public System.Int16 Confidence { get { return ((System.Int16)(confidence)); } }
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public WordBox[] WordBoxes { get { return wordBoxes; } }

        public LineBox (string _string, Rectangle _rectangle, int _pageNumber, int _confidence, WordBox[] _wordBoxes)
        {
            str = _string;
            rectangle = _rectangle;
            pageNumber = _pageNumber;
            confidence = _confidence;
            wordBoxes = _wordBoxes;
        }
    }

    /// <summary>
    /// Unlike the other boxes, a page carries the image FileName and an orientation but no
    /// confidence.
    /// </summary>
    public class PageBox
    {
        private string fileName;
        private Rectangle rectangle;
        private int pageNumber;
        private int orientation;
        private LineBox[] lineBoxes;

        public Rectangle Rectangle { get { return rectangle; } }
        public int PageNumber { get { return pageNumber; } }
        public string FileName { get { return fileName; } }
        /// <summary>
        /// Orientation is narrowed from int to Int16 in the same way as Confidence.
        /// </summary>
        public System.Int16 Orientation { get { return ((System.Int16)(orientation)); } }
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public LineBox[] LineBoxes { get { return lineBoxes; } }

        public PageBox (Rectangle _rectangle, int _pageNumber, string _fileName, int _orientation, LineBox[] _lineBoxes)
        {
            rectangle = _rectangle;
            pageNumber = _pageNumber;
            fileName = _fileName;
            orientation = _orientation;
            lineBoxes = _lineBoxes;
        }
    }
}
