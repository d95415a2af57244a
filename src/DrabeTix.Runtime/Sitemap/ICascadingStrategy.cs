namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface ICascadingStrategy
	{
		/// <summary>
		/// 
		/// </summary>
		IPipelineDescriptors Pipelines
		{
			// Pipelines exposed after the cascading rules are applied; Processor builds one
			// executable pipeline per entry in this order.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		IComponentDescriptors Components
		{
			// Component definitions that pipeline steps refer to, resolved by name through
			// getComponentDescriptor.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		IComponentDescriptor getComponentDescriptor(string name);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		IPipelineDescriptor getPipelineDescriptor(string name);
	}
}
