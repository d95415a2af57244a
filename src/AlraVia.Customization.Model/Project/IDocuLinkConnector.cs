/*
 * Declares a custom connector's contract, with its configuration parameters, property types,
 * entity container type, one property type marked as distinct, a fetch limit and a flag for
 * showing it only as a folder.
 */
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project custom connector.
	/// </summary>
	public interface IDocuLinkConnector : IModelItem
	{
		IModelItemCollection<IDocuLinkConfigParameter> ConfigParameters { get; }

        IModelItemCollection<IDocuLinkPropertyType> DocuLinkPropertyTypes { get; }

		IEntityContainerType EntityContainerType{ get; set; }

        /// <summary>
        /// Nothing in this interface requires this value to be one of the DocuLinkPropertyTypes.
        /// </summary>
        IDocuLinkPropertyType DistinctDocuLinkPropertyType { get; set; }

		long InternalDistinctFetchLimit { get; set; }

		bool ShowOnlyAsFolder { get; set; }
	}
}
