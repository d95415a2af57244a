/*
 * Wraps a web-service entity that stores one external database data dictionary as XML content, and
 * turns that content into an ExternalDDO model tree on demand. InitExternalDDO builds the tree
 * from the stored Content string, from a supplied XmlDocument, or as a fresh empty DDO node, and
 * keeps it in a non-persistent attribute. Before a save the tree is serialized back into Content,
 * which the source read/write overrides map to the entity's single rendition component as UTF-8
 * bytes. Connect and Disconnect tie the item to an edit-context cache entry keyed by HashKey, and
 * after a save a differing cached entity replaces the source object. Most type, folder and
 * relation members return null or false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Data;
using AlraVia.Cafe.Util;

using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict.WS;

using AlraVia.WSService;
using AlraVia.WSClient;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	public class ExternalDatabaseDataDictionary : AlraVia.Customization.Model.DataDict.WS.Entity, IExternalDatabaseDataDictionary
	{
		public ExternalDatabaseDataDictionary()
			: base()
		{
			enableContent = true;
		}
		public ExternalDatabaseDataDictionary(string displayName)
			: base()
		{
			DisplayName = displayName;
			enableContent = true;
		}

		public ExternalDatabaseDataDictionary(AlraVia.WSService.WSEntity wsEntity)
			: base(wsEntity, true)
		{
			// Passing null makes InitExternalDDO parse the entity's current Content, or create an
			// empty DDO when there is none.
			InitExternalDDO(null);
		}

		/// <summary>
		/// Creates an external data dictionary form an existing XML document
		/// </summary>
		public ExternalDatabaseDataDictionary(XmlDocument xmlDocument)
			: base()
		{
			// If Content is empty, the given document becomes this item's document and the DDO is
			// taken from its 'DDO' node.
			InitExternalDDO(xmlDocument);
			enableContent = true;
		}

		public override string EntityTypeIdentifier
		{
			get
			{
				return "nordaza.Customization:ExternalDataDictionary";
			}
		}

		#region XML Document
		/// <summary>
		/// Owned document whose DDO element backs the ExternalDDO; InitExternalDDO loads Content
		/// into it, replaces it with a supplied document, or appends a new DDO element.
		/// </summary>
		private XmlDocument xmlDocument = new XmlDocument();
		public XmlDocument XmlDocument
		{
			get
			{
				return xmlDocument;
			}
		}

		private ExternalDDO InitExternalDDO(XmlDocument xmlDocument)
		{
			// Branch order matters: non-empty Content wins, so a supplied document is ignored
			// whenever content exists.
			string theContent = this.Content;
			ExternalDDO ddo = null;
			if (theContent != null && theContent != "")
			{
				try
				{
					// A parse failure or a missing DDO node is only logged; ddo then stays null
					// and no attribute is set, so the ExternalDDO getter tries again on its next
					// access.
					this.xmlDocument.LoadXml(Content);
					XmlNode nodeDDO = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(this.xmlDocument, "DDO", false);
					if (nodeDDO != null)
					{
						ddo = new ExternalDDO(nodeDDO);
						ddo.ParentItem = this;
						// Display name and archive id are copied from this entity onto the parsed
						// tree.
						ddo.DisplayName = DisplayName;
						ddo.ArchiveId = ArchiveId;
						SetAttributeValue("ExternalDDO", ddo);
					}
					else
					{
						CafeLog.WriteMessage(LogType.Warning, "XML content of external data dictionary '" + DisplayName + "' does not contain 'DDO' root node.");
					}
				}
				catch(Exception ex)
				{
					CafeLog.WriteMessage(LogType.Warning, "Failed to parse XML content of external data dictionary '" + DisplayName + "': " + ex.ToString());
				}
			}
			else if (xmlDocument != null)
			{
				XmlNode nodeDDO = null;
				this.xmlDocument = xmlDocument;
				nodeDDO = XmlAttributeDescriptor.GetFirstXmlChildNodeByName(this.xmlDocument, "DDO", false);
				ddo = new ExternalDDO(nodeDDO);
				// The tree from a supplied document is marked Persistent, its Identifier becomes
				// HashKey, and the provider is taken from its external repository.
				ddo.State = ModelItemState.Persistent;
				ddo.ParentItem = this;
				SetAttributeValue("HashKey", ddo.Identifier);
				this.Provider = ddo.ExternalRepository.Provider;
				SetAttributeValue("ExternalDDO", ddo);
			}
			else
			{
				XmlNode nDDO = null;
				ddo = new ExternalDDO();
				ddo.ParentItem = this;

				// With neither content nor a document, a new empty DDO element is appended to the
				// owned document and bound to a fresh ExternalDDO.
				nDDO = this.xmlDocument.CreateElement("DDO");
				this.xmlDocument.AppendChild(nDDO);
				ddo.XmlNode = nDDO;

				SetAttributeValue("ExternalDDO", ddo);
			}
			return ddo;
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			AbstractAttribute attribute;
			base.OnInitAttributes(attributeCollection);

			// Optional and empty by default, with write-through turned off.
			attribute = AddAttribute(attributeCollection, "ArchiveId", "nordaza.dms:ArchiveId");
			attribute.InitialValue = string.Empty;
			attribute.IsMandatory = false;
			attribute.Type = typeof(string);
			attribute.EnableWriteThrough = false;

			// hash key
			attribute = AddAttribute(attributeCollection, "HashKey", "nordaza.Customization:ExternalDataDictionaryId");
			attribute.InitialValue = "";
			attribute.IsMandatory = true;
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.Type = typeof(string);

			// provider
			attribute = AddAttribute(attributeCollection, "ExternalDataDictionaryProvider", "nordaza.Customization:ExternalDataDictionaryProvider");
			attribute.InitialValue = "";
			attribute.IsMandatory = true;
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.Type = typeof(string);

			// imported
			attribute = AddAttribute(attributeCollection, "ExternalDataDictionaryImported", "nordaza.Customization:ExternalDataDictionaryImported");
			// Imported starts as null rather than false, which is why the Imported getter maps
			// null to false.
			attribute.InitialValue = null;
			attribute.IsMandatory = true;
			attribute.Accessibility = Accessibility.ReadOnly;
			attribute.Type = typeof(bool);

			// content (xml data dictionary)
			attribute = base.AddAttribute(attributeCollection, "Content");
			attribute.IsPersistent = true;
			attribute.Type = typeof(string);
			attribute.Accessibility = Accessibility.Private;

			// external ddo
			attribute = base.AddModelItemAttribute(attributeCollection, "ExternalDDO", typeof(ExternalDDO), false);
			attribute.IsPersistent = false;
			attribute.Accessibility = Accessibility.Private;
		}

		/// <summary>
		/// returns imported flag
		/// </summary>
		public override bool ReadOnlyUI
		{
			get
			{
				bool base_ReadOnlyUI = base.ReadOnlyUI;
				// The computed flag is cached until ResetState clears it; Imported true and
				// ConnectedAndPersisted true make the item read-only whatever the base says.
				if (readOnlyUI == null)
				{
					readOnlyUI = Imported && ConnectedAndPersisted;
				}
				return base_ReadOnlyUI || (bool)readOnlyUI;
			}
		}

		private bool? readOnlyUI = null;
		public override void ResetState(bool notify)
		{
			base.ResetState(notify); // sets ReadOnlyUI to its offical value
			// Clearing the cache makes the next ReadOnlyUI call recompute from Imported and
			// ConnectedAndPersisted.
			readOnlyUI = null; // ...and now we are dirty
		}

		public override string DisplayIdentifier
		{
			get
			{
			    return this.DisplayName;
			}
		}

		public IModelItemCollection<IEntityType> EntityTypes
		{
			get
			{
				// Null when the DDO holds no data dictionary.
				IModelItemCollection<IEntityType> entityTypes = null;
				IExternalDataDictionary dd = ExternalDataDictionary;
				if (dd != null)
				{
					entityTypes = dd.ExternalEntityTypes;
				}
				return entityTypes;
			}
		}
		/// <summary>
		/// Creation and lookup of types, folders and relations are not offered by this dictionary;
		/// each such member returns null.
		/// </summary>
		public IEntityType CreateEntityType(string identifier)
		{
			return null;
		}
		public IEntityType GetVirtualEntityType(string identifier)
		{
			return null;
		}

		public IModelItemCollection<IPrimitiveType> PrimitiveTypes
		{
			get { return null; }
		}
		public IPrimitiveType CreatePrimitiveType(string identifier)
		{
			return null;
		}

		public IModelItemCollection<IRelationType> RelationTypes
		{
			get
			{
				return null;
			}
		}
		public IRelationType CreateRelationType(string identifier)
		{
			return null;
		}

		public IFolder RootFolder
		{
			get
			{
				return null;
			}
		}
		public IFolder CreateFolder(string displayName, IFolder parent)
		{
			return null;
		}

		public IType GetTypeByIdentifier(string identifier)
		{
			return null;
		}
		public IPrimitiveType GetPrimitiveTypeByIdentifier(string identifier)
		{
			return null;
		}
		public IRelationType GetRelationTypeByIdentifier(string identifier)
		{
			return null;
		}
		public bool IsHiddenSystemType(string identifier)
		{
			return false;
		}

		public IModelItemCollection<IPrimitiveType> CorePrimitiveTypeDescriptors
		{
			get
			{
				// Primitive type descriptors come from the model's main data dictionary.
				return CustomizationModel.GetModel().DataDictionary.CorePrimitiveTypeDescriptors;
			}
		}
		public IErrorItem CreateErrorType(string identifier, System.Type type, ErrorItemErrorType errorType)
		{
			return null; // not supported
		}

		// properties

		public virtual string ArchiveId
		{
			get { return this.GetAttributeValue("ArchiveId") as string; }
			set { this.SetAttributeValue("ArchiveId", value); }
		}

		public override string HashKey
		{
			get { return this.GetAttributeValue("HashKey") as string; }
			set
			{
				this.SetAttributeValue("HashKey", value);
				// Setting HashKey also renames the DDO, going through the ExternalDDO getter,
				// which may build the DDO first.
				this.ExternalDDO.Identifier = value;
			}
		}

		public virtual string Provider
		{
			get { return this.GetAttributeValue("ExternalDataDictionaryProvider") as string; }
			set { this.SetAttributeValue("ExternalDataDictionaryProvider", value); }
		}
		public virtual bool Imported
		{
			get 
			{
				// An attribute still at its null initial value reads as false.
				return (GetAttributeValue("ExternalDataDictionaryImported") == null) ? false : (bool)GetAttributeValue("ExternalDataDictionaryImported"); 
			}
			set { SetAttributeValue("ExternalDataDictionaryImported", value); }
		}
		public virtual string Content
		{
			get { return GetAttributeValue("Content") as string; }
			set { SetAttributeValue("Content", value); }
		}

		public virtual IExternalDDO ExternalDDO
		{
			get
			{
				ExternalDDO ddo = GetAttributeValue("ExternalDDO") as ExternalDDO;
				if (ddo == null)
				{
					// Built on first access, or again after a failed parse left the attribute
					// empty.
					ddo = InitExternalDDO(null);
				}
				return ddo;
			}
			set { SetAttributeValue("ExternalDDO", value); }
		}

		public IExternalDataDictionary ExternalDataDictionary
		{
			get
			{
				ExternalDataDictionary dd = null;
				IExternalDDO ddo = ExternalDDO;
				if (ddo != null)
				{
					IModelItemCollection ddos = ddo.ExternalDataDictionaries;
					// An empty collection yields null; otherwise the single item is taken.
					if (0 < ddos.Count)
					{
						dd = ddos.GetSingleItem() as ExternalDataDictionary;
					}
				}
				return dd;
			}
		}

		protected override object OnProcessBeforeSave(bool isControllerModified)
		{
			// The DDO XML goes through a uniquely named temporary file to get its text for
			// Content, and the file is deleted afterwards.
			string tempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

			IExternalDDO ddo = ExternalDDO;
			if (ddo != null)
			{
				// Nothing is written, and the base pre-save step is skipped, unless the controller
				// reports changes.
				if (isControllerModified)
				{
					// Version info, archive id and display name are pulled from the DDO first, so
					// this entity matches the tree being serialized.
					ddo.UpdateVersionInformation();

					this.ArchiveId = ddo.ArchiveId;

					this.DisplayName = ddo.DisplayName;

					this.xmlDocument.AppendChild((ddo as XmlModelItem).XmlNode);
					this.xmlDocument.Save(tempFileName);
					using (FileStream fileStream = new FileStream(tempFileName, FileMode.Open))
					{
						StreamReader reader = new StreamReader(fileStream);
						this.Content = reader.ReadToEnd();
					}
					File.Delete(tempFileName);

					// Creates a single 'DDOModel' component of type text/xml, then runs the base
					// pre-save processing.
					CreateSingleComponent("DDOModel", "text/xml");
					base.OnProcessBeforeSave(isControllerModified);
				}
			}

			// The source object is returned whether or not anything was written.
			return this.SourceObject;
		}

		protected override void OnProcessAfterSave(bool saveSucceeded)
		{
			if (saveSucceeded)
			{
				WSEntity ddo = SourceObject as WSEntity;
				WSEntity cachedDDO = null;
				EditContext context = Model.EditContext as EditContext;
				if (ddo != null)
				{
					// After the server save, the edit context's general cache may hold a different
					// entity for the same identifier.
					context.generalEntitiesCache.TryGetValue(ddo.identifier, out cachedDDO);
				}
				if (ddo != null && cachedDDO != null && !ReferenceEquals(ddo, cachedDDO))
				{
					// cachedDDO has been updated on server - adapt SourceObject
					SetSourceObjectRecursive(cachedDDO);
					// The external dictionary map is pointed at the cached entity as well, so
					// later lookups by identifier get the same object.
					IDictionary<string, WSEntity> ddos = context.GetWSExternalDataDictionaries();
					ddos[ddo.identifier] = cachedDDO;
				}
			}
			base.OnProcessAfterSave(saveSucceeded);
		}

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			// We return only attributes defined in external source. Others should be implemented locally.
			object value = null;
			// Content is read from the rendition's main component; other source names fall through
			// to the base.
			switch (modelItemAttribute.SourceName)
			{
				case "Content":
					value = getContentFromEntity();
					break;
				default:
					value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			
			return value;
		}

		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			switch (modelItemAttribute.SourceName)
			{
				// Mirror of the read path: Content goes to the rendition as UTF-8 bytes.
				case "Content":
					setContentToEntity(value as string);
					break;
				default:
					base.OnWriteAttributeValueToSource(modelItemAttribute, value);
					break;
			}
		}

		public override void Connect(IModelItem parentModelItem)
		{
			// Guarded so that repeated Connect calls do nothing.
			if (!this.Connected)
			{
				base.Connect(parentModelItem);

				// prepare connected source object
				WSEntity ddo;
				CustomizationModel model = Model;
				EditContext editContext = model.EditContext as EditContext;
				// An entity already cached under HashKey is reused; a pending delete left by an
				// earlier Disconnect is undone and the entity is linked back to this item.
				// Otherwise a new source object with HashKey as identifier is created and added to
				// the cache.
				ddo = editContext.GetEntityFromCache(HashKey);
				if (ddo != null)
				{
					if (ddo.MarkedForDelete)
						ddo.Unmark();
					ddo.modelItem = this;
				}
				else
				{
					ddo = CreateSourceObjectForCreateUpdate() as WSEntity;
					ddo.identifier = HashKey;
					editContext.AddEntityToCache(ddo, null);
				}
				this.SourceObject = ddo;
			}
		}

		public override void Disconnect(IModelItem parentModelItem)
		{
			if (this.Connected)
			{
				//cleanup source object
				CustomizationModel model = Model;
				EditContext editContext = model.EditContext as EditContext;
				// Marks the cache entry for deletion instead of removing it, so a later Connect
				// can revive it.
				editContext.MarkEntityInCacheForDelete(HashKey, null);
				SourceObject = null;

				base.Disconnect(parentModelItem);
			}
		}

		private void setContentToEntity(string content)
		{
			IModelItemCollection renditions = this.Renditions;
			// Content is written only when there is exactly one rendition whose main component is
			// an EntityComponent; otherwise nothing is written.
			if (1 == renditions.Count)
			{
				EntityComponent entityComponent = null;
				IEntityRendition rendition = renditions.GetSingleItem() as IEntityRendition;
				entityComponent = rendition.MainComponent as EntityComponent;
				if (entityComponent != null)
				{
					// A null content throws here, since UTF8.GetBytes rejects null.
					byte[] buffer = System.Text.Encoding.UTF8.GetBytes(content);
					entityComponent.ContentAsByteArray = buffer;
				}
			}
		}

		private string getContentFromEntity()
		{
			string content = "";
			IModelItemCollection renditions = this.Renditions;
			// With zero or several renditions, or no main component, the result is an empty
			// string, which InitExternalDDO treats as no content.
			if (1 == renditions.Count)
			{
				IEntityRendition rendition = renditions.GetSingleItem() as IEntityRendition;
				IEntityComponent entityComponent = rendition.MainComponent;
				if (entityComponent != null)
				{
					System.IO.Stream stream = entityComponent.Content;
					// StreamReader defaults to UTF-8 with byte-order-mark detection, matching the
					// UTF-8 bytes written by setContentToEntity.
					System.IO.StreamReader reader = new System.IO.StreamReader(stream);
					content = reader.ReadToEnd();
					stream.Close();
				}
			}
			return content;
		}

		protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			// Validation always succeeds, returning no error.
			return null;
		}

		public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
		{
			IModelItemCollection referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.ByObjectIdentifier, true);

			// For a persistent dictionary, project dependencies are skipped when no project is
			// loaded.
			if (!ignoreProjectDependencies && this.State == ModelItemState.Persistent)
			{
				bool areAllProjectsUnloaded = true;
				foreach (Project.IProject project in this.Model.Projects)
				{
					if (project.Loaded)
					{
						areAllProjectsUnloaded = false;
						break;
					}
				}
				ignoreProjectDependencies = areAllProjectsUnloaded; // if all projects are unloaded, ignore project dependencies
			}			

			if (!ignoreProjectDependencies)
			{
				// Open projects are loaded before the scan; each project that lists a dictionary
				// with this HashKey is added once.
				this.Model.LoadOpenProjects();
				foreach (Project.IProject project in this.Model.Projects)
				{
					foreach (Project.IProjectExternalDataDictionary pDataDict in project.ProjectExternalDataDictionaries)
					{
						if (pDataDict.Identifier == this.HashKey)
						{
							referencingItems.Add(project);
							break;
						}
					}
				}
			}
			return referencingItems;
		}
		#endregion
	}
}
