using System;
using System.Collections;
using System.Collections.Generic;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.Project;
using AlraVia.WSService;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Resources;

namespace AlraVia.Customization.Model.WS
{
	public abstract class WSAbstractModelItem : AbstractModelItem
	{
        /// <summary>
        /// temp dictionary for it update entities
        /// </summary>
        protected IDictionary<string, WSProperty> wsPropertiesModified;

        private static readonly string[] identityPropertyTypeIdentifiers = { "nordaza.dms:Id", "nordaza.dms:VersNo", "nordaza.dms:ChangeCounter", "nordaza.dms:ChangeNo", "nordaza.dms:VersChangeNo" };

        private static bool? maskNordazaInIdentifiers;

		public WSAbstractModelItem()
			: base()
		{
		}

		/// <param name="callInitAttributeTable"></param>
		public WSAbstractModelItem( bool callInitAttributeTable )
			: base( callInitAttributeTable )
		{
		}

		/// <param name="sourceObject"></param>
		public WSAbstractModelItem( object sourceObject )
			: base( sourceObject )
		{
		}

		/// <param name="wsPropertySet"></param>
		public WSAbstractModelItem( WSPropertySet wsPropertySet )
			: base( wsPropertySet )
		{
			// The property set is linked back to this item only when one is given.
			if ( wsPropertySet != null )
			{
				wsPropertySet.modelItem = this;
			}
		}

		/// <param name="wsPropertySet"></param>
		/// <param name="callInitAttributeTable"></param>
		public WSAbstractModelItem( WSPropertySet wsPropertySet, bool callInitAttributeTable )
			: base( wsPropertySet, callInitAttributeTable )
		{
			if ( wsPropertySet != null )
			{
				wsPropertySet.modelItem = this;
			}
		}

		#region header List lazy load support methods

        /// <summary>
        /// Return a map of all ws attribute source names and WSPropertys
        /// </summary>
        public IDictionary<string, WSProperty> WSProperties
        {
            get
            {
                IDictionary<string, WSProperty> wsProperties = null;

                WSPropertySet wsPropertySet = SourceObjectOrOriginalSourceObject as WSPropertySet;

                if ( wsPropertySet != null )
                {
                    wsProperties = wsPropertySet.WSPropertiesMap;
                }

                return wsProperties;
            }
        }

        public IDictionary<string, WSProperty> WSPropertiesModified
        {
            get
            {
                if ( wsPropertiesModified == null )
                {
                    wsPropertiesModified = CreateWSPropertiesModified( null );
                }

                return wsPropertiesModified;
            }
        }

		/// <summary>
		/// typed interface to source object: WSPropertySet.
		/// </summary>
		public WSPropertySet WSObject
		{
			get
			{
				return SourceObject as WSPropertySet;
			}
			set
			{
				SourceObject = value;
			}
		}

        public override object SourceObject
        {
            set
            {
                if ( value is WSPropertySet )
                {
                    WSPropertySet wsPropertySet = value as WSPropertySet;
                    // The back reference lets the property set reach its owning item. CleanUp
                    // clears it again.
                    wsPropertySet.modelItem = this;
                }

                base.SourceObject = value;

                // A new source object makes the pending modified properties stale. They are
                // rebuilt lazily from the new object on next access.
                wsPropertiesModified = null;
            }
        }

		/// <summary>
		/// The source object, or the original source object if there is none.
		/// </summary>
		protected virtual object SourceObjectOrOriginalSourceObject
		{
			get
			{
				object sourceObjectToUse = SourceObject;
				if ( sourceObjectToUse == null )
				{
					sourceObjectToUse = OriginalSourceObject;
				}
				return sourceObjectToUse;
			}
		}

		#endregion

		#region header Lazy Load Support methods

