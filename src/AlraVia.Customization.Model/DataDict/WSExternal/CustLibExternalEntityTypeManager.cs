namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	using AlraVia.Cafe.Model;

	using System.Collections;
	using System.Collections.Generic;


	/// <summary>
	/// Manages all external IEntityType objects in this container.
	/// </summary>
	public class CustLibExternalEntityTypeManager
	{
		/// <summary>
		/// The set of data dictionaries being watched. Its Changed event keeps the entity type list
		/// current as dictionaries are inserted or deleted.
		/// </summary>
		private IModelItemCollection externalDataDictionaries;

		/// <summary>
		/// Handler instances are created once and kept in fields, so the same delegate object is
		/// used to subscribe and to unsubscribe.
		/// </summary>
		private ModelItemChangedHandler externalDataDictionaryChangedHandler;
		private ModelItemChangedHandler externalDataDictionariesChangedHandler;
		private ModelItemIdentifierChangedHandler externalEntityTypeIdentifierChangedHandler;

		/// <summary>
		/// Entity types in insertion order. A type is listed here exactly when its identifier is a
		/// key in entityTypesMap.
		/// </summary>
		private IList<IEntityType> entityTypes = new List<IEntityType>();
		/// <summary>
		/// Identifier to entity type. The first dictionary to bring an identifier wins, and later
		/// types with the same identifier are ignored.
		/// </summary>
		private Hashtable entityTypesMap = new Hashtable();

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="externalDataDictionaries">All external data dictionaries in the proc.</param>
		public CustLibExternalEntityTypeManager(IModelItemCollection externalDataDictionaries)
		{
			this.externalDataDictionaries = externalDataDictionaries;

			externalDataDictionariesChangedHandler = new ModelItemChangedHandler(OnExternalDataDictionariesChanged);
			// Only the collection event is subscribed here. Per-dictionary events are subscribed
			// in Add, so dictionaries already in the collection are not tracked until Add is
			// called for them.
			this.externalDataDictionaries.Changed += externalDataDictionariesChangedHandler;

			externalDataDictionaryChangedHandler = new ModelItemChangedHandler(OnExternalDataDictionaryChanged);

			externalEntityTypeIdentifierChangedHandler = new ModelItemIdentifierChangedHandler(OnExternalEntityTypeIdentifierChanged);
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Returns all the entity types in all the inserted data dictionaries.
		/// </summary>
		public IList<IEntityType> EntityTypes
		{
			get { return entityTypes; }
		}
		#endregion Properties

		#region Operations
		/// <summary>
		/// Adds all IEntityType objects from a data dictionary to this manager.
		/// </summary>
		/// <param name="dataDictionary"></param>
		public void Add(IDataDictionary dataDictionary)
		{
			// Skipping known identifiers keeps a type from being added or subscribed twice when
			// two dictionaries share an identifier.
			foreach (IEntityType entityType in dataDictionary.EntityTypes)
			{
				// Only add an entity type if the identifier doesn't exist.
				if (!entityTypesMap.ContainsKey(entityType.Identifier))
				{
					entityTypesMap.Add(entityType.Identifier, entityType);
					// Subscribe so that a rename updates the map key and the map does not lose the
					// type.
					entityType.IdentifierChanged += externalEntityTypeIdentifierChangedHandler;
					entityTypes.Add(entityType);
				}
			}

			// Subscribe after the existing types are loaded, so later inserts and deletes in this
			// dictionary are tracked too.
			dataDictionary.EntityTypes.Changed += externalDataDictionaryChangedHandler;
		}

		/// <summary>
		/// Removes all IEntityType objects from a data dictionary from this manager.
		/// </summary>
		/// <param name="dataDictionary"></param>
		public void Remove(IDataDictionary dataDictionary)
		{
			foreach (IEntityType entityType in dataDictionary.EntityTypes)
			{
				// Only remove an entity type if it is the one kept for its identifier.
				if (entityTypesMap[entityType.Identifier] == entityType)
				{
					// A type that was skipped as a duplicate in Add is left alone, so the type
					// that was kept stays tracked.
					entityTypes.Remove(entityType);
					entityTypesMap.Remove(entityType.Identifier);
					entityType.IdentifierChanged -= externalEntityTypeIdentifierChangedHandler;
				}
			}

			// Unsubscribing with the same delegate instance that Add subscribed.
			dataDictionary.EntityTypes.Changed -= externalDataDictionaryChangedHandler;
		}
		#endregion Operations

		#region Event handling
		private void OnExternalDataDictionariesChanged(IModelItem modelItem, ChangeMode changeMode)
		{
			// Items in the collection that are not data dictionaries are ignored.
			if (modelItem is IDataDictionary)
			{
				switch (changeMode)
				{
					case ChangeMode.Inserted:
						Add(modelItem as IDataDictionary);
						break;
					case ChangeMode.Deleted:
						Remove(modelItem as IDataDictionary);
						break;
				}
			}
		}

		/// <summary>
		/// Reacts to entity types inserted into or deleted from a single subscribed data
		/// dictionary.
		/// </summary>
		private void OnExternalDataDictionaryChanged(IModelItem modelItem, ChangeMode changeMode)
		{
			switch (changeMode)
			{
				case ChangeMode.Inserted:
					// As in Add, a type whose identifier is already mapped is ignored.
					if (!entityTypesMap.ContainsKey(modelItem.Identifier))
					{
						entityTypes.Add(modelItem as IEntityType);
						entityTypesMap.Add(modelItem.Identifier, modelItem);
						modelItem.IdentifierChanged += externalEntityTypeIdentifierChangedHandler;
					}
					break;

				case ChangeMode.Deleted:
					// Deleting a type that is not tracked does nothing.
					if (entityTypesMap[modelItem.Identifier] == modelItem)
					{
						entityTypes.Remove(modelItem as IEntityType);
						entityTypesMap.Remove(modelItem.Identifier);
						modelItem.IdentifierChanged -= externalEntityTypeIdentifierChangedHandler;
					}
					break;
			}
		}

		/// <summary>
		/// Re-keys the map after a rename so that lookups by the new identifier succeed. Renames of
		/// identifiers that are not tracked are ignored.
		/// </summary>
		private void OnExternalEntityTypeIdentifierChanged(IModelItem modelItem, string identifierOld)
		{
			if (entityTypesMap.ContainsKey(identifierOld))
			{
				entityTypesMap.Remove(identifierOld);
				// If the new identifier already belongs to another tracked type, that type wins
				// as in Add and the renamed type is no longer tracked.
				if (entityTypesMap.ContainsKey(modelItem.Identifier))
				{
					entityTypes.Remove(modelItem as IEntityType);
					modelItem.IdentifierChanged -= externalEntityTypeIdentifierChangedHandler;
				}
				else
				{
					entityTypesMap.Add(modelItem.Identifier, modelItem);
				}
			}
		}
		#endregion Event handling
	}
}
