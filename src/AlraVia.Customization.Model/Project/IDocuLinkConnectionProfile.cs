using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project connection parameter for a connector.
	/// </summary>
	public interface IDocuLinkConnectionProfile : IModelItem
	{
		/// <summary>
		/// Connector type that this profile configures.
		/// </summary>
		IDocuLinkConnectorInfo ConnectorInfo { get; set; }
	}
}
