using System;
using System.Collections;
using System.Xml;
using AlraVia.Base.Types;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Access;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class QualifierOperandPropertyXmlSerializer : AbstractModelObjectSerializer
	{
		public const String PATH_SEPARATOR = ".";

		String _identifier;
		String _propertyName;
		String _separator;
		IList  _propertyPath;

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

			qualifierArgument.ArgumentType = AlraVia.Customization.Model.Project.WS.QualifierArgumentType.PropertyType;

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
		/// Splits on "/" when present, else on ".", so "a.b.c" gives a, b, c and an empty path
		/// gives one empty step. With ":" and "/", it splits on "/" only: "sys:x/y" gives sys:x and
		/// y. With ":" and no "/", each colon part keeps its prefix, so "sys:rel.name" gives
		/// sys:rel and name, while "a.b:c" stays one step.
		/// </summary>
		public static IList splitPropertyPath( String path )
		{
			ArrayList propertyNames = new ArrayList();
			if ( -1 == path.IndexOf(":") )
			{
				String sep = (-1<path.IndexOf("/")) ? "/" : ".";
				while (-1 < path.IndexOf(sep) )
				{
					propertyNames.Add( path.Substring( 0, path.IndexOf( sep ) ) );
					path = path.Substring (path.IndexOf( sep ) + 1);
				}
				propertyNames.Add( path );
			} 
			else
			{
				if ( -1 < path.IndexOf(":") && -1 < path.IndexOf("/") )
				{
					String sep = "/";
					while (-1 < path.IndexOf(sep) )
					{
						propertyNames.Add( path.Substring( 0, path.IndexOf( sep ) ) );
						path = path.Substring (path.IndexOf( sep ) + 1);
					}
					propertyNames.Add( path );
				} 
				else if ( -1 < path.IndexOf(":") && -1 == path.IndexOf("/") )
				{
					while( path != null && -1 < path.IndexOf(":") )
					{
						String sysProperty = path.Substring( 0, path.IndexOf(":"));
						String relProperty = path.Substring( path.IndexOf(":"));
						if ( -1 < relProperty.IndexOf(".") )
						{
							path = relProperty.Substring( relProperty.IndexOf(".")+1);
							relProperty = relProperty.Substring( 0, relProperty.IndexOf(".") );
						}
						else
						{
							path = null;
						}
						propertyNames.Add( sysProperty + relProperty );
					}
					if ( path != null )
					{
						propertyNames.Add( path );
					}
				}
			}
			return propertyNames;
		}

		public virtual
		void setIdentifier( String val )
		{
			_identifier = val;
			_propertyName = _identifier;
			// _separator has to be set before setPropertyPath, which joins the steps with it.
			_separator = (-1<_identifier.IndexOf("/")) ? "/" : ".";
			setPropertyPath( splitPropertyPath(_identifier) );
		}

		public virtual
		void setPropertyPath( IList val )
		{
			// Rebuilds _identifier by joining the steps with _separator and leaves _propertyName
			// at the last step. Called directly, it uses whatever _separator the last
			// setIdentifier left.
			_propertyPath = val;
			_identifier = "";
			_propertyName = _identifier;
			String separator = "";
			foreach( String propertyName in val )
			{
				_propertyName = propertyName;
				_identifier = _identifier + separator + _propertyName;
				separator = _separator;
			}
		}

		public virtual
		void parseDOM(XmlNode node, AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument)
		{
			if ( "property".Equals( node.Name ) )
			{
				XmlNamedNodeMap attrs = node.Attributes;
				XmlNode identifierNode = attrs.GetNamedItem("name");
				setIdentifier(identifierNode.Value);
			} 
			else if ( "relationship".Equals( node.Name ) )
			{
				ArrayList propertyNames = new ArrayList();

				XmlNode relPropertyNode = node;
				String relOrProperty = "relationship";
				// At each level, the last child named relationship or property becomes the next
				// node and relOrProperty records its kind; the walk ends at a node with neither.
				while ( relPropertyNode != null)
				{
					XmlNamedNodeMap attrs = relPropertyNode.Attributes;
					XmlNode identifierNode = attrs.GetNamedItem("name");
					propertyNames.Add( identifierNode.Value );
					XmlNodeList childNodes = relPropertyNode.ChildNodes;
					relPropertyNode = null;
					if ( childNodes != null )
					{
						for ( int idx = 0; idx < childNodes.Count; ++idx )
						{
							if ( "relationship".Equals( childNodes.Item(idx).Name ) )
							{
								relPropertyNode = childNodes.Item(idx);
								relOrProperty = "relationship";
							} 
							else if ( "property".Equals( childNodes.Item(idx).Name  ) )
							{
								relPropertyNode = childNodes.Item(idx);
								relOrProperty = "property";
							}
						}
					}
				}
				// A chain ending on a relationship gets an empty last step. Relationships order
				// and customer give order, customer and an empty step; adding property city inside
				// them gives order, customer, city.
				if ( "relationship".Equals(relOrProperty) )
				{
					propertyNames.Add("");
				}
				setPropertyPath( propertyNames );
			}

			// The tokens come from _propertyPath, not from _identifier.
			foreach ( String propertyName in _propertyPath )
			{
				qualifierArgument.Tokens.Add( propertyName );
			}
		}


	    public virtual
		XmlElement toDOM(XmlNode xmlNode,
						 AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument)
		{
			XmlElement element = null;

			XmlDocument xmlDoc = CafeXmlUtil.GetDocument(xmlNode);

			IList processArgs = qualifierArgument.Tokens;
			// One token gives a single property element. Longer lists give nested relationship
			// elements with the last token as the innermost property, and an empty last token, as
			// parseDOM adds, ends the chain without a property. No tokens gives null.
			if ( processArgs.Count == 1 )
			{
				element = xmlDoc.CreateElement("property");
				element.SetAttribute("name", processArgs[0] as String );
			} 
			else
			{
				XmlElement parentElement = null;
				IEnumerator enumeration = processArgs.GetEnumerator();
				if ( enumeration.MoveNext() )
				{
					String  propertyName = enumeration.Current as String;
					while( enumeration.MoveNext() )
					{
						XmlElement subElement = xmlDoc.CreateElement("relationship");
						subElement.SetAttribute("name", propertyName );
						if ( parentElement == null )
						{
							element = subElement;
						}
						else
						{
							parentElement.AppendChild( subElement );
						}
						parentElement = subElement;

						propertyName = enumeration.Current as String;
					}
					if ( propertyName != null && propertyName.Length > 0 ) 
					{
						XmlElement subElement = xmlDoc.CreateElement("property");
						subElement.SetAttribute("name", propertyName );
						if ( parentElement == null )
						{
							element = subElement;
						}
						else
						{
							parentElement.AppendChild( subElement );
						}
						parentElement = subElement;
					}
				}
 			}

			return element;
		}
	}
}
