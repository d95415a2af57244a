using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// A pipeline of the sitemap: runs the document through its modules in their order and
	/// reports each module's start and end to the processor. Its matcher module (the first
	/// module that is an <see cref="IMatcher"/>) decides which documents it takes.
	/// </summary>
	public class Pipeline : IPipeline, IConfigurable
	{
		private Processor processor;
		private IPipelineDescriptor descriptor;
		private readonly List<IComponent> pipelineComponents = new List<IComponent>();
		private IMatcher matcher;
		private XmlNodeList matchConfig;

		public string Name { get; set; }

		public IPipelineDescriptor PipelineDescriptor
		{
			get { return descriptor; }
		}

		/// <summary>The modules of the pipeline, in their order.</summary>
		public List<IComponent> PipelineComponents
		{
			get { return pipelineComponents; }
		}

		public void setProcessor(Processor processor)
		{
			this.processor = processor;
		}

		public void configure(IDescriptor descriptor)
		{
			this.descriptor = (IPipelineDescriptor)descriptor;
			foreach (IPipelineComponentDescriptor componentDescriptor in this.descriptor.PipelineComponents)
			{
				IComponent component = processor.Pool.CreateExecutableObject(componentDescriptor);
				pipelineComponents.Add(component);
				if (matcher == null && component is IMatcher)
				{
					// The matcher stands first in a pipeline; its "configure" element says what it accepts.
					matcher = (IMatcher)component;
					matchConfig = componentDescriptor.InnerXml.SelectNodes("configure/*");
				}
			}
		}

		/// <summary>True when the pipeline's matcher accepts the document; a pipeline without a matcher takes every document.</summary>
		public bool match(XmlDocument data)
		{
			return matcher == null || matcher.match(data, matchConfig);
		}

		public XmlDocument run(XmlDocument data)
		{
			for (int i = 0; i < pipelineComponents.Count; i++)
			{
				ITransformer transformer = pipelineComponents[i] as ITransformer;
				if (transformer == null)
					continue;
				IPipelineComponentDescriptor componentDescriptor = descriptor.PipelineComponents[i];
				processor.OnCancel(new ProcessorCancelEventArgs());
				processor.OnStateChanged(new ProcessorStateChangedEventArgs(componentDescriptor.Id, "", "START_PIPELINECOMPONENT", 0, transformer.Name, Name));
				Stopwatch stopwatch = Stopwatch.StartNew();
				try
				{
					data = transformer.transform(data, componentDescriptor.Parameters);
				}
				catch (PipelineCanceledException)
				{
					throw;
				}
				catch (Exception ex)
				{
					processor.OnStateChanged(new ProcessorStateChangedEventArgs(componentDescriptor.Id, ex.Message, "END_WITH_EXCEPTION_PIPELINECOMPONENT", stopwatch.Elapsed.Ticks, transformer.Name, Name));
					throw new PipelineBrokenException(Name, componentDescriptor.Id, transformer.Name, ex);
				}
				processor.OnStateChanged(new ProcessorStateChangedEventArgs(componentDescriptor.Id, "", "END_PIPELINECOMPONENT", stopwatch.Elapsed.Ticks, transformer.Name, Name));
				// Each module's result goes into the run's cache, where the data viewer lists it, named by
				// the module's place in the pipeline (its descriptor id is an XPath, no file name).
				if (processor.Cache != null && data != null)
					processor.Cache.add(Name, i.ToString(), transformer.Name, data, false);
			}
			return data;
		}
	}
}
