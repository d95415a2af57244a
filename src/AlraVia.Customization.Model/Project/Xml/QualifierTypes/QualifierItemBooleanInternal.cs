using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{

	public class QualifierItemBooleanInternal : IQualifierItemInternal, XMLSerializable
    {

		private static ArrayList _emptyArrayList = new ArrayList();

        private bool _value;

		/// <summary>
		/// Written to XML only when it is a string or an IQualifierItemInternal.
		/// </summary>
		private object _invalidQualifierItem;

		/// <summary>
		/// Stays empty unless a constructor or parseDOM sets it; an empty text is not written.
		/// </summary>
		private string _errorText = String.Empty;

		public virtual bool getValue()
        {
			return _value;
		}

		public virtual void setValue(bool bValue)
        {
			_value = bValue;
		}

		/// <summary>
		/// Throws ArgumentException, so the class cannot be built without a value this way.
		/// </summary>
		protected internal QualifierItemBooleanInternal()
        {
			throw new System.ArgumentException("Tried to create a QualifierItemBooleanInternal without value");
		}

		public QualifierItemBooleanInternal(bool val)
        {
			_value = val;
		}

		public QualifierItemBooleanInternal(bool val, Object invalidQualifierItem, string errorText)
        {
			_value = val;
			_invalidQualifierItem = invalidQualifierItem;
			_errorText = errorText;
		}


        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
			return null;
		}



		/// <summary>
		/// This qualifier has no parameters, properties or compare qualifiers. These getters return
		/// null rather than empty lists, so callers such as the AND combination must check for
		/// null.
		/// </summary>
		public virtual IList getParameters()
        {
			return null;
		}


		public virtual IList getProperties()
        {
			return null;
		}


		public virtual IList getCompareQualifiers()
        {
			return null;
		}

		public Object getInvalidQualifierItem()
        {
			return _invalidQualifierItem;
		}


		public virtual bool eval(IDictionary mappings)
        {
			bool ret = _value;
			return ret;
		}


		/// <summary>
		/// Gives "TRUE" or "FALSE".
		/// </summary>
		public override string ToString()
        {
			StringBuilder ret = new StringBuilder();
			ret.Append(_value ? "TRUE" : "FALSE");
			return new string(ret.ToString().ToCharArray());
		}

		// - - - XMLSerializable - - -

		private XmlElement getDOMOf(IQualifierItemInternal qualifierItemInternal, XmlDocument document)
        {
			if (qualifierItemInternal is QualifierItemAndInternal)
            {
				return ((QualifierItemAndInternal)qualifierItemInternal).toDOM(document);
			}

			if (qualifierItemInternal is QualifierItemOrInternal)
            {
				return ((QualifierItemOrInternal)qualifierItemInternal).toDOM(document);
			}

			if (qualifierItemInternal is QualifierItemNotInternal)
            {
				return ((QualifierItemNotInternal)qualifierItemInternal).toDOM(document);
			}

			if (qualifierItemInternal is QualifierItemCompareInternal)
            {
				return ((QualifierItemCompareInternal)qualifierItemInternal).toDOM(document);
			}

			if (qualifierItemInternal is QualifierItemBooleanInternal)
            {
				return ((QualifierItemBooleanInternal)qualifierItemInternal).toDOM(document);
			}

			if (qualifierItemInternal is QualifierItemIsAInternal)
			{
				return ((QualifierItemIsAInternal)qualifierItemInternal).toDOM(document);
			}
			return document.CreateElement("empty");
		}

		public virtual XmlElement toDOM(XmlDocument document)
        {
			XmlElement boolElement = document.CreateElement("boolean");
			// Concatenating the bool writes "True" or "False"; parseDOM compares
			// case-insensitively, so both values read back.
			boolElement.SetAttribute("value", "" + _value);

			if (_invalidQualifierItem != null)
            {
				XmlElement invalidElem = document.CreateElement("invalidItem");
				if (_errorText != String.Empty)
                {
					invalidElem.SetAttribute("errorText", _errorText);
				}
				if (_invalidQualifierItem is String)
                {
					invalidElem.SetAttribute("type", "string");
					invalidElem.AppendChild(document.CreateTextNode((String)_invalidQualifierItem));
				}else if (_invalidQualifierItem is IQualifierItemInternal)
                {
					invalidElem.SetAttribute("type", "Qualifier");
					IQualifierItemInternal qual = _invalidQualifierItem as IQualifierItemInternal;
					invalidElem.AppendChild(getDOMOf(qual, document));
				}else
                {
					// An invalid item that is neither a string nor a qualifier is left out of the
					// output.
					invalidElem = null;
				}
				if (invalidElem != null)
                {
					boolElement.AppendChild(invalidElem);
				}
			}

			return boolElement;
		}

		public virtual void parseDOM(XmlNode node)
        {
			XmlNamedNodeMap attributes = node.Attributes;
			// A missing value attribute leaves _value unchanged, which is false for a new
			// instance.
			XmlNode valueAttrib = attributes.GetNamedItem("value");
			if (valueAttrib != null)
            {
				string sValue = valueAttrib.Value;
				_value = string.Equals("true", sValue, StringComparison.OrdinalIgnoreCase);
			}

			foreach (XmlNode child in node.ChildNodes)
            {
				// The invalidItem child is matched case-insensitively. Its type attribute decides
				// how the content is read, and other types are ignored.
				if (child.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("invalidItem".ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                {
					attributes = child.Attributes;
					XmlNode node2 = attributes.GetNamedItem("errorText");
					if (node2 != null)
                    {
						_errorText = node2.Value;
					}
					node2 = attributes.GetNamedItem("type");
					if (node2 != null)
                    {
						String type = node2.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
						if (type.Equals("string"))
						{
							// Only the first text child is taken.
							foreach (XmlNode child3 in child.ChildNodes)
							{
								if (child3 is XmlText)
								{
									_invalidQualifierItem = ((XmlText)child3).Value.ToString();
									break;
								}
							}
						}else
                        {
							if (type.Equals("qualifier"))
							{
								// Only the first child node of invalidItem is parsed as the
								// qualifier.
								_invalidQualifierItem = XMLFactory.createFromNode(child.ChildNodes[0]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds from XML without calling the throwing parameterless constructor.
		/// </summary>
		public QualifierItemBooleanInternal(XmlNode node)
        {
			parseDOM(node);
		}


        public static void InitXmlTags()
        {
            // Reading _xmlTags forces the static initializer to run, which registers this class
            // under "Boolean".
            var dummy = _xmlTags;
        }

        private static IDictionary<string, System.Type> _xmlTags
            = XMLFactory.addXMLTag("Boolean", typeof(QualifierItemBooleanInternal));
    }
}
