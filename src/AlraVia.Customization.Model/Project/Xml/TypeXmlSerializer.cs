using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Model.Traceability;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml.QualifierTypes;

namespace AlraVia.Customization.Model.Project.Xml
{
    public class TypeXmlSerializer : AbstractModelObjectSerializer
    {
        public TypeXmlSerializer()
        {
        }

        public TypeXmlSerializer(string identifier)
            : base(identifier)
        {
        }
        /// <summary>
        /// Returns null here; subclasses may override it, but nothing in this class reads it.
        /// </summary>
        protected virtual string XmlName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The null check on item guards the identifier, the display names and the
        /// description.
        /// </summary>
        public virtual void parseDOM(XmlNode node, IType item)
        {
            Object obj = null;

            if(null != item)
            {
                // The identifier is copied only when the item is non-null and the node yields a
                // value, so an existing identifier survives a node without one.
                obj = XMLFactory.extractPropertyFromNode(ImplConstants.XmlAttIdentifier, node, "java.lang.String");
                if(null != obj)
                {
                    item.Identifier = (String)obj;
                }
            }

            // The names and description are extracted even for a null item, and the result is then
            // discarded. A non-null value that is not a LocalizedString becomes null through the
            // as cast and overwrites the item's current value.
            obj = XMLFactory.extractPropertyFromNode("ShortDisplayName", node,
                typeof(LocalizedString).FullName);
            if(null != obj && null != item)
            {
                item.ShortDisplayNameEx = obj as LocalizedString;
            }
            obj = XMLFactory.extractPropertyFromNode("LongDisplayName", node,
                typeof(LocalizedString).FullName);
            if (null != obj && null != item)
            {
                item.LongDisplayNameEx = obj as LocalizedString;
            }
            obj = XMLFactory.extractPropertyFromNode("Description", node,
                typeof(LocalizedString).FullName);
            if(null != obj && null != item)
            {
                item.DescriptionEx = obj as LocalizedString;
            }
        }

        protected virtual XmlElement CreateElement(XmlDocument document, IType type)
        {
            // The element name is the entity type's identifier: a type whose EntityType has
            // identifier X yields an element named X. When the type has no entity type, the name
            // is "UNKNOWN".
            return document.CreateElement(((type.EntityType == null) ? "UNKNOWN" : type.EntityType.Identifier));
        }

        public virtual XmlElement toDOM(XmlDocument document, IType type)
        {
            // create root element
            XmlElement element = CreateElement(document, type);

            // add type information
            XMLFactory.addPropertyToElement("Identifier", type.Identifier, true, element);

            // add audit information
            XMLFactory.addPropertyToElement("Creator", type.Creator, true, element);
            XMLFactory.addPropertyToElement("CreationTime", type.CreatedAt, true, element);
            XMLFactory.addPropertyToElement("Modifier", type.Modifier, true, element);
            XMLFactory.addPropertyToElement("ModificationTime", type.LastModifiedAt, true, element);

            // add display names and description
            XMLFactory.addPropertyToElement("DisplayName", type.DisplayName, false, element);
            XMLFactory.addPropertyToElement("ShortDisplayName", type.ShortDisplayNameEx, false, element);
            XMLFactory.addPropertyToElement("LongDisplayName", type.LongDisplayNameEx, false, element);
            XMLFactory.addPropertyToElement("Description", type.DescriptionEx, false, element);
         // CreateElement does not attach the element, so the caller must append it to the document
         // or to a parent node.
         return element;
        }
    }
}
