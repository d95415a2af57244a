using System;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents an External Data Dictionary Object (DDO)
	/// </summary>
	public interface IExternalDDO:  IModelItem
	{
		/// <summary>
		/// Identifies the archive that holds the external dictionary object.
		/// </summary>
		string ArchiveId { get; set; }
		string DisplayName { get; set; }

		/// <summary>
		/// Gets the external repository connection information.
		/// </summary>
		IExternalRepository ExternalRepository { get; }

		/// <summary>
		/// Checks internal version information.
		/// </summary>
		bool IsReadCompatible { get;  }

		/// <summary>
		/// All repositories known to this object; ExternalRepository is the one in use.
		/// </summary>
		IModelItemCollection<IExternalRepository> ExternalRepositories { get; }

		IModelItemCollection<IExternalDataDictionary> ExternalDataDictionaries { get; }

		/// <summary>
		/// Gets the external data dictionary.
		/// </summary>
		IExternalDataDictionary ExternalDataDictionary { get; }

		/// <summary>
		/// Refreshes the stored version data that IsReadCompatible checks.
		/// </summary>
		void UpdateVersionInformation();
	}

}
