using System;

using System.Xml;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IDescriptor
	{
		/// <summary>
		/// 
		/// </summary>
		string Id
		{
			// Read only; used as the component id when exceptions are recorded in the cache.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		String Src
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		String Assembly
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		ISitemap Sitemap
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		XmlNode InnerXml
		{
			// Raw configuration XML; setXml and toXml convert between this node and the
			// descriptor's properties.
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		IParameters Parameters
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="config"></param>
		void setXml(XmlNode config);

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		XmlNode toXml();
	}
}
