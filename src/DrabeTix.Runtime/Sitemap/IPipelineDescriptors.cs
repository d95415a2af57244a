using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IPipelineDescriptors : ICollection
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// 
		IPipelineDescriptor this[int index]
		{
			// Order defines matching priority, since Processor picks the first pipeline that
			// matches.
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int Add(IPipelineDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int IndexOf(IPipelineDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		void Insert(int index, IPipelineDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		void Remove(IPipelineDescriptor value);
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
		bool Contains(IPipelineDescriptor value);
	}
}
