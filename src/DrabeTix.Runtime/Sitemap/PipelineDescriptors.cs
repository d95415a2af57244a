using System;
using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Sitemap
{
    /// <summary>
    /// Keeps pipeline descriptors in insertion order; indexes are zero-based and shift when an
    /// entry is inserted or removed.
    /// </summary>
    public class PipelineDescriptors : CollectionBase, IPipelineDescriptors
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PipelineDescriptors"/> class.
        /// </summary>
        public PipelineDescriptors()
        {
        }
        /// <summary>
        /// Gets or sets the <see cref="IPipelineDescriptor"/> for the specified index.
        /// </summary>
        public IPipelineDescriptor this[int index]
        {
            // The cast throws if something other than an IPipelineDescriptor was stored through
            // the untyped IList interface of CollectionBase.
            get { return ((IPipelineDescriptor)List[index]); }
            set { List[index] = value; }
        }
        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public int Add(IPipelineDescriptor value)
        {
            // A linear scan over every entry, so each Add costs time proportional to the current
            // count.
            foreach (IPipelineDescriptor pd in List)
            {
                // Names are compared with string equality, so the check is ordinal and
                // case-sensitive: "Main" and "main" can both be added. A null value fails here
                // when its Name is read, before anything is added.
                if (pd.Name == value.Name)
                {
                    throw new SitemapException("Pipeline with name '" + value.Name + "' already exists. Please rename your pipeline.");
                }
            }

            // Returns the zero-based position of the new entry, which is always the last one.
            return List.Add(value);
        }
        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="value">The value.</param>
        public int IndexOf(IPipelineDescriptor value)
        {
            // Looks up by the list's Equals, not by name, so it returns -1 for a different
            // instance with the same name.
            return List.IndexOf(value);
        }
        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void Insert(int index, IPipelineDescriptor value)
        {
            List.Insert(index, value);
        }
        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Remove(IPipelineDescriptor value)
        {
            // Removes only the first matching entry; CollectionBase throws ArgumentException when
            // the value is not present.
            List.Remove(value);
        }
        /// <summary>
        /// Determines whether [contains] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// 	<c>true</c> if [contains] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(IPipelineDescriptor value)
        {
            return List.Contains(value);
        }
        #region CollectionBase
        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be located.</param>
        /// <param name="value">The value to validate.</param>
        protected override void OnInsert(int index, Object value)
        {
        }

        /// <summary>
        /// Performs additional custom processes before removing an element from the <see cref="T:System.Collections.CollectionBase"></see> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove from index.</param>
        protected override void OnRemove(int index, Object value)
        {
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the <see cref="T:System.Collections.CollectionBase"></see> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which oldValue can be found.</param>
        /// <param name="oldValue">The value to replace with newValue.</param>
        /// <param name="newValue">The new value of the element at index.</param>
        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
        }

        #endregion
    }
}
