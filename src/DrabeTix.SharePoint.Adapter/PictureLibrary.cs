namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>
	/// Represents a picture library.
	/// </summary>
	public class PictureLibrary : DocumentLibrary
	{
		internal PictureLibrary() { }

		/// <summary>
		/// Gets the item infos for an image library
		/// </summary>
		/// <param name="itemIDs">The item ids.</param>
		/// <param name="itemNames">The item names.</param>
		public override void GetItemInfos(out string[] itemIDs, out string[] itemNames)
		{
			// Picture library items take their names from the ows_NameOrTitle property.
			GetItemInfos(SP_NameOrTitle, out itemIDs, out itemNames);
		}
	}
}
