/*
 * Describes one named pipeline element and keeps the list of component descriptors that belong to
 * it, changing the XML and that list together. createPipelineComponent builds a new component
 * element with an empty configure child. The remove, insert and append methods detach or move
 * existing component elements. The constructors leave the component list empty, so entries appear
 * only through these methods or through direct use of PipelineComponents.
 */
using System;
using System.Xml;
using System.ComponentModel;

namespace DrabeTix.Runtime.Sitemap
{
	public class PipelineDescriptor : BaseDescriptor, IPipelineDescriptor
	{
		string name;
		IPipelineComponentDescriptors pipelineComponents;
		/// <summary>
		/// Separate from the base class's sitemap: only the XML constructor sets it, and only
		/// removePipelineComponent uses it, to tell the sitemap about removals; other members use
		/// the base Sitemap property.
		/// </summary>
		ISitemap sitemap = null;

		/// <summary>
		/// Constructors
		/// </summary>
		public PipelineDescriptor()
		{
			pipelineComponents = new PipelineComponentDescriptors();
		}

		public PipelineDescriptor(XmlNode xml, ISitemap sitemap)
			: base(xml, sitemap)
		{
			this.sitemap = sitemap;
			pipelineComponents = new PipelineComponentDescriptors();

			name = xml.Attributes.GetNamedItem("name").Value;
		}

		public string Name
		{
			set 
			{
				if (value == name)
				{
					return;
				}
				XmlNode test = base.InnerXml != null ? base.InnerXml.OwnerDocument.SelectSingleNode("sitemap/pipelines/pipeline[@name='"+value+"']") : null;
				if (test != null)
				{
					throw new SitemapException ("Cannot rename Pipeline. Pipeline with name '"+value+"' already exists.");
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

		public override string Id
		{
			get
			{
				return "sitemap/pipelines/pipeline[@name='"+name+"']";
			}
		}

		public IPipelineComponentDescriptors PipelineComponents
		{
			get 
			{ 
				return this.pipelineComponents; 
			}
		}

		public IPipelineComponentDescriptor createPipelineComponent(IComponentDescriptor component)
		{
			string className = component.Name;

			XmlNode newNode = Sitemap.InnerXml.CreateNode(XmlNodeType.Element, "component" ,"");
			
			XmlAttribute newAttr = Sitemap.InnerXml.CreateAttribute("type");
			newAttr.Value = className;
			newNode.Attributes.Append(newAttr);
			XmlNode conf = Sitemap.InnerXml.CreateNode(XmlNodeType.Element, "configure" ,"");
			newNode.AppendChild(conf);

			// The pipeline node is found again by this.name in the sitemap document rather than
			// through this descriptor's element, so the name must match the name attribute in the
			// document.
			XmlNode pipe = Sitemap.InnerXml.SelectSingleNode("sitemap/pipelines/pipeline[@name='"+this.name+"']");

			if (pipe == null)
			{
				throw new Exception("Cannot find pipeline node.");
			}

			pipe.AppendChild(newNode);

			// The new descriptor resolves the type attribute back to the component through the
			// sitemap, so the component must be registered there under component.Name.
			IPipelineComponentDescriptor newPipeCompDesc = new PipelineComponentDescriptor(newNode, Sitemap);
			pipelineComponents.Add(newPipeCompDesc);

			return newPipeCompDesc;
		}

		public void removePipelineComponent (IPipelineComponentDescriptor component)
		{
			//first remove node from the sitemap.xml
			XmlNode compToRemove = Sitemap.InnerXml.SelectSingleNode(component.Id);
			if (compToRemove == null)
			{
				return;
			}
			compToRemove.ParentNode.RemoveChild(compToRemove);
			pipelineComponents.Remove(component);
			if (sitemap != null)
			{
				((Sitemap) sitemap).OnPipelineComponentRemoved(component);
			}
		}

		/// <summary>
		/// InsertPipelineComponent inserts a pipeline component directly after the "reference Component" 
		/// </summary>
		public void InsertPipelineComponentAfter(IPipelineComponentDescriptor newComponent, IPipelineComponentDescriptor refComponent)
		{
			if (refComponent == null)
			{
				throw new Exception("Reference component cannot be null.");
			}
			if (newComponent == null)
			{
				throw new Exception("New component cannot be null.");
			}
			// Removing from the component's current pipeline list first means that, when both
			// components are in this pipeline, the search below sees the list without it. Example:
			// in [A, B, C], moving A after C removes A to give [B, C], finds C at 1 and inserts at
			// 2, giving [B, C, A].
			newComponent.Pipeline.PipelineComponents.Remove(newComponent);

			int index = -1;
			for (int i = 0; i<this.PipelineComponents.Count; i++)
			{
				if ((object)(this.PipelineComponents[i]) == (object) refComponent)
				{
					index = i;
					break;
				}
			}
			if (index < 0)
			{
				throw new Exception("Reference component is not a part of the pipeline '"+this.Name+"'.");
			}

			index = index+1;
			// After the list insert comes the XML move; XmlNode.InsertAfter detaches the element
			// from any current parent first, so the element is moved, not copied.
			this.PipelineComponents.Insert(index, newComponent);

			//insert into underlying xml node
			this.InnerXml.InsertAfter(newComponent.InnerXml,refComponent.InnerXml);
		}

		public void InsertPipelineComponentBefore(IPipelineComponentDescriptor newComponent, IPipelineComponentDescriptor refComponent)
		{
			if (refComponent == null)
			{
				throw new Exception("Reference component cannot be null.");
			}
			if (newComponent == null)
			{
				throw new Exception("New component cannot be null.");
			}
			newComponent.Pipeline.PipelineComponents.Remove(newComponent);
			int index = -1;
			for (int i = 0; i<this.PipelineComponents.Count; i++)
			{
				if ((object)(this.PipelineComponents[i]) == (object) refComponent)
				{
					index = i;
					break;
				}
			}
			if (index < 0)
			{
				throw new Exception("Reference component is not a part of the pipeline '"+this.Name+"'.");
			}
			this.PipelineComponents.Insert(index, newComponent);

			//insert into underlying xml node
			this.InnerXml.InsertBefore(newComponent.InnerXml,refComponent.InnerXml);
		}

		public void AppendPipelineComponent(IPipelineComponentDescriptor newComponent)
		{
			if (newComponent == null)
			{
				throw new Exception("New component cannot be null.");
			}
			// Follows the same detach-then-add order as the insert methods; AppendChild also takes
			// the element out of its old pipeline element.
			newComponent.Pipeline.PipelineComponents.Remove(newComponent);
			
			this.PipelineComponents.Add(newComponent);

			//insert into underlying xml node
			this.InnerXml.AppendChild(newComponent.InnerXml);
		}
	}
}
