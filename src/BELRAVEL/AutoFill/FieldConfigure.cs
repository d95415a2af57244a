using System;
using System.Collections.Generic;

using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Security;
using BELRAVEL.Data.Xml;

namespace BELRAVEL.AutoFill
{
    /// <summary>
    /// Provides the configuration of a field for the autofill
    /// </summary>
    public class FieldConfigure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldConfigure" /> class.
        /// </summary>
        /// <param name="field">The field to used to configure</param>
        public FieldConfigure(IField field)
        {
            // Wraps the autofill element under the field's XML element. With a null field, getters
            // return the defaults and setters do nothing.
            this.field = field;
        }

        private readonly IField field;

        /// <summary>
        /// Provides the default value for the field auto value
        /// </summary>
        public static readonly bool DefaultAutoValueEnabled = false;

        /// <summary>
        /// Provides the default value for the skip field with value
        /// </summary>
        public static readonly bool DefaultSkipFieldWithValue = false;

        /// <summary>
        /// Provides the default array for the data type identifiers
        /// </summary>
        private static readonly string[] DefaultDataTypeIdentifiers = new string[] { };

        /// <summary>
        /// The xml element, which contains the information for the autofill configuration, is stored inside the Field element.
        /// </summary>
        private static readonly string XmlElementAutoFill = "autofill";

        /// <summary>
        /// The attribute, which controls the automatic filling of the field, is stored inside the AutoFill element.
        /// </summary>
        private static readonly string XmlAttributeFieldAutoValue = "fieldautovalue";

        /// <summary>
        /// The attribute, which controls the skipping of those fields, which should contain a filled value,
        /// is stored inside the AutoFill element.
        /// </summary>
        private static readonly string XmlAttributeSkipFieldWithValue = "skipfieldwithvalue";

        /// <summary>
        /// The xml element, which contains the information of the data type identifier used in the autofill process, is stored
        /// inside the AutoFill element.
        /// </summary>
        private static readonly string XmlElementDataTypeIdentifiers = "datatypeidentifiers";

        /// <summary>
        /// The xml element, which contains the information of a data type identifier used in the autofill process, is stored
        /// inside the DataTypeIdentifiers element.
        /// </summary>
        private static readonly string XmlElementDataTypeIdentifier = "datatypeidentifier";

        /// <summary>
        /// The attribute, which contains the information of a data type identifier, is stored inside the DataTypeIdentifier
        /// element
        /// </summary>
        private static readonly string XmlAttributeId = "dtid";

        /// <summary>
        /// Get or set value if the field should filled with value automatically
        /// </summary>
        /// <value>
        /// Returns true, if the field should filled with value, otherwise false
        /// </value>
        public bool FieldAutoValue
        {
            get
            {
                if (field == null)
                    return DefaultAutoValueEnabled;

                IXmlElements elements = field.XmlElement.Elements;
                if (!elements.Contains(XmlElementAutoFill))
                    return DefaultAutoValueEnabled;

                IXmlAttributes attributes = elements[XmlElementAutoFill].Attributes;
                if (!attributes.Contains(XmlAttributeFieldAutoValue))
                    return DefaultAutoValueEnabled;

                // Only "1" reads as true; any other text, such as "true", reads as false.
                return attributes.GetValue(XmlAttributeFieldAutoValue, "0") == "1" ? true : false;
            }
            set
            {
                // Returning early when the value is unchanged avoids a write and a cleanup.
                if (field == null || FieldAutoValue == value)
                    return;

                field.XmlElement.Elements[XmlElementAutoFill].Attributes.SetValue(XmlAttributeFieldAutoValue, value ? "1" : "0");

                // Cleanup removes the attribute again when it equals the default. For example,
                // setting false writes "0" and then deletes the attribute.
                CleanUpXml();
            }
        }

        /// <summary>
        /// Get or set value if the field should skipped if it contains a value already
        /// </summary>
        /// <value>
        /// True, if the fields with values contained should be skipped, otherwise false
        /// </value>
        public bool SkipFieldWithValue
        {
            get
            {
                if (field == null)
                    return DefaultSkipFieldWithValue;

                IXmlElements elements = field.XmlElement.Elements;
                if (!elements.Contains(XmlElementAutoFill))
                    return DefaultSkipFieldWithValue;

                IXmlAttributes attributes = elements[XmlElementAutoFill].Attributes;
                if (!attributes.Contains(XmlAttributeSkipFieldWithValue))
                    return DefaultSkipFieldWithValue;

                return attributes.GetValue(XmlAttributeSkipFieldWithValue, "0") == "1" ? true : false;
            }
            set
            {
                if (field == null || SkipFieldWithValue == value)
                    return;

                field.XmlElement.Elements[XmlElementAutoFill].Attributes.SetValue(XmlAttributeSkipFieldWithValue, value ? "1" : "0");

                CleanUpXml();
            }
        }

