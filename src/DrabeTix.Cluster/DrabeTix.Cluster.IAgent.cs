/*
 * Declares an agent that hands out cluster nodes, either from type, assembly and construction
 * strings or from a settings object, closes them by Guid with a timeout, and answers pings; its
 * base interface adds node registration by URL and Guid.
 */
namespace DrabeTix.Cluster
{
  using System;

  public interface IAgent : INotifyClusterNode {
    IClusterNode RequestClusterNode(string serviceType, string assembly, string constructionString);
    IClusterNode RequestClusterNode(ClusterNodeSettings settings);
    void CloseClusterNode(Guid guid, TimeSpan timeout);
    void Ping();
  }
}
