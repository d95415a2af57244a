using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents an Project external data dictionary.
	/// </summary>
	public interface IExternalDataDictionary: IModelItem
	{
		/// <summary>
		/// Names the repository, as a string, from which ExternalEntityTypes are read.
		/// </summary>
		string Repository { get; set; }
		string ArchiveId { get; set; }

		IModelItemCollection<IEntityType> ExternalEntityTypes { get; }
	}

}
