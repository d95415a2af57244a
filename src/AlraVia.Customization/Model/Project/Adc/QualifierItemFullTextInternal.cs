namespace AlraVia.Customization.Model.Project.Adc
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using AlraVia.Customization.Lib.Impl;
    using AlraVia.Customization.Lib.Util;
    using AlraVia.adc.ido.util;

    /// <summary>
    /// Qualifier item that refers to a full-text query by its identifier.
    /// </summary>
    public class QualifierItemFullTextInternal : IQualifierItemInternal, XMLSerializable
    {
        private String _fulltextId = null;
        private XmlElement _xmlNode = null;
        /// <summary>
        /// Every constructor creates this list. getParameters returns this same list, not a copy.
        /// </summary>
        private ArrayList _parameterList = null;

        public QualifierItemFullTextInternal()
        {
            _fulltextId = null;
            _xmlNode = null;
            _parameterList = new ArrayList();
        }

        public QualifierItemFullTextInternal(String fulltextId)
        {
            _fulltextId = fulltextId;
            _xmlNode = null;
            _parameterList = new ArrayList();
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getNormalizedQualifier()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getNormalizedQualifier()
        /// </seealso>
        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            return this;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.eval(System.Collections.IDictionary mappings)">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.eval(System.Collections.IDictionary mappings)
        /// </seealso>
        public virtual bool eval(IDictionary mappings)
        {
            bool result = true;
            return result;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getParameters()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getParameters()
        /// </seealso>
        public virtual IList getParameters()
        {
            // Returns the live list, so callers that change it change this item.
            return _parameterList;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getProperties()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getProperties()
        /// </seealso>
        public virtual IList getProperties()
        {
            // One static list is shared by all instances for getProperties and
            // getCompareQualifiers. Anything a caller adds to it appears in every instance's
            // results.
            return _emptyArrayList;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getCompareQualifiers()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getCompareQualifiers()
        /// </seealso>
        public virtual IList getCompareQualifiers()
        {
            return _emptyArrayList;
        }

        public void setFulltextId(String fulltextId)
        {
            _fulltextId = fulltextId;
        }

        public String getFulltextId()
        {
            return _fulltextId;
        }

        /// <seealso cref="java.lang.Object.toString()">
        /// java.lang.Object.toString()
        /// </seealso>
        public override System.String ToString()
        {
            // Returns the XML text of the element.
            return toDOM(new XmlDocument()).OuterXml;
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.toDOM(org.w3c.dom.Document)">
        /// AlraVia.adc.ido.util.XMLSerializable.toDOM(org.w3c.dom.Document)
        /// </seealso>
        public virtual XmlElement toDOM(XmlDocument document)
        {
            XmlElement result;
            if (_xmlNode != null)
            {
                // ImportNode makes a deep copy owned by the target document. The stored clone
                // belongs to another document and is left unchanged by the edits below.
                result = (XmlElement) document.ImportNode(_xmlNode, true);
            }
            else
            {
                result = XmlUtil.CreateElement(document, ImplConstants.XmlTagFulltext);
            }
            XmlElement element = XmlUtil.GetCreateChildElement(result, ImplConstants.XmlTagFulltextId);
            // The current identifier replaces any name stored in the parsed element, so a
            // setFulltextId after parsing appears in the output.
            XmlUtil.SetAttributeValue(element, ImplConstants.XmlAttName, _fulltextId);

            XmlUtil.GetCreateChildElement(result, ImplConstants.XmlTagFulltextQuery);
            return result;
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.parseDOM(org.w3c.dom.Node)">
        /// AlraVia.adc.ido.util.XMLSerializable.parseDOM(org.w3c.dom.Node)
        /// </seealso>
        public virtual void parseDOM(XmlNode node)
        {
            // A deep clone keeps later edits to the source document out of this item. The cast
            // throws InvalidCastException if the node is not an element.
            _xmlNode = (XmlElement) node.CloneNode(true);

            XmlElement elem = XmlUtil.GetChildElement(node, ImplConstants.XmlTagFulltextId);
            if (elem != null)
            {
                _fulltextId = (String) XmlUtil.GetAttributeValue(elem, ImplConstants.XmlAttName, null);
            }
            else
            {
                // A missing identifier child resets the identifier to null, even if one was set
                // before.
                _fulltextId = null;
            }
        }

        public QualifierItemFullTextInternal(XmlNode node)
        {
            // The list is created before parseDOM because parseDOM does not set it.
            _parameterList = new ArrayList();
            parseDOM(node);
        }

        public static void InitXmlTags()
        {
            // Reading _xmlTags forces the static initializers to run, which registers the
            // "fulltext" tag with XMLFactory.
            if (_xmlTags == null)
            {
            }
            ;
        }

        // Contains all empty arraylist objects that can be reused.
        private static ArrayList _emptyArrayList = new ArrayList();

        // Map from XML tag to Type.

        private static IDictionary<string, Type> _xmlTags
            = XMLFactory.addXMLTag("fulltext", typeof (QualifierItemFullTextInternal));
    }
}
