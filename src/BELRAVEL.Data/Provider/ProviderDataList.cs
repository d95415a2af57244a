/*
 * Keeps a list of IProviderData items on top of CollectionBase, with each member passing straight
 * to the inner List and reads casting items back to IProviderData.
 */
using System;
using System.Collections;
using BELRAVEL.Xml;

namespace BELRAVEL.Data.Provider
{
    public class ProviderDataList : CollectionBase, IProviderDataList
    {
        public IProviderData this[int Index]
        {
            get
            {
                // The cast throws InvalidCastException if an item that is not IProviderData was
                // stored through the base IList.
                return (IProviderData)(List[Index]);
            }
            set
            {
                List[Index] = value;
            }
        }
        public void Add(IProviderData Data)
        {
            List.Add(Data);
        }
        public void Insert(int Index, IProviderData Data)
        {
            List.Insert(Index, Data);
        }
        public int IndexOf(IProviderData Data)
        {
            return (List.IndexOf(Data));
        }
        public bool Contains(IProviderData Data)
        {
            return (List.Contains(Data));
        }
        public void Remove(IProviderData Data)
        {
            List.Remove(Data);
        }
        /// <summary>
        /// Returns the inner list's enumerator, which walks the items in index order.
        /// </summary>
        public IEnumerator _NewEnum()
        {
            return (IEnumerator)List.GetEnumerator();
        }
    }
}
