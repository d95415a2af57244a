using System.Collections;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// ModelItemUndoStates store states of model items for undo operations.
	/// </summary>
	public class ModelItemUndoStates
	{
		/// <summary>
		/// Keyed by RuntimeId, so each item has at most one remembered state.
		/// </summary>
		private Hashtable statesMap = new Hashtable();

		/// <summary>
		/// Remember state of given <see cref="ModelItem"/> object.
		/// </summary>
		/// <param name="modelItem">ModelItem object to remember the state.</param>
		/// <param name="state">State to remember</param>
		/// <param name="guiRelevant">True if the gui must update based on this change.</param>
		public void RememberState(IModelItem modelItem, ModelItemState state, bool guiRelevant)
		{
			ModelItemUndoState undoState = statesMap[modelItem.RuntimeId] as ModelItemUndoState;
			if (null == undoState)
			{
				undoState = new ModelItemUndoState();
				statesMap.Add(modelItem.RuntimeId, undoState);				
			}
			undoState.guiRelevant = guiRelevant;
			undoState.state = state;
		}

        /// <summary>
		/// Remember state of given <see cref="ModelItem"/> object.
		/// </summary>
		/// <param name="modelItem">ModelItem object to remember the state.</param>
		/// <param name="state">State to remember</param>
		/// <param name="guiRelevant">True if the gui must update based on this change.</param>
		/// <param name="update">True if an already remembered state is overwritten.</param>
        public void RememberState(IModelItem modelItem, ModelItemState state, bool guiRelevant, bool update)
        {
            // When update is false the first remembered state wins, so undo returns to the
            // earliest state.
            ModelItemUndoState undoState = statesMap[modelItem.RuntimeId] as ModelItemUndoState;
            if (null == undoState)
            {
                undoState = new ModelItemUndoState();
                statesMap.Add(modelItem.RuntimeId, undoState);
                undoState.guiRelevant = guiRelevant;
                undoState.state = state;
            }
            else if (update)
            {
                undoState.guiRelevant = guiRelevant;
                undoState.state = state;
            }
        }

        /// <summary>
        /// Restore a previously remembered state of a given <see cref="ModelItem"/> object.
        /// </summary>
        /// <param name="modelItem">ModelItem object to restore state.</param>
        public void RestoreState(IModelItem modelItem)
        {
            ModelItemUndoState undoState = statesMap[modelItem.RuntimeId] as ModelItemUndoState;
            if (null != undoState)
            {
                ModelItemState state = undoState.state;
                // Once the item has left New, restoring New would make it count as unsaved again,
                // so it is treated as saved instead.
                if ((state == ModelItemState.NewlyCreated) && (modelItem.State != ModelItemState.NewlyCreated))
                {
                    // make sure the model item is not considered 'new'
                    state = ModelItemState.SavedAndLoaded;
                }
                modelItem.State = state;

                if (undoState.guiRelevant)
                {
                    modelItem.OnChanged();
                }
            }
        }

        /// <summary>
        /// Returns null when no state has been remembered for the item.
        /// </summary>
        public ModelItemUndoState GetState(IModelItem modelItem)
        {
            return statesMap[modelItem.RuntimeId] as ModelItemUndoState;
        }
    }
}
