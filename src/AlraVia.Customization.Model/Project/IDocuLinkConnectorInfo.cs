using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project custom connector information.
	/// </summary>
	public interface IDocuLinkConnectorInfo : IModelItem
	{
        /// <summary>
        /// The lookup key used by GetConnectorInfo.
        /// </summary>
        string ClassName { get; set; }
		string Name { get; set; }
		string Description { get; set; }
        /// <summary>
        /// Parameter types from which connector config parameters are created.
        /// </summary>
        IModelItemCollection<IDocuLinkConfigParameterType> ConfigProperties { get; }
    }
}
