using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    public class QualifierItemNotInternal : IQualifierItemInternal, XMLSerializable
    {

        private IQualifierItemInternal _qualifier;

        /// <summary>
        /// Returns null, and getCompareQualifiers does too, so callers must handle null from both.
        /// </summary>
        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            return null;
        }

        /// <summary>
        /// Copies the inner item's parameters in their order, keeping the first of each identifier;
        /// the Hashtable only records identifiers already taken. A null inner item or a null list
        /// gives an empty list. The foreach cast throws InvalidCastException if an entry is not a
        /// QualifierParameterInternal.
        /// </summary>
        public virtual IList getParameters()
        {
            Hashtable table = new Hashtable();
            IList retval = new ArrayList();
            IQualifierItemInternal negatedQualifier = this._qualifier;
            if (negatedQualifier != null)
            {
                IList l = negatedQualifier.getParameters();
                if (null != l)
                {
                    foreach (QualifierParameterInternal para in l)
                    {
                        if (false == table.Contains(para.getIdentifier()))
                        {
                            retval.Add(para);
                            table.Add(para.getIdentifier(), para);
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Works the same way as getParameters, but over the inner item's properties, each of which
        /// must be a QualifierPropertyInternal.
        /// </summary>
        public virtual IList getProperties()
        {
            Hashtable table = new Hashtable();
            IList retval = new ArrayList();
            IQualifierItemInternal negatedQualifier = this._qualifier;
            if (negatedQualifier != null)
            {
                IList l = negatedQualifier.getProperties();
                if (null != l)
                {
                    foreach (QualifierPropertyInternal prop in l)
                    {
                        if (false == table.Contains(prop.getIdentifier()))
                        {
                            retval.Add(prop);
                            table.Add(prop.getIdentifier(), prop);
                        }
                    }
                }
            }
            return retval;
        }

        public virtual IList getCompareQualifiers()
        {
            return null;
        }

        /// <summary>
        /// Throws on every call, so a subclass must chain to a constructor that supplies the inner
        /// item.
        /// </summary>
        protected internal QualifierItemNotInternal()
        {
            throw new System.ArgumentException("Tried to create a QualifierItemNotInternal without QualifierItem");
        }

        public QualifierItemNotInternal(IQualifierItemInternal qualifier)
        {
            _qualifier = qualifier;
        }

        public virtual IQualifierItemInternal getQualifier()
        {
            return _qualifier;
        }

        public virtual void setQualifier(IQualifierItemInternal qualifier)
        {
            _qualifier = qualifier;
        }

        public virtual bool eval(IDictionary mappings)
        {
            // Throws NullReferenceException when no inner item is set, as happens after parseDOM
            // finds no usable child.
            bool retval = !(_qualifier.eval(mappings));
            return retval;
        }

        public override String ToString()
        {
            StringBuilder retval = new StringBuilder();
            _ = retval.Append("(NOT ");
            _ = retval.Append(_qualifier);
            _ = retval.Append(")");

            return new String(retval.ToString().ToCharArray());
        }

        public virtual XmlElement toDOM(XmlDocument document)
        {
            XmlElement retval = document.CreateElement("not");
            // The inner item must also implement XMLSerializable, or this cast throws
            // InvalidCastException.
            XmlElement child = ((XMLSerializable)_qualifier).toDOM(document);
            if (null != child)
            {
                _ = retval.AppendChild(child);
            }
            return retval;
        }

        public virtual void parseDOM(XmlNode node)
        {
            XmlNodeList children = node.ChildNodes;
            // ChildNodes counts text and comment nodes too, so any such node beside the inner
            // element raises the count above one and leaves _qualifier unset.
            if ((null != children) && (1 == children.Count))
            {
                XmlNode child = children.Item(0);
                Object val = XMLFactory.createFromNode(child);
                if (null != val)
                {
                    _qualifier = (IQualifierItemInternal)val;
                }
            }
        }

        public QualifierItemNotInternal(XmlNode node)
        {
            parseDOM(node);
        }

        private static IDictionary<string, Type> _xmlTags = XMLFactory.addXMLTag("Not", typeof(QualifierItemNotInternal));

        /// <summary>
        /// Reading _xmlTags forces the static initialiser that registers the element name with
        /// XMLFactory.
        /// </summary>
        public static void InitXmlTags()
        {
            if (_xmlTags != null)
            {
                return;
            }
        }
    }
}
