using System;

namespace Scan.Configuration
{
  /// <summary>
  /// Provides methods for connecting client to server.
  /// </summary>
  public static class LinkConfigurationHandler
  {
    /// <summary>
    /// Create uri to dispatcher, based on server uri string from registry. 
    /// </summary>
    /// <param name="serverName">Server name.</param>
    /// <param name="serverPort">Server port.</param>
    /// <returns>Dispatcher uri.</returns>
    public static string GetUri(string serverName, string serverPort)
    {
      var settings = new OCCRegistrySettings(RegistrySettingsScope.Export);
      return (GetUri(serverName, serverPort, settings.OCCServerProtocol));
    }

    /// <summary>
    /// Create uri to dispatcher, based on server uri string from registry. 
    /// </summary>
    /// <param name="serverName">Server name.</param>
    /// <param name="serverPort">Server port.</param>
    /// <param name="serverProtocol">Protocol used to connect to server.</param>
    /// <returns>Dispatcher uri.</returns>
    public static string GetUri(string serverName, string serverPort, OCCRegistrySettings.OCCProtocol serverProtocol)
    {
      var uri = string.Empty;
      try
      {
        uri = OCCRegistrySettings.GetConfigServerUri(serverProtocol);
        return (string.Format(uri, serverName, serverPort));
      }
      catch (Exception ex)
      {
        throw new Exception(string.Format(Scan.Configuration.Properties.Resources.InvalidRegistryUri0Details1, uri, ex.Message));
      }
    }
  }
}
