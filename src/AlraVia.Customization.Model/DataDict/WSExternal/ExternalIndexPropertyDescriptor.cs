/*
 * XML-backed model item for one property of an external index. Its identifier, case sensitivity
 * and sort direction are read-only, persistent XML attributes. PrimitiveType is an in-memory
 * attribute, filled either by the constructor or by ExternalIndexDefinition when it reads its
 * descriptor collection. The XML stores case sensitivity and ascending order as "True"/"False"
 * text, which the properties convert to and from the interface's meaning.
 */
using System;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;

using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.Xml;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// Summary description for ExternalIndexPropertyDescriptor.
    /// </summary>
    public class ExternalIndexPropertyDescriptor :
		AlraVia.Cafe.Model.Xml.XmlModelItem,
		IIndexPropertyDescriptor
    {
        public ExternalIndexPropertyDescriptor()
			:
            base("IndexPropertyDescriptor")
		{ }

        /// <summary>
        /// Sets the non-persistent PrimitiveType at creation; Identifier still has to be set by the
        /// caller, as CreateIndexPropertyDescriptor does.
        /// </summary>
        public ExternalIndexPropertyDescriptor(ExternalPrimitiveType externalPrimitiveType)
            :
            base("IndexPropertyDescriptor")
        {
            SetAttributeValue("PrimitiveType", externalPrimitiveType);
        }
           
        public ExternalIndexPropertyDescriptor(XmlNode xmlNode)
			:
			base("IndexPropertyDescriptor", xmlNode)
		{}

		public ExternalIndexPropertyDescriptor(string nodeName, XmlNode xmlNode)
			:
			base(nodeName, xmlNode)
		{}

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            
            AbstractAttribute a = AddXmlAttribute(
                attributeCollection, "Identifier", "identifier");
			a.Accessibility = Accessibility.ReadOnly;
			a.IsPersistent = true;
			a.InitialValue = "";

            // The XML attribute holds case sensitivity, the inverse of the property name, so its
            // initial "False" reads as case-insensitive searchable.
            a = AddXmlAttribute(attributeCollection, "IsCaseInsensitiveSearchable", "casesensitive");
            a.Accessibility = Accessibility.ReadOnly;
            a.IsPersistent = true;
            a.InitialValue = "False";

            // Stored as "True" for ascending, so new descriptors default to Ascending.
            a = AddXmlAttribute(attributeCollection, "SortOrder", "sortdirection");
            a.Accessibility = Accessibility.ReadOnly;
            a.IsPersistent = true;
            a.InitialValue = "True";

            // The attribute is not persistent and does not count toward the change icon, so it is
            // never written to XML and has to be resolved again after loading.
            a = AddModelItemAttribute(attributeCollection, "PrimitiveType",
				typeof(IPrimitiveType), true);
			a.InitialValue = null;
			a.IsPersistent = false;
			a.Accessibility = Accessibility.Exclusive;
            a.IsChangeIconRelevant = false;
        }

        public override string DisplayIdentifier
        {
            get
            {
                // The display form is derived from Identifier on every read rather than stored.
                string displayIdentifier = 
                    ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(Identifier);

                return displayIdentifier;
            }
        }

        /// <summary>
        /// Derived type because stored in external data dictionary.
        /// </summary>
        public override AlraVia.Cafe.Model.SourceType SourceType
        {
            get
            {
                return AlraVia.Cafe.Model.SourceType.Derived;
            }
        }

        public IPrimitiveType PrimitiveType
        {
            get
            {
                return GetAttributeValue("PrimitiveType") as IPrimitiveType;
            }
            set
            {
                SetAttributeValue("PrimitiveType", value);
            }
        }

        public bool IsCaseInsensitiveSearchable
        {
            get
            {
                // Negates the stored case-sensitivity flag: stored "True" gives false, and stored
                // "False" gives true. A null value converts to false and so reads as true, while
                // text that is not a boolean makes Convert.ToBoolean throw.
                return !Convert.ToBoolean(GetAttributeValue("IsCaseInsensitiveSearchable"));
            }
            set
            {
                // Writes the inverse as "True" or "False", so the stored value keeps meaning case
                // sensitivity.
                SetAttributeValue("IsCaseInsensitiveSearchable", (!value).ToString());
            }
        }

        public IndexPropertyDescriptorSortOrder SortOrder
        {
            get
            {
                // A null value converts to false and reads as Descending; text that is not a
                // boolean throws a FormatException.
                bool isAscending =
                    Convert.ToBoolean(GetAttributeValue("SortOrder"));

                if (isAscending)
                {
                    return IndexPropertyDescriptorSortOrder.Ascending;
                }
                else
                {
                    return IndexPropertyDescriptorSortOrder.Descending;
                }
            }
            set
            {
                bool isAscending =
                    value == IndexPropertyDescriptorSortOrder.Ascending;

                SetAttributeValue("SortOrder",
                    isAscending.ToString());
            }
        }

        /// <summary>
        /// The identifier is always reassigned with the utility's result, and the flag the utility
        /// reports is returned.
        /// </summary>
        public bool SetExternalDataDictionaryDisplayName(string oldDisplayName, string newDisplayName)
        {
            bool identifierSet = false;
            
            Identifier = ExternalDataDictionariesUtil.ReplaceExternalDataDictionaryDisplayName(
                Identifier, newDisplayName, out identifierSet);
            
            return identifierSet;
        }
    }
}
