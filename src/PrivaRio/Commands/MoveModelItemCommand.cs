using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// This command can remove and object from its collection and re-insert/add it somewhere else in the same collection
	/// </summary>
	public class MoveModelItemCommand : AbstractCommand
	{
		/// <summary>
		/// The collection the object is added to.
		/// </summary>
		private IModelItemCollection modelItemCollection;
		private int newIndex;
		private int oldIndex;		
		ModelItemState oldState;
		private int oldUIIndex = -1;
		private int newUIIndex = -1;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="creator"></param>
		/// <param name="modelItemCollection"></param>
		/// <param name="modelItem"></param>
		/// <param name="newIndex"></param>
		/// <param name="oldUIIndex"></param>
		/// <param name="newUIIndex"></param>
		public MoveModelItemCommand(IController creator, IModelItemCollection modelItemCollection, IModelItem modelItem,
			int newIndex, int oldUIIndex, int newUIIndex) 
			: base(creator)
		{
			this.modelItemCollection = modelItemCollection;
			this.modelItem = modelItem;
			this.newIndex = newIndex;
			this.oldUIIndex = oldUIIndex;
			this.newUIIndex = newUIIndex;
			text = IXCafe.FormatString("MoveModelItemCommand.Text", this.modelItem.DisplayIdentifier, 
				modelItemCollection.ParentItem.DisplayIdentifier);
			// Moves are tagged CommandType.Create, not a move type; code that filters on
			// CommandType sees them as creates.
			this.commandType = CommandType.Create;
			updateHint = CommandUpdateHint.ModelItemMoved | CommandUpdateHint.ModelItemsChanged | CommandUpdateHint.ActionPerformed;
			// The collection state is captured at construction and restored on Unexecute, so a
			// move leaves the dirty state unchanged.
			this.oldState = this.modelItemCollection.State;
		}

		/// <summary>
		/// Add the object to the collection.
		/// </summary>
		public override void Execute()
		{
			// The old index is taken at execute time, not at construction, so a redo records the
			// current position.
			oldIndex = modelItemCollection.IndexOf(this.modelItem);
			modelItemCollection.MoveTo(this.modelItem, this.newIndex);
			modelItemCollection.OnChanged();
		}

		/// <summary>
		/// Remove the object from the collection
		/// </summary>
		public override void Unexecute()
		{
			modelItemCollection.MoveTo(this.modelItem, this.oldIndex);
			modelItemCollection.OnChanged();
			// Need to reset the oldState of modelItemCollection
			this.modelItemCollection.State = this.oldState;
		}

		/// <summary>
		/// Get the collection
		/// </summary>
		public IModelItemCollection ModelItemCollection
		{
			get { return modelItemCollection; }
		}

		/// <summary>
		/// Get the new index
		/// </summary>
		public int NewIndex
		{
			get { return newIndex; }
		}

		/// <summary>
		/// Get old UI index
		/// </summary>
		public int OldUIIndex
		{
			get { return this.oldUIIndex; }
		}

		/// <summary>
		/// Get new UI Index
		/// </summary>
		public int NewUIIndex
		{
			get { return this.newUIIndex; }
		}
	}
}
