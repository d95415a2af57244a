/*
 * Descriptor for a component that adds a settable name to IDescriptor.
 */
using System;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IComponentDescriptor : IDescriptor
	{
		/// <summary>
		/// 
		/// </summary>
		String Name
		{
			get;
			set;
		}
	}
}
