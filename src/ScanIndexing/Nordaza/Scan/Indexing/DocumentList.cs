/*
 * Keeps an ordered list of documents and exposes it as a non-generic collection. Enumeration goes
 * through DocumentEnumerator, and FirstDocument and LastDocument skip rejected documents. Count
 * and Contains still see every stored document, including rejected ones. Add keeps duplicates, and
 * Clear empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
    class DocumentList : ICollection
    {
        private List<IDocument> m_Documents = new List<IDocument>();

        /// <summary>
        /// Scans backwards for the newest document that is not rejected. Returns null when the list
        /// is empty or every document is rejected.
        /// </summary>
        public IDocument LastDocument
        {
            get
            {
                for (int i = m_Documents.Count - 1; i >= 0; --i)
                {
                    IDocument doc = m_Documents[i];
                    if (doc.DocState != Nordaza.Scan.ScanAppUtils.ProcessedDocState.Rejected)
                        return doc;
                }
                return null;
            }
        }

        /// <summary>
        /// Scans forwards for the earliest document that is not rejected. Returns null when the
        /// list is empty or every document is rejected.
        /// </summary>
        public IDocument FirstDocument
        {
            get
            {
                for (int i = 0; i < m_Documents.Count; ++i)
                {
                    IDocument doc = m_Documents[i];
                    if (doc.DocState != Nordaza.Scan.ScanAppUtils.ProcessedDocState.Rejected)
                        return doc;
                }
                return null;
            }
        }

        public bool Contains(IDocument document)
        {
            return m_Documents.Contains(document);
        }

        #region ICollection Members
        /// <summary>
        /// Counts rejected documents too, so it can be larger than the number of items enumeration
        /// yields.
        /// </summary>
        public int Count
        {
            get
            {
                return m_Documents.Count;
            }
            set
            {
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public void CopyTo(Array array, int index)
        {
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Each call returns a fresh enumerator over the live list, so documents added later are
        /// seen by enumerators created after the addition.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new DocumentEnumerator(m_Documents);
        }

        #endregion

        public void Clear()
        {
            m_Documents.Clear();
        }

        public void Add(IDocument document)
        {
            m_Documents.Add(document);
        }
    }
}
