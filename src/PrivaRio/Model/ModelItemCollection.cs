using System;
using System.Collections;
using System.Collections.Generic;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// A collection of model items. It is a model item itself (state, parent item, change
	/// notification) and keeps its items in order; the key mode names how an item is found
	/// (identifier or runtime id). A by-reference collection only points at items owned elsewhere;
	/// otherwise the collection becomes the parent of the items added to it. The items of a
	/// persistent collection are read from the parent item's source on first use.
	/// </summary>
	public class ModelItemCollection<T> : AbstractModelItem, IModelItemCollection<T>, IModelItemCollectionInternal where T : IModelItem
	{
		private ModelItemCollectionKeyMode keyMode;
		private bool isByReference;
		private bool isPersistent;
		private bool loaded;
		private bool loading;
		private List<T> list = new List<T>();
		private string sourceName;
		private Type type;
		private bool isHidden;
		private bool supportsIntelligentReload;
		private bool hasDeletedItems;
		private IModelItemAttribute attribute;

		public ModelItemCollection(ModelItemCollectionKeyMode keyMode, bool isByReference)
		{
			this.keyMode = keyMode;
			this.isByReference = isByReference;
			// A free collection has nothing to load from.
			this.loaded = true;
		}

		/// <summary>Creates the collection of an attribute; its items are read from the source on first use.</summary>
		public static IModelItemCollectionInternal CreateInstance(Type type, ModelItemCollectionKeyMode keyMode, bool isByReference)
		{
			ModelItemCollection<T> collection = new ModelItemCollection<T>(keyMode, isByReference);
			collection.type = type;
			collection.isPersistent = true;
			collection.loaded = false;
			return collection;
		}

		/// <summary>Creates the collection of an attribute; only derived and transient collections are not read from the source.</summary>
		public static IModelItemCollectionInternal CreateInstance(Type type, ModelItemCollectionKeyMode keyMode, PersistenceMode persistenceMode)
		{
			bool byReference = persistenceMode == PersistenceMode.StaticReference || persistenceMode == PersistenceMode.DynamicReference;
			ModelItemCollection<T> collection = new ModelItemCollection<T>(keyMode, byReference);
			collection.type = type;
			collection.isPersistent = persistenceMode != PersistenceMode.Derived && persistenceMode != PersistenceMode.Transient;
			collection.loaded = !collection.isPersistent;
			return collection;
		}

		/// <summary>A by-reference collection with the items of both collections (each once); null when both are null.</summary>
		public static IModelItemCollection CreateMerged(IModelItemCollection first, IModelItemCollection second)
		{
			if (first == null && second == null)
				return null;
			ModelItemCollection<T> merged = new ModelItemCollection<T>(ModelItemCollectionKeyMode.RuntimeId, true);
			foreach (IModelItemCollection collection in new IModelItemCollection[] { first, second })
			{
				if (collection == null)
					continue;
				foreach (T item in collection)
				{
					if (merged.GetItemByRuntimeId(item.RuntimeId) == null)
						merged.list.Add(item);
				}
			}
			return merged;
		}

		#region Collection members

		public int Count
		{
			get { EnsureItemsLoaded(); return list.Count; }
		}

		public T this[int index]
		{
			get { EnsureItemsLoaded(); return list[index]; }
		}

		IModelItem IModelItemCollection.this[int index]
		{
			get { return this[index]; }
		}

		public bool IsByReference { get { return isByReference; } }

		public bool HasDeletedItems
		{
			get { return hasDeletedItems; }
			set { hasDeletedItems = value; }
		}

		public void Add(T item)
		{
			Insert(item, Count);
		}

		void IModelItemCollection.Add(IModelItem item)
		{
			Add((T)item);
		}

		public void Insert(T item, int index)
		{
			EnsureItemsLoaded();
			list.Insert(index, item);
			if (!isByReference)
			{
				if (item is AbstractModelItem)
					(item as AbstractModelItem).ParentItem = this;
				// An owned item is written into the parent item's source as well.
				if (ParentItem is IModelItemInternal)
					(ParentItem as IModelItemInternal).ConnectSubItem(item);
			}
			SetStateModified();
		}

		void IModelItemCollection.Insert(IModelItem item, int index)
		{
			Insert((T)item, index);
		}

		public void Remove(T item)
		{
			EnsureItemsLoaded();
			if (list.Remove(item))
			{
				if (!isByReference)
				{
					hasDeletedItems = true;
					// An owned item leaves the parent item's source too; a later insert brings it back.
					if (ParentItem is IModelItemInternal)
						(ParentItem as IModelItemInternal).DisconnectSubItem(item, true);
				}
				SetStateModified();
			}
		}

		void IModelItemCollection.Remove(IModelItem item)
		{
			Remove((T)item);
		}

		/// <summary>Empties the collection; with notify the change is reported to the listeners.</summary>
		public void RemoveAll(bool notify)
		{
			EnsureItemsLoaded();
			if (list.Count == 0)
				return;
			List<T> removed = new List<T>(list);
			list.Clear();
			if (!isByReference)
			{
				hasDeletedItems = true;
				if (ParentItem is IModelItemInternal)
				{
					foreach (T item in removed)
						(ParentItem as IModelItemInternal).DisconnectSubItem(item, true);
				}
			}
			SetStateModified();
			if (notify)
				OnChanged();
		}

		public int IndexOf(IModelItem item)
		{
			EnsureItemsLoaded();
			return item is T ? list.IndexOf((T)item) : -1;
		}

		public void MoveTo(IModelItem item, int index)
		{
			int oldIndex = IndexOf(item);
			if (oldIndex < 0 || oldIndex == index)
				return;
			list.RemoveAt(oldIndex);
			list.Insert(Math.Min(index, list.Count), (T)item);
			SetStateModified();
		}

		/// <summary>The item with the identifier (compared as the key mode says) of the type or a type derived from it.</summary>
		public IModelItem GetItemByIdentifier(string identifier, Type type)
		{
			StringComparison comparison = keyMode == ModelItemCollectionKeyMode.Identifier ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			foreach (T item in this)
			{
				if (string.Equals(item.Identifier, identifier, comparison) && (type == null || type.IsInstanceOfType(item)))
					return item;
			}
			return null;
		}

		public IModelItem GetItemByRuntimeId(string runtimeId)
		{
			foreach (T item in this)
			{
				if (item.RuntimeId == runtimeId)
					return item;
			}
			return null;
		}

		/// <summary>Sets the state from the items: Modified when one of them is new or modified or an item was deleted.</summary>
		public void RefreshState()
		{
			bool modified = hasDeletedItems;
			foreach (T item in list)
				modified |= item.State == ModelItemState.Modified || item.State == ModelItemState.NewlyCreated;
			if (modified)
				SetStateModified();
			else
				ResetState(true);
		}

		/// <summary>Sorts the items by their identifiers.</summary>
		public void Sort()
		{
			EnsureItemsLoaded();
			list.Sort(delegate(T x, T y) { return string.Compare(x.Identifier, y.Identifier, StringComparison.OrdinalIgnoreCase); });
		}

		public IEnumerator<T> GetEnumerator()
		{
			EnsureItemsLoaded();
			return new List<T>(list).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region Internal collection members

		public string SourceName { get { return sourceName; } set { sourceName = value; } }

		public Type Type { get { return type; } set { type = value; } }

		public ModelItemCollectionKeyMode KeyMode { get { return keyMode; } }

		public bool IsHidden { get { return isHidden; } set { isHidden = value; } }

		public bool SupportsIntelligentReload { get { return supportsIntelligentReload; } set { supportsIntelligentReload = value; } }

		/// <summary>Reads the items of the attribute from the parent item's source.</summary>
		public void Load(IModelItemAttribute attribute, ReadAttributeValueMode readAttributeValueMode)
		{
			this.attribute = attribute;
			IModelItemInternal parent = ParentItem as IModelItemInternal;
			if (parent == null)
				return;
			bool oldStateLocked = StateLocked;
			loading = true;
			try
			{
				StateLocked = true;
				list.Clear();
				hasDeletedItems = false;
				parent.ReadAttributeValueFromSource(attribute, this, readAttributeValueMode);
				loaded = true;
			}
			finally
			{
				loading = false;
				StateLocked = oldStateLocked;
			}
			if (State != ModelItemState.NewlyCreated)
				State = ModelItemState.SavedAndLoaded;
		}

		public override void EnsureLoaded(bool recursive)
		{
			EnsureItemsLoaded();
			if (recursive)
			{
				foreach (T item in list)
				{
					if (item is AbstractModelItem && !isByReference)
						(item as AbstractModelItem).EnsureLoaded(true);
				}
			}
		}

		private void EnsureItemsLoaded()
		{
			if (loaded || loading || !isPersistent)
				return;
			IModelItem parent = ParentItem;
			if (parent == null || !(parent is IModelItemInternal))
				return;
			IModelItemAttribute owner = attribute;
			if (owner == null)
			{
				foreach (IModelItemAttribute candidate in parent.Attributes)
				{
					if (candidate.IsModelItemCollectionAttribute && (candidate as AbstractAttribute) != null
						&& (candidate as AbstractAttribute).ValueInternal == (object)this)
						owner = candidate;
				}
			}
			if (owner != null && parent.Connected)
				Load(owner, ReadAttributeValueMode.Full);
			else
				loaded = true;
		}

		#endregion

		#region Model item members

		/// <summary>A collection is named by its source name; it has no identifier attribute.</summary>
		public override string Identifier
		{
			get { return sourceName; }
			set { sourceName = value; }
		}

		public override string DisplayIdentifier
		{
			get { return sourceName; }
			set { sourceName = value; }
		}

		/// <summary>The items of the collection and, with PerformRecursive, their sub items.</summary>
		public override IEnumerable GetSubItems(EnumerationMode mode)
		{
			bool recursive = (mode & EnumerationMode.PerformRecursive) != 0;
			bool parentFirst = (mode & EnumerationMode.PerformParentFirst) != 0;
			if (isByReference && (mode & EnumerationMode.ExcludeByReference) != 0)
				yield break;
			foreach (T item in this)
			{
				if (parentFirst || !recursive)
					yield return item;
				if (recursive)
				{
					foreach (object subItem in item.GetSubItems(mode))
						yield return subItem;
				}
				if (!parentFirst && recursive)
					yield return item;
			}
		}

		/// <summary>Equal when both hold the same number of items and each item compares equal with the one at its place.</summary>
		public override bool CompareWith(IModelItem mItem, CopyMode copyMode)
		{
			IModelItemCollection other = mItem as IModelItemCollection;
			if (other == null || other.Count != Count)
				return false;
			for (int i = 0; i < Count; i++)
			{
				IModelItem mine = this[i];
				IModelItem theirs = other[i];
				bool equal = isByReference ? mine.RuntimeId == theirs.RuntimeId || mine.Identifier == theirs.Identifier
					: mine.CompareWith(theirs, copyMode);
				if (!equal)
					return false;
			}
			return true;
		}

		/// <summary>Takes over the items of the other collection: references as they are, owned items cloned as the copy mode says.</summary>
		public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
		{
			IModelItemCollection other = mItem as IModelItemCollection;
			if (other == null || other == this || CompareWith(other, copyMode))
				return false;
			EnsureItemsLoaded();
			list.Clear();
			foreach (IModelItem item in other)
			{
				T newItem = (T)(isByReference || copyMode == CopyMode.ShallowClone ? item : item.Clone(copyMode));
				list.Add(newItem);
				if (!isByReference && newItem is AbstractModelItem)
					(newItem as AbstractModelItem).ParentItem = this;
			}
			SetStateModified();
			return true;
		}

		public override IModelItem Clone(CopyMode copyMode, List<string> shallowCloneAttributeNames)
		{
			ModelItemCollection<T> clone = new ModelItemCollection<T>(keyMode, isByReference);
			clone.type = type;
			clone.sourceName = sourceName;
			clone.isHidden = isHidden;
			clone.supportsIntelligentReload = supportsIntelligentReload;
			foreach (T item in this)
			{
				T newItem = (T)(isByReference || copyMode == CopyMode.ShallowClone ? item : item.Clone(copyMode));
				clone.list.Add(newItem);
				if (!isByReference && newItem is AbstractModelItem)
					(newItem as AbstractModelItem).ParentItem = clone;
			}
			clone.state = state;
			return clone;
		}

		#endregion
	}
}
