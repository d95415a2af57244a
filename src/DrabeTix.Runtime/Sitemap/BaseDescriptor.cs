/*
 * Holds the source, assembly and parameters of one sitemap entry, optionally backed by an XML
 * element whose "src" and "assembly" attributes it reads. The XML constructor, the InnerXml setter
 * and setXml all go through Init, which also creates a fresh Parameters view over this descriptor;
 * the other constructors leave parameters null. Setting Src or Assembly updates the field and,
 * when an element is attached, writes the attribute back, so the object and the XML stay in step.
 */
using System;
using System.Xml;

namespace DrabeTix.Runtime.Sitemap
{

	/// <summary>
	/// Zusammenfassung für BaseDescriptor.
	/// </summary>
	public class BaseDescriptor : IDescriptor
	{
		
		private ISitemap sitemap = null;
		private IParameters parameters = null;
		private XmlNode innerXml = null;
		private string src = "";
		private string assembly ="";


		/// <summary>
		/// Constructors
		/// </summary>
		public BaseDescriptor()
		{
		}

		public BaseDescriptor(string src, string assembly, ISitemap sitemap)
		{
			this.src = src;
			this.assembly = assembly;
			this.sitemap = sitemap;
		}

		public BaseDescriptor(ISitemap sitemap)
		{
			this.sitemap = sitemap;
		}

		public BaseDescriptor(XmlNode xml, ISitemap sitemap)
		{
			this.sitemap = sitemap;
			innerXml = xml;

			Init(xml, sitemap);
		}

		/// <summary>
		/// Both attributes must be present before either is read; a missing one raises
		/// SitemapException and leaves src, assembly and parameters as they were.
		/// </summary>
		private void Init(XmlNode xml, ISitemap sitemap)
		{
			
			if ((xml.Attributes.GetNamedItem("src") == null) ||  (xml.Attributes.GetNamedItem("assembly") == null) )
			{
				throw new SitemapException("Project file error: Src oder Assembly Attribute not found.");
			}

			src = xml.Attributes.GetNamedItem("src").Value;
			assembly = xml.Attributes.GetNamedItem("assembly").Value;

			parameters = new Parameters(this);


		}

		public string Src
		{
			set 
			{ 
				src = value;
				if (innerXml != null)
				{ 
					innerXml.Attributes.GetNamedItem("src").Value = value;
				}
			}
			get 
			{ 
				return this.src;
			}
		}

		public virtual string Id
		{
			get
			{
				// Subclasses return an XPath that locates their element in the sitemap document;
				// the base returns an empty string.
				return "";
			}
		}

		public string Assembly
		{
			set 
			{
				assembly = value;
				if (innerXml != null)
				{ 
					innerXml.Attributes.GetNamedItem("assembly").Value = value;
				}
			}
			get 
			{ 
				return this.assembly;
			}
		}

		public ISitemap Sitemap
		{
			set 
			{ 
				sitemap = value;
			}
			get
			{
				return this.sitemap;
			}
		}

		public virtual XmlNode InnerXml
		{
			set 
			{ 
				innerXml = value; 
				Init (innerXml, sitemap);
			}
			get 
			{ 
				return this.innerXml; 
			}
		}

		public virtual void setXml(XmlNode xml)
		{
			innerXml = xml;
			Init (innerXml, sitemap);
		}

		public virtual XmlNode toXml()
		{
			return innerXml;
		}

		public IParameters Parameters
		{
			get 
			{ 
				return this.parameters; 
			}
			set 
			{ 
				this.parameters = value; 
			}
		}
	}
}
