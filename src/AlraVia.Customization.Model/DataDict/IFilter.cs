/*
 * Declares the contract for a filter linked to an entity type, with its order, operation code,
 * configuration and action-handler names in plain and display forms, and an audit flag.
 */
using AlraVia.Cafe.Model;
using System.Collections;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a filter definition which is linked to an entity type.
	/// </summary>
	public interface IFilter : IModelItem
	{
		IEntityType LinkedEntityType { get; set; }

		long Order { get; set; }

		long Operation { get; set; }

		string NameOfConfiguration { get; set; }

		string DisplayNameOfConfiguration { get; set; }

		string FilterDescription { get; set; }

		string ActionHandler { get; set; }

		string DisplayActionHandler { get; set; }

		/// <summary>
		/// These are non-generic lists, so the types of their elements are not checked at compile
		/// time.
		/// </summary>
		IList Conditions { get; set; }

		IList Parameters { get; set; }

		string ExternalClass { get; set; }

		bool IsAuditFilter { get; set; }

		string DisplayName { get; set; }
	}
}
