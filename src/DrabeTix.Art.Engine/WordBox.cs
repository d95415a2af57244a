/*
 * Wraps a kernel word box as a read-only object holding its text, page number, bounding rectangle,
 * and one CharBox wrapper per kernel character box in the same order. Convert maps a whole kernel
 * array element by element and keeps its order and length.
 */
using System;
using System.Drawing;

namespace DrabeTix.Art.Engine
{
    public class WordBox
    {
        private CharBox[] charBoxes;
        private Rectangle rectangle;
        private int pageNumber;
        private string str;

        /// <summary>
        /// Each kernel character box is wrapped on its own. CharBoxes later returns this same
        /// array, so callers can change its elements.
        /// </summary>
        internal WordBox(Kernel.WordBox kernelWordBox)
        {
            Kernel.CharBox[] kernelCharBoxes = kernelWordBox.CharBoxes;

            this.charBoxes = new CharBox[kernelCharBoxes.Length];
            for (int i = 0; i < kernelCharBoxes.Length; i++)
            {
                this.charBoxes[i] = new CharBox(kernelCharBoxes[i]);
            }

            this.rectangle = kernelWordBox.Rectangle;
            this.pageNumber = kernelWordBox.PageNumber;
            this.str = kernelWordBox.String;
        }

        #region Properties

        public CharBox[] CharBoxes
        {
            get { return this.charBoxes; }
        }

        public int PageNumber
        {
            get { return pageNumber; }
        }

        public string String
        {
            get { return str; }
        }

        public Rectangle Rectangle
        {
            get { return rectangle; }
        }

        #endregion

        public static WordBox[] Convert(Kernel.WordBox[] kernelWordBoxes)
        {
            WordBox[] wordBoxes = new WordBox[kernelWordBoxes.Length];
            for (int i = 0; i < kernelWordBoxes.Length; i++)
            {
                wordBoxes[i] = new WordBox(kernelWordBoxes[i]);
            }
            return wordBoxes;
        }
    }
}
