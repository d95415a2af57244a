using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
	/// Represents a Project configuration parameter.
	/// </summary>
    public interface IDocuLinkConfigParameter : IModelItem
    {
        /// <summary>
        /// Value type follows the DocuLinkDataType of the parameter type.
        /// </summary>
        object Value { get; set;}
    }
}
