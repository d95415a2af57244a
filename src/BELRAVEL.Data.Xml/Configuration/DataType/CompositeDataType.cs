/*
 * Defines a data type that groups other data types under an XML element named composite. The
 * member types are kept in a compositedatatypes child, and a firstof flag is stored as 1 or 0.
 * Public constructors build a fresh element from the InternalXmlElement document, while the
 * internal one wraps an existing element; both make sure the child list exists. Copying and
 * comparing work on the serialized XML of that child list rather than on individual members.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	[ComVisible(true),ClassInterface(ClassInterfaceType.None),Guid("AA29A4C1-81D5-458f-A7DD-3356460A9326"),ProgId("BELRAVEL.Data.Xml.Configuration.DataType.Composite")]
	public class Composite : DataType, ICompositeDataType
	{
		//
		// Public Static Variables
		//

		public static readonly string XmlElementName = "composite";
		public static readonly bool DefaultFirstOf = false;
		public static readonly string XmlFirstOf = "firstof";
		public static readonly string DefaultCaption = ResourceString.Load("BELRAVEL.Data.Xml.Configuration.DataTypes","Composite.DefaultCaption");

		//
		// Constructors
		//

		public Composite() : this(string.Empty,DefaultFirstOf)
		{}

		public Composite(string name) : this(name,DefaultFirstOf)
		{}

		public Composite(string name, bool firstOf) : base(InternalXmlElement.document.CreateElement(XmlElementName))
		{
			FirstOf = firstOf;
			Name = name;
			EnsureDataTypes();
		}

		internal Composite(XmlElement element) : base(element)
		{
			EnsureDataTypes();
		}

		//
		// Properties
		//

		public bool FirstOf
		{
			get
			{
				string firstOf = GetAttribute(XmlFirstOf);
				// Only the exact text 1 reads as true; a missing attribute, 0 or any other value
				// reads as false.
				return (firstOf != null && firstOf != string.Empty && firstOf == "1");
			}
			set
			{
				SetAttribute(XmlFirstOf,value ? "1" : "0");
				onModified();
			}
		}

		public ICompositeDataTypes DataTypes
		{
			get 
			{ 
				// Each read wraps the same child element in a new CompositeDataTypes object, so
				// changes through any wrapper land in the same XML.
				return new CompositeDataTypes(GetOrCreateChild(CompositeDataTypes.XmlElementName));
			}
		}

		//
		// Methods
		//

		public override void CopyTo(IDataType datatype)
		{
			// A target of another runtime type is refused; a null target passes this check and is
			// left to the base method.
			if( datatype != null && datatype.GetType() != GetType() )
			{
				throw new InvalidTypeException(datatype.GetType(),GetType(),"datatype");
			}

			// After the base copy, FirstOf and the whole child list are copied, the list by
			// replacing the target's inner XML with this one's.
			base.CopyTo (datatype);

			((Composite) datatype).FirstOf = this.FirstOf;

			((Composite) datatype).DataTypes.XmlElement.InnerElement.InnerXml = this.DataTypes.XmlElement.InnerElement.InnerXml;
		}

		public override bool CompareTo(IDataType datatype)
		{
			if( !base.CompareTo(datatype) ) return false;

			if( datatype != null && datatype.GetType() != GetType() )
			{
				throw new InvalidTypeException(datatype.GetType(),GetType(),"datatype");
			}

			Composite pDataType = (Composite) datatype;

			// Children match only when their XML text is identical, so the same members in a
			// different order compare unequal.
			return pDataType.FirstOf == this.FirstOf && pDataType.DataTypes.XmlElement.Xml == this.DataTypes.XmlElement.Xml;
		}

		private void EnsureDataTypes()
		{
			GetOrCreateChild(CompositeDataTypes.XmlElementName);
		}
	}

	public class CompositeDataTypes : DataTypes, ICompositeDataTypes
	{
		public static readonly string XmlElementName = "compositedatatypes";

		//
		// Constructors
		//

		internal CompositeDataTypes(XmlElement element) : base(element)
		{}
	}
}
