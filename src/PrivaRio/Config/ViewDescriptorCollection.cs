/*
 * A typed list of ViewDescriptor items on CollectionBase that can take in arrays or other
 * collections and can find a view by area type and id.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace AlraVia.Cafe.Config
{
	/// <summary>
	/// Collection of ViewDescriptors
	/// </summary>
	public class ViewDescriptorCollection : CollectionBase
	{
		public ViewDescriptorCollection() {}

		public int Add(ViewDescriptor viewDescriptor)
		{
			return base.List.Add (viewDescriptor);
		}

		public void Add(ViewDescriptor [] viewDescriptors)
		{
			foreach (ViewDescriptor viewDesc in viewDescriptors)
				this.Add (viewDesc);
		}

		/// <summary>
		/// Appends the same descriptor objects, not copies, in the source collection's order.
		/// </summary>
		public void Add(ViewDescriptorCollection viewDescriptors)
		{
			foreach (ViewDescriptor viewDesc in viewDescriptors)
				this.Add (viewDesc);
		}

		public bool Contains(ViewDescriptor viewDescriptor)
		{
			return base.List.Contains (viewDescriptor);
		}

		public void Insert(int index, ViewDescriptor viewDescriptor)
		{
			base.List.Insert (index, viewDescriptor);	
		}

		public void Remove(ViewDescriptor viewDescriptor)
		{
			base.List.Remove (viewDescriptor);	
		}

		public ViewDescriptor this[int index]
		{
			get
			{
				return this.List[index] as ViewDescriptor;
			}
		}

    /// <summary>
    /// A linear search that returns the first descriptor whose AreaType and Id both match, or null
    /// when none does. Id uses string equality, so a null id matches only a null Id.
    /// </summary>
    public ViewDescriptor GetItemByAreaTypeAndId(AreaType areaType, string id)
    {
      ViewDescriptor viewDesc = null;
      foreach (ViewDescriptor v in this)
      {
        if (v.AreaType == areaType && v.Id == id)
        {
          viewDesc = v;
          break;
        }
      }
      return viewDesc;
    }
	}
}
