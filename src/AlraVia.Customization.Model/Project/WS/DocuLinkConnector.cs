/*
 * Keeps a collection of property types in step with the primitive and relation descriptors of an
 * entity container type, and exposes folder settings that are stored as named config parameters on
 * the parent folder. UpdateProperties removes entries whose identifier no longer matches any
 * descriptor and adds entries for descriptors not yet present. It runs from the constructor, when
 * the property collection attribute is read from its source, and from change handlers attached to
 * the entity type collection and to each entity type's primitive descriptors. The distinct
 * property, fetch limit and folder-only flag each read or write a parameter looked up by
 * identifier on the parent folder, creating it from the connector info's parameter types on first
 * write. The handler delegates live in fields, so each registration must be undone through
 * UnregisterReferencedModelItemChangedEvent.
 */
using System;
using System.Collections;
using System.Globalization;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.WS
{
	public class DocuLinkConnector : AbstractModelItem, IDocuLinkConnector
	{
		/// <summary>
		/// Attribute name of the property type collection, and also the source name that
		/// OnReadAttributeValueFromSource matches to rebuild that collection on read.
		/// </summary>
		private const string AttrNameProperties = "Properties";
		
		public DocuLinkConnector()
		{
		}

		/// <summary>
		/// Sets StateLocked on this item and on the property collection for the duration of setup,
		/// then restores each previous value.
		/// </summary>
		public DocuLinkConnector(IEntityContainerType entityContainerType)
		{
			bool oldState = StateLocked;
			StateLocked = true;
			// Must be assigned before UpdateProperties and the event registration, because both
			// walk this container's entity types.
			EntityContainerType = entityContainerType;

			bool subModelItemStateLocked = DocuLinkPropertyTypes.StateLocked;
			DocuLinkPropertyTypes.StateLocked = true;
			UpdateProperties(DocuLinkPropertyTypes);
			DocuLinkPropertyTypes.StateLocked = subModelItemStateLocked;

			RegisterReferencedModelItemChangedEvent();
			StateLocked = oldState;
		}


		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
			// The container type reference is marked not persistent, while both collections below
			// use XML persistence.
			AbstractAttribute attribute = base.AddModelItemAttribute(attributeCollection, "EntityContainerType", typeof(IEntityContainerType), true);
			attribute.IsPersistent = false;

			base.AddGenericModelItemCollectionAttribute(attributeCollection, "ConfigParameters", typeof(IDocuLinkConfigParameter),
				PersistenceMode.Xml, ModelItemCollectionKeyMode.Automatic, false, false, true, false, Accessibility.ReadWrite, false, true, true);

			base.AddGenericModelItemCollectionAttribute(attributeCollection, AttrNameProperties, typeof(IDocuLinkPropertyType), 
				PersistenceMode.Xml, ModelItemCollectionKeyMode.Automatic, false, false, false, false, Accessibility.ReadWrite, false, true, true);
		}


		public virtual IModelItemCollection<IDocuLinkConfigParameter> ConfigParameters
		{
			get	{ return GetAttributeValue("ConfigParameters") as IModelItemCollection<IDocuLinkConfigParameter>; }
		}

		public virtual IEntityContainerType EntityContainerType
		{
			get	{ return GetAttributeValue("EntityContainerType") as IEntityContainerType; }
			set
			{ 
				SetAttributeValue("EntityContainerType", value);
				// The container's identifier is copied into an existing QuerySpecificationType
				// parameter, but that parameter is not created when it is missing.
				IDocuLinkConfigParameter param = ConfigParameters.GetItemByIdentifier("QuerySpecificationType") as IDocuLinkConfigParameter;
				if(param != null)
					param.Value = value.Identifier;
			}
		}

		/// <summary>
		/// Resolves the folder's DistinctProperty parameter value to an entry of
		/// DocuLinkPropertyTypes by identifier, and returns null when there is no folder, no
		/// parameter or no matching entry.
		/// </summary>
		public virtual IDocuLinkPropertyType DistinctDocuLinkPropertyType
		{
			get
			{
				DocuLinkPropertyType docuLinkPropertyType = null;
				if(Folder != null)
				{
					IDocuLinkConfigParameter xconfigparam = Folder.ConfigParameters.GetItemByIdentifier("DistinctProperty") as DocuLinkConfigParameter;
					if(xconfigparam != null)
					{
						docuLinkPropertyType = DocuLinkPropertyTypes.GetItemByIdentifier( xconfigparam.Value as string ) as DocuLinkPropertyType;
					}
				}
				return docuLinkPropertyType;
			}
			set
			{  
				if(Folder != null)
				{
					IDocuLinkConfigParameter xconfigparam = Folder.ConfigParameters.GetItemByIdentifier("DistinctProperty") as DocuLinkConfigParameter;
					// A null value removes the parameter. A non-null value creates the parameter
					// from the connector info's parameter type when needed and stores the property
					// type's identifier. Without a parent folder nothing happens.
					if(value == null)
					{
						if(xconfigparam != null)
							Folder.ConfigParameters.Remove(xconfigparam);
					}
					else
					{
						if(xconfigparam == null)
						{
							IDocuLinkConfigParameterType xconfigtype = Folder.ConnectionProfile.ConnectorInfo.ConfigProperties.GetItemByIdentifier("DistinctProperty") as IDocuLinkConfigParameterType;
							xconfigparam = xconfigtype.CreateConfigParameter();
							Folder.ConfigParameters.Add(xconfigparam);
						}
						xconfigparam.Value = value.Identifier;
					}

				}
			}
		}

		/// <summary>
		/// Stored as a string on the folder, and 0 means unset: the getter returns 0 when the
		/// parameter is absent, and the setter removes the parameter for 0. For example, setting
		/// 500 stores "500", and reading it back gives 500.
		/// </summary>
		public virtual long InternalDistinctFetchLimit
		{
			get
			{
				long limit = 0;
				if(Folder != null)
				{
					IDocuLinkConfigParameter xconfigparam = Folder.ConfigParameters.GetItemByIdentifier("InternalDistinctFetchLimit") as DocuLinkConfigParameter;
					if(xconfigparam != null)
					{
						limit = Convert.ToInt32(xconfigparam.Value as string);
					}
				}
				return limit;
			}
			set
			{  
				if(Folder != null)
				{
					IDocuLinkConfigParameter xconfigparam = Folder.ConfigParameters.GetItemByIdentifier("InternalDistinctFetchLimit") as DocuLinkConfigParameter;
					if(value == 0)
					{
						if(xconfigparam != null)
							Folder.ConfigParameters.Remove(xconfigparam);
					}
					else
					{
						if(xconfigparam == null)
						{
							IDocuLinkConfigParameterType xconfigtype = Folder.ConnectionProfile.ConnectorInfo.ConfigProperties.GetItemByIdentifier("InternalDistinctFetchLimit") as IDocuLinkConfigParameterType;
							xconfigparam = xconfigtype.CreateConfigParameter();
							Folder.ConfigParameters.Add(xconfigparam);
						}
						xconfigparam.Value = value.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Unlike the two properties above, setting false keeps the parameter and stores "false".
		/// </summary>
		public virtual bool ShowOnlyAsFolder
		{
			get
			{
				bool showFolder = false;
				if(Folder != null)
				{
					IDocuLinkConfigParameter xconfigparam = Folder.ConfigParameters.GetItemByIdentifier("ShowOnlyAsFolder") as DocuLinkConfigParameter;
					if(xconfigparam != null)
					{
						showFolder = Convert.ToBoolean(xconfigparam.Value);
					}
				}
				return showFolder;
			}
			set
			{  
				if(Folder != null)
				{
					IDocuLinkConfigParameter xconfigparam = Folder.ConfigParameters.GetItemByIdentifier("ShowOnlyAsFolder") as DocuLinkConfigParameter;
					if(xconfigparam == null)
					{
						IDocuLinkConfigParameterType xconfigtype = Folder.ConnectionProfile.ConnectorInfo.ConfigProperties.GetItemByIdentifier("ShowOnlyAsFolder") as DocuLinkConfigParameterType;
						xconfigparam = xconfigtype.CreateConfigParameter();
						Folder.ConfigParameters.Add(xconfigparam);
					}
					// Stored as invariant lower case, so true becomes "true", which
					// Convert.ToBoolean in the getter reads back as true.
					xconfigparam.Value = value.ToString().ToLower(CultureInfo.InvariantCulture);
				}
			}
		}

		public virtual IModelItemCollection<IDocuLinkPropertyType> DocuLinkPropertyTypes
		{
			get	{ return GetAttributeValue(AttrNameProperties) as IModelItemCollection<IDocuLinkPropertyType>; }
		}
		
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object retVal = null;

			switch(modelItemAttribute.SourceName)
			{
				// The supplied collection is reconciled with the current descriptors and returned
				// as the attribute value.
				case DocuLinkConnector.AttrNameProperties:
					{
						// re-build collection
						UpdateProperties(modelItemCollection);
						retVal = modelItemCollection;
						break;
					}
				default:
					retVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Both delegates are kept in fields so that unregistering removes the same instances. Only
		/// entity types present now get the descriptor handler; types added later are hooked by
		/// EntityTypes_Changed.
		/// </summary>
		public override void RegisterReferencedModelItemChangedEvent()
		{
			// register for changes
			entityTypesChanged = new ModelItemChangedHandler(EntityTypes_Changed);
			this.EntityContainerType.EntityTypes.Changed += entityTypesChanged;
			primitiveDescriptorsChanged = new ModelItemChangedHandler(PrimitiveDescriptors_Changed);
			foreach(IEntityType entityType in this.EntityContainerType.EntityTypes)
			{
				entityType.PrimitiveDescriptors.Changed += primitiveDescriptorsChanged;
			}
			base.RegisterReferencedModelItemChangedEvent ();
		}

		/// <summary>
		/// Detaches from the current entity types and the collection using the stored delegates,
		/// then clears both fields.
		/// </summary>
		public override void UnregisterReferencedModelItemChangedEvent()
		{
			// unregister from changes also
			foreach(IEntityType entityType in this.EntityContainerType.EntityTypes)
			{
				entityType.PrimitiveDescriptors.Changed -= primitiveDescriptorsChanged;				
			}
			primitiveDescriptorsChanged = null;
			this.EntityContainerType.EntityTypes.Changed -= entityTypesChanged;
			entityTypesChanged = null;

			base.UnregisterReferencedModelItemChangedEvent ();
		}

		/// <summary>
		/// Walks up the ParentItem chain, starting at this item, to the first item implementing
		/// IDocuLinkModel, and yields null if there is none.
		/// </summary>
		private IDocuLinkModel Model
		{
			get 
			{
				IModelItem parentItem = this;
				while(parentItem != null && !(parentItem is IDocuLinkModel))
					parentItem = parentItem.ParentItem;
				return parentItem as IDocuLinkModel; 
			}
		}

		/// <summary>
		/// Null when there is no model or when the model's parent is not a Project.
		/// </summary>
		private Project Project
		{
			get
			{
				if(Model != null)
					return Model.ParentItem as Project;
				return null;
			}
		}

		private IDocuLinkFolder Folder
		{
			get { return ParentItem as IDocuLinkFolder; }
		}

		private ModelItemChangedHandler entityTypesChanged;
		private ModelItemChangedHandler primitiveDescriptorsChanged;
		
		/// <summary>
		/// Works in two passes over col. The first collects entries matching no descriptor and
		/// removes them only after the scan, calling CleanUp on each. The second adds missing
		/// entries. For example, with primitive descriptors A, B (TimeStamp) and C (invisible),
		/// relation R, and a collection holding A and X, X is removed, B and C are skipped, and R
		/// is added, leaving A and R.
		/// </summary>
		private void UpdateProperties(IModelItemCollection col)
		{
			ArrayList delItems = new ArrayList();
			bool bFound;
			// to find and remove all AttributeTypes that are not within the given DataModel
			foreach(DocuLinkPropertyType xDPropType in col)
			{
				bFound = false;
				// An entry is kept if any entity type has a primitive or relation descriptor with
				// the same identifier, and the search stops at the first hit.
				foreach(IEntityType entType in EntityContainerType.EntityTypes)
				{
					foreach (IPrimitiveDescriptor pDescr in entType.PrimitiveDescriptors)
					{
						if(xDPropType.Identifier == pDescr.Identifier)
						{
							bFound = true;
							break;						
						}
					}
					if(!bFound)
					{
						foreach (IRelationDescriptor rDescr in entType.RelationDescriptors)
						{
							if(xDPropType.Identifier == rDescr.Identifier)
							{
								bFound = true;								
								break;						
							}
						}
					}

					if(bFound)
					{
						break;						
					}	
				}
				if(!bFound)
				{
					delItems.Add(xDPropType);
				}
			}
			// remove the ones that are not found
			foreach(DocuLinkPropertyType delItem in delItems)
			{
				col.Remove(delItem);
				delItem.CleanUp();
			}

			// new ones
			bool isCNetBased;
			AlraVia.Customization.Model.DataDict.IPrimitiveType ptype;
			DocuLinkPropertyType docuLinkProp, xDDocuLinkProp; 
			IProjectEntityType projEType;
			DocuLinkPropertyType propRef;
			{
				IProject parentProject = Project;
				// Falls back to the nearest IProject ancestor of the container type when no
				// Project sits above the model.
				if(parentProject == null)
					parentProject = GetParentItemOfType(this.EntityContainerType, typeof(IProject)) as IProject;

				foreach(IEntityType etype in EntityContainerType.EntityTypes)
				{

					foreach (IPrimitiveDescriptor p in etype.PrimitiveDescriptors)
					{
						// A primitive descriptor qualifies only if it is not invisible and its
						// identifier is not already in the collection.
						isCNetBased = (p.Accessibility != Accessibility.Invisible) && (col.GetItemByIdentifier(p.Identifier) == null);

						if(isCNetBased)
						{
							ptype = p.PropertyType as IPrimitiveType;
							// not allow TimeStamps
							if(ptype != null && ptype.DataType == DataType.TimeStamp)
								isCNetBased = false;

							if(isCNetBased)
							{
								docuLinkProp = new DocuLinkPropertyType(p.PropertyType);
								// Each new entry registers its own change handlers before it is
								// added.
								docuLinkProp.RegisterReferencedModelItemChangedEvent();
								col.Add(docuLinkProp);
							}
						}
					}

					// Relation descriptors are added whenever their identifier is absent, with no
					// visibility or data type check.
					foreach (IRelationDescriptor r in etype.RelationDescriptors)
					{
						if(col.GetItemByIdentifier(r.Identifier) == null)
						{
							xDDocuLinkProp = new DocuLinkPropertyType(r.PropertyType);
							xDDocuLinkProp.RegisterReferencedModelItemChangedEvent();
							col.Add(xDDocuLinkProp);
						}
					}

				
					// For an entity type that also appears, by identifier, among the project's
					// entity types, each of its cross-data-dictionary relation descriptors is
					// added as a new entry.
					if(parentProject != null)
					{
						projEType = parentProject.ProjectEntityTypes.GetItemByIdentifier(etype.Identifier) as IProjectEntityType;
						if(projEType != null)
						{
							foreach(IRelationDescriptor relProp in projEType.CrossDataDictionaryRelationDescriptors)
							{
								propRef = new DocuLinkPropertyType(relProp.PropertyType);
								propRef.RegisterReferencedModelItemChangedEvent();
								col.Add(propRef);
							}
						}
					}
				}
			}


		}

		/// <summary>
		/// Rebuilds the collection, then detaches and reattaches the descriptor handler on every
		/// current entity type. This hooks newly added types while leaving each type with a single
		/// subscription.
		/// </summary>
		private void EntityTypes_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			UpdateProperties(DocuLinkPropertyTypes);

			foreach(IEntityType type in this.EntityContainerType.EntityTypes)
			{
				type.PrimitiveDescriptors.Changed -= this.primitiveDescriptorsChanged;
			}
			foreach(IEntityType type in this.EntityContainerType.EntityTypes)
			{
				type.PrimitiveDescriptors.Changed += this.primitiveDescriptorsChanged;
			}
		}

		/// <summary>
		/// A change in any watched descriptor collection reconciles the whole property collection.
		/// </summary>
		private void PrimitiveDescriptors_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			UpdateProperties(DocuLinkPropertyTypes);
		}

	}
}
