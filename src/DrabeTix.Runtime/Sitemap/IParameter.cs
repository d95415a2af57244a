using System;

using System.Xml;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// 
	/// </summary>
	public interface IParameter
	{
		/// <summary>
		/// 
		/// </summary>
		XmlNode InnerXml
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		String String
		{
			// Plain text form of the parameter, alongside the raw InnerXml form.
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		String Name
		{
			get;
		}
	}
}
