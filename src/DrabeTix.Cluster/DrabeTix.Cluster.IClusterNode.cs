/*
 * Declares the remote contract of a cluster node: its Guid, name, settings and work directory, its
 * current operation, lifecycle calls such as Init, Suspend, Release, Reset and Close, and access
 * to its last error.
 */
namespace DrabeTix.Cluster
{
  using System;
  using System.Runtime.Remoting.Messaging;

  // ClusterNode interface
  public interface IClusterNode {
    Guid Guid { get; }
    string Name { get; }
    ClusterNodeSettings Settings { get; }
    string ServiceType { get; }
    OperationType OperationType { get; set; }
    IOperation Operation { get; }
    IOperation CreateOperation(string operationTypeName);
    IOperation CreateOperation(string operationTypeName, object tag, string clientID, string label,
      TimeSpan timeout, int priority);
    /// <summary>
    /// OneWay means a remote caller does not wait for Close to return and does not receive
    /// exceptions thrown by it.
    /// </summary>
    [OneWay]
    void Close();
    void Suspend();
    void Release();
    void Lookup();
    void Reset();
    void Ping();
    string WorkDir { get; }
    Exception GetError();
    void Init(ClusterNodeSettings settings);
  }
}
