using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using AlraVia.adc.ido.util;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// Title:       QualifierItemNot_Internal
	/// Description: This class represents a NOT qualifier.
	/// </summary>
	/// <version>BPM.8.0.0.GA</version>
	public class QualifierItemNotInternal : IQualifierItemInternal, XMLSerializable
	{
		private IQualifierItemInternal _qualifier = null;

		/// <summary>
		/// Returns no normalized qualifier.
		/// </summary>		
		public virtual IQualifierItemInternal getNormalizedQualifier()
		{
			return null;
		}

		/// <summary>
		/// Returns the list of parameters contained in the NotQualifierItem
		/// </summary>		
		public virtual IList getParameters()
		{
			// The child's parameters are de-duplicated by identifier. The first occurrence is
			// kept, and the child's order is preserved.
			Hashtable parameterTable = new Hashtable();
			IList parametersList = new ArrayList();

			IQualifierItemInternal qi = _qualifier;
			if (qi != null)
			{
				IList childParamList = qi.getParameters();
				if (childParamList != null)
				{
                    foreach(QualifierParameterInternal param in childParamList) 
					{
						if (!parameterTable.Contains(param.getIdentifier()))
						{
							parametersList.Add(param);
							parameterTable.Add(param.getIdentifier(), param);
						}
					}
				}
			}
			return parametersList;
		}

		/// <summary>
		/// Returns the list of properties contained in the NotQualifierItem
		/// </summary>		
		public virtual IList getProperties()
		{
			// Properties are de-duplicated by identifier in the same way as parameters, keeping
			// the first occurrence.
			Hashtable propertiesTable = new Hashtable();
			IList propertiesList = new ArrayList();

			IQualifierItemInternal qi = _qualifier;
			if (qi != null)
			{
				IList childPropertyList = qi.getProperties();
				if (childPropertyList != null)
				{
                    foreach(QualifierPropertyInternal property in childPropertyList) 
					{
						if (!propertiesTable.Contains(property.getIdentifier()))
						{
							propertiesList.Add(property);
							propertiesTable.Add(property.getIdentifier(), property);
						}
					}
				}
			}
			return propertiesList;
		}

		/// <summary>
		///  Return the compare qualifiers list
		/// </summary>		
		public virtual IList getCompareQualifiers()
		{
			return null;
		}

		/// <summary>
		/// By default the constructor is prohibited.
		/// <remark>The qualifier item always needs a second qualifier item and should be defined using the other constructor.</remark>
		/// </summary>
		protected internal QualifierItemNotInternal()
		{
			// This constructor always throws, so a NOT must be built with a child qualifier or
			// from an XML node.
			throw new System.ArgumentException("Tried to create a QualifierItemNotInternal without QualifierItem");
		}

        

			/// <summary>
			/// Constructor that creates a NOT from another qualifier
			/// <param name="qualifier">The qualifier item to be faced in the NOT qualifier item.</param>
			/// </summary>
			public QualifierItemNotInternal(IQualifierItemInternal qualifier)
		{
			_qualifier = qualifier;
		}

		/// <summary>
		/// Returns the qualifier item to which the NOT applies.
		/// </summary>		
		public virtual IQualifierItemInternal getQualifier()
		{
			return _qualifier;
		}

		/// <summary>
		/// Sets the qualifier item to be denied.
		/// <param name="qualifier">The qualifier item to deny.</param>
		/// </summary>
		public virtual void setQualifier(IQualifierItemInternal qualifier)
		{
			_qualifier = qualifier;
		}
        /// <summary>
        /// Evaluates a internal child qualifier for a given object
        /// </summary>
        public virtual bool eval(IDictionary mappings)
        {
            // The result is always the inverse of the child's result for the same mappings.
            var matches = !_qualifier.eval(mappings);
            return matches;
        }

        /// <summary>
        /// Writes to a String in a human readable format
        /// </summary>		
        public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("(NOT ");
			sb.Append(_qualifier);
			sb.Append(")");
			return new string(sb.ToString().ToCharArray());
		}

		/// <summary>
		/// Returns the object in XML format
		/// </summary>		
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement not = document.CreateElement("not");
			// The child must also implement XMLSerializable, because this cast is made without a
			// check.
			XmlElement elm = ((XMLSerializable)_qualifier).toDOM(document);
			if (elm != null)
			{
				not.AppendChild(elm);
			}
			return not;
		}

		/// <summary>
		/// Fills the qualifier item from XML, using the single child node as the negated qualifier.
		/// </summary>
		/// <param name="node">The XMLnode the XSLQualifierItemObject is contained in.</param>
		public virtual void parseDOM(XmlNode node)
		{
			XmlNodeList children = node.ChildNodes;
			// The child is read only when there is exactly one child node. Any other count,
			// including extra comment or text nodes, leaves the current qualifier unchanged.
			if (children != null && children.Count == 1)
			{
				XmlNode child = children.Item(0);
				System.Object newQualifier = XMLFactory.createFromNode(child);
				if (newQualifier != null)
				{
					_qualifier = (IQualifierItemInternal) newQualifier;
				}
			}
		}

		/// <summary>
		/// Constructor requiring the XML document to create the object.
		/// </summary>
		/// <param name="node">The node containing the object information</param>
		public QualifierItemNotInternal(XmlNode node)
		{
			parseDOM(node); /* parse attributes and fields */
		}

        /// <summary>
        /// This registers the "Not" tag; InitXmlTags forces that registration to run.
        /// </summary>
        private static IDictionary<string, Type> _xmlTags = XMLFactory.addXMLTag("Not", typeof(QualifierItemNotInternal));
        public static void InitXmlTags() {
           var init = _xmlTags; 
        }
    }
}
