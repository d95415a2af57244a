/*
 * Holds a page's index, its PageInstance and its image work item together as one mutable record.
 * The parameterless constructor leaves Index at -1 and both references null until the properties
 * are set.
 */
using RecoStar;
using RecoStar.Parameter.Imaging;
using DrabeTix.Data.Xml;
using System;

namespace DrabeTix.Splitter
{
    public class PageInformation
    {
        public PageInformation()
        {
        }

        public PageInformation(int index, PageInstance inst, PImageWorkItem image)
        {
            this.index = index;
            this.inst = inst;
            this.image = image;

        }
        private int index = -1;
        private PageInstance inst;
        private PImageWorkItem image;

        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public PageInstance Inst
        {
            get { return this.inst; }
            set { this.inst = value; }
        }

        public PImageWorkItem Image
        {
            get { return this.image; }
            set { this.image = value; }
        }
    }
}
