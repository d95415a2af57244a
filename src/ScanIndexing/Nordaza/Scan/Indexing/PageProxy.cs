/*
 * Wraps an IPage for scripts so that each access to the underlying page runs under a lock on the
 * transaction: reads take a StockReadLock, changes a StockWriteLock, and each lock is released
 * when its using block ends. PersistentUID is copied at construction and Image is cached after its
 * first read, so later reads of those two take no lock.
 */
using System;
using System.Resources;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for PageProxy.
	/// </summary>
	class PageProxy : IPage
	{
		private ITransaction		m_Transaction;
		private IPage				m_Page;
		private long                m_PersistentUID;
		private IAttrImage			m_Image;

		public PageProxy(IPage page, ITransaction transaction)
		{
			m_Page = page;
			m_Transaction = transaction;
            // Copied once here, so PersistentUID never touches the page or transaction again.
            m_PersistentUID = m_Page.PersistentUID;
		}

        public long PersistentUID
        {
            get
            {
                return m_PersistentUID;
            }
        }
        public object this[string name]
        {
            get
            {
                using (new StockReadLock(m_Transaction))
                {
                    // Returning from inside the using block still disposes the lock once the value
                    // has been read.
                    return m_Page[name];
                }
            }
            set
            {
                using (new StockWriteLock (m_Transaction))
                {
                    m_Page[name] = value;
                }
            }
        }
		public string[] GetAttrNames(System.Type type)
		{
			using (new StockReadLock (m_Transaction))
			{
				return m_Page.GetAttrNames (type);
			}
		}
		public IAttrImage Image
		{
            get
            {
                // Cached on first read; a change to the page image made outside this proxy is not
                // seen later, while the setter below updates both page and cache.
                if(m_Image == null)
                {
                    using (new StockReadLock(m_Transaction))
                    {
                        m_Image = m_Page.Image;
                    }
                }
                return m_Image;
            }
			set 
			{
				using (new StockWriteLock (m_Transaction))
				{
					// Page and cache are updated under the same write lock.
					m_Page.Image = value;
                    m_Image = value;
				}
			}
		}
		public bool IsInGroup(string groupID)
		{
			using (new StockReadLock (m_Transaction))
			{
				return m_Page.IsInGroup (groupID);
			}
		}
		public void AddToGroup(string groupID)
		{
			using (new StockWriteLock (m_Transaction))
			{
				m_Page.AddToGroup (groupID);
			}
		}
		public void RemoveFromGroup(string groupID)
		{
			using (new StockWriteLock (m_Transaction))
			{
				m_Page.RemoveFromGroup (groupID);
			}
		}
		public string[] GetGroups()
		{
			using (new StockReadLock (m_Transaction))
			{
				return m_Page.GetGroups ();
			}
		}

		public void ImprintText(string text, int orientation, int position, int offsetX, int offsetY)
		{
			using (new StockWriteLock (m_Transaction))
			{
				// Imprinting changes the page, so it takes the write lock like the group and image
				// setters.
				m_Page.ImprintText (text, orientation, position, offsetX, offsetY);
			}
		}

        public bool IsRemoved
        {
            get
            {
                using (new StockReadLock(m_Transaction))
                {
                    return m_Page.IsRemoved;
                }
            }
        }
        public long ScanPageId
        {
            get
            {
                using (new StockReadLock(m_Transaction))
                {
                    return m_Page.ScanPageId;
                }
            }
        }
        public long PageSide
        {
            get
            {
                using (new StockReadLock(m_Transaction))
                {
                    return m_Page.PageSide;
                }
            }
        }
        public string Filename
        {
            get
            {
                using (new StockReadLock(m_Transaction))
                {
                    return m_Page.Filename;
                }
            }
        }
    }
}
