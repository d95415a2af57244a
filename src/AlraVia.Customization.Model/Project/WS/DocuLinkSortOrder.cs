/*
 * Stores one sort criterion as an XML "orderby" element with two parts. The first is a reference
 * to a folder property type, written as the "property" attribute and looked up by identifier
 * through the parent's AllPropertyTypes. The second is a direction kept as the string attribute
 * "order". SortOrderDirection translates between the enum and that string, so the only values it
 * writes are "ASCENDING", "DESCENDING" or null.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS {
	/// <summary>
	/// This class represents a sort order in DocuLink. 
	/// </summary>
    public class DocuLinkSortOrder : XmlModelItem, IDocuLinkSortOrder {
        #region Constructors
        /// <since>PD3 SP3</since>
        public DocuLinkSortOrder ()
            : base ("orderby") {

        }

        /// <since>PD3 SP3</since>
        public DocuLinkSortOrder (System.Xml.XmlNode node)
            : base ("orderby", node) {

        }
        #endregion Constructors

        #region Initialization
        /// <since>PD4 SP1</since>
		protected override void OnInitAttributes (AttributeCollection attributeCollection) {
			base.OnInitAttributes (attributeCollection);

			// attribute SortOrderProperty
			AbstractAttribute attr = this.AddXmlModelItemRefAttribute (attributeCollection, AttrNameDocuLinkFolderPropertyType, "property", typeof (IDocuLinkFolderPropertyType), "ParentItem.AllPropertyTypes.GetItemByIdentifier({0})");
			// The reference is looked up through the path expression, which expects the parent of
			// this sort order to expose AllPropertyTypes.
			attr.IsPersistent = true;
			attr.InitialValue = null;

			// attribute SortOrderDirection
			attr = this.AddXmlAttribute (attributeCollection, AttrNameSortOrderDirectionAsString, "order");
			attr.IsPersistent = true;
			attr.InitialValue = null;
		}
        #endregion Initialization

		/// <since>PD4 SP1</since>
		public virtual IDocuLinkFolderPropertyType DocuLinkFolderPropertyType {
			get {
				return this.GetAttributeValue (AttrNameDocuLinkFolderPropertyType) as IDocuLinkFolderPropertyType;
			}
			set {
				this.SetAttributeValue (AttrNameDocuLinkFolderPropertyType, value);
			}
		}

		/// <since>PD4 SP1</since>
		public virtual DocuLinkSortOrderDirection SortOrderDirection {
			get {
				// Null and any unrecognised text both read as NONE, so a missing "order" attribute
				// means no direction. The comparison is case-sensitive, so "ascending" also reads
				// as NONE.
				if (SortOrderDirectionAsString == null) {
					return DocuLinkSortOrderDirection.NONE;
                } else if (SortOrderDirectionAsString.Equals("ASCENDING")){
                        return DocuLinkSortOrderDirection.ASCENDING;
				} else if (SortOrderDirectionAsString.Equals("DESCENDING")){
                        return DocuLinkSortOrderDirection.DESCENDING;
				} else {
					return DocuLinkSortOrderDirection.NONE;
				}
			}
			set {
				// NONE, and any value other than the two directions, stores null instead of a
				// word, so NONE round-trips through null.
				if (value == DocuLinkSortOrderDirection.ASCENDING) {
					SortOrderDirectionAsString = "ASCENDING";
				} else if (value == DocuLinkSortOrderDirection.DESCENDING) {
					SortOrderDirectionAsString = "DESCENDING";
				} else {
					SortOrderDirectionAsString = null;
				}
			}
		}

		/// <since>PD4 SP1</since>
		private string SortOrderDirectionAsString {
			get {
				return this.GetAttributeValue (AttrNameSortOrderDirectionAsString) as string;
			}
			set {
				this.SetAttributeValue (AttrNameSortOrderDirectionAsString, value);
			}
		}

		/// <summary>
		/// These constants key the attributes in OnInitAttributes and in the accessors; they are
		/// the model attribute names, while the XML names are "property" and "order".
		/// </summary>
		private const string AttrNameDocuLinkFolderPropertyType = "DocuLinkFolderPropertyType";
		private const string AttrNameSortOrderDirectionAsString = "SortOrderDirectionAsString";
	}
}
