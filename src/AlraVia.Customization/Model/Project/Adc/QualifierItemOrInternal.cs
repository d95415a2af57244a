using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using AlraVia.adc.ido.util;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// Title:       QualifierItemOr_Internal
	///
	/// Description: This class represents a OR qualifier.
	///
	/// </summary>
	/// <version>BPM.8.0.0.GA</version>
	public class QualifierItemOrInternal : IQualifierItemInternal, XMLSerializable
	{
		private System.Collections.ArrayList _qualifiers = null;

		/// <summary>
		/// Returns no normalized qualifier.
		/// </summary>		
		public virtual IQualifierItemInternal getNormalizedQualifier()
		{
			return null;
		}

		/// <summary>
		/// Returns the list of parameters contained in the OrQualifierItem
		/// </summary>		
		public virtual IList getParameters()
		{
			// Parameters are merged across all children and de-duplicated by identifier. The first
			// child that supplies an identifier wins, and order follows the children.
			Hashtable paramSet = new Hashtable();
			IList paramList = new ArrayList();
			System.Collections.IEnumerator en = _qualifiers.GetEnumerator();

			while (en.MoveNext())
			{
				IQualifierItemInternal qi = (IQualifierItemInternal) en.Current;
				IList list = qi.getParameters();
				if (list != null)
				{
                    foreach(QualifierParameterInternal param in list) 
					{
						if (!paramSet.Contains(param.getIdentifier()))
						{
							paramList.Add(param);
							paramSet.Add(param.getIdentifier(), param);
						}
					}
				}
			}
			return paramList;
		}

		/// <summary>
		/// Returns the list of properties contained in the OrQualifierItem
		/// </summary>		
		public virtual IList getProperties()
		{
			// Properties are merged and de-duplicated across the children in the same way as
			// parameters.
			Hashtable propertySet = new Hashtable();
			IList propertyList = new ArrayList();
			System.Collections.IEnumerator en = _qualifiers.GetEnumerator();

			while (en.MoveNext())
			{
				IQualifierItemInternal qi = (IQualifierItemInternal) en.Current;
				IList list = qi.getProperties();
				if (list != null)
				{
                    foreach(QualifierPropertyInternal property in list) 
					{
						if (!propertySet.Contains(property.getIdentifier()))
						{
							propertyList.Add(property);
							propertySet.Add(property.getIdentifier(), property);
						}
					}
				}
			}
			return propertyList;
		}

		/// <summary>
		///  Return the compare qualifiers list
		/// </summary>		
		public virtual IList getCompareQualifiers()
		{
			return null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public QualifierItemOrInternal()
		{
			_qualifiers = new ArrayList();
		}

		/// <summary>
		/// Constructor that accepts an existing list of qualifier items.
		/// <param name="qualifiers">The qualifier list.</param>
		/// </summary>
		public QualifierItemOrInternal(IList qualifiers)
		{
			// The list is copied, so later changes to the caller's list do not affect this OR.
			_qualifiers = new ArrayList(qualifiers);
		}

		/// <summary>
		/// Returns the list of qualifier items to which the OR applies.
		/// </summary>
		public virtual IList getQualifierList()
		{
			// This returns the internal list itself, so changes made through it change this OR.
			return _qualifiers;
		}

		/// <summary>
		/// Returns an iterator over the qualifier items.
		/// </summary>
		public virtual System.Collections.IEnumerator getQualifierIterator()
		{
			return _qualifiers.GetEnumerator();
		}

		/// <summary>
		/// Adds a qualifier to the qualifier list.
		/// <param name="qualifier">The qualifier item to add.</param>
		/// </summary>
		public virtual void addQualifier(IQualifierItemInternal qualifier)
		{
			_qualifiers.Add(qualifier);
		}

		/// <summary>
		/// Adds a range of qualifiers to the qualifier list.
		/// <param name="qualifiers">A list of qualifier items to add.</param>
		/// </summary>
		public virtual void addQualifier(IList qualifiers)
		{
			_qualifiers.AddRange(qualifiers);
		}

		/// <summary>
		/// Removes a qualifier from the qualifier list.
		/// <param name="qualifier">The qualifier item to remove.</param>
		/// </summary>
		public virtual void removeQualifier(IQualifierItemInternal qualifier)
		{
			int idx;
			// Every occurrence is removed, not just the first, with items matched by Equals.
			while ((idx = _qualifiers.IndexOf(qualifier)) > -1)
			{
				_qualifiers.RemoveAt(idx);
			}
		}

		/// <summary>
		/// Evaluate all internal qualifiers using OR
		/// </summary>
		public virtual bool eval(IDictionary mappings)
		{
			// An OR with no children evaluates to true.
			bool matches = true;
			if (_qualifiers.Count > 0)
			{
				//qualifier and has child nodes - evaluate children
				matches = false;
                System.Collections.IEnumerator iter = _qualifiers.GetEnumerator();
                // The loop stops at the first child that matches, so later children are not
                // evaluated.
                while( !matches && iter.MoveNext()) {
				    IQualifierItemInternal qitem = (IQualifierItemInternal) iter.Current;
					matches |= qitem.eval(mappings);
				}
			}
			return matches;
		}

      
		/// <summary>
		/// Writes to a String in a human readable format
		/// </summary>		
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			System.Collections.IEnumerator en = _qualifiers.GetEnumerator();
			// An empty list produces an empty string rather than "()".
			if (en.MoveNext())
			{
				sb.Append("(");
				sb.Append(en.Current);
				while (en.MoveNext())
				{
					sb.Append(" OR ");
					sb.Append(en.Current);
				}
				sb.Append(")");
			}
			return new string(sb.ToString().ToCharArray());
		}

		/// <summary>
		/// Returns the object in XML format
		/// </summary>		
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement or = document.CreateElement("or");
			System.Collections.IEnumerator en = _qualifiers.GetEnumerator();
			while (en.MoveNext())
			{
				// Every child must implement XMLSerializable, because this cast is made without a
				// check.
				XMLSerializable node = (XMLSerializable) en.Current;
				XmlElement elm = node.toDOM(document);
				if (elm != null)
				{
					or.AppendChild(elm);
				}
			}
			return or;
		}

		/// <summary>
		/// Fills the qualifier item from XML, creating one qualifier for each child node.
		/// </summary>
		/// <param name="node">The XMLnode the XSLQualifierItemObject is contained in.</param>
		public virtual void parseDOM(XmlNode node)
		{
			// The list is cleared first, so re-parsing replaces the children instead of appending
			// to them.
			_qualifiers.Clear();

			XmlNodeList children = node.ChildNodes;
			if (children != null)
			{
				for (int i = 0; i < children.Count; i++)
				{
					XmlNode child = children.Item(i);
					System.Object newQualifier = XMLFactory.createFromNode(child);
					if (newQualifier != null)
					{
						_qualifiers.Add(newQualifier);
					}
				}
			}
		}

		/// <summary>
		/// Constructor requiring the XML document to create the object.
		/// </summary>
		/// <param name="node">The node containing the object information</param>
		public QualifierItemOrInternal(XmlNode node) : this()
		{
			parseDOM(node); /* parse attributes and fields */
		}

        /// <summary>
        /// This registers the "Or" tag; InitXmlTags forces that registration to run.
        /// </summary>
        private static IDictionary<string, Type> _xmlTags = XMLFactory.addXMLTag("Or", typeof(QualifierItemOrInternal));
        public static void InitXmlTags() {
           var init = _xmlTags; 
        }
    }
}
