/*
 * A typed list of ColumnDescriptor items built on CollectionBase, carrying a flag that callers can
 * set once column widths change; nothing in the class reads or resets that flag itself.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace AlraVia.Cafe.Config
{
	public class ColumnDescriptorCollection : CollectionBase
	{
		private bool columnWidthsUpdated = false;

		public ColumnDescriptorCollection() {}

		public int Add(ColumnDescriptor columnDescriptor)
		{
			return base.List.Add (columnDescriptor);
		}

		/// <summary>
		/// Adds the items in array order, one Add call each; a null array throws when the loop
		/// starts.
		/// </summary>
		public void Add(ColumnDescriptor [] columnDescriptorCollection)
		{
			foreach (ColumnDescriptor colDesc in columnDescriptorCollection)
				this.Add (colDesc);
		}

		public bool Contains(ColumnDescriptor columnDescriptor)
		{
			return base.List.Contains (columnDescriptor);
		}

		public void Insert(int index, ColumnDescriptor columnDescriptor)
		{
			base.List.Insert (index, columnDescriptor);	
		}

		public void Remove(ColumnDescriptor columnDescriptor)
		{
			base.List.Remove (columnDescriptor);	
		}

		public ColumnDescriptor this[int index]
		{
			get
			{
				// The as-cast gives null, not an exception, for an entry that is not a
				// ColumnDescriptor; an out-of-range index throws.
				return this.List[index] as ColumnDescriptor;
			}
		}

		public bool ColumnWidthsUpdated 
		{
			get {return columnWidthsUpdated;}
			set {columnWidthsUpdated = value;}
		}
	}
}
