using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project custom connection manager.
	/// </summary>
    public interface IDocuLinkConnectionManager : IModelItem
    {
        /// <summary>
        /// Gets the collection of connector infos.
        /// </summary>
        IModelItemCollection<IDocuLinkConnectorInfo> ConnectorInfos { get; }

        /// <summary>
        /// Gets the collection of connections.
        /// </summary>
        IModelItemCollection<IDocuLinkConnection> Connections { get; }


        /// <summary>
        /// Builds a connector from a profile and the given configuration parameters.
        /// </summary>
        IDocuLinkConnector CreateConnector(IDocuLinkConnectionProfile connectionProfile, IModelItemCollection configParameters);

        /// <summary>
        /// Gets a connector info by specifying the class-name of the connector.
        /// </summary>
        /// <param name="className">class-name of the connector</param>
        IDocuLinkConnectorInfo GetConnectorInfo(string className);
    }
}
