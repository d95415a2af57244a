namespace AlraVia.Customization.Model.Project.Adc
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using AlraVia.adc.ido.util;

    /// <summary>
    /// This class encapsulates the information about a boolean constraint 
    /// for type inclusion and attribute match criteria. It is also a factory for these constraint 
    /// objects, but one should not create instances of this class directly to use in constructing 
    /// actual constraints, but rather call one of this class's methods; see getQualifierItemTrue() 
    /// and getQualifierItemFalse() for details.
    /// </summary>
    public class QualifierItemBooleanInternal : IQualifierItemInternal, XMLSerializable
    {
        private bool _value;
        private object _invalidQualifierItem;

        public virtual bool getValue()
        {
            return _value;
        }

        public virtual void setValue(bool bValue)
        {
            _value = bValue;
        }

        private string _errorText = string.Empty;

        /// <summary>
        /// Standard Constructor with no initial value. Illogical. Throws Exception
        /// </summary>
        protected internal QualifierItemBooleanInternal()
        {
            // Throws on every call, so a subclass that chains to this constructor can never finish
            // construction.
            throw new ArgumentException("Tried to create a QualifierItemBooleanInternal without value");
        }

        /// <summary>
        /// Standard Constructor with initial value
        /// </summary>
        /// <param name="val">Start value</param>
        public QualifierItemBooleanInternal(bool val)
        {
            _value = val;
        }

        /// <summary>
        /// Standard Constructor with 3 parameters
        /// </summary>
        /// <param name="val">Start value</param>
        /// <param name="invalidQualifierItem">this is the item that could not be normalized because we don't 
        /// know how to do it, columns with qualification aren't parameterized or else are buggy or a 
        /// Function was not parameterized currently</param>
        /// <param name="errorText">If an error occurred, then this parameter contains the text 
        /// beginning with Server-M-AP-BCK for errormessages of openix server</param>
        public QualifierItemBooleanInternal(bool val, object invalidQualifierItem, string errorText)
        {
            _value = val;
            _invalidQualifierItem = invalidQualifierItem;
            _errorText = errorText;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getNormalizedQualifier()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getNormalizedQualifier()
        /// </seealso>
        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            // Returns null rather than this, so callers that normalize must handle a null result
            // for boolean items.
            return null;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getParameters()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getParameters()
        /// </seealso>
        public virtual IList getParameters()
        {
            // Returns null, not an empty list, so callers must check for null before enumerating.
            return null;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getProperties()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getProperties()
        /// </seealso>
        public virtual IList getProperties()
        {
            return null;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getCompareQualifiers()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getCompareQualifiers()
        /// </seealso>
        public virtual IList getCompareQualifiers()
        {
            return null;
        }

        public object getInvalidQualifierItem()
        {
            return _invalidQualifierItem;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.eval(System.Collections.IDictionary mappings)">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.eval(System.Collections.IDictionary mappings)
        /// </seealso>
        public virtual bool eval(IDictionary mappings)
        {
            // The result ignores the mappings and is always the stored value.
            bool val = _value;
            return val;
        }

        // Contains all empty arraylist objects that can be reused.
        private static ArrayList _emptyArrayList = new ArrayList();

        // Map from XML tag to Type.

        private static IDictionary<string, Type> _xmlTags
            = XMLFactory.addXMLTag("Boolean", typeof (QualifierItemBooleanInternal));

        /// <seealso cref="System.Object.toString()">
        /// System.Object.toString()
        /// </seealso>
        public override System.String ToString()
        {
            // Prints only TRUE or FALSE; the invalid item and error text are left out.
            StringBuilder buffer = new StringBuilder();
            buffer.Append(_value ? "TRUE" : "FALSE");
            return new string(buffer.ToString().ToCharArray());
        }

        private XmlElement getDOMOf(IQualifierItemInternal qualifierItemInternal, XmlDocument document)
        {
            if (qualifierItemInternal is QualifierItemAndInternal)
                return ((QualifierItemAndInternal) qualifierItemInternal).toDOM(document);
            if (qualifierItemInternal is QualifierItemOrInternal)
                return ((QualifierItemOrInternal) qualifierItemInternal).toDOM(document);
            if (qualifierItemInternal is QualifierItemNotInternal)
                return ((QualifierItemNotInternal) qualifierItemInternal).toDOM(document);
            if (qualifierItemInternal is QualifierItemCompareInternal)
                return ((QualifierItemCompareInternal) qualifierItemInternal).toDOM(document);
            if (qualifierItemInternal is QualifierItemBooleanInternal)
                return ((QualifierItemBooleanInternal) qualifierItemInternal).toDOM(document);
            if (qualifierItemInternal is QualifierItemIsAInternal)
                return ((QualifierItemIsAInternal) qualifierItemInternal).toDOM(document);

            return document.CreateElement("empty");
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.toDOM(org.w3c.dom.Document)">
        /// AlraVia.adc.ido.util.XMLSerializable.toDOM(org.w3c.dom.Document)
        /// </seealso>
        public virtual XmlElement toDOM(XmlDocument document)
        {
            XmlElement root = document.CreateElement("boolean");
            // bool concatenation yields "True" or "False"; parseDOM compares case-insensitively,
            // so both read back.
            root.SetAttribute("value", _value + "");
            if (_invalidQualifierItem != null)
            {
                XmlElement iqi = document.CreateElement("invalidItem");
                // Compared against string.Empty, so a null error text passes this test and is
                // handed to SetAttribute.
                if (_errorText != string.Empty)
                {
                    iqi.SetAttribute("errorText", _errorText);
                }
                if (_invalidQualifierItem is string)
                {
                    iqi.SetAttribute("type", "string");
                    iqi.AppendChild(document.CreateTextNode((string) _invalidQualifierItem));
                }
                else if (_invalidQualifierItem is IQualifierItemInternal)
                {
                    iqi.SetAttribute("type", "Qualifier");
                    var qii = _invalidQualifierItem as IQualifierItemInternal;
                    iqi.AppendChild(getDOMOf(qii, document));
                }
                else
                {
                    // Items that are neither a string nor a qualifier are dropped from the output,
                    // together with any error text.
                    iqi = null;
                }
                if (iqi != null)
                {
                    root.AppendChild(iqi);
                }
            }

            return root;
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.parseDOM(org.w3c.dom.Node)">
        /// AlraVia.adc.ido.util.XMLSerializable.parseDOM(org.w3c.dom.Node)
        /// </seealso>
        public virtual void parseDOM(XmlNode node)
        {
            XmlNamedNodeMap m = node.Attributes;
            XmlNode n = m.GetNamedItem("value");
            if (n != null)
            {
                // "true" in any case gives true; any other text gives false. A missing
                // attribute leaves the current value unchanged.
                _value = "true".Equals(n.Value, StringComparison.OrdinalIgnoreCase);
            }

            foreach (XmlNode child in node.ChildNodes)
            {
                var childElement = child;
                // The invalidItem tag is matched without regard to case, and every matching child
                // is processed, so the last one wins.
                if (childElement.Name.ToLower(CultureInfo.InvariantCulture).Equals(("invalidItem".ToLower(CultureInfo.InvariantCulture))))
                {
                    m = childElement.Attributes;
                    n = m.GetNamedItem("errorText");
                    if (n != null)
                    {
                        _errorText = n.Value;
                    }

                    n = m.GetNamedItem("type");
                    if (n != null)
                    {
                        string type = n.Value.ToLower(CultureInfo.InvariantCulture);
                        if (type.Equals("string"))
                        {
                            foreach (XmlNode ch in childElement.ChildNodes)
                            {
                                if (ch is XmlText)
                                {
                                    // Only the first text node is taken; text that is split across
                                    // several nodes is cut short.
                                    _invalidQualifierItem = ((XmlText) ch).Value;
                                    break;
                                }
                            }
                        }
                        else if (type.Equals("qualifier"))
                        {
                            // Reads the first child node, which must be the qualifier element;
                            // whitespace or a comment placed before it would be read instead.
                            _invalidQualifierItem = XMLFactory.createFromNode(childElement.ChildNodes[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Standard Constructor which creates a instance form a xml node
        /// </summary>
        /// <param name="node">xml node</param>
        public QualifierItemBooleanInternal(XmlNode node)
        {
            // Builds the item only from XML; the value stays false unless a value attribute is
            // present.
            parseDOM(node);
        }

        /// <summary>
        /// Mass-Initialization for XML-tags
        /// </summary>
        public static void InitXmlTags()
        {
            // The empty body only reads _xmlTags, which forces the static initializer to register
            // the "Boolean" tag.
            if (_xmlTags == null)
            {
            }
            ;
        }
    }
}
