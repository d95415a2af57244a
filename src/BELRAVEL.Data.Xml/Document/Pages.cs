/*
 * Exposes the "pages" element as an ordered, id-keyed collection of pages on top of
 * UniqueContainerBase. Each lookup wraps the found element in a new Page and returns null when
 * nothing matches. Create makes an unattached page in the same document. Append adds it and, by
 * default, calls Update on the ISourceDocuments object given to the constructor. IPages2 offers
 * the same create-and-append pair through interfaces.
 */
using BELRAVEL.Common.Interfaces.Document;
using BELRAVEL.Common.Interfaces.Exceptions;
using BELRAVEL.Data.Xml.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
    public class Pages : UniqueContainerBase, IPages, IEnumerable, IPages2
    {
        public static readonly string XmlElementName = "pages";

        /// <summary>
        /// May be null; then appends change only the XML and no Update is requested.
        /// </summary>
        private readonly ISourceDocuments sourceDocuments;

        public Pages(XmlElement element, ISourceDocuments sourceDocuments)
            : base(element)
        {
            this.sourceDocuments = sourceDocuments;
        }

        #region IPages Members

        /// <summary>
        /// Each found element gets a fresh Page wrapper, so two calls for the same id return
        /// different objects sharing one element; compare pages by Id, not by reference.
        /// </summary>
        public IPage GetById(string id)
        {
            XmlElement element = base.Get(id);
            if (element == null)
            {
                return null;
            }
            return new Page(element);
        }

        public IPage GetByIndex(int index)
        {
            XmlElement element = base.Get(index);
            if (element == null)
            {
                return null;
            }
            return new Page(element);
        }

        /// <summary>
        /// False for null; otherwise decided by Id.
        /// </summary>
        public bool Contains(IPage page)
        {
            return page != null && base.Contains(page.Id);
        }

        public bool Contains(string id)
        {
            return base.Contains(id);
        }

        public IPage First
        {
            get
            {
                XmlElement page = this.GetFirst();
                if (page == null)
                {
                    return null;
                }
                return new Page(page);

            }
        }

        public IPage Last
        {
            get
            {
                XmlElement page = this.GetLast();
                if (page == null)
                {
                    return null;
                }
                return new Page(page);

            }
        }

        /// <summary>
        /// Null argument gives null; otherwise navigation is by the page's Id, as in Prev below.
        /// </summary>
        public IPage Next(IPage page)
        {
            if (page != null)
            {
                return this.Next(page.Id);
            }
            return null;
        }

        public IPage Next(string id)
        {
            XmlElement page = this.GetNext(id);
            if (page == null)
            {
                return null;
            }
            return new Page(page);
        }

        public IPage Prev(IPage page)
        {
            if (page != null)
            {
                return this.Prev(page.Id);
            }
            return null;
        }

        public IPage Prev(string id)
        {
            XmlElement page = this.GetPrev(id);
            if (page == null)
            {
                return null;
            }
            return new Page(page);
        }

        /// <summary>
        /// -1 for null; otherwise the base class position for this Id.
        /// </summary>
        public int IndexOf(IPage page)
        {
            if (page != null)
            {
                return this.IndexOf(page.Id);
            }
            return -1;
        }

        public int IndexOf(string id)
        {
            return base.IndexOf(id);
        }

        public int Count
        {
            get
            {
                return base.Count;
            }
        }

        IEnumerator IPages._NewEnum()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Walks First and Next into a list before returning, so the enumerator is a snapshot that
        /// later appends or removals do not affect.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            List<IPage> pages = new List<IPage>();
            for (IPage el = this.First; el != null; el = this.Next(el))
            {
                pages.Add(el);
            }
            return pages.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// The element is created in the container's own document but not attached; nothing appears
        /// in the collection until the page is passed to Append.
        /// </summary>
        public Page Create()
        {
            return new Page(this.element.OwnerDocument.CreateElement(Page.XmlElementName));
        }

        public void Append(Page page)
        {
            Append(page, true);
        }

        /// <summary>
        /// With update false the sourceDocuments refresh is skipped, so several pages can be
        /// appended and Update requested once at the end.
        /// </summary>
        public void Append(Page page, bool update)
        {
            base.Append(page);
            if (update && this.sourceDocuments != null)
            {
                this.sourceDocuments.Update();
            }

        }

        /// <summary>
        /// Unlike Append, removal never calls sourceDocuments.Update.
        /// </summary>
        public void Remove(Page page)
        {
            base.Remove(page);
        }

        #region IPages2 Members

        IPage IPages2.Create()
        {
            return this.Create();
        }

        void IPages2.Append(IPage page)
        {
            this.Append(page as Page);
        }

        #endregion
    }
}