		/// <param name="sourceName"></param>
		/// <returns></returns>
		public override IModelItemAttribute GetAttributeBySourceName( string sourceName )
		{
			// find the existing attribute, if any
			AbstractAttribute attribute = attributes.GetBySourceName( sourceName ) as AbstractAttribute;

			// if we didn't find one, try to create it on demand from the metadata
			if ( attribute == null )
			{
				// The descriptor is searched up the entity type hierarchy. The first type that
				// declares it wins.
				for ( EntityType idoType = EntityType as EntityType; idoType != null; idoType = idoType.SuperEntityType as EntityType )
				{
					IPrimitiveDescriptor primitiveDescriptor = idoType.PrimitiveDescriptors.GetItemByIdentifier( sourceName ) as IPrimitiveDescriptor;
					if ( primitiveDescriptor != null )
					{
						// get property type, needed for multi-value check
                        IPrimitiveType propDescType = this.Model.DataDictionary.GetPrimitiveTypeByIdentifier( sourceName );

						// A multi-value property type becomes a string collection, and any other
						// type becomes a single value.
						if ( propDescType.IsMultivalue )
						{
							attribute = AddStringCollection( attributes, sourceName, primitiveDescriptor );
						}
						else
						{
							attribute = AddAttribute( attributes, sourceName, primitiveDescriptor, false );
						}

						attribute.InitialValue				= null;
						attribute.IsPersistent				= true;
						// Attributes created on demand are written only at save time, never
						// through on set.
						attribute.EnableWriteThrough		= false;
						attribute.ValueTransportable		= true;
						attribute.Accessibility				= primitiveDescriptor.Accessibility;
						attribute.Type						= propDescType.DataType.ToType();

						break;
					}
				}
			}

			return attribute;
		}

		public override IList<string> AttributeSourceNames
		{
			get
			{
				IList<string> attributeSourceNames = new List<string>();

				WSEntity wsEntity = WSObject as WSEntity;

                if ( wsEntity != null && wsEntity.wsProperties != null )
				{
					foreach ( AlraVia.WSService.WSProperty wsProperty in wsEntity.wsProperties )
					{
						attributeSourceNames.Add( wsProperty.id );
					}
				}

				return attributeSourceNames;
			}
		}

		/// <summary>
		/// Convert a Database value attribute value to the model attribute value.
		/// Derived classes call this to read attribute values from the database.
		/// </summary>
		/// <param name="modelItemAttribute">the model item attribute to read values from the database for</param>
		/// <param name="readAttributeValueMode">the mode indicating what type of value to read</param>
		/// <returns></returns>
		public override object ReadAttributeValueFromSource( IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode )
		{
			object result = null;

			// Any failure while reading is swallowed, and the caller gets null.
			try
			{
				bool isModelItemCollectionStateLockedOld = false;
				if ( modelItemCollection != null )
				{
					// State is locked while the value is read, so populating an attribute from the
					// source does not mark the item or collection as modified. The previous lock
					// value is restored afterwards.
					isModelItemCollectionStateLockedOld = modelItemCollection.StateLocked;
					modelItemCollection.StateLocked = true;
				}
				else
				{
					isModelItemCollectionStateLockedOld = StateLocked;
					StateLocked = true;
				}

				// This is the actual read. The lock set above is restored even if this call
				// throws.
				try
				{
					result = OnReadAttributeValueFromSource( modelItemAttribute, modelItemCollection, readAttributeValueMode );
				}
				finally
				{
					if ( modelItemCollection != null )
					{
						modelItemCollection.StateLocked = isModelItemCollectionStateLockedOld;
					}
					else
					{
						StateLocked = isModelItemCollectionStateLockedOld;
					}
				}
			}
			catch ( Exception )
			{
			}

			return result;
		}

		public virtual void WriteAllAttributeValuesToSource()
		{
			// for each attribute value
			foreach ( AbstractAttribute attribute in Attributes )
			{
				if ( attribute != null )
				{
					// get the modified flag of the attribute 
					bool needsSave = attribute.Modified;

					// If the Attribute is a complex type, qualify the test for modification.
					if ( attribute.IsModelItemAttribute )
					{
						IModelItem attributeAsModelItem = attribute.Value as IModelItem;

						// For a complex attribute in a known state, the recursive state of the
						// value decides whether it is saved. This can override the attribute's own
						// Modified flag in either direction.
						if ( attributeAsModelItem != null && attributeAsModelItem.State != ModelItemState.Unknown )
						{
							// Modification by state of the complex type can override that of the attribute itself.
							// Get the true state of the complex type including subordinates.
							ModelItemState recursiveModelState = attributeAsModelItem.GetStateRecursive();

							// If the complex item and/or the subordinates is new or modified, then consider the
							// parent item as modified.
							needsSave = ( ModelItemState.Modified == recursiveModelState || ModelItemState.New == recursiveModelState );
						}
					}

					// OR in checks for lazy update state and output state
					bool needsWriteLazyUpdateState = State == ModelItemState.New && attribute.Accessibility != Accessibility.Input && attribute.Accessibility != Accessibility.OutputLazy;
					// Write-through attributes were already written when set. Read-only and
					// non-persistent attributes are never sent.
					bool needsWriteOutputState = needsSave && !attribute.EnableWriteThrough && !attribute.ReadOnly && attribute.IsPersistent;

					// write attribute inputs for attributes that are either lazy update or modified
					if ( needsWriteLazyUpdateState || needsWriteOutputState )
					{
						// write attribute
                        WriteAttributeValueToSource( attribute, attribute.CachedValue );
					}
				}
			}
		}

