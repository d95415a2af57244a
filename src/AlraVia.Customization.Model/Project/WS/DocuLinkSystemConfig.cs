/*
 * Holds the "systems" element, a collection of DocuLink connection profiles keyed by identifier
 * and read from and written as "system" children. Reading ConnectionProfiles while the collection
 * is empty creates a default profile from the model's single connector info and adds it. This
 * means a read returns at least that profile. Model finds the owning IDocuLinkModel by walking up
 * the parent chain, and the default profile depends on it.
 */
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS {
    public class DocuLinkSystemConfig : XmlModelItem {
        #region Constructors
        /// <since>PD4 SP5</since>
        public DocuLinkSystemConfig ()
            : base ("systems") {
        }

        /// <since>PD4 SP5</since>
        public DocuLinkSystemConfig (System.Xml.XmlNode node)
            : base ("systems", node) {
        }
        #endregion Constructors

        #region Initialization
        /// <since>PD4 SP5</since>
        protected override void OnInitAttributes(AttributeCollection attributeCollection) {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = this.AddGenericXmlModelItemCollection (attributeCollection, "ConnectionProfiles", "system", typeof (IDocuLinkConnectionProfile), "ModelWS", "AlraVia.Customization.Model.Project.WS.DocuLinkConnectionProfile", ModelItemCollectionKeyMode.Identifier, false, true);
        }
        #endregion Initialization

		/// <since>PD4 SP5</since>
		public virtual IModelItemCollection<IDocuLinkConnectionProfile> ConnectionProfiles {
			get {

                IModelItemCollection<IDocuLinkConnectionProfile> connectionProfiles = this.GetAttributeValue("ConnectionProfiles") as IModelItemCollection<IDocuLinkConnectionProfile>;
                // The default is added on the first read of an empty collection. It is named
                // "PDMSConnectionProfile" and built from the connector info returned by
                // GetSingleItem on the model's connection manager.
                if (connectionProfiles.Count == 0) {
                    // Both this item and the collection are locked while the profile is added, and
                    // each earlier lock state is put back afterwards rather than cleared, so a
                    // lock already held by a caller stays in place.
                    bool tmpState = this.StateLocked;
                    this.StateLocked = true;

                    IDocuLinkConnectorInfo defaultConnectorInfo = this.Model.ConnectionManager.ConnectorInfos.GetSingleItem() as IDocuLinkConnectorInfo;
                    IDocuLinkConnectionProfile defaultConnectionProfile = DocuLinkModel.CreateDCConnectionProfile("PDMSConnectionProfile", defaultConnectorInfo);

                    bool locked = connectionProfiles.StateLocked;
                    connectionProfiles.StateLocked = true;
                    connectionProfiles.Add(defaultConnectionProfile);
                    connectionProfiles.StateLocked = locked;

                    this.StateLocked = tmpState;
                }
                return connectionProfiles;
			}
		}

        /// <since>PD4 SP5</since>
        public IDocuLinkModel Model {
            get {
                IModelItem item = this;
                // The search starts with this item itself, and the result is null when no ancestor
                // is an IDocuLinkModel.
                while (item != null && !(item is IDocuLinkModel)) {
                    item = item.ParentItem;
                }
                return item as IDocuLinkModel;
            }
        }
    }
}
