/*
 * Descriptor for a component placed in a pipeline, linking the component's own descriptor and its
 * pipeline's descriptor.
 */
namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IPipelineComponentDescriptor : IComponentDescriptor, IDescriptor
	{
		/// <summary>
		/// 
		/// </summary>
		IComponentDescriptor Component
		{
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		IPipelineDescriptor Pipeline
		{
			get;
		}
	}
}
