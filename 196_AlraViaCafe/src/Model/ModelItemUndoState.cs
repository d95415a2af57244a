namespace AlraVia.Cafe.Model
{
	using AlraVia.Cafe.Logger;
	using AlraVia.Cafe.Framework;
	using AlraVia.Cafe.RefenceData;
	using AlraVia.Cafe.Properties;

	public class ModelItemUndoState
	{
		/// <summary>
		/// Starts as saved and loaded unless a caller assigns otherwise.
		/// </summary>
		public ModelItemState	state = ModelItemState.SavedAndLoaded;
		/// <summary>
		/// False unless set by a caller.
		/// </summary>
		public bool				guiRelevant = false;
	}
}
