/*
 * Represents a DocuLink view, an XML "nodetypes" node with a length-checked identifier. It also
 * acts as a persistence layer by forwarding each component load, add, remove and save to the
 * PersistLayer of the nearest DocuLinkModel above it. When built from an XmlNode, it keeps that
 * node's outer XML text in loadedNode.
 */
namespace AlraVia.Customization.Model.Project.WS {
    using System.Collections;
    using System.Xml;
    using AlraVia.Cafe.Model;

	/// <summary>
	/// This class represents a view of DocuLink connector for Context Model. It manages all the attributes of this view.
	/// </summary>
	public class DocuLinkView : AbstractDocuLinkNode, IPersistenceLayer, IDocuLinkView {

        /// <summary>
        /// Stays empty for views created in code; only the XmlNode constructor fills it.
        /// </summary>
        private string loadedNode = string.Empty;

        /// <since>PD4 SP1</since>
		public DocuLinkView ()
            : base ("nodetypes") {

		}

        /// <since>PD4 SP3</since>
        public DocuLinkView (string identifier)
            : base ("nodetypes") {
            this.SetAttributeValue ("Identifier", identifier);
        }

        /// <since>PD4 SP1</since>
		public DocuLinkView (XmlNode node)
            : base("nodetypes", node) {
            this.loadedNode = node.OuterXml.ToString ();
        }

        /// <since>PD4 SP1</since>
        protected override void OnInitAttributes (AttributeCollection attributeCollection) {
            base.OnInitAttributes (attributeCollection);

            // attribute Identifier (-> Function identifier)
            AbstractAttribute attr = this.AddXmlAttribute (attributeCollection, "Identifier", "id");
            // The id is not persisted through this attribute.
            attr.IsPersistent = false;
            AbstractDocuLinkNode.DocuLinkNodeIdentifierValidator validator = new AbstractDocuLinkNode.DocuLinkNodeIdentifierValidator ();
            // The identifier limit is reduced by the length of the view prefix string, 26
            // characters, so the prefix and identifier together cannot exceed the validator's
            // original maximum.
            validator.MaximumLength =  validator.MaximumLength - "nordaza.biz.doculink.view:".Length;
            attr.Validator = validator;
        }

        /// <since>PD4 SP5</since>
        public override string TypeText {
            get {
                return AlraVia.Customization.Model.WS.DorraTecWS.GetString ("DisplayType.DocuLinkView");
            }
        }

        #region IPersistLayer methods
        /// <since>PD4 SP5</since>
		public virtual Hashtable LoadComponents (string compTypeName) {
            return ParentPersistenceLayer.LoadComponents (compTypeName);
		}

        /// <since>PD4 SP5</since>
		public virtual bool AddComponent (string compTypeName, string identifier, object compContent) {
            return this.ParentPersistenceLayer.AddComponent (compTypeName, identifier, compContent);
        }

        /// <since>PD4 SP5</since>
		public virtual bool RemoveComponent (string compTypeName, string identifier) {
            return this.ParentPersistenceLayer.RemoveComponent (compTypeName, identifier);
        }

        /// <since>PD4 SP5</since>
		public virtual bool SaveComponents (string compTypeName) {
            return this.ParentPersistenceLayer.SaveComponents (compTypeName);
		}

        private IPersistenceLayer ParentPersistenceLayer {
            get {
                // The search starts at the parent, not at this view, and stops at the first
                // DocuLinkModel; all four persistence methods rely on such an ancestor existing.
                IModelItem item = this.ParentItem;
                while (item != null && !(item is DocuLinkModel)) {
                    item = item.ParentItem;
                }
                return (item as DocuLinkModel).PersistLayer;
            }
        }
        #endregion IPersistLayer methods

	}
}
