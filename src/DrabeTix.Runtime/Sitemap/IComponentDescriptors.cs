using System.Collections;
using System.Collections.Generic;


namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IComponentDescriptors : ICollection
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// 
		IComponentDescriptor this[int index]
		{
			// Setting an index replaces the descriptor at that position, which changes what the
			// position resolves to.
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int Add(IComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int IndexOf(IComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		void Insert(int index, IComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		void Remove(IComponentDescriptor value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool Contains(IComponentDescriptor value);
	}
}
