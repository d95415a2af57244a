using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// Represents a field element.
	/// </summary>
	[Guid("604EADBC-CF72-493E-BFB5-6F12C0DA2A27")]
	[ProgId("BELRAVEL.Data.Xml.Configuration.Field")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class Field : UniqueXmlElement, IField
	{
		/// <summary>
		/// Specifies the XML element name.
		/// </summary>
		public static readonly string XmlElementName = "field";

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class.
		/// </summary>
		public Field() : this(String.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		public Field(string name) : base(InternalXmlElement.document.CreateElement(XmlElementName))
		{
            // The id is created before the name so the new element is already unique when it is
            // first named.
            CreateId();
            Name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class.
		/// </summary>
		/// <param name="element">The XmlElement that is used to store the parameters.</param>
		internal Field(XmlElement element) : base(element)
		{
		}

        /// <summary>
		/// Gets or sets the name attribute of the field element.
		/// </summary>
		public string Name
		{
			// Returns whatever GetAttribute gives for a missing "name" attribute; the setter below
			// is the only place that creates it.
			get	{return GetAttribute("name"); }
			set
			{
				// A field detached by SetElement(null) with no prior element ignores name changes.
				if (Element != null)
				{
					this.GetOrCreateAttribute("name").Value = value;
				}
			}
		}
		
		/// <summary>
		/// Gets a collection of the data types for the field.
		/// </summary>
		public IDataTypes DataTypes
		{
			get
			{
				if (Element == null)
				{
					return null;
				}
				// Only a direct child is searched, so a "datatypes" element nested deeper under
				// the field is not picked up.
				XmlElement datatypesElement = (XmlElement) Element.SelectSingleNode("./" + FieldDataTypes.XmlElementName);
				if (datatypesElement == null)
				{
					// Reading DataTypes creates and appends an empty "datatypes" element when none
					// exists, so a read changes the document.
					datatypesElement = Element.OwnerDocument.CreateElement(FieldDataTypes.XmlElementName);
					Element.AppendChild(datatypesElement);
				}
				return new FieldDataTypes(datatypesElement);
			}
		}

		/// <summary>
		/// Gets a collection of the data formats for the field.
		/// </summary>
		public IFormats Formats
		{
			get
			{
				if (Element == null)
				{
					return null;
				}
				// Same as DataTypes: only a direct "formats" child counts, and a missing one is
				// created on read.
				XmlElement formatsElement = (XmlElement) Element.SelectSingleNode("./" + FieldFormats.XmlElementName);
				if (formatsElement == null)
				{
					formatsElement = Element.OwnerDocument.CreateElement(FieldFormats.XmlElementName);
					Element.AppendChild(formatsElement);
				}
				return new FieldFormats(formatsElement);
			}
		}

		/// <summary>
		/// Gets or sets the caption for the field.
		/// </summary>
		public string Caption
		{
			get
			{
				// With no caption attribute the caption falls back to the name, so clearing the
				// name also blanks an unset caption.
				if (!HasAttribute("caption"))
				{
					return Name;
				}
				return GetAttribute("caption");
			}
			set
			{
				SetAttribute("caption", value);
			}
		}

		/// <summary>
		/// Gets or sets whether the field will be used in runtime.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// A missing "enabled" attribute means enabled; only an explicit persisted false
				// turns the field off.
				if (!HasAttribute("enabled"))
				{
					return true;
				}
				return (bool) BELRAVEL.Conversion.Convert.FromPersistString(GetAttribute("enabled"), typeof(bool));
			}

			set
			{
				SetAttribute("enabled", Conversion.Convert.ToPersistString(value));
			}
		}

		/// <summary>
		/// Passing null keeps a detached copy: the current element is deep-imported into the shared
		/// internal document, so the object stays usable after removal from a collection.
		/// </summary>
		internal void SetElement(System.Xml.XmlElement element)
		{
			if (element == null && this.element != null)
			{
				element = (XmlElement) InternalXmlElement.document.ImportNode(this.element, true);
			}
			this.element = element;
		}
	}
}
