using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	/// 
	public interface IPipelineComponentDescriptors : ICollection
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// 
		IPipelineComponentDescriptor this[int index]
		{
			// Index order is execution order within the pipeline, so inserting or removing shifts
			// later steps.
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int Add(IPipelineComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int IndexOf(IPipelineComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		void Insert(int index, IPipelineComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		void Remove(IPipelineComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		void RemoveAt(int index);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool Contains(IPipelineComponentDescriptor value);
	}
}
