using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// accessor to the internal xml element
	/// </summary>
	public interface IInternalXmlElement
	{
		/// <summary>
		/// Gives non-COM code the raw XmlElement behind a wrapper.
		/// </summary>
		System.Xml.XmlElement Element { get; }
	}

	/// <summary>
	/// describes an xml element supporting a id
	/// </summary>
	public interface IUniqueXmlElement : IInternalXmlElement
	{
		/// <summary>
		/// Identifier used to address this element uniquely among its siblings.
		/// </summary>
		string Id
		{
			get;
		}
	}

	/// <summary>
	/// Specifies the interface of an xml attribute.
	/// </summary>
	[ComVisible(true)]
	[Guid("3248F5AC-7DBA-40D4-8B93-52F9488C4BF9")]
	public interface IXmlAttribute
	{
		/// <summary>
		/// Gets or sets text value of the node and any descendant nodes.
		/// </summary>
		string Value
		{
			get;
			set;
		}
		/// <summary>
		/// Gets the qualified name of the node.
		/// </summary>
		string Name
		{
			get;
		}
		/// <summary>
		/// Removes child from the tree.
		/// </summary>
		void Remove();
		/// <summary>
		/// Gets the internally used XmlAttribute.
		/// </summary>
		[ComVisible(false)]
		System.Xml.XmlAttribute InnerAttribute
		{
			// Hidden from COM, because XmlAttribute is a .NET-only type.
			get;
		}
	}

	/// <summary>
	/// Specifies the interface of an IXmlAttribute collection.
	/// </summary>
	[ComVisible(true)]
	[Guid("710B15E2-F2E0-4560-A27F-13E0DB1CC6A0")]
	public interface IXmlAttributes : System.Collections.IEnumerable
	{
		/// <summary>
		/// Checks if an IXmlAttribute with the specified name exists in the current collection.
		/// </summary>
		/// <param name="Name">The name of the IXmlAttribute to search for.</param>
		/// <returns><b>true</b> if the IXmlAttribute is found in the collection, otherwise <b>false</b>.</returns>
		bool Contains(string Name);
		/// <summary>
		/// Gets the IXmlAttribute with the specified name.
		/// </summary>
		IXmlAttribute this[string Name]
		{
			// Indexed by attribute name.
			get;
		}
		/// <summary>
		/// Adds the following attribute to the collection with the specified name.
		/// </summary>
		/// <param name="Name">Name of the attribute.</param>
		/// <returns>The new <see cref="IXmlAttribute"/></returns>
		IXmlAttribute Add(string Name);
		/// <summary>
		/// Removes the specified <see cref="IXmlAttribute"/> from the collection.
		/// </summary>
		/// <param name="Attribute">The <see cref="IXmlAttribute"/> to be removed from the collection.</param>
		void Remove(IXmlAttribute Attribute);
		/// <summary>
		/// Sets the value of an attribute.
		/// </summary>
		/// <param name="Name">The name of the attribute.</param>
		/// <param name="Value">The value of the attribute.</param>
		void SetValue(string Name, string Value);
		/// <summary>
		/// Gets the value of the specified attribute.
		/// </summary>
		/// <param name="Name">The name of the attribute.</param>
		/// <returns>The value of the specified attribute.</returns>
		string GetValue(string Name);
		/// <summary>
		/// Gets the value of the specified attribute.
		/// </summary>
		/// <param name="Name">The name of the attribute.</param>
		/// <param name="DefaultValue">The value that will be returned if the attribute doesn't exists or its empty.</param>
		/// <returns>The value of the specified attribute.</returns>
		string GetValue(string Name, string DefaultValue);

		/// <summary>
		/// Returns an enumerator for the collection.
		/// </summary>
		/// <remarks>
		/// warning: do not modify the collection within the enumerator.
		/// this would cause undefined results.
		/// </remarks>
		/// <returns>Enumerator with the collection values.</returns>
		[DispId(-4)]
		System.Collections.IEnumerator _NewEnum();
	}

	/// <summary>
	/// Specifies the interface of an xml element.
	/// </summary>
	[ComVisible(true)]
	[Guid("63DC0B88-8F84-4FFD-B1BA-8BFCA5A1BFF9")]
	public interface IXmlElement
	{
		/// <summary>
		/// Gets the concatenated values of the node and all its children.
		/// </summary>
		string Xml
		{
			get;
		}
		/// <summary>
		/// Sets the concatenated values of the node, child nodes, and their attribute values.
		/// </summary>
		string Value
		{
			get;
			set;
		}
		/// <summary>
		/// Gets the qualified name of the node.
		/// </summary>
		string Name
		{
			get;
		}
		/// <summary>
		/// Removes child from the tree.
		/// </summary>
		void Remove();
		/// <summary>
		/// Gets the value of a node.
		/// </summary>
		/// <param name="XPath">XPath for the node</param>
		/// <param name="DefaultValue">Default Value</param>
		/// <returns>When no node is found the default value will be returned, otherwise then value of the
		/// node.</returns>
		string GetNodeValue(string XPath, string DefaultValue);

		/// <summary>
		/// Gets a collection with all attributes of the current element.
		/// </summary>
		IXmlAttributes Attributes { get; }
		/// <summary>
		/// Gets a collection of child elements.
		/// </summary>
		IXmlElements Elements { get; }

		/// <summary>
		/// Gets the internally used XmlElement.
		/// </summary>
		[ComVisible(false)]
		System.Xml.XmlElement InnerElement
		{
			// Hidden from COM, because XmlElement is a .NET-only type. COM clients use Xml,
			// InnerXml and the collections instead.
			get;
		}
		/// <summary>
		/// Gets or sets the markup representing only the child nodes of this node. 
		/// </summary>
		string InnerXml
		{
			// Setting replaces all child nodes with the parsed markup. Proposal.CopyTo copies
			// names this way.
			get; set;
		}
	}

	/// <summary>
	/// Specifies the interface of an IXmlElement collection.
	/// </summary>
	[ComVisible(true)]
	[Guid("D6449C56-2A87-4FDE-863D-758E10CC8E59")]
	public interface IXmlElements : System.Collections.IEnumerable
	{
		/// <summary>
		/// Checks if an IXmlElement with the specified name exists in the current collection.
		/// </summary>
		/// <param name="Name">The name of the IXmlElement to search for.</param>
		/// <returns><b>true</b> if the IXmlElement is found in the collection, otherwise <b>false</b>.</returns>
		bool Contains(string Name);
		/// <summary>
		/// Gets the IXmlElement with the specified name.
		/// </summary>
		IXmlElement this[string Name]
		{
			// Indexed by element name. When several elements share a name, which one is returned
			// depends on the implementation.
			get;
		}
		/// <summary>
		/// Adds the following element to the collection.
		/// </summary>
		/// <param name="Name">Name of the element.</param>
		/// <returns>The new <see cref="IXmlElement"/> added to the collection.</returns>
		IXmlElement Add(string Name);
		/// <summary>
		/// Removes the specified <see cref="IXmlElement"/> from the collection.
		/// </summary>
		/// <param name="Element">The <see cref="IXmlElement"/> to be removed from the collection.</param>
		void Remove(IXmlElement Element);

		/// <summary>
		/// Returns an enumerator for the collection.
		/// </summary>
		/// <remarks>
		/// warning: do not modify the collection within the enumerator.
		/// this would cause undefined results.
		/// </remarks>
		/// <returns>Enumerator with the collection values.</returns>
		[DispId(-4)]
		System.Collections.IEnumerator _NewEnum();
	}

	/// <summary>
	/// describes a xml version
	/// </summary>
	[ComVisible(true)]
	[Guid("C0C717CB-89C8-40eb-8FA0-AFCEA5DD1E74")]
	public interface IXmlVersion
	{
		/// <summary>
		/// The four parts of a dotted version, Major.Minor.Release.Build, as in 22.4.0.1289.
		/// </summary>
		int Major { get; }
		int Minor { get; }
		int Release { get; }
		int Build { get; }
	}
}
