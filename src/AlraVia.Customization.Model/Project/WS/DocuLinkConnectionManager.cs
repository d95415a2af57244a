/*
 * Keeps two persistent collections of DocuLink connector infos and connections, and seeds one of
 * each when constructed. CreateConnector builds an entity container type name from the identifier
 * of the folder that owns the config parameters. It reuses a matching type from the project, or
 * creates one when the project is connected. GetConnectorInfo looks up a connector info by class
 * name, and the project is reached two parent levels up.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.FoundationServices;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    public class DocuLinkConnectionManager : AbstractModelItem, IDocuLinkConnectionManager
    {
        #region Constructor

        public DocuLinkConnectionManager()
        {
            Init();
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // Connector infos are keyed by their index, while connections below are keyed by
            // identifier.
            AddGenericModelItemCollectionAttribute(attributeCollection, "ConnectorInfos", typeof(IDocuLinkConnectorInfo),
                PersistenceMode.Persistent, ModelItemCollectionKeyMode.Index, false,
                false, false, false, Accessibility.Public, false, true, true);

            AddGenericModelItemCollectionAttribute(attributeCollection, "Connections", typeof(IDocuLinkConnection),
                PersistenceMode.Persistent, ModelItemCollectionKeyMode.Identifier, false,
                false, false, false, Accessibility.Public, false, true, true);
        }

        private void Init()
        {
            // The statelock is required to initialize objects which must not be persisted
            bool oldState = this.StateLocked;
            this.StateLocked = true;

            ConnectorInfos.Add(new DocuLinkConnectorInfo());
            // The info is added first so this lookup can find it; the connection gets it only if
            // its ClassName equals this string, otherwise null.
            Connections.Add(new DocuLinkConnection(GetConnectorInfo("ixos.adc.appl.dl.impl.ADCRecordManager")));

            // Restoring the saved value rather than false keeps any lock the caller already held.
            this.StateLocked = oldState;
        }
        #endregion

        #region Public Properties

        public IModelItemCollection<IDocuLinkConnectorInfo> ConnectorInfos
        {
            get { return GetAttributeValue("ConnectorInfos") as IModelItemCollection<IDocuLinkConnectorInfo>; }
        }

        public IModelItemCollection<IDocuLinkConnection> Connections
        {
            get { return GetAttributeValue("Connections") as IModelItemCollection<IDocuLinkConnection>; }
        }

        #endregion

        public virtual IDocuLinkConnector CreateConnector(IDocuLinkConnectionProfile connectionProfile, IModelItemCollection configParameters)
        {
            IDocuLinkFolder parent = configParameters.ParentItem as IDocuLinkFolder;
            String id = parent.Identifier;
            // A null or empty identifier falls back to "Temporary", so folder "Invoices" gives
            // "ixos.biz.doculink.folder:Invoices" and an unnamed folder gives
            // "ixos.biz.doculink.folder:Temporary".
            if (id == null || id == String.Empty)
            {
                id = "Temporary";
            }
            
            String typeName = "ixos.biz.doculink.folder:" + id;
            IEntityContainerType type = Project.EntityContainerTypes.GetItemByIdentifier( typeName) as IEntityContainerType;
            // A missing type is created only while connected; otherwise callers receive null
            // instead of a connector.
            if( type == null) {
                if (!Project.Connected)
                {
                    return null;
                }
                type = Project.CreateEntityContainerType(typeName);
            }
            return new DocuLinkConnector(type);
        }

        public virtual IDocuLinkConnectorInfo GetConnectorInfo(String className)
        {
            IDocuLinkConnectorInfo connectorInfo = null;
            foreach (IDocuLinkConnectorInfo ci in ConnectorInfos)
            {
                // Equals is an ordinal, case-sensitive match; the first match wins, and null is
                // returned when none matches.
                if (ci.ClassName.Equals(className) )
                {
                    connectorInfo = ci;
                    break;
                }
            }

            return connectorInfo;
        }

        #region Private properties
        private IProject Project
        {
            get
            {
                // The project is the grandparent of this manager, or null if that item is not an
                // IProject.
                return ParentItem.ParentItem as IProject;
            }
        }
        private Customization.Model.ICustomizationModel CustModel
        {
            get
            {
                return Project.ParentItem.ParentItem as Customization.Model.ICustomizationModel;
            }
        }
        #endregion

    }
}
