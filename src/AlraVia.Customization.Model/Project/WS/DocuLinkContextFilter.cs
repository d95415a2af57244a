/*
 * An item backed by an XML element named contextfilter that pairs a folder property type with a
 * context property name. The property type is stored as a reference in the property attribute, and
 * the name is stored in the contextproperty attribute. Identifier is not stored: it is built on
 * read from those two values, and writes to it are dropped.
 */
using System;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
	public class DocuLinkContextFilter : XmlModelItem, IDocuLinkContextFilter
	{

		public DocuLinkContextFilter() : base("contextfilter")
		{
		}

		public DocuLinkContextFilter(XmlNode node) : base("contextfilter", node)
		{
		}


		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
			AbstractAttribute attribute;
			// Identifier is registered with a null initial value and marked not persistent, since
			// its value comes from OnReadAttributeValueFromSource.
			attribute = this.AddAttribute(attributeCollection , "Identifier", true);
			attribute.InitialValue = null;
			attribute.IsPersistent = false;

			// The stored identifier replaces {0}, so the reference resolves through the
			// AllPropertyTypes collection of this item's grandparent.
			attribute = AddXmlModelItemRefAttribute(attributeCollection, "DocuLinkFolderPropertyType", "property", typeof(IDocuLinkFolderPropertyType), "ParentItem.ParentItem.AllPropertyTypes.GetItemByIdentifier({0})");
			attribute.IsPersistent = true;
			attribute = AddXmlAttribute(attributeCollection , "ContextProperty", "contextproperty");
			attribute.IsPersistent = true;
		}

		public IDocuLinkFolderPropertyType DocuLinkFolderPropertyType
		{
			get
			{
				return GetAttributeValue("DocuLinkFolderPropertyType") as IDocuLinkFolderPropertyType;
			}
			set
			{
				SetAttributeValue("DocuLinkFolderPropertyType", value);
			}
		}

		public string ContextProperty
		{
			get
			{
				return GetAttributeValue("ContextProperty") as string;
			}
			set
			{
				SetAttributeValue("ContextProperty", value);
			}
		}

		public override string TypeText
		{
			get	{ return DorraTecWS.GetString("DisplayType.DocuLinkValueFilter"); }
		}

		/// <summary>
		/// Position-based key, the same scheme as the connector info, for example "2" for the third
		/// filter.
		/// </summary>
		public override string HashKey
		{
			get
			{
				IModelItemCollection container = this.ParentItem as IModelItemCollection;
				return container.IndexOf(this).ToString();
			}
		}

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object retVal = null;

			switch(modelItemAttribute.SourceName)
			{
				case "Identifier":
				{
					// For a property type identified as Status with ContextProperty OrderState,
					// this gives "Status = <OrderState>".
					retVal = this.DocuLinkFolderPropertyType.Identifier + " = <" + ContextProperty + ">";
					break;
				}
				default:
					retVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			return retVal;
		}

		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			switch(modelItemAttribute.SourceName)
			{
				// Writes to the derived Identifier are dropped, so the base class never stores
				// them.
				case "Identifier":
				{
					return;
				}
			}

			base.OnWriteAttributeValueToSource(modelItemAttribute, value);
		}
	}
}