		/// <param name="item"></param>
		public sealed override void ConnectSubItem( IModelItem item )
		{
			ConnectDmsSubItem( item );
		}

		/// <param name="item"></param>
		/// <param name="reversible"></param>
		public sealed override void DisconnectSubItem( IModelItem item, bool reversible )
		{
			DisconnectDmsSubItem( item );
		}

		/// <param name="item"></param>
		public virtual void ConnectDmsSubItem( IModelItem item )
		{
		}

		/// <param name="item"></param>
		public virtual void DisconnectDmsSubItem( IModelItem item )
		{
		}

		/// <param name="parentModelItem"></param>
		public override void Connect( IModelItem parentModelItem )
		{
			// If we're not already connected...
			if ( !Connected )
			{
				// If our disconnected source object is null...
                if ( DisconnectedSourceObject == null )
				{
					// Set us up with a newly created SourceObject
					SourceObject = CreateSourceObjectForCreateUpdate();
				}
				else
				{
					// Reuse the disconnected source object and reconnect
					SourceObject = DisconnectedSourceObject;
				}
			}
		}

		/// <param name="parentModelItem"></param>
		public override void Disconnect( IModelItem parentModelItem )
		{
			// If we're connected...
			if ( Connected )
			{
				// Save our connected source object as our disconnected source object
				DisconnectedSourceObject = SourceObject;

				// Disconnect from the source object
				SourceObject = null;
			}
		}

		/// <summary>
		/// Adds the entity to the edit context cache.
		/// </summary>
		/// <param name="wsEntity"></param>
		protected virtual void AddEntityToCache( WSEntity wsEntity )
		{
			EditContext editContext = this.Model.EditContext as EditContext;
			editContext.AddEntityToCache( wsEntity, null );
		}

		/// <summary>
		/// Marks the entity with the given identifier in the edit context cache for deletion.
		/// </summary>
		/// <param name="identifier"></param>
		protected virtual void MarkEntityInCacheForDelete( string identifier )
		{
			EditContext editContext = this.Model.EditContext as EditContext;
			editContext.MarkEntityInCacheForDelete( identifier, null );
		}

		#endregion

		#region header abstract methods

		/// <returns></returns>
		public virtual WSPropertySet CreateSourceObjectForCreateUpdate()
		{
			WSAction wsAction = new WSAction();
			// The action follows the item state: a new item is created, and any other item is
			// updated.
			wsAction.wsAction = ( State == ModelItemState.New ) ? WSActionEnum.CREATE : WSActionEnum.UPDATE;
			wsAction.wsActionSpecified = true;

			// The entity type identifier is passed as an action parameter only for creates, and
			// only when the subclass requires it.
			if ( wsAction.wsAction == WSActionEnum.CREATE && EntityTypeIdRequiredForNewlyCreated )
			{
				wsAction.@params = new string[] { EntityTypeIdentifier };
			}

			WSAction[] wsActions = new WSAction[] { wsAction };

			// call virtual sub
			WSPropertySet wsPropertySet = CreateSourceObject( wsActions );

			// set isNew flag (used to populate the new entity in the Cache for reuse instead of performing another Get)
			wsPropertySet.isNew	= ( State == ModelItemState.New );

			wsPropertySet.identifier = Identifier;

			return wsPropertySet;
		}

		/// <param name="wsPropertySet"></param>
		/// <returns></returns>
		public virtual WSPropertySet CreateSourceObjectForDelete( WSPropertySet wsPropertySet )
		{
			WSAction[] wsActions = new WSAction[] {
                new WSAction() { wsAction = WSActionEnum.DELETE, wsActionSpecified = true }
			};

			// call virtual sub
			WSPropertySet newWsPropertySet = CreateSourceObject( wsActions );

			// get delete input properties for delete
			IDictionary<string, WSProperty> wsPropertiesForDelete = CreateWSPropertiesModified( wsPropertySet );

			// add properties
			WSProperty[] wsProperties = new WSProperty[wsPropertiesForDelete.Count];
			int count = 0;
			foreach ( KeyValuePair<string, WSProperty> kvp in wsPropertiesForDelete )
			{
				wsProperties[count++] = kvp.Value;
			}

			newWsPropertySet.wsProperties = wsProperties;
			// The map is cleared so that it is rebuilt from the replaced property array.
			newWsPropertySet.wsPropertiesMap = null;

			return newWsPropertySet;
		}

