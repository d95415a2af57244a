/*
 * Walks a list of documents as a non-generic enumerator and skips every document whose state is
 * Rejected. The position starts before the first element, and Reset puts it back there.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing 
{
	class DocumentEnumerator: IEnumerator
	{
        List<IDocument> m_Documents;
        int m_Index;

        internal DocumentEnumerator(List<IDocument> documents)
        {
            m_Documents = documents;
            m_Index = -1;
        }

        #region IEnumerator Members
        public bool MoveNext()
        {
            do
            {
                // The loop advances past each rejected document. At the end the index is pinned to
                // the last position, so further MoveNext calls keep returning false instead of
                // running further past the list.
                ++m_Index;
                if (m_Index >= m_Documents.Count)
                {
                    m_Index = m_Documents.Count - 1;
                    return false;
                }
            }
            while (m_Documents[m_Index].DocState == Nordaza.Scan.ScanAppUtils.ProcessedDocState.Rejected);
            return true;
        }

        public object Current
        {
            get
            {
                return m_Documents[m_Index];
            }
        }

        public void Reset()
        {
            m_Index = -1;
        }
        #endregion        
    }
}
