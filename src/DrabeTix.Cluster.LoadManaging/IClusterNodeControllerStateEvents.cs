/*
 * Declares the events a cluster node controller's state machine takes: lookup progress and results
 * for a node, node registration, operation start and finish, close or reset, settings changes, and
 * suspend and release.
 */
namespace DrabeTix.Cluster
{
 /// <summary>
 /// Events im ClusterNodeControllerState 
 /// </summary>
 internal interface IClusterNodeControllerStateEvents 
 {
  void LookupStartup(IClusterNode innerClusterNode);
  void LookupSucceeded(IClusterNode innerClusterNode);
  void LookupOffline(IClusterNode innerClusterNode);
  void LookupFailed(IClusterNode innerClusterNode, object o);
  void RegisterClusterNode(IClusterNode clusterNode);
  void OperationStarted(Operation operation);
  void OperationFinished(Operation operation);
  void Close();
  void Reset();
  void EndClose(CloseMode mode);
  void ChangeSettings(ClusterNodeSettings settings);
  void Suspend();
  void Release();
 }
}
