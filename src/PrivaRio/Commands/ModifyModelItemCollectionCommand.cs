using System;
using System.Collections;
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// This command is used to fine-grain collections i.e. so that rollback is possible,
	/// A collection is copies, every time is modified.
	/// If the modification results in a different collection, this command can be supplied
	/// with such modification to support undo the changes.
	/// </summary>
	public class ModifyModelItemCollectionCommand : AbstractCommand
	{
		protected IModelItem modelItemNew;
		protected IModelItem modelItemOld;
		protected System.Collections.ArrayList removedModelItems = new ArrayList();
		protected System.Collections.ArrayList addedModelItems = new ArrayList();
		/// <summary>
		/// Keyed by HashKey. Two removed items with the same HashKey overwrite each other's index.
		/// </summary>
		protected Dictionary<string, int> removedModelItemsIndexMap;
		/// <summary>
		/// This map is never filled in this class, so Execute always appends added items unless a
		/// subclass fills it.
		/// </summary>
		protected Dictionary<string, int> addedModelItemsIndexMap;

		/// <summary>
		/// Construcor, set old and new IModelItemCollection
		/// </summary>
		/// <param name="text"></param>
		/// <param name="creator"></param>
		/// <param name="modelItemOld"></param>
		/// <param name="modelItemNew"></param>
		public ModifyModelItemCollectionCommand(string text, IController creator, IModelItem modelItemOld, IModelItem modelItemNew) : base(creator)
		{
			this.text = text;
			this.Init(modelItemOld, modelItemNew);
		}

		/// <summary>
		/// Construcor, set old and new IModelItemCollection
		/// </summary>
		/// <param name="creator"></param>
		/// <param name="modelItemOld"></param>
		/// <param name="modelItemNew"></param>
		protected ModifyModelItemCollectionCommand(IController creator, IModelItem modelItemOld, IModelItem modelItemNew)
			: base(creator)
		{
			this.Init(modelItemOld, modelItemNew);
		}

		void Init(IModelItem modelItemOld, IModelItem modelItemNew)
		{
			this.modelItemNew = modelItemNew;
			this.modelItemOld = modelItemOld;
			// The old collection is the instance being modified; the new collection serves only as
			// the source for the diff.
			this.modelItem = modelItemOld;
			this.commandType = CommandType.Modify;
			// The attribute should never be changed because it includes dual purpose (refresh detailsand also reset selections of details)
			this.UpdateHint = CommandUpdateHint.ModelItemModified | CommandUpdateHint.ModelItemsChanged | CommandUpdateHint.ActionPerformed;
			// Find out the difference between the two collections
			this.DiffModelItemCollections(modelItemOld as IModelItemCollection, modelItemNew as IModelItemCollection);
			// Get the indices of the removed model items
			if (this.removedModelItems.Count > 0)
			{
				this.removedModelItemsIndexMap = new Dictionary<string, int>();
				foreach (IModelItem modelItem in this.removedModelItems)
				{
					// Indices are taken from the original collection before any change. Unexecute
					// reinserts in removal order, which gives the original positions only if the
					// indices ascend.
					int index = (modelItemOld as IModelItemCollection).IndexOf(modelItem);
					this.removedModelItemsIndexMap[modelItem.HashKey] = index;
				}
			}
			// The indices of added model items are the end of the collection
		}

		IModelItemCollection ModelItemCollection { get { return this.modelItem as IModelItemCollection; } }

		/// <summary>
		/// Descendants can implement this
		/// </summary>
		public override void Execute()
		{
            // First add objects
            foreach (IModelItem item in this.addedModelItems)
			{
				// If the items have been removed 
                if (this.addedModelItemsIndexMap != null && this.addedModelItemsIndexMap.ContainsKey(item.HashKey))
				{
					// We need to find the place where duplicate was added originally.
                    int index = this.addedModelItemsIndexMap[item.HashKey];
					// index may equal Count, which means inserting at the end.
					if (0 <= index && index <= this.ModelItemCollection.Count)
					{
                        this.ModelItemCollection.Insert(item, index);
					}
					else
					{
						// Shouldn't occur unless something is very wrong
                        this.ModelItemCollection.Add(item);
					}
				}
				else
				{
                    this.ModelItemCollection.Add(item);
				}
			}

            // Then remove items
			foreach (IModelItem item in this.removedModelItems)
			{
                // Adds run before removes, so indices stored for added items refer to the
                // collection while removed items are still present.
                this.ModelItemCollection.Remove(item);
			}
			this.modelItem.OnChanged();
		}

		/// <summary>
		/// Descendants can implement this
		/// </summary>
		public override void Unexecute()
		{
            // Add back deleted items
			foreach (IModelItem modelItem in this.removedModelItems)
			{
				// Throws KeyNotFoundException if the map is null or the key is missing; that
				// happens when a subclass fills removedModelItems differently.
				int index = this.removedModelItemsIndexMap[modelItem.HashKey];
				if (0 <= index)
				{
                    this.ModelItemCollection.Insert(modelItem, index);
				}
				else
				{
					// Shouldn't occur unless something is very wrong
                    this.ModelItemCollection.Add(modelItem);
				}
			}

            // Remove added items
			foreach (IModelItem modelItem in this.addedModelItems)
			{
                this.ModelItemCollection.Remove(modelItem);
			}
			this.modelItem.OnChanged();
		}

		/// <summary>
		/// Iterate the original collection and find out which objects don't exist in the new
		/// and the new collection and find out which objects don't exist in the original
		/// </summary>
		/// <param name="modelItemCollectionOriginal"></param>
		/// <param name="modelItemCollectionChanged"></param>
		protected virtual void DiffModelItemCollections(IModelItemCollection modelItemCollectionOriginal, IModelItemCollection modelItemCollectionChanged)
		{
			// Compare by identifier
			foreach (IModelItem modelItem in modelItemCollectionOriginal)
			{
				// Items are matched on identifier and runtime type, not on reference. Changed
				// properties of a matched item are not detected.
				if (modelItemCollectionChanged.GetItemByIdentifier(modelItem.Identifier, modelItem.GetType()) == null)
				{
                    this.removedModelItems.Add(modelItem);
				}
			}
			foreach (IModelItem modelItem in modelItemCollectionChanged)
			{
				if (modelItemCollectionOriginal.GetItemByIdentifier(modelItem.Identifier, modelItem.GetType()) == null)
				{
                    this.addedModelItems.Add(modelItem);
				}
			}
		}

		/// <summary>
		/// Descendants can implement this
		/// </summary>
		/// <returns></returns>
		public System.Collections.ArrayList AddedModelItemsAsArrayList
		{
			get { return this.addedModelItems; }
		}

		/// <summary>
		/// Descendants can implement this
		/// </summary>
		/// <returns></returns>
		public System.Collections.ArrayList RemovedModelItemsAsArrayList
		{
			get { return this.removedModelItems; }
		}
	}
}
