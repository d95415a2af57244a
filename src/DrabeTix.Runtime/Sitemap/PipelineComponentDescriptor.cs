/*
 * Describes one component element inside a pipeline, and keeps a plain list of such descriptors.
 * The constructor resolves the element's type attribute to a component descriptor through the
 * sitemap and copies its src, assembly and name. It keeps the element in its own field, which the
 * overridden InnerXml exposes and Parameters works on. Id and Pipeline are worked out on each call
 * from the element's position and its parent's name attribute, so they follow moves of the
 * element.
 */
using System;
using System.Xml;

namespace DrabeTix.Runtime.Sitemap
{
	public class PipelineComponentDescriptor : BaseDescriptor, IPipelineComponentDescriptor
	{
		IComponentDescriptor component;
		XmlNode innerXml;
		string name = "";

		/// <summary>
		/// Constructors
		/// </summary>
		public PipelineComponentDescriptor()
		{
			
		}

		public PipelineComponentDescriptor(XmlNode xml, ISitemap sitemap)
			: base(sitemap)
		{
			string test = xml.Attributes.GetNamedItem("type").Value;
			this.component = sitemap.getComponentDescriptor(test);
			this.Src = component.Src;
			this.Assembly = component.Assembly;

			name = component.Name;

			this.innerXml = xml;
			
			Parameters = new Parameters(this);
		}

		public string Name
		{
			set 
			{
				name = value;
			}
			get 
			{ 
				return this.name; 
			}
		}

		/// <summary>
		/// The index counts only the component elements of the pipeline, starting at 1 like
		/// XPath positions. For the first component the path ends in "component[1]".
		/// </summary>
		public override string Id
		{
			get
			{
				string pipeName = innerXml.ParentNode.Attributes.GetNamedItem("name").Value;
				int i = 1;
				bool found = false;
				// Counts the component elements before this one among the parent's children,
				// skipping text and other elements; with children configure, component and then
				// this component, i ends at 2. Throws if the element is not among its parent's
				// children.
				foreach (XmlNode node in innerXml.ParentNode.ChildNodes)
				{
					if (node == innerXml)
					{
						found = true;
						break;
					}
					if (node.NodeType == XmlNodeType.Element && node.Name == "component")
						i++;
				}
				if (!found) throw new Exception("Internal Error on retrieving Id");

				string test =  "sitemap/pipelines/pipeline[@name='"+pipeName+"']/component["+i+"]";
				return test;
			}
		}

		public IComponentDescriptor Component
		{
			get 
			{ 
				return this.component; 
			}
		}

		public IPipelineDescriptor Pipeline 
		{
			get 
			{
				string pipeName = innerXml.ParentNode.Attributes.GetNamedItem("name").Value;
				// Returns the first sitemap pipeline whose name equals the parent element's name
				// attribute, or null if none matches.
				foreach (IPipelineDescriptor desc in this.Sitemap.Pipelines)
				{
					if (desc.Name == pipeName)
					{
						return desc;
					}
				}
			
				return null;
			}
		}

		public override System.Xml.XmlNode InnerXml
		{
			get { return this.innerXml; }
			set { this.innerXml = value; }
		}

		private IComponentDescriptor findComponentDescriptor(ISitemap s, string name)
		{
			foreach (IComponentDescriptor cd in s.Components)
			{
				if (cd.Name.Equals(name))
				{
					return cd;
				}
			}
			return null;
		}
	}

	public class PipelineComponentDescriptors : System.Collections.CollectionBase, IPipelineComponentDescriptors 
	{

		public PipelineComponentDescriptors()
		{
		}

		public IPipelineComponentDescriptor this[int index]
		{
			set 
			{ 
				this.List[index] = value; 
			}
			get 
			{ 
				return (IPipelineComponentDescriptor) this.List[index]; 
			}
		}

		public int Add(IPipelineComponentDescriptor value)
		{
			//return the zero-based index of the new item
			return List.Add(value);
		}
		public int IndexOf(IPipelineComponentDescriptor value)
		{
			return List.IndexOf(value);
		}
		public void Insert(int index, IPipelineComponentDescriptor value)
		{
			List.Insert(index, value);
		}
		public void Remove(IPipelineComponentDescriptor value)
		{
			List.Remove(value);
		}
		public bool Contains(IPipelineComponentDescriptor value)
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
