using System;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>The descriptor that a sitemap event is about (<see cref="Sitemap.ComponentRemoved"/>).</summary>
	public class DescriptorEventArgs : EventArgs
	{
		private readonly IDescriptor descriptor;

		public DescriptorEventArgs(IDescriptor descriptor)
		{
			this.descriptor = descriptor;
		}

		public IDescriptor Descriptor
		{
			get { return descriptor; }
		}
	}
}
