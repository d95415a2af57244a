/*
 * Combines child qualifiers with OR: evaluation is true when any child is true, and it is also
 * true when there are no children. It merges the parameters and properties of all children,
 * keeping one per identifier. It writes itself as an "or" element that wraps each child's element,
 * and parsing rebuilds the child list from whatever XMLFactory creates for each child node. The
 * static field registers the "Or" tag with XMLFactory when the class is initialized, and
 * InitXmlTags exists to trigger that.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	public class QualifierItemOrInternal : IQualifierItemInternal, XMLSerializable
	{
		private static IDictionary<string, Type> _xmlTags = XMLFactory.addXMLTag("Or", typeof(QualifierItemOrInternal));
		/// <summary>
		/// Child qualifiers in insertion order; duplicates are allowed, and parseDOM fills this
		/// list with any non-null object that XMLFactory returns.
		/// </summary>
		private ArrayList _qualifiers;

		public static void InitXmlTags()
		{
			// Simply reference this field to force class initialization
			// It will force the static field _xmlTags to be initialized,
			// which will in turn cause the XML tag "Or" 
			// to be mapped to the type QualifierItemOrInternal.
			var unused = _xmlTags;
		}

		public virtual IQualifierItemInternal getNormalizedQualifier()
		{
			return null;
		}

		public virtual IList getParameters()
		{
			// The Hashtable acts as a seen-set keyed by identifier, so the first child's parameter
			// wins and first-seen order is kept; children yielding [a,b] and [b,c] give [a,b,c].
			// Children that return null are skipped. A null identifier makes Hashtable.Contains
			// throw ArgumentNullException.
			Hashtable map;
			ArrayList result;
			
			map = new Hashtable();
			result = new ArrayList();
			foreach (IQualifierItemInternal item in _qualifiers)
			{
				IList parameters = item.getParameters();
				if (parameters != null)
				{
					foreach (QualifierParameterInternal parameter in parameters)
					{
						if (!map.Contains(parameter.getIdentifier()))
						{
							result.Add(parameter);
							map.Add(parameter.getIdentifier(),parameter);
						}
					}
				}
			}
			return result;
		}

		public virtual IList getProperties()
		{
			// Same merge as getParameters, keyed on the property identifier; the first occurrence
			// wins and order is kept.
			Hashtable map;
			ArrayList result;
			
			map = new Hashtable();
			result = new ArrayList();
			foreach (IQualifierItemInternal item in _qualifiers)
			{
				IList properties = item.getProperties();
				if (properties != null)
				{
					foreach (QualifierPropertyInternal property in properties)
					{
						if (!map.Contains(property.getIdentifier()))
						{
							result.Add(property);
							map.Add(property.getIdentifier(),property);
						}
					}
				}
			}
			return result;
		}

		public virtual IList getCompareQualifiers()
		{
			return null;
		}


		// Constructors/Destructors
		public QualifierItemOrInternal()
		{
			_qualifiers = new ArrayList();
		}
		/// <summary>
		/// Copies the given list, so later changes to the caller's list do not reach this
		/// qualifier; a null list throws ArgumentNullException.
		/// </summary>
		public QualifierItemOrInternal(IList qualifiers)
		{
			_qualifiers = new ArrayList(qualifiers);
		}

		// Methods
		public virtual IList getQualifierList()
		{
			// Returns the live internal list, so callers that change it change this qualifier.
			return _qualifiers;
		}

		public virtual IEnumerator getQualifierIterator()
		{
			return _qualifiers.GetEnumerator();
		}

		public virtual void addQualifier(IQualifierItemInternal qualifier)
		{
			_qualifiers.Add(qualifier);
		}
		public virtual void addQualifier(IList qualifiers)
		{
			_qualifiers.AddRange(qualifiers);
		}
		public virtual void removeQualifier(IQualifierItemInternal qualifier)
		{
			int pos;

			// Loops until IndexOf finds nothing, so every occurrence is removed, matched by
			// Equals.
			while (0 <= (pos = _qualifiers.IndexOf(qualifier)))
			{
				_qualifiers.RemoveAt(pos);
			}
		}

		public virtual bool eval(IDictionary mappings)
		{
			bool result = true;
			// An empty OR evaluates to true. Otherwise the loop stops at the first true child, so
			// with children (false, true, X), X is never evaluated.
			if (0 < _qualifiers.Count)
			{
				result = false;
				IEnumerator qualif = _qualifiers.GetEnumerator();

				while(!result && qualif.MoveNext())
				{
					IQualifierItemInternal item = (IQualifierItemInternal)qualif.Current;
					result |= item.eval(mappings);
				}
			}
			return result;
		}
		public override System.String ToString()
		{
			StringBuilder buff;
			IEnumerator iter;
			
			// Produces "(a OR b OR c)", or "(a)" for a single child, and an empty string when
			// there are no children.
			buff = new StringBuilder();
			iter = _qualifiers.GetEnumerator();
			if (iter.MoveNext())
			{
				buff.Append("(");
				buff.Append(iter.Current);
				while (iter.MoveNext())
				{
					buff.Append(" OR ");
					buff.Append(iter.Current);
				}
				buff.Append(")");
			}
			return new System.String(buff.ToString().ToCharArray());
		}

		#region DOM implementation
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement e = document.CreateElement("or");
			IEnumerator iter = _qualifiers.GetEnumerator();
			while (iter.MoveNext())
			{
				XMLSerializable pred = (XMLSerializable)iter.Current;
				XmlElement node = pred.toDOM(document);
				if (null != node)
				{
					e.AppendChild(node);
				}
			}
			return e;
		}
		public virtual void parseDOM(XmlNode node)
		{
			// Clearing first makes parsing replace the list rather than append to it. Every child
			// node, text and whitespace included, is handed to XMLFactory, and null results are
			// dropped.
			_qualifiers.Clear();
			XmlNodeList children = node.ChildNodes;
			if (null != children)
			{
				for (int i = 0; i < children.Count; i++)
				{
					XmlNode child = children.Item(i);
					Object o = XMLFactory.createFromNode(child);
					if (null != o)
					{
						_qualifiers.Add(o);
					}
				}
			}
		}
		/// <summary>
		/// Chaining to this() creates the list before parseDOM clears and fills it.
		/// </summary>
		public QualifierItemOrInternal(XmlNode node)
			: this()
		{
			parseDOM(node);
		}
		#endregion DOM implementation
	}
}
