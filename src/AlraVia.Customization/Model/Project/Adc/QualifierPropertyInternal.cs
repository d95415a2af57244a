using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using AlraVia.adc.ido.util;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// Title:       QualifierProperty_Internal
	///
	/// Description: This class represents a QualifierProperty_Internal qualifier argument using a property
	///              and a relationship through which the property can be obtained. The property which belongs
	///              to the object to which the qualifier is being applied to.
	/// </summary>
	/// <version>10</version>
	public class QualifierPropertyInternal : IQualifierArgumentInternal, XMLSerializable
	{
		public const string PATH_SEPARATOR = ".";

		/// <summary>
		/// Identifier of the qualifier in the script
		/// </summary>
		private string _identifier;

		/// <summary>
		/// The property name.
		/// </summary>
		private string _propertyName;

		/// <summary>
		/// The separator of paths
		/// </summary>
		private string _separator;

		/// <summary>
		/// The list of Strings, one for each individual fields
		/// </summary>
		private IList _propertyPath;

		/// <summary>
		/// Retrieve the identifier of this qualifier argument object
		/// </summary>
		public virtual string getIdentifier()
		{
			return _identifier;
		}

		/// <summary>
		/// Retrieve the name of the property within the object being obtained for this qualifier argument.
		/// </summary>
		public virtual string getPropertyName()
		{
			return _propertyName;
		}

		/// <summary>
		/// Retrieve the property path
		/// </summary>
		public virtual IList getPropertyPath()
		{
			return _propertyPath;
		}

		/// <summary>
		/// Returns the type of the argument.
		/// </summary>		
		public virtual int getType()
		{
			return -1;
		}

		/// <summary>
		/// Sets the identifier to a property path
		/// </summary>
		/// <param name="val"></param>
		public virtual void setIdentifier(string val)
		{
			_identifier = val;
			_propertyName = _identifier;
			// "/" becomes the separator if the identifier contains it, otherwise ".". For example,
			// "Owner/Name" gives the path [Owner, Name] and the property name "Name".
			_separator = _identifier.IndexOf("/") > -1 ? "/" : PATH_SEPARATOR;
			setPropertyPath(QualifierPropertyInternal.splitPropertyPath(_identifier));
		}

		/// <summary>
		/// Sets the path of the object, list of properties that belongs to the starting object
		/// <param name="val"></param>
		/// </summary>
		public virtual void setPropertyPath(IList val)
		{
			_propertyPath = val;

			// The identifier is rebuilt by joining the segments with the separator, and the
			// property name ends as the last segment. An empty list leaves both as "".
			_identifier = "";
			_propertyName = _identifier;
			string dot = "";
            System.Collections.IEnumerator iter = val.GetEnumerator();
            while(iter.MoveNext()) {
				_propertyName = (string) iter.Current;
				_identifier = _identifier + dot + _propertyName;
				dot = _separator;
			}
		}

		/// <summary>
		/// Constructor using the string identifier
		/// <param name="identifier"></param>
		/// </summary>
		public QualifierPropertyInternal(string identifier)
		{
			setIdentifier(identifier);
		}

        /// <summary>
        /// Constructor using the qualifier properties
        /// <param name="propertyPath"></param>
        /// </summary>
        public QualifierPropertyInternal(IList propertyPath)
        {
            // A path given as a list is always joined with ".".
            _separator = ".";
            setPropertyPath(propertyPath);
        }


        /// <summary>
        /// Check if the qualifier property is set as active.
        /// </summary>
        public virtual bool isActive()
        {
            return true;
        }

        /// <summary>
        /// Returns the given buffer unchanged; XML conversion is left to external systems.
		/// <param name="buffer">String buffer used to create the XML string.</param>
		/// </summary>
		/// <returns>Returns the String buffer containing the toXML</returns>
		public virtual System.Text.StringBuilder toXML(StringBuilder buffer)
		{
			return buffer;
		}

		/// <summary>
		/// Implementation of XMLSerializable interface
		/// </summary>
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement prop = null;
			IList path = getPropertyPath();
			// A single segment becomes <property name=...>. Longer paths become nested
			// relationship elements ending in a property. For example, [A, B] becomes
			// <relationship name="A"><property name="B"/></relationship>.
			if (path.Count == 1)
			{
				prop = document.CreateElement("property");
				prop.SetAttribute("name", _identifier);
			}
			else
			{
				XmlElement pNode = null;

				System.Collections.IEnumerator iter = path.GetEnumerator();
				string name;

				if (iter.MoveNext())
				{
					name = (string) iter.Current;
					while (iter.MoveNext())
					{
						XmlElement node = document.CreateElement("relationship");
						node.SetAttribute("name", name);

						if (pNode == null)
						{
							prop = node;
						}
						else
						{
							pNode.AppendChild(node);
						}
						pNode = node;

						name = (string) iter.Current;
					}

					// An empty last segment writes no property element, so the chain ends with a
					// relationship.
					if (name != null && name.Length > 0)
					{
						XmlElement node = document.CreateElement("property");
						node.SetAttribute("name", name);
						if (pNode == null)
						{
							prop = node;
						}
						else
						{
							pNode.AppendChild(node);
						}
						pNode = node;
					}
				}
			}

			return prop;
		}

		/// <summary>
		/// Implementation of XMLSerializable interface
		/// </summary>
		public virtual void parseDOM(XmlNode node)
		{
			if ("property".Equals(node.Name))
			{
				XmlNamedNodeMap attrs = node.Attributes;
				XmlNode n = attrs.GetNamedItem("name");
				setIdentifier(n.Value);
			}
			else if ("relationship".Equals(node.Name))
			{
				IList path = new ArrayList();
				XmlNode n = node;
				string lastName = "relationship";

				while (n != null)
				{
					XmlNamedNodeMap attrs = n.Attributes;
					XmlNode r = attrs.GetNamedItem("name");
					path.Add(r.Value);

					XmlNodeList children = n.ChildNodes;
					n = null;

					if (children != null)
					{
						for (int i = 0; i < children.Count; i++)
						{
							// If several children match, the last relationship or property child
							// is the one followed.
							if ("relationship".Equals(children.Item(i).Name))
							{
								n = children.Item(i);
								lastName = "relationship";
							}
							else if ("property".Equals(children.Item(i).Name))
							{
								n = children.Item(i);
								lastName = "property";
							}
						}
					}
				}

				if ("relationship".Equals(lastName))
				{
					path.Add("");
				}

				_separator = PATH_SEPARATOR;
				setPropertyPath(path);
			}
		}

		/// <summary>
		/// Contructor requiring the XML document to create the object.
		/// </summary>
		/// <param name="node">The node containing the object information</param>
		public QualifierPropertyInternal(XmlNode node)
		{
			parseDOM(node); /* parse attributes and fields */
		}

		/// <summary>
		/// To string representation to be used for getting object ids for example
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return _identifier;
		}

		/// <summary>
		/// Check if an object is equals to this object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual bool equal(System.Object obj)
		{
			// Equality uses the identifier only, and a null identifier never equals anything.
			return (obj is QualifierPropertyInternal) && (_identifier != null) && (_identifier.Equals(((QualifierPropertyInternal) obj)._identifier));
		}

		/// <summary>
		/// static method to split properties like Owner:Person.LastName
		/// </summary>
		/// <param name="path"></param>
		public static IList splitPropertyPath(string path)
		{
			IList properties = new ArrayList();
			// There are three cases. Without ":", the path is split on "/" if present, otherwise
			// on ".". With both ":" and "/", it is split on "/" only, for example "a:b/c" gives
			// [a:b, c]. With ":" but no "/", each colon pair is kept whole, for example
			// "Owner:Person.LastName" gives [Owner:Person, LastName].
			if (path.IndexOf(":") == -1)
			{
				string separator = path.IndexOf("/") > -1 ? "/" : PATH_SEPARATOR;
				while (path.IndexOf(separator) > -1)
				{
					properties.Add(path.Substring(0, path.IndexOf(separator)));
					path = path.Substring(path.IndexOf(separator) + 1);
				}
				properties.Add(path);
			}
			else if (path.IndexOf(":") > -1 && path.IndexOf("/") > -1)
			{
				while (path.IndexOf("/") > -1)
				{
					properties.Add(path.Substring(0, path.IndexOf("/")));
					path = path.Substring(path.IndexOf("/") + 1);
				}
				properties.Add(path);
			}
			else if (path.IndexOf(":") > -1 && path.IndexOf("/") == -1)
			{
				while (path != null && path.IndexOf(":") > -1)
				{
					string head = path.Substring(0, path.IndexOf(":"));
					string tail = path.Substring(path.IndexOf(":"));
					if (tail.IndexOf(".") > -1)
					{
						path = tail.Substring(tail.IndexOf(".") + 1);
						tail = tail.Substring(0, tail.IndexOf("."));
					}
					else
					{
						path = null;
					}
					properties.Add(head + tail);
				}
				if (path != null)
				{
					properties.Add(path);
				}
			}
			return properties;
		}
	}
}
