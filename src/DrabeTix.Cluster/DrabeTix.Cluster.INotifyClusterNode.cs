/*
 * Declares how cluster nodes register with a URL and a Guid and unregister with the URL alone.
 */
namespace DrabeTix.Cluster
{
  using System;
  public interface INotifyClusterNode {
    void RegisterClusterNode(string clusterNodeUrl, Guid guid);
    void UnregisterClusterNode(string clusterNodeUrl);
  }
}