		/// <param name="sourceObject"></param>
		public virtual void SetSourceObjectRecursive( object sourceObject )
		{
            SourceObject = sourceObject;
		}

		#endregion

		#region header webservice methods

		/// <summary>
		/// Convert a Database value attribute value to the model attribute value.
		/// Derived classes call this to read attribute values from the database.
		/// </summary>
		/// <param name="modelItemAttribute">the model item attribute to read values from the database for</param>
		/// <param name="readAttributeValueMode">the mode indicating what type of value to read</param>
		/// <returns></returns>
		protected override object OnReadAttributeValueFromSource( IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode )
		{
			object result = null;

			WSPropertySet wsPropertySet = WSObject;
			if ( wsPropertySet != null )
			{
				// find property
				WSProperty wsProperty = null;
				// Only properties present in the current source object are converted. A missing
				// property yields null.
				if ( WSProperties.TryGetValue( modelItemAttribute.SourceName, out wsProperty ) )
				{
					// find type of property to convert
					DataType type = DataType.NotSpecified;

					// first, check the EditContext cache for any new types not yet in the DataDictionary
					WSPrimitiveType wsPrimitiveType = ( Model.EditContext as EditContext ).GetWSTypeFromCache( wsProperty.id ) as WSPrimitiveType;
					if ( wsPrimitiveType != null )
					{
						// A type created in this session has no server-side DataType property yet,
						// so its type is taken from its model item.
						if ( wsPrimitiveType.isNew )
						{
							IPrimitiveType propertyType = wsPrimitiveType.modelItem as IPrimitiveType;
							type = propertyType.DataType;
						}
						else
						{
							WSSimpleProperty dataTypeProperty = wsPrimitiveType.WSPropertiesMap["nordaza.dms:DataType"] as WSSimpleProperty;
							type = dataTypeProperty.value.ToModelDataType();
						}
					}
					else
					{
						// next check the data dictionary
						PrimitiveType propertyType = Model.DataDictionary.GetPrimitiveTypeByIdentifier( wsProperty.id ) as PrimitiveType;
						if ( propertyType != null )
						{
							type = propertyType.DataType;
						}
					}

					// did we find the type?
					if ( type != DataType.NotSpecified )
					{
						result = WSConvert.ToModelValue( wsProperty, type );
					}
				}
			}

			return result;
		}

		/// <param name="modelItemAttribute"></param>
		/// <param name="value"></param>
		protected override void OnWriteAttributeValueToSource( IModelItemAttribute modelItemAttribute, object value )
		{
			// lazily create properties modified WSProperty collection
			if ( wsPropertiesModified == null )
			{
				wsPropertiesModified = CreateWSPropertiesModified( null );
			}

			// find property
			WSProperty wsProperty = null;

			// A property already pending in the modified set is updated in place. Otherwise the
			// property from the source object is changed and recorded as modified.
			if ( wsPropertiesModified.TryGetValue( modelItemAttribute.SourceName, out wsProperty ) )
			{
                WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;
                // Values are sent as strings. Null clears the value.
                wsSimpleProperty.value = value != null ? value.ToString() : null;
			}
			else if ( WSProperties.TryGetValue( modelItemAttribute.SourceName, out wsProperty ) )
			{
				WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;

				// set property value
				wsSimpleProperty.value					= value != null ? value.ToString() : null;

				// save it in the modified collection for updating
				wsPropertiesModified[modelItemAttribute.SourceName]	= wsProperty;
			}
		}

		/// <param name="isControllerModified"></param>
		/// <returns></returns>
		/// <remarks>
		/// Currently this method always calls WriteAllAttributeValuesToSource and
		/// WSAbstractModelItem.CreateSourceObjectForCommit.
		/// </remarks>
		protected override object OnProcessBeforeSave( bool isControllerModified )
		{
			// Attribute values must be written into the modified set before the commit object is
			// built from it.
			WriteAllAttributeValuesToSource();

			object operationSourceObject = CreateSourceObjectForCommit( false );

			return operationSourceObject;
		}

		/// <param name="saveSucceeded"></param>
		protected override void OnProcessAfterSave( bool saveSucceeded )
		{
			if ( saveSucceeded )
			{
				// Pending changes are dropped only after a successful save. After a failure they
				// are kept so that a retry resends them.
				ClearModifiedSourceObjectCollections();
			}

			base.OnProcessAfterSave( saveSucceeded );
		}

