/*
 * Holds the pages that came from one source file as a list with navigation by position. Positions
 * are found through a parallel list of page ids captured when the object is built, so lookups
 * match by Id rather than by object reference.
 */
using BELRAVEL.Common.Interfaces.Document;
using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL.Data.Xml.Document
{
    /// <summary>
    /// Представляет объект для работы с набором страниц из одного файла
    /// (Реализует интерфейс ISourceDocument)
    /// </summary>
    public class SourceDocument : ISourceDocument, IEnumerable
    {
        /// <summary>
        /// Both lists are set only in the constructor. Index i of pagesId holds the Id of pages[i]
        /// only while the caller leaves the passed list unchanged, since that list is kept by
        /// reference, not copied.
        /// </summary>
        private readonly List<IPage> pages;
        private readonly List<string> pagesId;

        /// <summary>
        /// A null list becomes an empty one, giving Count 0, null First and Last, and a null
        /// FileName.
        /// </summary>
        public SourceDocument(List<IPage> pages)
        {
            if (pages == null)
            {
                pages = new List<IPage>();
            }
            this.pagesId = new List<string>(pages.Count);
            foreach (IPage page in pages)
            {
                this.pagesId.Add(page.Id);
            }
            this.pages = pages;
        }

        #region ISourceDocument Members

        public IPage First
        {
            get
            {
                if (this.Count <= 0)
                {
                    return null;
                }
                return this[0];
            }
        }

        /// <summary>
        /// Locates the page by Id and returns the next one, or null when the page is null, not
        /// found or already last. With three pages, Next of the page at index 2 computes 3, which
        /// is not below Count, so it returns null.
        /// </summary>
        public IPage Next(IPage page)
        {
            int indexCurrent = this.IndexOf(page);
            if (indexCurrent < 0)
            {
                return null;
            }
            if (++indexCurrent >= this.Count)
            {
                return null;
            }
            return this[indexCurrent];
        }

        /// <summary>
        /// Mirror of Next: null for a null or unknown page and for the first page, whose index
        /// drops to -1.
        /// </summary>
        public IPage Prev(IPage page)
        {
            int indexCurrent = this.IndexOf(page);
            if (indexCurrent < 0)
            {
                return null;
            }
            if (--indexCurrent < 0)
            {
                return null;
            }
            return this[indexCurrent];
        }

        public IPage Last
        {
            get
            {
                if (this.Count <= 0)
                {
                    return null;
                }
                return this[this.Count - 1];
            }
        }

        /// <summary>
        /// Matches by Id, so any IPage object whose id is in this set counts as contained.
        /// </summary>
        public bool Contains(IPage page)
        {
            if (page == null)
            {
                return false;
            }
            return this.pagesId.Contains(page.Id);
        }

        public int IndexOf(IPage page)
        {
            if (page == null)
            {
                return -1;
            }
            return this.pagesId.IndexOf(page.Id);
        }

        /// <summary>
        /// No range check here; an index outside 0..Count-1 throws ArgumentOutOfRangeException from
        /// the list.
        /// </summary>
        public IPage this[int index]
        {
            get
            {
                return this.pages[index];
            }
        }

        public int Count
        {
            get
            {
                return this.pages.Count;
            }
        }

        /// <summary>
        /// Taken from the first page only; null when there are no pages.
        /// </summary>
        public string FileName
        {
            get
            {
                if (this.Count <= 0)
                {
                    return null;
                }
                return this[0].FileName;
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return this.pages.GetEnumerator();
        }

        #endregion
    }
}
