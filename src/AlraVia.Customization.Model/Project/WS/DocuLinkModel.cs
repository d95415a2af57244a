using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Xml;
using System;
using System.Collections.Generic;
using AlraVia.Cafe.IX;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using Configuration = System.Configuration;

using AlraVia.Cafe.Util;
using AlraVia.Cafe.Util.Settings;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
	public class DocuLinkModel : AbstractModelItem, IDocuLinkModel
	{
		private const string AttrNameSystemConfig = "SystemConfig";
		private const string AttrNameConnectionManager = "ConnectionManager";
		private const string AttrNameViews = "DocuLinkViews";
		public const string SystemConfigComponentName = "SystemConfig";
		public const string ViewConfigComponentName = "View";

		protected Hashtable viewMap = new Hashtable();
		protected Hashtable systemConfigMap;
		protected Hashtable idMap = new Hashtable();
		protected ModelItemChangedHandler modelItemChangedHandler;

		/// <summary>
		/// Construktor.
		/// </summary>
		public DocuLinkModel() : base()
		{
			modelItemChangedHandler = new ModelItemChangedHandler(view_Changed);
		}

		/// <summary>
		/// Construktor.
		/// </summary>
		/// <param name="project">Project model item.</param>
		public DocuLinkModel(IProject project)
			: base(project)
		{
			State = ModelItemState.Initializing;
			modelItemChangedHandler = new ModelItemChangedHandler(view_Changed);
		}

		#region IDocuLinkModel Member

		/// <summary>
		/// Server name attribute accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual String ServerName { get { return "DocuLink"; } }

		/// <summary>
		/// Server port attribute accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual long PortNumber { get { return 0; } }

		/// <summary>
		/// Server use HTTPS attribute accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual bool UseHttps { get { return false; } }

		/// <summary>
		/// Login user accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual String UserName { get { return ""; } }

		/// <summary>
		/// Login user ID accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual long UserId { get { return 0; } }

		/// <summary>
		/// Login domain accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual string DomainName { get { return ""; } }

		/// <summary>
		/// Logon clientele name accessor.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public string ClienteleName { get { return ""; } }

		/// <summary>
		/// Writes the XMLs back to persistent media.
		/// Just an empty stub to satisfy super interface.
		/// </summary>
		public virtual void Save()
		{ }
		#endregion

		#region AbstractModelItem Member
		/// <summary>
		/// Init attributes.
		/// </summary>
		/// <param name="attributeCollection">Collection of attributes.</param>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			// The connection manager is persisted but not cloned, so a cloned model does not carry
			// the original's instance.
			AbstractAttribute p = AddModelItemAttribute(attributeCollection, DocuLinkModel.AttrNameConnectionManager, typeof(IDocuLinkConnectionManager), false);
			p.IsPersistent = true;
			p.IsCloneable = false;

			p = AddModelItemAttribute(attributeCollection, DocuLinkModel.AttrNameSystemConfig, typeof(DocuLinkSystemConfig), false);
			p.IsPersistent = true;
			
			// Views are kept as an aggregated collection whose keys must be unique, compared
			// case-sensitively.
			AddGenericModelItemCollectionAttribute(attributeCollection, DocuLinkModel.AttrNameViews, typeof(IDocuLinkView),
				PersistenceMode.Aggregation, ModelItemCollectionKeyMode.AllKeysInUseCaseSensitive,
				false, false, true, false, Accessibility.ReadWrite, true, true, true);

			p = AddAttribute(attributeCollection, "Identifier");
			p.InitialValue = "DocuLink";
			p.IsPersistent = true;
		}

		public IPersistenceLayer PersistLayer
		{
			get { return SourceObject as IPersistenceLayer; }
		}

		/// <summary>
		/// Read the attribute from the source.
		/// </summary>
		/// <param name="modelItemAttribute">Attribute descriptor.</param>
		/// <param name="modelItemCollection">Current collection of attribute values.</param>
		/// <param name="readAttributeValueMode">Mode during reading of an aatribute value.</param>
		/// <returns>Read value.</returns>
		protected override Object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			Object ret= null;
			XmlDocument xmlDocument = null;
			XmlNode xmlSubNode = null;

			switch(modelItemAttribute.SourceName)
			{
				case AttrNameSystemConfig :
					ret = new DocuLinkSystemConfig();
					break;

				case AttrNameConnectionManager :
					ret = new DocuLinkConnectionManager();
					break;

				case AttrNameViews :
					// The views come from the persistence layer keyed by identifier; viewMap is
					// rebuilt here so that later renames and removals find the same component
					// object that was loaded.
					viewMap = new Hashtable(this.PersistLayer.LoadComponents(DocuLinkModel.ViewConfigComponentName));

					if (viewMap != null)
					{
						// The collection's state is locked while loaded views are added, so
						// filling it from the source is not recorded as a user change; the
						// previous lock state is put back afterwards.
						bool restoreState = modelItemCollection.StateLocked;
						modelItemCollection.StateLocked = true;
						foreach (DictionaryEntry entry in viewMap)
						{
							string identifier = entry.Key as string;
							xmlDocument = (entry.Value as DocuLinkPersistentLayerComponent).MainComponent;
							xmlSubNode = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(xmlDocument, "nodetypes", false);
							IDocuLinkView view = new DocuLinkView(xmlSubNode);
							view.Identifier = identifier;

							modelItemCollection.Add(view);

							// idMap remembers each view's identifier at load time; view_Changed
							// relies on it to find the old key after a rename, when the view
							// already carries its new identifier.
							idMap.Add(view, identifier);
							view.Changed += modelItemChangedHandler;
						}

                        modelItemCollection.StateLocked = restoreState;
						// The model counts as initialized only once the views have been read, so a
						// constructor that set Initializing stays in that state until this
						// attribute is first read.
						State = ModelItemState.Initialized;
					}

					// The same collection instance is returned whether or not any views were
					// found, so an empty source yields an empty collection rather than null.
					ret = modelItemCollection;
					break;
				
				default:
					ret = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			return ret;
		}

		#endregion

		/// <summary>
		/// ConnectionManager attribute accessor.
		/// </summary>
		public IDocuLinkConnectionManager ConnectionManager
		{
			get { return GetAttributeValue(AttrNameConnectionManager) as IDocuLinkConnectionManager; }
		}

		/// <summary>
		/// SystemConfig attribute accessor.
		/// </summary>
		public virtual DocuLinkSystemConfig SystemConfig
		{
			get { return GetAttributeValue(AttrNameSystemConfig) as DocuLinkSystemConfig; }
		}

		/// <summary>
		/// DocuLinkViews attribute accessor.
		/// </summary>
		public virtual IModelItemCollection<IDocuLinkView> DocuLinkViews
		{
			get { return GetAttributeValue(AttrNameViews) as IModelItemCollection<IDocuLinkView>; }
		}

		
		/// <summary>
		/// Returns the model item's parent (if any) or the model item itself as DocuLink view.
		/// </summary>
		/// <param name="modelItem"></param>
		/// <returns></returns>
		public IDocuLinkView GetParentDocuLinkView(IModelItem modelItem)
		{
			IModelItem curItem = modelItem;
			while(curItem != null)
			{
				if (curItem is IDocuLinkView)
					break;

				curItem = curItem.ParentItem;
			}

			return curItem as IDocuLinkView;
		}

		/// <summary>
		/// Connect to a parent.
		/// Has to be called during event OnAfterOpenProjectFolder just after this object is created.
		/// </summary>
        /// <param name="parentModelItem">Parent of this object.</param>
		public override void Connect(IModelItem parentModelItem)
		{
			if (!Connected)
			{
				SourceObject = parentModelItem;

				foreach (IDocuLinkView view in DocuLinkViews)
				{
					ConnectSubItem(view);
				}
			}
		}

		/// <summary>
		/// Disconnect from parent.
		/// Has to be called during event OnCloseProject/OnCloseProjectFolder.
		/// </summary>
        /// <param name="parentModelItem">Parent model item to disconnect from.</param>
		public override void Disconnect(IModelItem parentModelItem)
		{
			if (Connected)
			{
				foreach (IDocuLinkView view in DocuLinkViews)
				{
					DisconnectSubItem(view, false);
				}

				SourceObject = null;
			}
		}

        /// <summary>
        /// Connect given child modelitem to this DocuLinkModel
        /// </summary>
        /// <param name="mi"></param>
        public override void ConnectSubItem(IModelItem mi)
        {
            // The base connection runs first; if it has already connected the item, the rest is
            // skipped so a repeated callback does not register the view twice.
            base.ConnectSubItem(mi);

            // Reserve the multi callback possibility
            if (mi.Connected)
                return;

            XmlModelItem docuLinkModelItem = mi as XmlModelItem;
            XmlDocument xmlDoc = null;
            XmlNode xmlSubNode = null;

            if ( mi is IDocuLinkView && docuLinkModelItem != null )
            {
                // A view that was removed reversibly still owns its XML, so its document is reused
                // instead of a fresh one, and its contents survive an undo.
                if (docuLinkModelItem.IsMarkedForDisposal())
                {
                    docuLinkModelItem.revertDispose();
                    xmlSubNode = (docuLinkModelItem as AbstractModelItem).SourceObject as XmlNode;
                    xmlDoc = xmlSubNode.OwnerDocument;
                }
                else
                {
                    xmlDoc = DocuLinkModel.CreateViewConfigXml();
                }

                IDocuLinkView view = mi as IDocuLinkView;
                view.Changed += modelItemChangedHandler;

                // Views are always bound to the "nodetypes" root element, both for reused and
                // freshly created documents.
                xmlSubNode = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(xmlDoc, "nodetypes", false);
                // Document setzen...
                docuLinkModelItem.XmlNode = xmlSubNode;
                docuLinkModelItem.ParentItem = DocuLinkViews;

                DocuLinkPersistentLayerComponent persistContent = new DocuLinkPersistentLayerComponent(xmlDoc);
                // The view is registered under its current identifier in the persistence layer,
                // viewMap and idMap at once; a second view with the same identifier makes the
                // Hashtable.Add calls throw.
                PersistLayer.AddComponent(ViewConfigComponentName, view.Identifier, persistContent);
                this.viewMap.Add(view.Identifier, persistContent);
                this.idMap.Add(view, view.Identifier);
                return;
            }

            if (mi is DocuLinkSystemConfig && docuLinkModelItem != null)
            {
                xmlDoc = CreateSystemConfigXml();
                xmlSubNode = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(xmlDoc, "systems", false);
                // Document setzen...
                docuLinkModelItem.XmlNode = xmlSubNode;

                // The system config is stored under the empty key; systemConfigMap is created
                // lazily, and a second connect of a system config throws on the duplicate key.
                this.PersistLayer.AddComponent(SystemConfigComponentName, "", xmlDoc);
                if (this.systemConfigMap == null)
                    this.systemConfigMap = new Hashtable();
                this.systemConfigMap.Add("", xmlDoc);
            }
        }

        /// <summary>
        /// Disconnect given child modelitem from this DocuLinkModel
        /// </summary>
        /// <param name="mi"></param>
        /// <param name="reversible"></param>
        public override void DisconnectSubItem(IModelItem mi, bool reversible)
        {
            base.DisconnectSubItem(mi, reversible);

            if (mi is IDocuLinkView)
            {
                // The handler is detached before the maps are cleared, so a late rename event
                // cannot act on a view that no longer has entries.
                mi.Changed -= modelItemChangedHandler;
                this.idMap.Remove(mi);
                this.viewMap.Remove(mi.Identifier);
                // The component is removed under the view's current identifier, which matches the
                // key used in the persistence layer because view_Changed keeps both in step.
                this.PersistLayer.RemoveComponent(ViewConfigComponentName, mi.Identifier);
                (mi as DocuLinkView).dispose();
                return;
            }
        }

		private XmlDocument CreateSystemConfigXml()
		{
			// get the settings
			string dtdAccess = string.Empty;
			// The "DtdLocation" setting picks the DOCTYPE: "jar" uses the doculink: scheme, "file"
			// a bare file name, and any other value or a missing section writes no DOCTYPE at all.
			IDictionary settings = ConfigurationManager.GetSection("DocuLink") as IDictionary;
			if (settings != null)
				dtdAccess = (string)settings["DtdLocation"] ?? string.Empty;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = DocuLinkModel.GetXmlUrlResolver();

			String xmlData = XmlModelItem.CreateDeclarationTag();
			if (dtdAccess.Equals("jar"))
				xmlData += XmlModelItem.CreateDocumentTypeTag("systems", "doculink://DocuLinkEngineSystemConfig.dtd");
			else if (dtdAccess.Equals("file"))
				xmlData += XmlModelItem.CreateDocumentTypeTag("systems", "DocuLinkEngineSystemConfig.dtd");
			xmlData += XmlModelItem.CreateElementTag("systems");
			try
			{
				// Loading can fail when the DTD cannot be resolved; the error is logged and the
				// document is rebuilt without a DOCTYPE, so the caller always gets a usable empty
				// "systems" root.
				xmlDoc.LoadXml(xmlData);
			}
			catch (Exception e)
			{
				CafeLog.WriteMessage(LogType.Error, DorraTecWS.GetString("DocuLinkModel.MissingDtd"), "DocuLinkEngineSystemConfig.dtd", e.Message);

				xmlData = XmlModelItem.CreateDeclarationTag();
				xmlData += XmlModelItem.CreateElementTag("systems");
				xmlDoc.LoadXml(xmlData);
			}
			return xmlDoc;
		}

		public static XmlDocument CreateViewConfigXml()
		{
			// get the settings
			string dtdAccess = string.Empty;
			IDictionary settings = ConfigurationManager.GetSection("DocuLink") as IDictionary;
			if (settings != null)
				dtdAccess = (string)settings["DtdLocation"] ?? string.Empty;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = DocuLinkModel.GetXmlUrlResolver();

			String xmlData = XmlModelItem.CreateDeclarationTag();
			if (dtdAccess.Equals("jar"))
				xmlData += XmlModelItem.CreateDocumentTypeTag("nodetypes", "doculink://DocuLinkEngineViewConfig.dtd");
			else if (dtdAccess.Equals("file"))
				xmlData += XmlModelItem.CreateDocumentTypeTag("nodetypes", "DocuLinkEngineViewConfig.dtd");
			xmlData += XmlModelItem.CreateElementTag("nodetypes");
			try
			{
				// Same fallback as for the system config: on failure the "nodetypes" document is
				// reloaded without a DOCTYPE after logging.
				xmlDoc.LoadXml(xmlData);
			}
			catch (Exception e)
			{
				CafeLog.WriteMessage(LogType.Error, DorraTecWS.GetString("DocuLinkModel.MissingDtd"), "DocuLinkEngineViewConfig.dtd", e.Message);

				xmlData = XmlModelItem.CreateDeclarationTag();
				xmlData += XmlModelItem.CreateElementTag("nodetypes");
				xmlDoc.LoadXml(xmlData);
			}
			return xmlDoc;
		}

		/// <summary>
		/// Clear up the DocuLink stuff for later reload.
		/// </summary>
		public override void CleanUp()
		{
			// Only viewMap is cleared here; idMap and systemConfigMap keep their entries.
			this.viewMap.Clear();
			base.CleanUp();
		}

		/// <summary>
		/// Returns an inumerator to enumerate all DocuLink folders recursively.
		/// </summary>
		/// <param name="depthFirst">If true the enumerator returns the DocuLink folder with deepest level first.</param>
		/// <returns>DocuLink folder enumerator.</returns>
		public IEnumerable<IDocuLinkFolder> GetDocuLinkFoldersRecursive(bool depthFirst)
		{
			foreach (IDocuLinkView view in DocuLinkViews)
			{
				foreach (IDocuLinkFolder folder in view.GetDocuLinkFoldersRecursive(depthFirst))
				{
					yield return folder;
				}
			}
		}

		/// <summary>
		/// Get the node folder by identifier.
		/// </summary>
		/// <param name="identifier">Identifier to search for.</param>
		/// <returns>XNodeFolder if found, otherwise null.</returns>
		public IDocuLinkFolder GetFolderByIdentifier(String identifier)
		{
			// Folders are searched across all views in non-depth-first order; the first match
			// wins, so duplicate identifiers in different views return the one found first. The
			// comparison is case-sensitive.
			foreach (IDocuLinkFolder folder in this.GetDocuLinkFoldersRecursive(false))
			{
				if (folder.Identifier == identifier)
					return folder;
			}
			return null;
		}

		protected void view_Changed(IModelItem item, ChangeMode changeMode)
		{
			if (changeMode == ChangeMode.Rename)
			{
				// The view's identifier has already changed at this point, so the old key must
				// come from idMap, not from the item.
				String oldIdentifier = this.idMap[item] as String;

				// Rename events that leave the identifier unchanged are ignored, which keeps the
				// persistence layer from removing and re-adding the same component.
				if (!item.Identifier.Equals(oldIdentifier))
				{
					// The component is moved rather than recreated, so the view keeps the XML
					// document it is bound to; the order is remove the old key, then add under the
					// new one, which avoids a duplicate-key clash in viewMap.
					DocuLinkPersistentLayerComponent persistContent = this.viewMap[oldIdentifier] as DocuLinkPersistentLayerComponent;
					this.viewMap.Remove(oldIdentifier);

					this.PersistLayer.RemoveComponent(ViewConfigComponentName, oldIdentifier);
					this.PersistLayer.AddComponent(ViewConfigComponentName, item.Identifier, persistContent);
				
					this.viewMap.Add(item.Identifier, persistContent);
					// idMap is updated last so that a further rename again starts from the
					// identifier now stored in the persistence layer.
					this.idMap[item] = item.Identifier;
				}
			}
		}

		/// <summary>
		/// Creates a new XDocuLinkView for import/creation of DocuLink nodes in views.
		/// </summary>
		/// <param name="identifier">Identifier for the new DocuLinkView. If 'null' a default name will be used.</param>
		/// <returns>The new DocuLinkView.</returns>
		public IDocuLinkView CreateDocuLinkView(String identifier)
		{
			if (string.IsNullOrEmpty(identifier))
			{
				String Prefix = DorraTecWS.GetString("DocuLinkView.NewIdentifierPrefix");
				// With no identifier given, a unique one is built from a localized prefix against
				// the existing views, so the new view cannot clash with a current identifier.
				identifier = IdentifierValidator.CreateUniqueIdentifierWithoutNamespace(Prefix, false, this.DocuLinkViews);
			}
			return new DocuLinkView(identifier);
		}


		/// <summary>
		/// Creates a new XDocuLinkFolder whos parent is set to 'parentItem'.
		/// Unless the folder is static, its connection profile is taken from the system config.
		/// </summary>
		/// <param name="id">Identifier the new folder gets.</param>
		/// <param name="nodeClass">Transport class the new folder uses.</param>
		/// <param name="parentItem">Parent model item of the new folder</param>
		public virtual IDocuLinkFolder CreateDocuLinkFolder(String id, String nodeClass, IModelItem parentItem)
		{
			DocuLinkFolder newFolder = new DocuLinkFolder(parentItem);
			newFolder.Identifier = id;

			newFolder.Class = nodeClass;
			// Folders of this record manager class get a fetch limit of zero.
			if (nodeClass == "com.nordaza.dc.recordmanager.OneStaticRecordManager")
				newFolder.FetchLimit = 0;

			if(!newFolder.IsStaticFolder)
			{
				// Non-static folders take the single connection profile of the system config;
				// GetSingleItem decides what happens when there is none or more than one.
				newFolder.ConnectionProfile = SystemConfig.ConnectionProfiles.GetSingleItem() as IDocuLinkConnectionProfile;
			}

			return newFolder;
		}

		public static IDocuLinkConnectionProfile CreateDCConnectionProfile(String id, IDocuLinkConnectorInfo connectorInfo)
		{
			IDocuLinkConnectionProfile newDocuLinkProfile = new DocuLinkConnectionProfile();
			newDocuLinkProfile.Identifier = id;
			newDocuLinkProfile.ConnectorInfo = connectorInfo;

			return newDocuLinkProfile;
		}

		public static DocuLinkLocalizedString CreateDCLabel()
		{
			DocuLinkLocalizedString newLabel = new DocuLinkLocalizedString();

			return newLabel;
		}

		public class DCXmlUrlResolver : XmlUrlResolver
		{
			public override Uri ResolveUri(Uri baseUri, string relativeUri)
			{
				string dtdName = string.Empty;

				if (relativeUri.IndexOf("DocuLinkEngineViewConfig.dtd") != -1)
				{
					dtdName = "DocuLinkEngineViewConfig.dtd";
				}
				else if (relativeUri.IndexOf("DocuLinkEngineSystemConfig.dtd") != -1)
				{
					dtdName = "DocuLinkEngineSystemConfig.dtd";
				}
				if (dtdName.Equals("DocuLinkEngineViewConfig.dtd") || dtdName.Equals("DocuLinkEngineSystemConfig.dtd"))
				{
					return new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dtdName));
				}
				else
				{
					return base.ResolveUri(baseUri, relativeUri);
				}
			}
		}
		public static XmlUrlResolver GetXmlUrlResolver()
		{
			return new DocuLinkModel.DCXmlUrlResolver();
		}
	}

	/// <summary>
	/// Class for DocuLinkEngineViewConfig/DocuLinkEngineSystemConfig XML as content of one PersistenceLayerComponent.
	/// </summary>
	public class DocuLinkPersistentLayerComponent : PersistenceLayerComponent
	{
		/// <summary>
		/// Construktor.
		/// </summary>
		/// <param name="mainComponent">mainComponent is stored as XML at component MainComponent.</param>
		public DocuLinkPersistentLayerComponent(XmlDocument mainComponent) : base(mainComponent)
		{
		}

		/// <summary>
		/// XML representing DocuLinkEngineViewConfig/DocuLinkEngineSystemConfig.
		/// </summary>
		public XmlDocument MainComponent
		{
			get { return base.MainComponent as XmlDocument; }
			set { base.MainComponent = value;}
		}
	}
}
