using System;
using System.Collections;

namespace AlraVia.Cafe.Model
{
	/// <summary>Which enumeration values an attribute offers.</summary>
	public enum EnumRange { All }

	/// <summary>
	/// The attributes of one model item (or, with a null owner, the cached attribute definitions
	/// of a model item type), found by name or by source name.
	/// </summary>
	public class AttributeCollection : IModelItemAttributeCollection, IEnumerable
	{
		private IModelItem owner;
		private ArrayList list = new ArrayList();
		private Hashtable byName = new Hashtable();

		public AttributeCollection(IModelItem owner)
		{
			this.owner = owner;
		}

		public IModelItem Owner { get { return owner; } }

		public int Count { get { return list.Count; } }

		public IModelItemAttribute this[string name]
		{
			get { return byName[name] as IModelItemAttribute; }
		}

		/// <summary>The attribute that reads its value from the source name, or null.</summary>
		public IModelItemAttribute GetBySourceName(string sourceName)
		{
			foreach (IModelItemAttribute attribute in list)
			{
				if (attribute.SourceName == sourceName)
					return attribute;
			}
			return null;
		}

		/// <summary>Adds the attribute; an item's own attributes get the item as their parent.</summary>
		public void Add(AbstractAttribute attribute)
		{
			if (owner != null)
				attribute.ParentItem = owner;
			list.Add(attribute);
			byName[attribute.Name] = attribute;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
