/*
 * Represents an entity-type test in a qualifier tree, read from and written to an "isa" element
 * whose entitytype attribute holds the type name. eval checks that name against a string supplied
 * in the mappings.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    public class QualifierItemIsAInternal : IQualifierItemInternal, XMLSerializable
    {

        private static IList _emptyArrayList = new ArrayList();

        private string _entityType;

        /// <summary>
        /// Returns null rather than this, and getCompareQualifiers also returns null, so callers
        /// must handle null from both.
        /// </summary>
        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            return null;
        }

        public virtual IList getParameters()
        {
            return new ArrayList();
        }

        public virtual IList getProperties()
        {
            return new ArrayList();
        }

        public virtual IList getCompareQualifiers()
        {
            return null;
        }

        /// <summary>
        /// Throws on every call, so a subclass must chain to a constructor that supplies a type or
        /// a node.
        /// </summary>
        protected internal QualifierItemIsAInternal()
        {
            throw new System.ArgumentException("Tried to create a QualifierItemIsAInternal without value");
        }

        public QualifierItemIsAInternal(string entityType)
        {
            _entityType = entityType;
        }

        public virtual string getEntityType()
        {
            return _entityType;
        }

        public virtual void setEntityType(String _value)
        {
            _entityType = _value;
        }

        /// <summary>
        /// Reads the "EntityTypeString" entry, which must be a string or the cast throws, and tests
        /// whether the entity type occurs anywhere in it. For example, "Document;Invoice" with
        /// entity type "Invoice" gives index 9 and true. A null entry gives false, and because this
        /// is a substring test, "Doc" would also match "Document".
        /// </summary>
        public virtual bool eval(IDictionary mappings)
        {
            string eString = (string)mappings["EntityTypeString"];
            bool isA = (eString != null && -1 < eString.IndexOf(_entityType));
            return isA;
        }

        public override String ToString()
        {
            StringBuilder retval = new StringBuilder();
            _ = retval.Append("(isA " + _entityType + ")");

            return new String(retval.ToString().ToCharArray());
        }

        public virtual XmlElement toDOM(XmlDocument document)
        {
            XmlElement retval = document.CreateElement("isa");
            // A null type is written as an empty attribute, which parseDOM reads back as an empty
            // string, not null.
            retval.SetAttribute("entitytype", _entityType == null ? "" : _entityType);
            return retval;
        }

        public virtual void parseDOM(XmlNode node)
        {
            XmlNamedNodeMap nl = node.Attributes;
            XmlNode entTypeNode = nl.GetNamedItem("entitytype");
            // Without the attribute, the type keeps its previous value, which is null for an item
            // built from a node.
            if (entTypeNode != null)
            {
                _entityType = entTypeNode.Value;
            }
        }

        public QualifierItemIsAInternal(XmlNode node)
        {
            parseDOM(node);
        }
        private static IDictionary<string, Type> _xmlTags = XMLFactory.addXMLTag("isa", typeof(QualifierItemIsAInternal));

        /// <summary>
        /// Reading _xmlTags forces the static initialiser that registers "isa" with XMLFactory.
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
