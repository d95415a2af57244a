/*
 * Pairs an item state, defaulting to SavedAndLoaded, with a guiRelevant flag defaulting to false.
 */
namespace AlraVia.Cafe.Model
{

	public class ModelItemUndoState
	{
		public ModelItemState	state = ModelItemState.SavedAndLoaded;
		public bool				guiRelevant = false;
	}
}
