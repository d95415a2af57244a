/*
 * Holds an ordered list of paragraphs together with a change counter. A caller can keep a token
 * and later ask whether the content has changed since. Add, Insert, Remove, Clear and OnChange
 * advance the counter. InsertSorted and Sort do not. The Changed event is raised only from
 * OnChange.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs
{
	internal class Paragraphs : IEnumerable, System.ICloneable
	{
        public event System.EventHandler Changed;

        public IEnumerator GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        public bool Any()
        {
            return this.innerList.Any();
        }

        public int Count => this.innerList.Count;

        public List<IParagraph> InnerList => this.innerList;

        public void Add(IParagraph value)
        {
            SetModified();

            this.innerList.Add(value);
        }

        public void Insert(int index, IParagraph value)
        {
            this.innerList.Insert(index, value);
            SetModified();
        }

        public int IndexOf(IParagraph value)
        {
            return this.innerList.IndexOf(value);
        }

        public void InsertSorted(IParagraph value)
        {
            InsertSorted(value, null);
        }

        public void InsertSorted(IParagraph value, ConvertRectangle converter)
        {
            // The list must already be sorted by full-text position, and every paragraph needs a
            // Word. Example: positions [10, 30] and a new 20 give -2, and ~(-2) = 1 places it
            // between them. A paragraph whose position is already present is not added.
            int index = this.innerList.BinarySearch(value, new ParagraphComparerByPositionInFulltext());
            if (index < 0)
            {
                this.innerList.Insert(~index, value);
            }
        }

        public void Remove(IParagraph value)
        {
            this.innerList.Remove(value);
            SetModified();
        }

        public void RemoveEqual(IParagraph value)
        {
            // Returning right after Remove avoids continuing an enumeration of a list that has
            // just changed. Only the first paragraph equal to value goes.
            foreach (IParagraph p in this)
            {
                if (p.Equals(value))
                {
                    Remove(p);
                    return;
                }
            }
        }

        public void Clear()
        {
            SetModified();

            this.innerList.Clear();
        }

        public bool Contains(IParagraph value)
        {
            foreach (IParagraph p in this)
            {
                if (p.Equals(value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same rule as the paragraph equality check: equal length first, then the same
        /// rectangle and the same text, against the text box's Box and Text.
        /// </summary>
        public bool Contains(TextBox value)
        {
            foreach (IParagraph p in this)
            {
                if (p.Text.Length == value.Text.Length)
                {
                    if (p.Zone.Equals(value.Box) && p.Text.Equals(value.Text))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void Sort()
        {
            // Uses each element's IComparable, so for Paragraph items the order is the reading
            // order of CompareTo.
            this.innerList.Sort();
        }

        public virtual void OnChange()
        {
            SetModified();

            // ReSharper disable once UseNullPropagation

            if (null != Changed)
            {
                Changed(this, System.EventArgs.Empty);
            }
        }

        public static long ModifiedUndefToken => long.MinValue;

        

        public long ModifiedToken => this.modifiedToken;

        /// <summary>
        /// Example: at long.MaxValue - 1 an increment reaches MaxValue, which wraps to MinValue +
        /// 1. Once anything has changed, the counter never returns to ModifiedUndefToken.
        /// </summary>
        public void SetModified()
        {
            this.modifiedToken++;

            if (this.modifiedToken == long.MaxValue)
            {
                this.modifiedToken = (long.MinValue + 1);
            }
        }

        /// <summary>
        /// Any difference counts as modified. Tokens are compared only for equality, not order.
        /// </summary>
        public bool Modified(long token)
        {
            return this.modifiedToken != token ? true : false;
        }

        /// <summary>
        /// Each paragraph is cloned and passed through Add, so the copy's counter has moved on from
        /// its start. Changed subscribers are not copied.
        /// </summary>
        public object Clone()
        {
            Paragraphs c = new Paragraphs();
            
            foreach (IParagraph p in this)
            {
                c.Add((IParagraph)p.Clone());
            }

            return c;
        }

        /// <summary>
        /// Starts equal to ModifiedUndefToken until the first change.
        /// </summary>
        protected long modifiedToken = long.MinValue;
        protected List<IParagraph> innerList = new List<IParagraph>(capacity: 100);
    }
}