		/// <summary>
		/// The kind of object this item is connected to.
		/// </summary>
		public override SourceType SourceType
		{
			get
			{
				// None is returned only when the item is neither connected now nor was originally.
				// Otherwise the current or original source object is classified.
				if ( !Connected && !OriginalConnected )
				{
					return SourceType.None;
				}

				object sourceObjectToUse = Connected ? WSObject : OriginalSourceObject;

				if ( this.Model.CustomizationContextInternal.IsIdoObject( sourceObjectToUse ) )
				{
					return SourceType.Ido;
				}

				if ( this.Model.CustomizationContextInternal.IsEofObject( sourceObjectToUse ) )
				{
					return SourceType.Eof;
				}

				return SourceType.Dms;
			}
		}

		/// <summary>
		/// True for existing items whose identifier has a system prefix.
		/// </summary>
		public override bool IsSystemType
		{
			get
			{
				// New items are never system types, even if they carry a system prefix.
				return Identifier != null && State != ModelItemState.New && ( Identifier.StartsWith( "nordaza.dms" ) || Identifier.StartsWith( "ddo.property" ) );
			}
		}

		public virtual string EntityTypeIdentifier
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual IEntityType EntityType
		{
			get
			{
                return this.DataDict.GetTypeByIdentifier( EntityTypeIdentifier ) as EntityType;
			}
		}

		protected virtual CustomizationModel Model
		{
			get
			{
				return CustomizationModel.GetModel();
			}
		}

		protected virtual DataDictionary DataDict
		{
			get
			{
                return CustomizationModel.GetModel().DataDictionary as DataDictionary;
			}
		}
		#endregion

		#region header common shared methods
		public override void CleanUp()
		{
			WSPropertySet wsPropertySet = WSObject;

			// make sure nobody is hanging on to us...
			if ( null != wsPropertySet )
			{
				wsPropertySet.modelItem = null;
			}

			// clean up base
			base.CleanUp();
		}

		protected AbstractAttribute AddAttribute( AttributeCollection attributeCollection, string name, string dmsName, bool isByReference = false, bool isSystemType = false, System.Type type = null, object initialValue = null, bool isPersistent = true, Accessibility accessibility = Accessibility.Output, bool isMandatory = false, bool enableWriteThrough = true, bool valueTransportable = false, IModelItemAttributeValidator validator = null, bool browsable = true, bool enableValidation = true )
		{
			AbstractAttribute attribute = null;

			if ( string.IsNullOrEmpty( dmsName ) )
			{
				attribute = base.AddAttribute( attributeCollection, name, isByReference );
			}
			else
			{
				attribute = AddAttribute( attributeCollection, name, dmsName, isByReference );
			}

			attribute.IsSystemType			= isSystemType;
			attribute.InitialValue			= initialValue;
            attribute.Type                  = type;
			attribute.IsPersistent			= isPersistent;
			attribute.Accessibility			= accessibility;
			attribute.IsMandatory			= isMandatory;
			attribute.EnableWriteThrough	= enableWriteThrough;
			attribute.ValueTransportable	= valueTransportable;
			attribute.Validator				= validator;
			attribute.Browsable				= browsable;
			attribute.EnableValidation		= enableValidation;

			return attribute;
		}

		protected AbstractAttribute AddAttribute( AttributeCollection attributeCollection, string name, string dmsName )
		{
			return AddAttribute( attributeCollection, name, dmsName, false );
		}

		protected AbstractAttribute AddAttribute( AttributeCollection attributeCollection, string name, string primitiveDescriptorIdentifier, bool isByReference )
		{
			WSEntityType wsEntityType	= null;
			string entityTypeIdentifier = null;

            // The display-name and description attributes belong to the localization record type,
            // not to this item's own type.
            if ( name == "ShortDisplayNameEx" || name == "LongDisplayNameEx" || name == "DescriptionEx" )
			{
                entityTypeIdentifier    = "nordaza.dms:Localization";
				wsEntityType			= WSEntity.wsTypesMap[entityTypeIdentifier] as WSEntityType;
			}
			else
			{
				WSEntity wsType = null;
				entityTypeIdentifier    = EntityTypeIdentifier;
				if ( WSEntity.wsTypesMap.TryGetValue( entityTypeIdentifier, out wsType ) )
				{
					wsEntityType		= wsType as WSEntityType;
				}
			}

			// Without a known record type, an attribute cannot be built, so the exception names
			// the type, the attribute and the property.
			if ( wsEntityType == null )
			{
				throw new ModelException( "Record type '" + entityTypeIdentifier + "' not found. Cannot build attribute '" + name + "' based on property type '" + primitiveDescriptorIdentifier + "'.", CafeExceptionOptions.WriteToLogFile );
			}

			// if our entity type wasn't pulled off the server...
			SingleValue singleValue = null;
			// A record type created locally has no server descriptor, so the descriptor comes from
			// its model item.
			if ( wsEntityType.isNew )
			{
				// get it from our model item
				IEntityType idoType = wsEntityType.modelItem as IEntityType;

				// use it to get the primitive type
				IPrimitiveDescriptor primitiveDescriptor = idoType.PrimitiveDescriptors.GetItemByIdentifier( primitiveDescriptorIdentifier ) as IPrimitiveDescriptor;

				// create the attribute....
				singleValue = new WSSingleValue( name, isByReference, primitiveDescriptor );
			}
			else
			{
				WSPrimitiveDescriptor wsPrimitiveDescriptor = wsEntityType.GetWSPrimitiveDescriptor( primitiveDescriptorIdentifier );
				singleValue = new WSSingleValue( name, isByReference, wsEntityType, wsPrimitiveDescriptor );
			}

			attributeCollection.Add( singleValue );

			return singleValue;
		}

