/*
 * Moves a chosen set of items within one collection to its top or bottom, or up or down by a fixed
 * step, and can move them back. The constructor records each item's current index twice: in an
 * array, in the order the items are given, and in a table keyed by that index. Execute and
 * Unexecute walk the array and use the table to find each item. Both end with OnChanged, and
 * Unexecute also restores the collection state captured at construction.
 */
using System;
using System.Collections;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// This command can move a number of objects to the top or bottom
	/// of their collection.
	/// </summary>
	public class MoveModelItemsCommand : AbstractCommand
    {
        private IModelItemCollection modelItemCollection;
        /// <summary>
        /// Maps each item's index at construction time to the item; Hashtable.Add throws if two
        /// items report the same index.
        /// </summary>
        Hashtable movedModelItems = new Hashtable();
        int indexMove;
        ModelItemMoveDirection moveDirection;
        /// <summary>
        /// Original indices, in the iteration order of the items to move; undo sends each item back
        /// to its entry here.
        /// </summary>
        int[] movedIndices;
        ModelItemState oldState;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="creator"></param>
		/// <param name="modelItems"></param>
		/// <param name="modelItemsToMove"></param>
		/// <param name="moveDirection"></param>
		/// <param name="indexMove"></param>
		public MoveModelItemsCommand(IController creator, IModelItemCollection modelItems, IModelItemCollection modelItemsToMove,
            ModelItemMoveDirection moveDirection, int indexMove)
            : base(creator)
        {
            this.modelItemCollection = modelItems;
            this.modelItem = modelItemsToMove;
            this.moveDirection = moveDirection;
            this.indexMove = indexMove;

			this.text = IXCafe.FormatString("MoveModelItemsCommand.Text", 
				modelItemCollection.ParentItem.Identifier);

			movedIndices = new int[modelItemsToMove.Count];
			int i = 0;
			foreach (IModelItem modelItem in modelItemsToMove)
			{
				int index = modelItemCollection.IndexOf(modelItem);
				movedModelItems.Add(index, modelItem);
				movedIndices[i++] = index;
			}

			this.commandType = CommandType.Create;
			// The attribute should never be changed because it includes dual purpose (refresh details and also reset selections of details)
			this.updateHint = CommandUpdateHint.ModelItemMoved | CommandUpdateHint.ModelItemsChanged | CommandUpdateHint.ActionPerformed;
			// Captured before any move so Unexecute can put the collection state back.
			this.oldState = this.modelItemCollection.State;
        }

		/// <summary>
		/// Move per arguments
		/// </summary>
		public override void Execute()
        {
            if (moveDirection == ModelItemMoveDirection.Bottom)
			{
				// Targets are handed out from the last slot downward while the array is walked
				// from its end, e.g. with Count 5 and indices {1, 3} the item from 3 goes to 4,
				// then the item from 1 to 3.
				int currentItemIndex = modelItemCollection.Count - 1;

				// Move bottom to top
				for (int i = (movedIndices.Length - 1); 0 <= i; i--)
				{
					int index = movedIndices[i];
					IModelItem modelItem = movedModelItems[index] as IModelItem;
                    modelItemCollection.MoveTo(modelItem, currentItemIndex--);
				}
            }
            else if (moveDirection == ModelItemMoveDirection.Top)
            {
                // Move top to bottom
                int currentItemIndex = 0;
                for (int i = 0; i < movedIndices.Length; i++)
				{
					int index = movedIndices[i];
					IModelItem modelItem = movedModelItems[index] as IModelItem;
                    modelItemCollection.MoveTo(modelItem, currentItemIndex++);
				}
            }
            else if (moveDirection == ModelItemMoveDirection.Down)
            {
                // Walked from the end so each item is sent to its original index plus indexMove,
                // later entries first; Up mirrors this going forward.
                for (int i = (movedIndices.Length - 1); 0 <= i; i--)
                {
					int index = movedIndices[i];
					IModelItem modelItem = movedModelItems[index] as IModelItem;
                    modelItemCollection.MoveTo(modelItem, index + this.indexMove);
                }
            }
            else if (moveDirection == ModelItemMoveDirection.Up)
            {
				for (int i = 0; i < movedIndices.Length; i++)
				{
					int index = movedIndices[i];
					IModelItem modelItem = movedModelItems[index] as IModelItem;
                    modelItemCollection.MoveTo(modelItem, index - this.indexMove);
				}
			}
			modelItemCollection.OnChanged();
        }

		/// <summary>
		/// Move per arguments in reverse
		/// </summary>
		public override void Unexecute()
		{
			if (moveDirection == ModelItemMoveDirection.Top || moveDirection == ModelItemMoveDirection.Up)
			{
				// Reverses the forward walk of Top and Up: with indices {1, 3} the item from 3 is
				// sent back to 3 before the item from 1 goes back to 1.
				for (int i = movedIndices.Length - 1; i >= 0; i--)
				{
					int index = movedIndices[i];
					IModelItem modelItem = movedModelItems[index] as IModelItem;
					modelItemCollection.MoveTo(modelItem, index);
				}
			}
			else
			{
				// Bottom and Down were walked from the end, so undo walks forward; the table's
				// count equals the array length because Add rejects duplicate keys.
				for (int i = 0; i < movedModelItems.Count; i++)
				{
					int index = movedIndices[i];
					IModelItem modelItem = movedModelItems[index] as IModelItem;
					modelItemCollection.MoveTo(modelItem, index);
				}
			}
			modelItemCollection.OnChanged();
			// Need to reset the oldState of modelItemCollection
			this.modelItemCollection.State = this.oldState;
		}
    }
}
