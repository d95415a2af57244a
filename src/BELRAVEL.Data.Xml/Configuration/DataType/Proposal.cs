using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// describes a proposal
	/// </summary>
	/// <remarks>
	/// supported properties are:
	/// Names: proposals in questions
	/// </remarks>
	[ComVisible(true),
	 ClassInterface(ClassInterfaceType.None),
	 Guid("DD481699-757B-4F71-8CBE-76089F5C8DC3"),
	 ProgId("BELRAVEL.Data.Xml.Configuration.DataType.Proposal")]
	public class Proposal : BELRAVEL.Data.Xml.Configuration.DataType.DataType, IProposalDataType
	{
		/// <summary>
		/// name of the xml element
		/// </summary>
		public static readonly string XmlElementName = "proposal";

		/// <summary>
		/// default caption of this datatype 
		/// </summary>
		public static readonly string DefaultCaption = ResourceString.Load("BELRAVEL.Data.Xml.Configuration.DataTypes", "Proposal.DefaultCaption");

		/// <summary>
		/// constructor
		/// </summary>
		public Proposal()
			: this(String.Empty)
		{}

		/// <summary>
		/// constructor
		/// </summary>
		public Proposal(string name)
			: base(InternalXmlElement.document.CreateElement(Proposal.XmlElementName))
		{
			this.Name = name;
		}

		internal Proposal(XmlElement element)
			: base(element)
		{}

		public IProposalDataTypeNames Names
		{
			get
			{
				// Reading Names creates and appends an empty names child when none exists, so even
				// a read changes the underlying XML.
				XmlElement xe = (XmlElement)this.XmlElement.InnerElement.SelectSingleNode(string.Format("./{0}", ProposalNames.XmlElementName));
				if( xe == null )
				{
					xe = this.XmlElement.InnerElement.OwnerDocument.CreateElement(ProposalNames.XmlElementName);
					this.XmlElement.InnerElement.AppendChild(xe);
				}

				return new ProposalNames(xe);
			}
		}

		/// <summary>
		/// copy values from this instance to another instance of the same type
		/// </summary>
		/// <param name="datatype"></param>
		/// <exception cref="InvalidTypeException"></exception>
		public override void CopyTo(IDataType datatype)
		{
			// A null target passes this check but fails at the cast below. Only an exact runtime
			// type match is accepted, not a subclass.
			if( datatype != null && datatype.GetType() != this.GetType() )
				throw new InvalidTypeException(datatype.GetType(), this.GetType(), "datatype");

			base.CopyTo(datatype);

			((Proposal)datatype).Names.XmlElement.InnerElement.InnerXml = this.Names.XmlElement.InnerElement.InnerXml;
		}

		/// <summary>
		/// The base comparison runs first, so a null or differing base returns false before the
		/// type check can throw.
		/// </summary>
		public override bool CompareTo(IDataType datatype)
		{
			if (!base.CompareTo(datatype))
				return false;

			if (datatype != null && datatype.GetType() != this.GetType())
				throw new InvalidTypeException(datatype.GetType(), this.GetType(), "datatype");

			// Names are compared by their serialized XML, so the same names in another order or
			// with other formatting count as different.
			return ((Proposal)datatype).Names.XmlElement.Xml == this.Names.XmlElement.Xml;
		}
	}

	/// <summary>
	/// collection for proposal names
	/// </summary>
	/// <remarks>
	/// the first inserted element is defined as default.
	/// </remarks>
	/// <remarks>
	/// e.g
	/// <names>
	///   <name value="LastName:Prefix;FirstName:Suffix"/>
	///   <name value="FirstName:Prefix;LastName:Suffix"/>
	/// </names>
	/// </remarks>
	public class ProposalNames : InternalXmlElement, IProposalDataTypeNames, System.Collections.IEnumerable
	{
		/// <summary>
		/// name of the xml element
		/// </summary>
		public static readonly string XmlElementName = "names";

		/// <summary>
		/// name of the xml element holding a single name
		/// </summary>
		public static readonly string XmlElementNameName = "name";

		/// <summary>
		/// xml attribute containing value
		/// </summary>
		public static readonly string XmlElementAttributeValue = "value";

		/// <summary>
		/// constructor
		/// </summary>
		internal ProposalNames(XmlElement element)
			: base(element)
		{}

		/// <summary>
		/// add new proposal name
		/// </summary>
		/// <param name="name"></param>
		/// <exception cref="ElementAlreadyExistsException">name</exception>
		public void Add(string name)
		{
			// Duplicate values are rejected, so each value occurs at most once in the collection,
			// with the first one added being the default.
			if( this.Contains(name) )
				throw new ElementAlreadyExistsException("name", name);

			XmlElement element = this.XmlElement.InnerElement.OwnerDocument.CreateElement(ProposalNames.XmlElementNameName);
			element.SetAttribute(ProposalNames.XmlElementAttributeValue, name);

			this.XmlElement.InnerElement.AppendChild(element);
		}

		/// <summary>
		/// remove a proposal name
		/// </summary>
		/// <param name="name"></param>
		public void Remove(string name)
		{
			// Removing a node while enumerating ChildNodes can skip the following sibling.
			// Duplicates are prevented by Add, so a match occurs at most once here.
			foreach( XmlElement element in this.XmlElement.InnerElement.ChildNodes )
			{
				if( element.GetAttribute(ProposalNames.XmlElementAttributeValue) == name )
					this.XmlElement.InnerElement.RemoveChild(element);
			}
		}

		/// <summary>
		/// check if name already exists
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public System.Boolean Contains(string name)
		{
			// Every child node is cast to XmlElement, so a text or comment node inside names makes
			// this throw InvalidCastException.
			foreach( object o in this.XmlElement.InnerElement.ChildNodes )
			{
				if( ((XmlElement)o).GetAttribute(ProposalNames.XmlElementAttributeValue) == name )
					return true;
			}
			return false;
		}

		#region properties
		/// <summary>
		/// number of proposals
		/// </summary>
		public int Count => this.XmlElement.InnerElement.ChildNodes.Count;
		#endregion

		#region IEnumerable implementations
		System.Collections.IEnumerator IProposalDataTypeNames._NewEnum()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// computes a snapshot of the collection
		/// </summary>
		/// <remarks>
		/// warning: do not modify the collection within the enumerator.
		/// this would cause undefined results.
		/// </remarks>
		/// <returns></returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Values are copied into a list, so the returned enumerator no longer tracks later
			// changes to the XML.
			List<string> values = new List<string>();
			foreach( object o in this.XmlElement.InnerElement.ChildNodes )
			{
				string val = ((XmlElement)o).GetAttribute(ProposalNames.XmlElementAttributeValue);
				// GetAttribute returns an empty string for a missing attribute, never null, so
				// names without a value are still listed as empty strings.
				if( val != null )
					values.Add(val);
			}

			return values.GetEnumerator();
		}
		#endregion
	}
}
