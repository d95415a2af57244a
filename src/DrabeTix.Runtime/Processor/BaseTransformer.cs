using System.Xml;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// Base of the transformer modules: holds the processor and the sitemap descriptor that the
	/// component pool hands in, and reports progress messages of the module to the processor.
	/// </summary>
	public abstract class BaseTransformer : ITransformer, IProcessable, IDescriptorConsumer
	{
		protected Processor processor;
		private IDescriptor descriptor;

		public string Name { get; set; }

		/// <summary>The sitemap descriptor of the module in its pipeline.</summary>
		public IDescriptor Descriptor
		{
			get { return descriptor; }
		}

		public void setProcessor(Processor processor)
		{
			this.processor = processor;
		}

		public void SetDescriptor(IDescriptor descriptor)
		{
			this.descriptor = descriptor;
		}

		public abstract XmlDocument transform(XmlDocument data, IParameters parameters);

		/// <summary>Reports a progress message of the module to the processor's listeners.</summary>
		protected void SendUpdate(string message)
		{
			if (processor != null)
				processor.OnStateChanged(new ProcessorStateChangedEventArgs(descriptor == null ? "" : descriptor.Id, message, "UPDATE_PIPELINECOMPONENT", 0, Name, ""));
		}
	}
}
