using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// IArchiveStoredItem
    /// </summary>
	public interface IArchiveStoredItem : IModelItem
    {
        /// <summary>
        /// Gets or sets the ArchiveId
        /// </summary>
        string ArchiveId { get; set; }
    }
}