		protected AbstractAttribute AddAttribute( AttributeCollection attributeCollection, string name, IPrimitiveDescriptor primitiveDescriptor, bool isByReference )
		{
            if ( name == "ShortDisplayNameEx" || name == "LongDisplayNameEx" || name == "DescriptionEx" )
			{
                string idoTypeIdentifier = "nordaza.dms:Localization";
				object wsTypes = WSEntity.wsTypesMap[idoTypeIdentifier];
			}
			else
			{
				string entityTypeIdentifier = EntityTypeIdentifier;
				object wsTypes = WSEntity.wsTypesMap[entityTypeIdentifier];
			}

			// create the attribute....
			SingleValue singleValue = new WSSingleValue( name, isByReference, primitiveDescriptor );
			attributeCollection.Add( singleValue );

			return singleValue;
		}

		protected AbstractAttribute AddStringCollection( AttributeCollection attributeCollection, string name, string primitiveDescriptorIdentifier )
		{
            // This assumes the entity type is registered. An unknown identifier makes the indexer
            // throw.
            WSEntityType wsEntityType = WSEntity.wsTypesMap[EntityTypeIdentifier] as WSEntityType;

            WSPrimitiveDescriptor wsPrimitiveDescriptor = wsEntityType.GetWSPrimitiveDescriptor( primitiveDescriptorIdentifier );

			MultiValue multivalue = new WSMultiValue( name, typeof( string ), false, wsEntityType, wsPrimitiveDescriptor );
			attributeCollection.Add( multivalue );

			return multivalue;
		}

		protected AbstractAttribute AddStringCollection( AttributeCollection attributeCollection, string name, IPrimitiveDescriptor primitiveDescriptor )
		{
			MultiValue multivalue = new WSMultiValue( name, typeof( System.String ), false, primitiveDescriptor );
			attributeCollection.Add( multivalue );

			return multivalue;
		}

		public virtual bool UserHasRight( AccessRights accessRight )
		{
			return true;
		}

		protected override ValidateError OnValidate( ValidateMode validateModeDone, ValidateMode validateModeToDo )
		{
			ValidateError validateError = null;

			// now that we are a Cafe Model Item, we can participate in DMS validation
			if ( ( validateModeToDo & ValidateMode.DMS ) != 0 )
			{
				validateError = ValidateDmsObject();
			}

			// if nothing was done above...
			if ( null == validateError )
			{
				// do top level validation
				validateError = base.OnValidate( validateModeDone, validateModeToDo );
			}

			return validateError;
		}

