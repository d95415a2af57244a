/*
 * A typed list of ControllerDescriptor items on CollectionBase, the type ControllerDescriptor uses
 * for its children; besides adding, finding and removing, it offers IndexOf for lookups by
 * position.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace AlraVia.Cafe.Config
{
	public class ControllerDescriptorCollection : CollectionBase
	{
		public ControllerDescriptorCollection() {}

		public int Add(ControllerDescriptor controllerDescriptor)
		{
			return base.List.Add (controllerDescriptor);
		}

		public void Add(ControllerDescriptor [] controllerDescriptors)
		{
			foreach (ControllerDescriptor controllerDesc in controllerDescriptors)
				this.Add (controllerDesc);
		}

		public bool Contains(ControllerDescriptor controllerDescriptor)
		{
			return base.List.Contains (controllerDescriptor);
		}

		/// <summary>
		/// Compares the stored objects with Equals and returns -1 when the item is absent.
		/// </summary>
		public int IndexOf(ControllerDescriptor controllerDescriptor)
		{
			return base.List.IndexOf (controllerDescriptor);
		}

		public void Insert(int index, ControllerDescriptor controllerDescriptor)
		{
			base.List.Insert (index, controllerDescriptor);	
		}

		public void Remove(ControllerDescriptor controllerDescriptor)
		{
			base.List.Remove (controllerDescriptor);	
		}

		public ControllerDescriptor this[int index]
		{
			get
			{
				// Gives null for an entry that is not a ControllerDescriptor; an out-of-range
				// index throws.
				return this.List[index] as ControllerDescriptor;
			}
		}
	}
}
