using System.Collections;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// A stateful helper class to track persistent component name-value pairs that
	/// are represented as individual rows in a persistent store (such as a database).
	/// This class is designed to work within the context of the DatabaseController class,
	/// and will typically be managed by the Model framework
	/// code, as invoked by the Model.Update() method.
	/// </summary>
	public class PersistenceLayerComponent
	{
		/// <summary>
		/// Maps each component type name to its name-value table, and separately to the entries
		/// that are pending deletion.
		/// </summary>
		private object mainComponent;
		private Hashtable mapComponentTypes = new Hashtable();
		private Hashtable mapComponentsToDelete = new Hashtable();

		/// <summary> Initializes a newly created PersistenceLayerComponent
		/// instance with the given main component.
		/// Component type - component name-component value mappings are initialized to an empty
		/// map.
		/// </summary>
		public PersistenceLayerComponent(object mainComponent)
		{
			this.mainComponent = mainComponent;
		}

		/// <summary> Gets the main component name. </summary>
		public object MainComponent
		{
			get { return mainComponent; }
			set { this.mainComponent = value; }
		}

		/// <summary>
		/// Gets a copy of, or overwrites, the component name - component value
		/// mappings for the given component type.
		/// </summary>
		/// <param name="componentTypeName">Name of the component type.</param>
		public Hashtable this[string componentTypeName]
		{
			get {
				if (mapComponentTypes.ContainsKey(componentTypeName))
				{
                    // Returns a shallow copy, so edits to it change nothing until the table is
                    // assigned back through the setter.
                    Hashtable comps = mapComponentTypes[componentTypeName] as Hashtable;
                    return comps == null ? null : new Hashtable(comps);
				}
				else
				{
					return null;
				}
			}
			set {
				Hashtable compsOld = null;
				Hashtable compsNew = value;						
				if (mapComponentTypes.ContainsKey(componentTypeName))
				{
					compsOld = mapComponentTypes[componentTypeName] as Hashtable;
					mapComponentTypes.Remove(componentTypeName);
				}
				mapComponentTypes.Add(componentTypeName, value);
				// Keys that are dropped from the old table are queued for deletion; keys that come
				// back are taken off the queue. Example: old {a,b} and new {b,c} queue a. A later
				// table containing a removes it again.
				CalculateComponentsToBeDeleted(componentTypeName, compsOld, compsNew);
			}
		}

		protected Hashtable GetComponentsToBeDeleted(string componentTypeName)
		{
			// When the type has no entry there is no table, and null is returned.
			Hashtable toDelete = mapComponentsToDelete[componentTypeName] as Hashtable;
			return toDelete == null ? null : new Hashtable(toDelete);
		}

		protected void SetComponentsToBeDeleted(string componentTypeName, Hashtable toBeDeleted)
		{
			// Only a type that already has an entry is replaced. A null or empty table removes the
			// type entirely.
			if (mapComponentsToDelete[componentTypeName] != null)
			{
				mapComponentsToDelete.Remove(componentTypeName);
				if (null != toBeDeleted && toBeDeleted.Count > 0)
				{
					mapComponentsToDelete.Add(componentTypeName, toBeDeleted);
				}
			}
		}

		private void CalculateComponentsToBeDeleted(string componentTypeName, Hashtable oldValues, Hashtable newValues)
		{
			if (!mapComponentsToDelete.ContainsKey(componentTypeName))
			{
				mapComponentsToDelete.Add(componentTypeName, new Hashtable()); 
			}
			Hashtable deleteComp = mapComponentsToDelete[componentTypeName] as Hashtable;
			if (oldValues != null)
			{
				foreach(DictionaryEntry e in oldValues) 
				{
					//if newValues [componentTypeName to be deleted] does NOT contains we delete
					if (newValues == null || !newValues.ContainsKey(e.Key)) 
					{
						//this way key and value(true/false) are copied
						deleteComp.Add(e.Key, e.Value);
					}
				}
			}
			if (newValues != null)
			{
				foreach(DictionaryEntry e in newValues) 
				{
					//if deleteComp [componentTypeName to be deleted] contains element we will insert
					if (deleteComp.ContainsKey(e.Key)) 
					{
						deleteComp.Remove(e.Key);
					}
				}
			}			
		}
	}
}
