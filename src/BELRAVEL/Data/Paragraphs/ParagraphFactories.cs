/*
 * Combines several paragraph factories into one. A lookup asks the registered factories in order
 * of registration and returns the first non-null answer, or null if none gives one. The Page and
 * Field setters store the value and push it to every factory registered at that moment. A factory
 * registered afterwards gets nothing until the value is set again.
 */
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Paragraphs
{
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    internal class ParagraphFactories : IParagraphFactory
    {
        public ParagraphFactories()
        {
        }

        /// <summary>
        /// Nothing checks for duplicates, so a factory added twice is asked twice and receives each
        /// Page and Field twice. UnregisterFactory removes only one occurrence.
        /// </summary>
        public void RegisterFactory(IParagraphFactory factory)
        {
            this.factories.Add(factory);
        }

        public void UnregisterFactory(IParagraphFactory factory)
        {
            this.factories.Remove(factory);
        }

        public IParagraph FindParagraph(Point point, int border)
        {
            foreach (IParagraphFactory factory in this.factories)
            {
                IParagraph paragraph = factory.FindParagraph(point, border);

                // ReSharper disable once InvertIf

                if (null != paragraph)
                {
                    // ReSharper disable once RedundantJumpStatement

                    return paragraph;
                }
            }

            // ReSharper disable once RedundantJumpStatement

            return null;
        }

        /// <summary>
        /// Only null passes the search on, so an empty list from an earlier factory ends it.
        /// </summary>
        public List<IParagraph> FindParagraphs(Rectangle box, bool exact)
        {
            foreach (IParagraphFactory factory in this.factories)
            {
                List<IParagraph> paragraphs = factory.FindParagraphs(box, exact);

                // ReSharper disable once InvertIf

                if (null != paragraphs)
                {
                    // ReSharper disable once RedundantJumpStatement

                    return paragraphs;
                }
            }

            // ReSharper disable once RedundantJumpStatement

            return null;
        }

        /// <summary>
        /// Each factory is updated in registration order. The value is stored here first, so the
        /// getter reflects it even with no factories registered.
        /// </summary>
        public Page Page
        {
            get => page;
            set
            {
                page = value;

                // ReSharper disable once ForCanBeConvertedToForeach

                for (int i = 0; i < this.factories.Count; i++)
                {
                    ((IParagraphFactory)this.factories[i]).Page = value;
                }
            }
        }

        public IField Field
        {
            get => field;
            set
            {
                field = value;
                
                // ReSharper disable once ForCanBeConvertedToForeach
                
                for (int i = 0; i < this.factories.Count; i++)
                {
                    ((IParagraphFactory)this.factories[i]).Field = value;
                }
            }
        }

        protected Page page;
        protected IField field;
        /// <summary>
        /// The list is untyped, hence the casts to IParagraphFactory in the setters.
        /// </summary>
        protected ArrayList factories = new ArrayList();
    }
}
