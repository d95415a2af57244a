using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
	/// Represents a configuration parameter type.
	/// </summary>
    public interface IDocuLinkConfigParameterType : IModelItem
    {
        /// <summary>
        /// Indicates whether the value type of the parameter is
        /// string, integer, decimal, date or time.
        /// </summary>
        DocuLinkDataType DocuLinkDataType { get; set; }

        /// <summary>
        /// Creates a configuration parameter for a configuration parameter type.
        /// </summary>
        IDocuLinkConfigParameter CreateConfigParameter();
    }

}
