using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// This command can remove BusinessObjects from their collections.
	/// </summary>
	public class DeleteModelItemCommand : AbstractCommand
	{
		/// <summary>
		/// The collection object is removed from.
		/// </summary>
		protected IModelItemCollection modelItemCollection;
		
		bool hasDeletedItems;
		int modelItemIndex; // index in modelItemCollection
		ModelItemState modelItemState = ModelItemState.SavedAndLoaded;
		ModelItemState modelItemStateRecursive = ModelItemState.SavedAndLoaded;

		/// <summary>
		/// Constructor
		/// </summary>
		public DeleteModelItemCommand(IController creator, IModelItemCollection modelItemCollection,
			IModelItem modelItem) : base(creator)
		{
			this.modelItemCollection = modelItemCollection;
			// This recursive state is captured at construction, not at Execute. Unexecute compares
			// it with the state captured at Execute.
			this.modelItemStateRecursive = this.modelItemCollection.GetStateRecursive();
			this.modelItem = modelItem;
			this.commandType = CommandType.Delete;
			this.updateHint = CommandUpdateHint.ModelItemDeleted | CommandUpdateHint.ActionPerformed | CommandUpdateHint.ModelItemsChanged;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~DeleteModelItemCommand()
		{
		}

		/// <summary>
		/// Remove the object from the collection
		/// </summary>
		public override void Execute()
		{
			// Snapshots are taken before Remove, so Unexecute can restore the index, the
			// collection state and the HasDeletedItems flag.
			this.modelItemState = this.modelItemCollection.State;
			this.hasDeletedItems = this.modelItemCollection.HasDeletedItems;
			this.modelItemIndex = this.modelItemCollection.IndexOf(this.modelItem);
			this.modelItemCollection.Remove(this.modelItem);
			// We pass an identifier rather than an index, because insert passes back the dynamically
			// inserted IObject, as Collections are sorted dynamically.
			this.modelItemCollection.OnRemoved(this.modelItem);
			// Since we keep the item in the DeleteItems collection we have to make sure it is not
			// written to the ODBC cache
			this.modelItemCollection.HasDeletedItems = true;
		}

		/// <summary>
		/// Insert object back into collection
		/// </summary>
		public override void Unexecute()
		{
			// Reinserts at the index captured at Execute. This assumes the collection has not been
			// reordered since then.
			this.modelItemCollection.Insert(this.modelItem, this.modelItemIndex);
			// We pass an identifier rather than an index, because insert passes back the dynamically
			// inserted IModelItem, as Collections are sorted dynamically.
			this.modelItemCollection.OnAdded(this.modelItem);

			// We don't reset parent state. Setting a ModelItemCollection only sends events to the parent if the
			// state is different. Having the save parent state, will make sure the parent is always even
			// if setting the collection state to some other state (for example New Added) results in the parent
			// state becoming new modified.
			if (this.modelItemState == this.modelItemStateRecursive)
			{
				// The collection state is restored only when it matched the recursive state at
				// construction. Otherwise the current state is left alone, so the parent is not
				// forced into a wrong state.
				this.modelItemCollection.State = this.modelItemState;
			}

			// Make sure to have it back in its original state
			this.modelItemCollection.HasDeletedItems = this.hasDeletedItems;
		}

		/// <summary>
		/// Informative text
		/// </summary>
		public override string Description
		{
			get
			{
				return IXCafe.FormatString("DeleteModelItemCommand.Description",
					this.Text, this.ModelItem.DisplayIdentifier,
					this.modelItemCollection.ParentItem.TypeText, this.modelItemCollection.ParentItem.DisplayIdentifier);
			}
		}

		/// <summary>
		/// Get the parent
		/// </summary>
		public IModelItemCollection ModelItemCollection
		{
			get { return this.modelItemCollection; }
		}
	}
}
