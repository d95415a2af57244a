/*
 * Describes a named component declared under sitemap/components, and keeps a list of such
 * descriptors with unique names. The descriptor reads src and assembly through the base XML
 * constructor, then the name attribute, and builds its XPath Id from that name. A rename first
 * checks the owning XML document for another component with the new name, and only then changes
 * the field and the attribute.
 */
using System;
using System.Xml;
using System.Collections;

namespace DrabeTix.Runtime.Sitemap
{
	public class ComponentDescriptor : BaseDescriptor, DrabeTix.Runtime.Sitemap.IComponentDescriptor
	{
		string name = "";

		/// <summary>
		/// Constructors
		/// </summary>
		public ComponentDescriptor()
		{
		}

		public ComponentDescriptor(XmlNode xml, ISitemap sitemap)
			:base(xml, sitemap)
		{
			name = xml.Attributes.GetNamedItem("name").Value;
		}

		public override string Id
		{
			get
			{
				return "sitemap/components/component[@name='"+name+"']";
			}
		}

		public string Name
		{
			set 
			{
				// Re-assigning the current name returns early, so it does not collide with its own
				// element in the lookup below.
				if (value == name)
				{
					return;
				}

				XmlNode test = base.InnerXml != null ? base.InnerXml.OwnerDocument.SelectSingleNode("sitemap/components/component[@name='"+value+"']") : null;
				if (test != null)
				{
					throw new SitemapException ("Cannot rename Module, Module with name '"+value+"' already exists.");
				}

				this.name = value;
				if (base.InnerXml != null)
				{ 
					base.InnerXml.Attributes.GetNamedItem("name").Value = value;
				}
			}
			get 
			{ 
				return this.name; 
			}
		}
	}

	public class ComponentDescriptors : CollectionBase, IComponentDescriptors 
	{
		public IComponentDescriptor this[int index]
		{
			set 
			{ 
				this.List[index] = value; 
			}
			get 
			{ 
				return (IComponentDescriptor) this.List[index]; 			
			}
		}

		/// <summary>
		/// Names are compared one by one with ==, so adding a second descriptor with the same name
		/// throws; Insert and the indexer setter do not run this check.
		/// </summary>
		public int Add(IComponentDescriptor value)
		{
			foreach (IComponentDescriptor i in List)
			{
				if (i.Name == value.Name)
				{
					throw new SitemapException("Module with name '" +value.Name+"' already exists. Please rename your Module.");
				}
			}
			return List.Add(value);
		}
		public int IndexOf(IComponentDescriptor value)
		{
			return List.IndexOf(value);
		}
		public void Insert(int index, IComponentDescriptor value)
		{
			List.Insert(index, value);
		}
		public void Remove(IComponentDescriptor value)
		{
			List.Remove(value);
		}
		public bool Contains(IComponentDescriptor value)
		{
			return List.Contains(value);
		}
		protected override void OnInsert(int index, Object value)
		{
		}
		protected override void OnRemove(int index, Object value)
		{
		 }
        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
        }
	}
}
