/*
 * Exposes the operation types and cluster nodes of a configuration as dictionaries with getters
 * only.
 */
namespace DrabeTix.Cluster
{
  public interface IConfiguration {
    OperationTypeDictionary OperationTypes { get; }
    ClusterNodeDictionary ClusterNodes { get; }
  }
}
