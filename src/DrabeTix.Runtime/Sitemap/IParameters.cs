using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IParameters : ICollection
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// 
		IParameter this[int index]
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		/// 
		IParameter this[string key]
		{
			// Lookup by key returns one parameter; use SelectAllParameters when a key may occur
			// more than once.
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int Add(IParameter value);
		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int IndexOf(IParameter value);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		void Insert(int index, IParameter value);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		void Remove(IParameter value);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool Contains(IParameter value);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		ArrayList SelectAllParameters(string key);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		IParameter CreateParameter(string key);
	}
}
