/*
 * Defines a string-typed attribute mapped to xml under its xml name; cloning gives the copy its
 * own attribute descriptor.
 */
using System;
using System.Xml;
namespace AlraVia.Cafe.Model.Xml
{
    /// <summary>
    /// Summary description for XmlSingleValue.
    /// </summary>
    public class XmlSingleValue : SingleValue
    {

        /// <summary>
        ///Constructor.
        ///</summary>
        public XmlSingleValue(string name, string xmlName) : base (name, false)
        {
            SourceName = xmlName;
            Type = typeof(string);
        }


        /// <summary>
        ///Clone implementation method.
        ///</summary>
        public override IModelItemAttribute Clone()
        {
            XmlSingleValue clone = base.Clone() as XmlSingleValue;
            XmlAttributeDescriptor xmlAttributeDescriptor = clone.Tag as XmlAttributeDescriptor;
            if (xmlAttributeDescriptor != null) {
                // When the clone carries a descriptor, a copy of it is made and pointed at the
                // clone, so the clone and this attribute do not share one descriptor.
                XmlAttributeDescriptor cloneXmlAttributeDescriptor = (XmlAttributeDescriptor)xmlAttributeDescriptor.Clone();
                cloneXmlAttributeDescriptor.ModelItemAttribute = clone;
                clone.Tag = cloneXmlAttributeDescriptor;
            }
            return clone;
        }
    }
}
