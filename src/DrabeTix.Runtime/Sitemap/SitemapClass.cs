using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// A sitemap file: the modules ("sitemap/components/component", each with name, src and
	/// assembly) and the pipelines ("sitemap/pipelines/pipeline", each naming its class and
	/// holding one "component" element per step, typed by a module name) that the processor
	/// runs, with the sitemap's settings as attributes of its root and its normalization in a
	/// "normalization" element.
	/// </summary>
	public class Sitemap : ISitemap
	{
		/// <summary>The timeout, in seconds, of a sitemap that sets none.</summary>
		public const int DefaultTimeout = 0;

		private const string PipelineClass = "DrabeTix.Runtime.Processor.Pipeline";
		private const string PipelineAssembly = "DrabeTix.Runtime.dll";

		private readonly XmlDocument innerXml = new XmlDocument();
		private readonly ComponentDescriptors components = new ComponentDescriptors();
		private readonly PipelineDescriptors pipelines = new PipelineDescriptors();
		private string filename;
		private Normalization normalization = new Normalization();
		private bool isDirty;

		public delegate void DescriptorEventHandler(object sender, DescriptorEventArgs e);

		/// <summary>Raised when a module or a pipeline step leaves the sitemap.</summary>
		public event DescriptorEventHandler ComponentRemoved;

		/// <summary>Raised whenever an edit marks the sitemap changed.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public Sitemap(string filename)
		{
			this.filename = Path.GetFullPath(filename);
			innerXml.Load(this.filename);
			if (innerXml.SelectSingleNode("sitemap") == null)
				throw new SitemapException(string.Format("'{0}' is no sitemap.", filename));
			foreach (XmlNode node in innerXml.SelectNodes("sitemap/components/component"))
				components.Add(new ComponentDescriptor(node, this));
			foreach (XmlNode node in innerXml.SelectNodes("sitemap/pipelines/pipeline"))
			{
				PipelineDescriptor pipeline = new PipelineDescriptor(node, this);
				foreach (XmlNode step in node.SelectNodes("component"))
					pipeline.PipelineComponents.Add(new PipelineComponentDescriptor(step, this));
				pipelines.Add(pipeline);
			}
			XmlNode normalizationNode = innerXml.SelectSingleNode("sitemap/normalization/*");
			if (normalizationNode != null)
				normalization = (Normalization)new XmlSerializer(typeof(Normalization)).Deserialize(new XmlNodeReader(normalizationNode));
		}

		public IPipelineDescriptors Pipelines
		{
			get { return pipelines; }
		}

		public IComponentDescriptors Components
		{
			get { return components; }
		}

		/// <summary>Changes whenever the sitemap file is written.</summary>
		public string CreateModificationId
		{
			get { return File.GetLastWriteTimeUtc(filename).Ticks.ToString(); }
		}

		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}

		public int Timeout
		{
			get
			{
				string timeout = Root.GetAttribute("timeout");
				return timeout.Length == 0 ? DefaultTimeout : int.Parse(timeout);
			}
			set { SetRootAttribute("timeout", value.ToString()); }
		}

		/// <summary>The folder of the module assemblies; the sitemap's folder when none is set.</summary>
		public string ComponentBasePath
		{
			get
			{
				string path = Root.GetAttribute("componentBasePath");
				return path.Length == 0 ? BasePath : Path.Combine(BasePath, path);
			}
			set { SetRootAttribute("componentBasePath", value); }
		}

		public string BasePath
		{
			get { return Path.GetDirectoryName(filename); }
		}

		public string Name
		{
			get { return Path.GetFileNameWithoutExtension(filename); }
		}

		public string Comment
		{
			get { return Root.GetAttribute("comment"); }
			set { SetRootAttribute("comment", value); }
		}

		public string Autor
		{
			get { return Root.GetAttribute("autor"); }
			set { SetRootAttribute("autor", value); }
		}

		public string Version
		{
			get { return Root.GetAttribute("version"); }
			set { SetRootAttribute("version", value); }
		}

		/// <summary>The file name of the data schema, relative to the sitemap's folder.</summary>
		public string Schema
		{
			get { return Root.GetAttribute("schema"); }
			set { SetRootAttribute("schema", value); }
		}

		public Normalization Normalization
		{
			get { return normalization; }
			set
			{
				normalization = value;
				OnChanged();
			}
		}

		public bool IsDirty
		{
			get { return isDirty; }
			set { isDirty = value; }
		}

		public XmlDocument InnerXml
		{
			get { return innerXml; }
		}

		private XmlElement Root
		{
			get { return (XmlElement)innerXml.SelectSingleNode("sitemap"); }
		}

		private void SetRootAttribute(string name, string value)
		{
			Root.SetAttribute(name, value);
			OnChanged();
		}

		public IComponentDescriptor getComponentDescriptor(string name)
		{
			foreach (IComponentDescriptor component in components)
			{
				if (component.Name == name)
					return component;
			}
			return null;
		}

		public IPipelineDescriptor getPipelineDescriptor(string name)
		{
			foreach (IPipelineDescriptor pipeline in pipelines)
			{
				if (pipeline.Name == name)
					return pipeline;
			}
			return null;
		}

		/// <summary>Writes the sitemap, with its normalization, to the file and makes it the sitemap's file.</summary>
		public void Save(string filename)
		{
			XmlElement normalizationNode = (XmlElement)innerXml.SelectSingleNode("sitemap/normalization");
			if (normalizationNode == null)
				normalizationNode = (XmlElement)Root.AppendChild(innerXml.CreateElement("normalization"));
			XmlDocument serialized = new XmlDocument();
			using (XmlWriter writer = serialized.CreateNavigator().AppendChild())
				new XmlSerializer(typeof(Normalization)).Serialize(writer, normalization);
			normalizationNode.RemoveAll();
			normalizationNode.AppendChild(innerXml.ImportNode(serialized.DocumentElement, true));
			innerXml.Save(filename);
			this.filename = Path.GetFullPath(filename);
			isDirty = false;
		}

		/// <summary>Adds a module without name, class or assembly; the caller sets them.</summary>
		public IComponentDescriptor createComponent()
		{
			XmlElement node = innerXml.CreateElement("component");
			node.SetAttribute("name", "");
			node.SetAttribute("src", "");
			node.SetAttribute("assembly", "");
			GetContainer("components").AppendChild(node);
			ComponentDescriptor component = new ComponentDescriptor(node, this);
			components.Add(component);
			OnChanged();
			return component;
		}

		/// <summary>Adds a pipeline without name and steps; the caller names it and adds them.</summary>
		public IPipelineDescriptor createPipeline()
		{
			XmlElement node = innerXml.CreateElement("pipeline");
			node.SetAttribute("name", "");
			node.SetAttribute("src", PipelineClass);
			node.SetAttribute("assembly", PipelineAssembly);
			GetContainer("pipelines").AppendChild(node);
			PipelineDescriptor pipeline = new PipelineDescriptor(node, this);
			pipelines.Add(pipeline);
			OnChanged();
			return pipeline;
		}

		public void removeComponent(IComponentDescriptor component)
		{
			component.InnerXml.ParentNode.RemoveChild(component.InnerXml);
			components.Remove(component);
			OnChanged();
			OnComponentRemoved(component);
		}

		public void removePipeline(IPipelineDescriptor pipeline)
		{
			pipeline.InnerXml.ParentNode.RemoveChild(pipeline.InnerXml);
			pipelines.Remove(pipeline);
			OnChanged();
		}

		public void InsertPipelineAfter(IPipelineDescriptor newPipeline, IPipelineDescriptor refPipeline)
		{
			MovePipeline(newPipeline, refPipeline, 1);
		}

		public void InsertPipelineBefore(IPipelineDescriptor newPipeline, IPipelineDescriptor refPipeline)
		{
			MovePipeline(newPipeline, refPipeline, 0);
		}

		/// <summary>Places the pipeline before (offset 0) or after (offset 1) the reference pipeline, in the file and in the list.</summary>
		private void MovePipeline(IPipelineDescriptor pipeline, IPipelineDescriptor refPipeline, int offset)
		{
			if (pipelines.Contains(pipeline))
				pipelines.Remove(pipeline);
			if (offset == 0)
				refPipeline.InnerXml.ParentNode.InsertBefore(pipeline.InnerXml, refPipeline.InnerXml);
			else
				refPipeline.InnerXml.ParentNode.InsertAfter(pipeline.InnerXml, refPipeline.InnerXml);
			pipelines.Insert(pipelines.IndexOf(refPipeline) + offset, pipeline);
			OnChanged();
		}

		/// <summary>Marks the sitemap changed when a step leaves a pipeline.</summary>
		internal void OnPipelineComponentRemoved(IPipelineComponentDescriptor component)
		{
			OnChanged();
			OnComponentRemoved(component);
		}

		private void OnComponentRemoved(IDescriptor descriptor)
		{
			if (ComponentRemoved != null)
				ComponentRemoved(this, new DescriptorEventArgs(descriptor));
		}

		/// <summary>Marks the sitemap changed and tells the listeners.</summary>
		internal void OnChanged()
		{
			isDirty = true;
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
		}

		private XmlNode GetContainer(string name)
		{
			XmlNode container = Root.SelectSingleNode(name);
			return container ?? Root.AppendChild(innerXml.CreateElement(name));
		}
	}
}
