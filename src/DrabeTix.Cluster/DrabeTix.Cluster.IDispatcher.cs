/*
 * Declares a dispatcher that hands operation properties to a requesting cluster node and takes
 * them back, optionally suspended, and that stops, continues, suspends or resumes work by
 * operation type name.
 */
namespace DrabeTix.Cluster
{
  public interface IDispatcher {
    OperationProperties RequestOperation(IClusterNode clusterNode);
    void ReturnOperation(IClusterNode clusterNode, OperationProperties operationProperties,
      bool suspend);
    void Continue();
    void Stop();
    void Suspend(string[] operationTypeNames);
    void Resume(string[] operationTypeNames);
  }
}
