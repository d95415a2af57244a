using System;

using System.Collections;
using System.Collections.Generic;
using System.Xml;

using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    public class QualifierItemFullTextInternal : IQualifierItemInternal, XMLSerializable
    {

        /// <summary>
        /// Shared by every instance and returned from getProperties and getCompareQualifiers, so a
        /// change made by one caller would be seen by all.
        /// </summary>
        private static IList _emptyArrayList = new ArrayList();
        private string _fulltextId;
        private XmlElement _xmlNode;
        private IList _parameterList;

        public QualifierItemFullTextInternal()
        {
            _fulltextId = null;
            _xmlNode = null;
            _parameterList = new ArrayList();
        }

        public QualifierItemFullTextInternal(string fulltextId)
        {
            _fulltextId = fulltextId;
            _xmlNode = null;
            _parameterList = new ArrayList();
        }

        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            return this;
        }

        public virtual bool eval(IDictionary mappings)
        {
            bool retval = true;
            return retval;
        }

        public virtual IList getParameters()
        {
            return _parameterList;
        }

        public virtual IList getProperties()
        {
            return _emptyArrayList;
        }

        public virtual IList getCompareQualifiers()
        {
            return _emptyArrayList;
        }


        public void setFulltextId(string fulltextId)
        {
            _fulltextId = fulltextId;
        }

        public string getFulltextId()
        {
            return _fulltextId;
        }

        public override String ToString()
        {
            // Returns the markup of the element.
            return this.toDOM(new XmlDocument()).OuterXml;
        }

        public virtual XmlElement toDOM(XmlDocument document)
        {
            XmlElement retval;
            if (null != _xmlNode)
            {
                // ImportNode copies the stored element into the target document, because a node
                // from another document cannot be appended there. The deep copy keeps the
                // element's children.
                retval = (XmlElement)document.ImportNode(_xmlNode, true);
            }
            else
            {
                retval = XmlUtil.CreateElement(document, ImplConstants.XmlTagFulltext);
            }
            XmlElement element = XmlUtil.GetCreateChildElement(retval, ImplConstants.XmlTagFulltextId);
            // The id is written from _fulltextId even on a copied element, so setFulltextId takes
            // effect in the output.
            XmlUtil.SetAttributeValue(element, ImplConstants.XmlAttName, _fulltextId);
            XmlElement element1 = XmlUtil.GetCreateChildElement(retval, ImplConstants.XmlTagFulltextQuery);

            return retval;
        }

        public virtual void parseDOM(XmlNode node)
        {
            // Cloning keeps later changes to the source document from altering the stored copy.
            // The cast throws InvalidCastException if the node is not an element, and without a
            // fulltext id child the id becomes null.
            _xmlNode = (XmlElement)node.CloneNode(true);
            XmlElement fulltextNode = XmlUtil.GetChildElement(node, ImplConstants.XmlTagFulltextId);
            if (fulltextNode != null)
            {

                _fulltextId = (string)XmlUtil.GetAttributeValue(fulltextNode, ImplConstants.XmlAttName, null);
            }
            else
            {
                _fulltextId = null;
            }
        }

        public QualifierItemFullTextInternal(XmlNode node)
        {
            // The list is created here because this constructor does not chain to the others and
            // parseDOM does not create it.
            _parameterList = new ArrayList();
            parseDOM(node);
        }

        /// <summary>
        /// Registers the "fulltext" element name with XMLFactory during static initialisation.
        /// InitXmlTags reads this field only to force that initialisation to run.
        /// </summary>
        private static IDictionary<string, System.Type> _xmlTags = XMLFactory.addXMLTag("fulltext", typeof(QualifierItemFullTextInternal));

        public static void InitXmlTags()
        {
            if (_xmlTags != null)
            {
                return;
            }
        }
    }
}
