using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a connection to a data base for different entity types
	/// </summary>
	public interface IDocuLinkConnection : IModelItem
	{
		/// <summary>
		/// Connector type used by this connection.
		/// </summary>
		IDocuLinkConnectorInfo ConnectorInfo { get; set; }
	}
}
