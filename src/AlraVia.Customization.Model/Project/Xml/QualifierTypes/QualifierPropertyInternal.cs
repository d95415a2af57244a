/*
 * Represents a property reference as a list of path segments, together with the joined identifier
 * and the last segment as the property name. setIdentifier splits a string into segments, and
 * setPropertyPath rebuilds the identifier and name from the list by joining with _separator. In
 * XML, a single segment becomes a "property" element, while longer paths become nested
 * "relationship" elements that end in a "property" element. parseDOM reverses that nesting.
 * splitPropertyPath handles three string forms, depending on whether ":" and "/" are present.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	public class QualifierPropertyInternal : IQualifierArgumentInternal, XMLSerializable
	{

		// Constructors/Destructors
		public QualifierPropertyInternal(String identifier)
		{
			setIdentifier(identifier);
		}
		/// <summary>
		/// A list path is joined with "."; ["a","b"] gives the identifier "a.b".
		/// </summary>
		public QualifierPropertyInternal(IList propertyPath)
		{
			_separator = PATH_SEPARATOR;
			setPropertyPath(propertyPath);
		}

		// Methods
		public virtual String getIdentifier()
		{
			return _identifier;
		}

		public virtual String getPropertyName()
		{
			return _propertyName;
		}

		public virtual IList getPropertyPath()
		{
			return _propertyPath;
		}
		
		public virtual int getType()
		{
			return -1;
		}

		public virtual bool isActive()
		{
			return true;
		}

		public virtual StringBuilder toXML(StringBuilder buffer)
		{
			return buffer;
		}

		#region DOM implementation
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement result = null;
			IList path = getPropertyPath();

			// One segment gives <property name="a"/>. For ["a","b","c"], each segment but the last
			// becomes a relationship nested in the previous one, and the last becomes <property
			// name="c"/> inside. An empty path returns null.
			if (1 == path.Count)
			{
				result = document.CreateElement("property");
				result.SetAttribute("name", _identifier);
			}
			else
			{
				XmlElement child = null;
				IEnumerator iter = path.GetEnumerator();

				if (iter.MoveNext())
				{
					String name = (string)iter.Current;

					// Each pass writes the previous segment, so the last segment is left in name
					// when the loop ends.
					while (iter.MoveNext())
					{
						XmlElement element = document.CreateElement("relationship");
						element.SetAttribute("name", name);
						if (null == child)
						{
							result = element;
						}
						else
						{
							child.AppendChild(element);
						}
						child = element;
						name = (string)iter.Current;
					}
					// An empty last segment is the marker parseDOM adds for a chain that ends in a
					// relationship, so no property element is written.
					if (null != name && 0 < name.Length)
					{
						XmlElement element = document.CreateElement("property");
						element.SetAttribute("name", name);
						if (null == child)
						{
							result = element;
						}
						else
						{
							child.AppendChild(element);
						}
						child = element;
					}
				}
			}
			return result;
		}
		public virtual void parseDOM(XmlNode node)
		{
			// A property node's name goes through setIdentifier and is split. A missing name
			// attribute makes attr null and throws NullReferenceException. Nodes with any other
			// name leave the fields unset.
			if ("property".Equals(node.Name))
			{
				XmlNamedNodeMap map = node.Attributes;
				// get name attribute
				XmlNode attr = map.GetNamedItem("name");
				setIdentifier(attr.Value);
			}
			else if ("relationship".Equals(node.Name))
			{
				ArrayList path = new ArrayList();
				XmlNode child = node;
				String last = "relationship";

				while (null != child)
				{
					// parse QualifierProperty identifier
					XmlNamedNodeMap map = child.Attributes;
					XmlNode attr = map.GetNamedItem("name");
					path.Add(attr.Value);
					// parse child node
					XmlNodeList list = child.ChildNodes;
					child = null;
					if (null != list)
					{
						// When several relationship or property children exist, the last one in
						// document order is followed.
						for (int i = 0; i < list.Count; i++)
						{
							if ("relationship".Equals(list.Item(i).Name))
							{
								child = list.Item(i);
								last = "relationship";
							}
							else if ("property".Equals(list.Item(i).Name))
							{
								child = list.Item(i);
								last = "property";
							}
						}
					}
				}
				if ("relationship".Equals(last))
				{
					path.Add("");
				}
				// The separator must be set before setPropertyPath joins the segments with it.
				_separator = PATH_SEPARATOR;
				setPropertyPath(path);
			}
		}
		public QualifierPropertyInternal(XmlNode node)
		{
			parseDOM(node);
		}
		#endregion DOM implementation

		#region Object operators (overrides)
		public override String ToString()
		{
			return _identifier;
		}
		public virtual  bool equal(Object obj)
		{
			if (obj is QualifierPropertyInternal)
			{
				return ((null != this._identifier)
					&& this._identifier.Equals(((QualifierPropertyInternal)obj)._identifier));
			}
			return false;
		}
		#endregion

		// Class/member variables
		public const string PATH_SEPARATOR = ".";

		// Data fields
		private String _identifier;
		private String _propertyName;
		private String _separator;
		private IList _propertyPath;

		public virtual  void setIdentifier(String val)
		{
			_identifier = val;
			// This name is overwritten by setPropertyPath with the last segment. A "/" anywhere
			// makes "/" the join separator, so "a/b" splits to ["a","b"] and rejoins as "a/b". A
			// null value throws.
			_propertyName = _identifier;
			_separator = (-1 < _identifier.IndexOf("/")) ? "/" : PATH_SEPARATOR;
			setPropertyPath(splitPropertyPath(_identifier));
		}
		public virtual  void setPropertyPath(IList val)
		{
			// Requires _separator to be set, since a null separator concatenates as empty and
			// glues segments together. ["a","b","c"] with "." gives "a.b.c" with name "c". An
			// empty list gives "" for both.
			this._propertyPath = val;
			// update qualifier identifier
			this._identifier = "";
			this._propertyName = this._identifier;
			String separator = "";
			IEnumerator iter = val.GetEnumerator();
			while (iter.MoveNext())
			{
				this._propertyName = (String)iter.Current;
				this._identifier = this._identifier + separator + this._propertyName;
				separator = _separator;
			}
		}

		public static IList splitPropertyPath(String path)
		{
			ArrayList list = new ArrayList();

			// With no ":", the string splits on "/" if present, else on "."; "a.b.c" gives
			// [a,b,c], and a trailing separator leaves a final "": "a." gives ["a",""].
			if (-1 == path.IndexOf(":"))
			{
				String separator = ((-1 < path.IndexOf("/")) ? "/" : PATH_SEPARATOR);
				while (-1 < path.IndexOf(separator))
				{
					list.Add(path.Substring(0, path.IndexOf(separator)));
					path = path.Substring(path.IndexOf(separator) + 1);
				}
				list.Add(path);
			}
			else if ((-1 < path.IndexOf(":")) && (-1 < path.IndexOf("/")))
			{
				// With both ":" and "/", only "/" splits, so "x:a/b" gives ["x:a","b"].
				String separator = "/";
				while (-1 < path.IndexOf(separator))
				{
					list.Add(path.Substring(0, path.IndexOf(separator)));
					path = path.Substring(path.IndexOf(separator) + 1);
				}
				list.Add(path);
			}
			else if ((-1 < path.IndexOf(":")) && (-1 == path.IndexOf("/")))
			{
				String subQualifier;
				String subQualifierEnd;
				// Each segment runs from the start through the ":" up to the next "." after it.
				// "p:q.r" gives "p:q", then "r" has no ":" and is added as the last segment. Dots
				// before the colon stay inside: "a.b:c" gives ["a.b:c"].
				while (null != path && -1 < path.IndexOf(":"))
				{
					subQualifier = path.Substring(0, path.IndexOf(":") );
					subQualifierEnd = path.Substring(path.IndexOf(":"));
					if (-1 < subQualifierEnd.IndexOf("."))
					{
						path = subQualifierEnd.Substring(subQualifierEnd.IndexOf(".") + 1);
						subQualifierEnd = subQualifierEnd.Substring(0, subQualifierEnd.IndexOf("."));
					}
					else
					{
						path = null;
					}
					list.Add(subQualifier + subQualifierEnd);
				}
				if (null != path)
				{
					list.Add(path);
				}
			}
			return list;
		}
	}
}