		protected ValidateError ValidateDmsObject()
		{
			ValidateError validateError = null;

			// An error item always fails validation with ItemDoesNotExist. The message is logged
			// with the project name when the item lies inside a project.
			if ( this is IErrorItem )
			{
				string displayEntityTypeIdentifier = AlraVia.Customization.Model.DataDict.WSExternal.ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier( Identifier );
				validateError = new ValidateError( ValidateErrorType.Invalid, "", ValidateErrorCode.ItemDoesNotExist, DorraTecWS.FormatString( "DmsAbstractModelItem.ItemDoesNotExist", TypeText.ToLower( System.Globalization.CultureInfo.InvariantCulture ), displayEntityTypeIdentifier ) );

				// find parent item implementing our project type
				IProject project = GetParentItemOfType( this, typeof( IProject ) ) as IProject;

				// if we weren't actually contained in a project
				if ( null == project )
				{
					string sError = DorraTecWS.FormatString( "DmsAbstractModelItem.ErrorText.ValidationError", TypeText.ToLower( System.Globalization.CultureInfo.InvariantCulture ), Identifier, validateError.Description );

					CafeLog.WriteMessage( LogType.Message, sError, false );
				}
				else // we were...
				{
					string sError = DorraTecWS.FormatString( "DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower( System.Globalization.CultureInfo.InvariantCulture ), Identifier, project.DisplayIdentifier, validateError.Description );

					CafeLog.WriteMessage( LogType.Message, sError, false );
				}
			}

			return validateError;
		}

		protected virtual string[] IdentityPropertyTypeIdentifiers
		{
			get
			{
                return WSAbstractModelItem.identityPropertyTypeIdentifiers;
			}
		}

		protected virtual IDictionary<string, WSProperty> CreateWSPropertiesModified( WSPropertySet wsPropertySet )
		{
			IDictionary<string, WSProperty> ret = null;

			WSPropertySet lockedWSPropertySet = wsPropertySet;
			if ( lockedWSPropertySet == null )
			{
				lockedWSPropertySet = SourceObjectOrOriginalSourceObject as WSPropertySet;
			}

            if ( lockedWSPropertySet != null )
            {
                // Identity properties such as the id and version counters are seeded into every
                // modified set, so create, update and delete calls always carry them. The result
                // is null only when there is no property set to read from.
                ret = new Dictionary<string, WSProperty>();

                if ( lockedWSPropertySet.wsProperties != null )
                {
                    string[] identityPropertyTypeIdentifiersToUse = IdentityPropertyTypeIdentifiers;

                    foreach ( string id in identityPropertyTypeIdentifiersToUse )
                    {
                        WSProperty wsProperty = null;
                        lockedWSPropertySet.WSPropertiesMap.TryGetValue( id, out wsProperty );

                        if ( wsProperty != null )
                        {
                            ret[id] = wsProperty;

                            // With a single identity identifier configured, the loop stops at the
                            // first match. With several, every identity property present in the
                            // set is copied.
                            if ( identityPropertyTypeIdentifiersToUse.Length == 1 )
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return ret;
		}

		/// <returns></returns>
		protected virtual WSPropertySet GetCreateSourceObjectForCreateUpdate()
		{
			return CreateSourceObjectForCreateUpdate();
		}

		/// <param name="forceCreatePropertiesModified"></param>
		/// <returns></returns>
		protected virtual WSPropertySet CreateSourceObjectForCommit( bool forceCreatePropertiesModified )
		{
			WSPropertySet wsPropertySet = null;

			// Without pending modifications, and unless a set is forced, no commit object is
			// produced and null is returned.
			if ( wsPropertiesModified == null )
			{
				if ( forceCreatePropertiesModified )
				{
					wsPropertiesModified = CreateWSPropertiesModified( null );
				}
			}

			if ( wsPropertiesModified != null )
			{
				wsPropertySet = GetCreateSourceObjectForCreateUpdate();

				if ( wsPropertySet != null )
				{
					// override ws properties with wsPropertiesModified
					wsPropertySet.wsProperties		= new WSProperty[wsPropertiesModified.Count];
					wsPropertySet.wsPropertiesMap	= null;

					int count = 0;
					foreach ( KeyValuePair<string, WSProperty> wsPropertyKvp in wsPropertiesModified )
					{
						wsPropertySet.wsProperties[count++] = wsPropertyKvp.Value;
					}
				}
			}

			return wsPropertySet;
		}

		protected virtual bool EntityTypeIdRequiredForNewlyCreated
		{
			get
			{
				return true;
			}
		}

		protected virtual void ClearModifiedSourceObjectCollections()
		{
			wsPropertiesModified = null;
		}

		/// <param name="wsActions"></param>
		/// <returns></returns>
		public virtual WSPropertySet CreateSourceObject( WSAction[] wsActions )
		{
			WSEntity newWSEntity	= new WSEntity();
			newWSEntity.wsActions	= wsActions;

			newWSEntity.entityTypeIdentifier = EntityTypeIdentifier;

			return newWSEntity;
		}
		
		/// <param name="sourceName"></param>
		/// <param name="isMultiValue"></param>
		/// <returns></returns>
        protected WSProperty GetCreateWSPropertyModified( string sourceName, bool isMultiValue )
        {
            WSProperty modified = null;

            // lazily create properties modified WSProperty dictionary
            if ( wsPropertiesModified == null )
            {
                wsPropertiesModified = CreateWSPropertiesModified( null );
            }

            WSProperty wsProperty = null;

            // if we already have a modified WSProperty...
            if ( wsPropertiesModified.TryGetValue( sourceName, out wsProperty ) )
            {
                modified = wsProperty;
            }

            // if we can get an old one from the original source object...
            else if ( WSProperties.TryGetValue( sourceName, out wsProperty ) )
            {
                if ( isMultiValue )
                {
                    WSListProperty wsListProperty = wsProperty as WSListProperty;

                    // create a new value based on the old one
                    modified = DataDictionary.CreateWSListProperty( sourceName, wsListProperty.values );
                    wsPropertiesModified[sourceName] = modified;
                }
                else
                {
                    WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;

                    // create a new value based on the old one
                    modified = DataDictionary.CreateWSSimpleProperty( sourceName, wsSimpleProperty.value );
                    wsPropertiesModified[sourceName] = modified;
                }
            }

            else if ( isMultiValue )
            {
                WSProperty wsListProperty = DataDictionary.CreateWSListProperty( sourceName, null );
                modified = wsListProperty;
                wsPropertiesModified[sourceName] = wsListProperty;
            }
            else
            {
                WSProperty wsSimpleProperty = DataDictionary.CreateWSSimpleProperty( sourceName, null );
                modified = wsSimpleProperty;
                wsPropertiesModified[sourceName] = wsSimpleProperty;
            }

            return modified;
        }

		public override ICollection<string> PropertyKeys
		{
			get
			{
				ICollection<string> keys = new List<string>();

				WSEntity wsEntity = WSObject as WSEntity;

				if ( wsEntity != null && wsEntity.wsProperties != null )
				{
					foreach ( AlraVia.WSService.WSProperty wsProperty in wsEntity.wsProperties )
					{
						keys.Add( wsProperty.id );
					}
				}

				return keys;
			}
		}

		/// <summary>
		/// When enabled, nordaza prefixes in identifiers are converted to alravia prefixes.
		/// </summary>
		/// <remarks>
		/// Unless set explicitly, the value is read from the ClientParam.MaskNordazaInIdentifiers option.
		/// </remarks>
		public static bool MaskNordazaInIdentifiers
		{
			get
			{
				// The option is looked up until a value is found and then cached for the process.
				// If the option is absent, the lookup is repeated on every read and the result is
				// false.
				if ( !maskNordazaInIdentifiers.HasValue )
				{
					AlraVia.Cafe.Options.IOption option = AlraVia.Cafe.IXCafe.OptionManager.GetOption( "ClientParam.MaskNordazaInIdentifiers" );
					if ( option != null )
					{
						maskNordazaInIdentifiers = (bool)option.Value;
					}
				}

				if ( !maskNordazaInIdentifiers.HasValue )
				{
					return false;
				}

				return maskNordazaInIdentifiers.Value;
			}
			set
			{
				// An explicit value replaces the cached option value and stops any further option
				// lookup.
				maskNordazaInIdentifiers = value;
			}
		}

		/// <param name="identifier"></param>
		/// <returns></returns>
		public static string MaskNordazaInIdentifier( string identifier )
		{
			// The prefix is replaced only when masking is enabled and the identifier starts with
			// "nordaza."; null and other identifiers pass through unchanged.
			if ( MaskNordazaInIdentifiers && identifier != null && identifier.StartsWith( "nordaza." ) )
			{
				identifier = "alravia." + identifier.Substring( 8 );
			}

			return identifier;
		}

		/// <param name="identifierOld"></param>
		/// <param name="identifierNew"></param>
		/// <returns></returns>
		public static string UnmaskNordazaInIdentifier( string identifierOld, string identifierNew )
		{
			// save the incoming identifier so it can be returned untouched if nothing must be changed.
			string convertedIdentifierNew = identifierNew;

			// if the old identifier starts with nordaza and the new identifier starts with alravia we need to
			// convert the new identifier to start with nordaza.
			if ( MaskNordazaInIdentifiers && !string.IsNullOrEmpty( identifierOld ) && !string.IsNullOrEmpty( identifierNew ) && identifierOld.StartsWith( "nordaza." ) && identifierNew.StartsWith( "alravia." ) )
			{
				// Eight characters are "alravia.", so "alravia.dms:Name" with an old
				// "nordaza.dms:Id" becomes "nordaza.dms:Name". The new identifier is reverted only
				// when the old one carried the nordaza prefix.
				convertedIdentifierNew = "nordaza." + identifierNew.Substring( 8 );
			}

			return convertedIdentifierNew;
		}
        #endregion
    }
}
