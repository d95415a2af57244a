using System;
using AlraVia.Cafe.Model;
using System.Xml;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.DataDict;

using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml
{
	/// <summary>
	/// Reads and writes a named parameter operand; the parsed name and property are kept in fields,
	/// so Save writes a nested property only on the same instance that ran Load.
	/// </summary>
	public class QualifierOperandParameterXmlSerializer : AbstractModelObjectSerializer
	{
	    private string _identifier;
	    private string _propertyType;
	    private AlraVia.Customization.Model.Project.WS.QualifierArgument _property;
        private AlraVia.Customization.Model.DataDict.DataType dataType;

	    public override
		object Load(IModelItem item,
					object parentItem,
					object persistenceObject,
					params object[] context)
		{
			AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument = item as AlraVia.Customization.Model.Project.WS.QualifierArgument;
			if ( null == qualifierArgument )
			{
				qualifierArgument = new AlraVia.Customization.Model.Project.WS.QualifierArgument();
			}

			qualifierArgument.ArgumentType = AlraVia.Customization.Model.Project.WS.QualifierArgumentType.Parameter;

			XmlNode node = persistenceObject as XmlNode;

			parseDOM( node, qualifierArgument );

			return qualifierArgument;
		}

	    public override
		object Save(object modelItem,
					object parentPersistentObject)
		{
			XmlElement element = toDOM( parentPersistentObject as XmlNode, modelItem as AlraVia.Customization.Model.Project.WS.QualifierArgument );
			return element;
		}
	
		/// <summary>
		/// Depth-first: a direct child with the name wins first, then each child subtree is
		/// searched in document order. The first match is returned, and null means no element of
		/// that name anywhere below node.
		/// </summary>
		public static XmlNode getNodeNamed(XmlNode node, String name)
		{
			XmlNodeList childNodes = node.ChildNodes;
			if ( childNodes != null )
			{
				XmlNode childNode = XmlUtil.GetChildElement( node, name );
				if ( childNode != null )
				{
					return childNode;
				}
				for ( int idx = 0; idx < childNodes.Count; ++idx )
				{
					childNode = getNodeNamed( childNodes.Item(idx), name );
					if ( childNode != null )
					{
						return childNode;
					}
				}
			}
			return null;
		}

		public virtual
	void parseDOM( XmlNode node, AlraVia.Customization.Model.Project.WS.QualifierArgument parentQualifierArgument )
		{
			XmlNamedNodeMap attrs = node.Attributes;

			// Fields are not cleared between calls, so a node without a name attribute keeps the
			// _identifier of an earlier parseDOM on this instance.
			XmlNode identifierNode = attrs.GetNamedItem("name");
			if ( identifierNode != null )
			{
				_identifier = identifierNode.Value;
			}
			XmlNode propertyTypeNode = attrs.GetNamedItem("property");
			if ( propertyTypeNode != null )
			{
				_propertyType = propertyTypeNode.Value;
			}
			// A relationship anywhere below wins over a property, since the property search runs
			// only when no relationship is found.
			XmlNode propertyNode = getNodeNamed( node, "relationship" );
			if ( propertyNode == null )
			{
				propertyNode = getNodeNamed( node, "property" );
			}
			if ( propertyNode != null )
			{
				QualifierOperandPropertyXmlSerializer propertySerializer = new QualifierOperandPropertyXmlSerializer();
				// The property serializer creates the nested argument fresh, and it is not added
				// to the parent's tokens, so in this case the parent holds no token for the name.
				_property = propertySerializer.Load( null, parentQualifierArgument, propertyNode ) as AlraVia.Customization.Model.Project.WS.QualifierArgument;
			}
			else if ( _identifier != null )
			{
				parentQualifierArgument.Tokens.Add( _identifier );
				_property = parentQualifierArgument;
			}
		}


	    public virtual
		XmlElement toDOM(XmlNode xmlNode,
						 AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument)
		{
			XmlDocument xmlDoc = CafeXmlUtil.GetDocument(xmlNode);
			XmlElement newXmlNode = xmlDoc.CreateElement("parameter");
			// The name is the argument's first token, as the parser and parseDOM store it; only an
			// argument without a token falls back to _identifier from parseDOM on this instance.
			newXmlNode.SetAttribute( "name", qualifierArgument.Tokens.Count > 0 ? ( string )qualifierArgument.Tokens[0] : _identifier );
			// A parsed nested property is written as a child element; otherwise the property attribute is written.
			if ( _property != null && _property != qualifierArgument )
			{
				XmlNode propertyElement = new QualifierOperandPropertyXmlSerializer().Save( _property, newXmlNode ) as XmlNode;
				if ( propertyElement != null )
				{
					newXmlNode.AppendChild( propertyElement );
				}
			}
			else if ( qualifierArgument.PropertyType != null )
			{
				newXmlNode.SetAttribute("property", qualifierArgument.PropertyType.Identifier );
			}
			return newXmlNode;
		}
	}
}
