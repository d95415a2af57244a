/*
 * Wraps one XML element as a named parameter: Name is the element name, and String reads or
 * replaces the element's whole text content.
 */
using System;
using System.Xml;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// Zusammenfassung für Parameter.
	/// </summary>
	public class Parameter : IParameter
	{
		XmlNode innerXml;

		public Parameter(XmlNode innerXml)
		{
			this.innerXml = innerXml;
		}

		public XmlNode InnerXml
		{
			get 
			{
				return this.innerXml;
			}
			set 
			{
				this.innerXml = value;
			}
		}

		public string String
		{
			get 
			{ 
				return innerXml.InnerText;
			}
			set 
			{
				innerXml.InnerText = value;
			}
		}

		public string Name
		{
			get 
			{ 
				return innerXml.Name; 
			}

		}

	}
}
