using System;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IPipelineDescriptor : IDescriptor
	{
		/// <summary>
		/// 
		/// </summary>
		String Name
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		IPipelineComponentDescriptor createPipelineComponent(IComponentDescriptor component);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="component"></param>
		void removePipelineComponent(IPipelineComponentDescriptor component);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="newComponent"></param>
		void AppendPipelineComponent(IPipelineComponentDescriptor newComponent);


		/// <summary>
		/// 
		/// </summary>
		/// <param name="newComponent"></param>
		/// <param name="refComponent"></param>
		void InsertPipelineComponentAfter(IPipelineComponentDescriptor newComponent, IPipelineComponentDescriptor refComponent);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="newComponent"></param>
		/// <param name="refComponent"></param>
		void InsertPipelineComponentBefore(IPipelineComponentDescriptor newComponent, IPipelineComponentDescriptor refComponent);

		/// <summary>
		/// 
		/// </summary>
		IPipelineComponentDescriptors PipelineComponents
		{
			// Step descriptors in execution order.
			get;
		}
	}
}
