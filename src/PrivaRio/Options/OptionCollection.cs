using System;
using System.Collections;

namespace AlraVia.Cafe.Options
{
	/// <summary>
	/// Summary description for OptionCollection.
	/// </summary>
	public class OptionCollection : CollectionBase
    {
		/// <summary>
        /// Constructor.
		/// </summary>
		public OptionCollection()
		{
		}

        /// <summary>
        /// Add the specified option.
        /// </summary>
        public int Add(IOption option)
        {
            // Returns the index of the added option; duplicates are not checked.
            return this.List.Add(option);
        }

        /// <summary>
        /// Add the specified options.
        /// </summary>
        public void Add(IOption[] options)
        {
            // A null array throws; options are added in array order.
            foreach (IOption option in options)
            {
                this.Add(option);
            }
        }

        /// <summary>
        /// Add the specified options.
        /// </summary>
        public void Add(OptionCollection optionsCollection)
        {
            // Adding a collection to itself throws, since the list changes during enumeration.
            foreach (IOption option in optionsCollection)
            {
                // Add this option to the collection.
                this.Add(option);
            }
        }

        /// <summary>
        /// Specifies whether the collection contains the specified option.
        /// </summary>
        public bool Contains(IOption option)
        {
            return this.List.Contains(option);
        }

        /// <summary>
        /// Insert the specified option.
        /// </summary>
        public void Insert(int index, IOption option)
        {
            this.List.Insert(index, option);
        }

        /// <summary>
        /// Remove the specified option.
        /// </summary>
        public void Remove(IOption option)
        {
            this.List.Remove(option);
        }

        /// <summary>
        /// Specifies the item in the specified position in the collection.
        /// </summary>
        public IOption this[int index]
        {
            get
            {
                // Returns null if the stored entry is not an IOption; an index out of range
                // throws.
                return this.List[index] as IOption;
            }
        }
    }
}
