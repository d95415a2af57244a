/*
 * Defines a format that holds other formats in a compositeformats child of an element named
 * compositeformat. New instances create that element in the InternalXmlElement document and set
 * its name, while the internal constructor wraps an existing element. Either way, the child list
 * is created if it is absent. Copy and compare hand the common part to Format and then treat the
 * child list as XML text.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.Format
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// Composite Format
	/// </summary>
	[ComVisible(true),ClassInterface(ClassInterfaceType.None),Guid("C974FAEA-13A7-4633-AEED-2033CBCD9081"),ProgId("BELRAVEL.Data.Xml.Configuration.Format.Composite")]
	public class Composite : Format, ICompositeFormat
	{
		//
		// Public Static Variables
		//

		public static readonly string XmlElementName = "compositeformat";
		public static readonly bool DefaultFirstOf = false;
		public static readonly string DefaultCaption = BELRAVEL.ResourceString.Load("BELRAVEL.Data.Xml.Configuration.Formats","Composite.DefaultCaption");
		//
		// Constructors
		//

		public Composite() : this(string.Empty)
		{}

		public Composite(string name) : base(InternalXmlElement.document.CreateElement(XmlElementName))
		{
			Name = name;
			EnsureFormats();
		}

		internal Composite(XmlElement element) : base(element)
		{
			EnsureFormats();
		}

		//
		// Properties
		//

		public ICompositeFormats Formats
		{
			get 
			{ 
				// A new wrapper over the same child element is returned on every read.
				return new CompositeFormats(GetOrCreateChild(CompositeFormats.XmlElementName));
			}
		}

		//
		// Methods
		//

		public override void CopyTo(IFormat format)
		{
			if( format != null && format.GetType() != GetType() )
			{
				throw new InvalidTypeException(format.GetType(),GetType(),"format");
			}

			// Format.CopyTo throws on null and copies the name; the child formats are then copied
			// wholesale by replacing the target's inner XML.
			base.CopyTo (format);

			((Composite) format).Formats.XmlElement.InnerElement.InnerXml = this.Formats.XmlElement.InnerElement.InnerXml;
		}

		public override bool CompareTo(IFormat format)
		{
			if( !base.CompareTo(format) ) return false;

			if( format != null && format.GetType() != GetType() )
			{
				throw new InvalidTypeException(format.GetType(),GetType(),"format");
			}

			// The base comparison runs first and throws on null; the children then compare as XML
			// strings, so their order matters.
			return ((Composite) format).Formats.XmlElement.Xml == this.Formats.XmlElement.Xml;
		}

		private void EnsureFormats()
		{
			GetOrCreateChild(CompositeFormats.XmlElementName);
		}
	}

	/// <summary>
	/// Composite Format dataset
	/// </summary>
	public class CompositeFormats : Formats, ICompositeFormats
	{
		public static readonly string XmlElementName = "compositeformats";

		//
		// Constructors
		//

		internal CompositeFormats(XmlElement element) : base(element)
		{}
	}
}