        /// <summary>
        /// Get or set the data types used for the auto filling
        /// </summary>
        /// <value>
        /// The array with the identifier used for the auto filling
        /// </value>
        public string[] DataTypeIdentifiers
        {
            get
            {
                if (field == null)
                    return DefaultDataTypeIdentifiers;

                IXmlElements elements = field.XmlElement.Elements;
                if (!elements.Contains(XmlElementAutoFill))
                    return DefaultDataTypeIdentifiers;

                elements = elements[XmlElementAutoFill].Elements;
                if (!elements.Contains(XmlElementDataTypeIdentifiers))
                    return DefaultDataTypeIdentifiers;

                elements = elements[XmlElementDataTypeIdentifiers].Elements;
                List<string> ids = new List<string>();

                // Only datatypeidentifier children that carry a dtid attribute are read. Other
                // children are ignored, and duplicate ids are kept.
                foreach (IXmlElement element in elements)
                {
                    if (element.Name.Equals(XmlElementDataTypeIdentifier) && element.Attributes.Contains(XmlAttributeId))
                        ids.Add(element.Attributes[XmlAttributeId].Value);
                }

                return ids.ToArray();
            }
            set
            {
                // The arrays are compared by reference. The getter builds a new array except when
                // it returns the shared empty default, so an equal but distinct array still
                // rewrites the list.
                if (field == null || DataTypeIdentifiers == value)
                    return;

                IXmlElements elements = field.XmlElement.Elements[XmlElementAutoFill].Elements;
                IXmlElement parent = null;

                if (!elements.Contains(XmlElementDataTypeIdentifiers))
                {
                    parent = elements.Add(XmlElementDataTypeIdentifiers);
                }
                else
                {
                    parent = elements[XmlElementDataTypeIdentifiers];
                }

                // Clear the contents
                foreach (IXmlElement child in parent.Elements)
                    parent.Elements.Remove(child);

                // Ids are written in array order, one datatypeidentifier element each, after the
                // old children have been removed.
                foreach (string id in value)
                    parent.Elements.Add(XmlElementDataTypeIdentifier).Attributes[XmlAttributeId].Value = id;

                CleanUpXml();
            }
        }

        /// <summary>
        /// Keeps the XML minimal. Default-valued attributes and an empty identifier list are
        /// removed, and the autofill element itself is removed when nothing is left.
        /// </summary>
        private void CleanUpXml()
        {
            if (field == null)
                return;

            IXmlElements flDataTypeElements = field.XmlElement.Elements;
            if (!flDataTypeElements.Contains(XmlElementAutoFill))
                return;

            IXmlAttributes attrFlDataType = flDataTypeElements[XmlElementAutoFill].Attributes;
            // The count stays at -1 unless at least one default attribute is removed in this pass;
            // only then may the autofill element be deleted.
            int count = -1;

            if (attrFlDataType.Contains(XmlAttributeFieldAutoValue))
            {
                if (FieldAutoValue == DefaultAutoValueEnabled)
                {
                    attrFlDataType.Remove(attrFlDataType[XmlAttributeFieldAutoValue]);
                    ++count;
                }
            }

            if (attrFlDataType.Contains(XmlAttributeSkipFieldWithValue))
            {
                if (SkipFieldWithValue == DefaultSkipFieldWithValue)
                {
                    attrFlDataType.Remove(attrFlDataType[XmlAttributeSkipFieldWithValue]);
                    ++count;
                }
            }

            IXmlElements xeDataTypeIdentifiers = flDataTypeElements[XmlElementAutoFill].Elements;
            IXmlElement dataTypeIdentifiers = xeDataTypeIdentifiers.Contains(XmlElementDataTypeIdentifiers) ?
                xeDataTypeIdentifiers[XmlElementDataTypeIdentifiers] : null;

            if (dataTypeIdentifiers != null)
            {
                // The flag becomes true as soon as one child exists, so a list with no children is
                // removed.
                bool empty = false;

                foreach (IXmlElement dataTypeIdentifier in dataTypeIdentifiers.Elements)
                {
                    empty = true;

                    break;
                }

                // A list that still has children forces the count to -1, which keeps the autofill
                // element.
                if (!empty)
                {
                    xeDataTypeIdentifiers.Remove(dataTypeIdentifiers);
                }
                else
                    count = -1;
            }

            if (count != -1)
            {
                // Any remaining attribute keeps the element; the loop returns on the first one.
                // For example, autofill with only fieldautovalue="0" and no list loses the
                // attribute and then the element.
                foreach (IXmlAttribute attribute in attrFlDataType)
                    return;

                flDataTypeElements.Remove(flDataTypeElements[FieldConfigure.XmlElementAutoFill]);
            }
        }
    }
}
