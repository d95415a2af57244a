/*
 * An XML-backed model item for an ancestor filter element, which links a property of the owning
 * folder to a property of an ancestor folder. Three persistent reference attributes are stored in
 * XML attributes and resolved by lookup expressions. The owning folder's property is found through
 * the parent collection's parent. The ancestor folder is found through GetFolderByIdentifier. The
 * ancestor property is found through GetAncestorDocuLinkFolderPropertyTypeByIdentifier, which only
 * succeeds once the ancestor folder has been resolved. Identifier and DisplayIdentifier are not
 * persisted but computed from the three references, and writes to Identifier are dropped. HashKey
 * is the item's position in its parent collection.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using System.Xml;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// This IModelItem is the descriptor for registered DocuLink Ancestor filters
    /// </summary>
    [Serializable()]
    public class DocuLinkAncestorFilter : XmlModelItem, IDocuLinkAncestorFilter
    {
        #region Constructors

        /// <summary>
        /// Creates a new element named by Nodes.AncestorFilter. The XmlNode overload wraps an
        /// existing element instead.
        /// </summary>
        public DocuLinkAncestorFilter()
            : base(DCXmlNames.Nodes.AncestorFilter)
        {
        }

        public DocuLinkAncestorFilter(XmlNode node)
            : base(DCXmlNames.Nodes.AncestorFilter, node)
        {
        }

        #endregion

        #region XmlModelItem Overrides/Impl
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute abstractAttribute;

            // Not persisted, because OnReadAttributeValueFromSource builds the value from the
            // references.
            abstractAttribute = AddAttribute(attributeCollection, "Identifier", true);
            abstractAttribute.InitialValue = null;
            abstractAttribute.IsPersistent = false;

            abstractAttribute = AddAttribute(attributeCollection, "DisplayIdentifier", true);
            abstractAttribute.InitialValue = null;
            abstractAttribute.IsPersistent = false;
            abstractAttribute.CacheValue = false;

            // ParentItem is the containing collection and ParentItem.ParentItem is the owning
            // folder, whose AllPropertyTypes resolves the property attribute.
            abstractAttribute = AddXmlModelItemRefAttribute(attributeCollection, "DocuLinkFolderPropertyType", DCXmlNames.Attributes.Property, typeof(IDocuLinkFolderPropertyType), "ParentItem.ParentItem.AllPropertyTypes.GetItemByIdentifier({0})");
            abstractAttribute.IsPersistent = true;

            // The ancestornodetypeid attribute is resolved by GetFolderByIdentifier on this item.
            abstractAttribute = AddXmlModelItemRefAttribute(attributeCollection, "AncestorDocuLinkFolder", DCXmlNames.Attributes.AncestorNodeId, typeof(IDocuLinkFolder), "GetFolderByIdentifier({0})");
            abstractAttribute.IsPersistent = true;

            // Resolved through AncestorDocuLinkFolder, so it stays null until that folder has been
            // found.
            abstractAttribute = AddXmlModelItemRefAttribute(attributeCollection, "AncestorDocuLinkFolderPropertyType", DCXmlNames.Attributes.AncestorProperty, typeof(IDocuLinkFolderPropertyType), "GetAncestorDocuLinkFolderPropertyTypeByIdentifier({0})");
            abstractAttribute.IsPersistent = true;
        }

        public override string HashKey
        {
            get
            {
                // The key is the item's index in its parent collection, for example "2" for the
                // third filter. It shifts when earlier filters are removed, and ParentItem must be
                // a collection.
                IModelItemCollection collection = ParentItem as IModelItemCollection;
                return collection.IndexOf(this).ToString();
            }
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object attributevalue = null;

            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                    {
                        // When a reference is missing, a placeholder text is used instead. The
                        // result reads, for example, "prop = [folderX].[propY]".
                        // A missing DocuLinkFolderPropertyType also gets the property placeholder.
                        string folderId = AncestorDocuLinkFolder == null ? DorraTecWS.GetString("DocuLinkAncestorFilter.UnknownFolder") : AncestorDocuLinkFolder.Identifier;
                        string propertyId = AncestorDocuLinkFolderPropertyType == null ? DorraTecWS.GetString("DocuLinkAncestorFilter.UnknownProperty") : AncestorDocuLinkFolderPropertyType.Identifier;
                        string ownPropertyId = this.DocuLinkFolderPropertyType == null ? DorraTecWS.GetString("DocuLinkAncestorFilter.UnknownProperty") : this.DocuLinkFolderPropertyType.Identifier;
                        attributevalue = ownPropertyId + " = [" + folderId + "].[" + propertyId + "]";
                        break;
                    }
                // Same shape as the Identifier case, but built from the display identifiers of the
                // references.
                case "DisplayIdentifier":
                    {
                        string folderId = AncestorDocuLinkFolder == null ? DorraTecWS.GetString("DocuLinkAncestorFilter.UnknownFolder") : AncestorDocuLinkFolder.DisplayIdentifier;
                        string propertyId = AncestorDocuLinkFolderPropertyType == null ? DorraTecWS.GetString("DocuLinkAncestorFilter.UnknownProperty") : AncestorDocuLinkFolderPropertyType.DisplayIdentifier;
                        string ownPropertyId = this.DocuLinkFolderPropertyType == null ? DorraTecWS.GetString("DocuLinkAncestorFilter.UnknownProperty") : this.DocuLinkFolderPropertyType.DisplayIdentifier;
                        attributevalue = ownPropertyId + " = [" + folderId + "].[" + propertyId + "]";
                        break;
                    }
                default:
                    {
                        // The three references and all other attributes are read by the base
                        // class.
                        attributevalue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                        break;
                    }
            }

            return attributevalue;
        }

        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // Identifier is derived on every read, so writes to it are discarded; all other
            // attributes go to the base class.
            if (modelItemAttribute.SourceName == "Identifier")
            {
                return;
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }
        #endregion

        #region IDocuLinkAncestorFilter Members

        /// <summary>
        /// The property of the owning folder that the filter constrains, stored in the property
        /// attribute.
        /// </summary>
        public IDocuLinkFolderPropertyType DocuLinkFolderPropertyType
        {
            get { return this.GetAttributeValue("DocuLinkFolderPropertyType") as IDocuLinkFolderPropertyType; }
            set { this.SetAttributeValue("DocuLinkFolderPropertyType", value); }
        }

        /// <summary>
        /// The ancestor folder whose property supplies the value, stored in ancestornodetypeid.
        /// </summary>
        public IDocuLinkFolder AncestorDocuLinkFolder
        {
            get { return this.GetAttributeValue("AncestorDocuLinkFolder") as IDocuLinkFolder; }
            set { this.SetAttributeValue("AncestorDocuLinkFolder", value); }
        }

        /// <summary>
        /// The property of the ancestor folder, stored in ancestorproperty.
        /// </summary>
        public IDocuLinkFolderPropertyType AncestorDocuLinkFolderPropertyType
        {
            get { return this.GetAttributeValue("AncestorDocuLinkFolderPropertyType") as IDocuLinkFolderPropertyType; }
            set { this.SetAttributeValue("AncestorDocuLinkFolderPropertyType", value); }
        }
        #endregion
               
        #region AbstractModusModelItem Overrides/Impl
        public override string TypeText
        {
            get
            {
                // Display name of the type, looked up by a fixed key through DorraTecWS.GetString.
                return DorraTecWS.GetString("DisplayType.DocuLinkAncestorFilter");
            }
        }
        /// <summary>
        /// Declared read-only; the value is computed in OnReadAttributeValueFromSource.
        /// </summary>
        [AttributeDefinition("DisplayIdentifier", typeof(string),
            false, false, null, null,
            false, true, Accessibility.ReadOnly)]
        public override string DisplayIdentifier
        {
            get { return this.GetAttributeValue("DisplayIdentifier") as string; }
            set { this.SetAttributeValue("DisplayIdentifier", value); }
        }
        #endregion

        #region specific
        public IDocuLinkFolder GetFolderByIdentifier(string folderId)
        {
            IDocuLinkFolder foundFolder = null;

            // Asks the owning folder to find a parent folder with this identifier. The result is
            // null when the grandparent item is not an IDocuLinkFolder.
            IDocuLinkFolder parentNodeType = this.ParentItem.ParentItem as IDocuLinkFolder;
            if (parentNodeType != null)
            {
                foundFolder = parentNodeType.GetParentFolderByIdentifier(folderId);
            }
            return foundFolder;
        }

        public IDocuLinkFolderPropertyType GetAncestorDocuLinkFolderPropertyTypeByIdentifier(string propertyId)
        {
            // Returns null when no ancestor folder is set, because the property is looked up only
            // within that folder.
            if (AncestorDocuLinkFolder != null)
            {
                return AncestorDocuLinkFolder.GetDocuLinkFolderPropertyTypeByIdentifier(propertyId);
            }
            return null;
        }

        public override void UnregisterReferencedModelItemChangedEvent()
        {
            // Detaches the change handler from the two ancestor references when they are set.
            if (AncestorDocuLinkFolder != null)
                AncestorDocuLinkFolder.Changed -= this.referencedModelItemChangedHandler;

            if (AncestorDocuLinkFolderPropertyType != null)
                AncestorDocuLinkFolderPropertyType.Changed -= this.referencedModelItemChangedHandler;
        }

        protected override void OnReferencedModelItemChanged(IModelItem modelItem, ChangeMode changeMode)
        {
            // After base handling, a changed folder is reassigned to AncestorDocuLinkFolder. Any
            // changed IDocuLinkFolderPropertyType is reassigned to
            // AncestorDocuLinkFolderPropertyType, never to DocuLinkFolderPropertyType.
            base.OnReferencedModelItemChanged(modelItem, changeMode);
            if (modelItem is IDocuLinkFolder)
                AncestorDocuLinkFolder = modelItem as IDocuLinkFolder;
            else if (modelItem is IDocuLinkFolderPropertyType)
                AncestorDocuLinkFolderPropertyType = modelItem as IDocuLinkFolderPropertyType;
        }

        public override string ToString()
        {
            // Returns "<error>" unless all three references are set. Otherwise it returns, for
            // example, "[p] = [f].[q]"; unlike Identifier, the own property identifier is also
            // bracketed.
            string ret = "<error>";
            if (DocuLinkFolderPropertyType != null && AncestorDocuLinkFolder != null && AncestorDocuLinkFolderPropertyType != null)
            {
                ret = "[" + DocuLinkFolderPropertyType.Identifier + "] = [" + AncestorDocuLinkFolder.Identifier + "].[" + AncestorDocuLinkFolderPropertyType.Identifier + "]";
            }
            return ret;
        }
        #endregion
    }
}
