/*
 * Declares the application contract that clients reach to create single and batch operations,
 * query and list them, manage operation types and cluster-node settings, trigger dispatching and
 * count dispatches, shut down, and suspend, resume or reset work for several operation type names
 * in one call. It extends ICreateOperation, so the CreateOperation overload with timeout and
 * priority and the operation-type getter and setter come from that base. TestOperation casts its
 * remote proxy to that base interface to create its operations.
 */
namespace DrabeTix.Cluster
{
  using System;

  public interface IApplication : ICreateOperation
  {
    // Operations
    IOperation CreateOperation(string operationTypeName, object tag, string clientID, string label);
    IOperation CreateOperation(string operationTypeName, object tag, string clientID, string label, string method, object[] parameters);
    IOperation[] SelectOperations(string query);
    OperationCollection Operations { get; }
    OperationPropertiesCollection OperationsProperties { get; }
    IBatchOperation CreateBatchOperation(object tag, string clientID, string label);
    IBatchOperation CreateBatchOperation(object tag, string clientID, string label, TimeSpan timeout, int priority);

    // OperationTypes
    OperationTypeDictionary OperationTypes { get; set; }

    // ClusterNodes
    ClusterNodeCollection ClusterNodes { get; }
    ClusterNodePropertiesCollection ClusterNodesProperties { get; }
    ClusterNodeDictionary ClusterNodeSettings { get; set; }

    // Operation dispatching
    IDispatcher Dispatcher { get; }
    void Dispatch();
    long DispatchCount { get; }

    // Shutdown
    void Shutdown();

    // ApplicationPropertiesService
    string DisplayName { get; }
    string Version { get; }

    // suspend, resume, reset
    void Suspend(string[] operationTypeNames);
    void Resume(string[] operationTypeNames);
    void Reset(string[] operationTypeNames);


    // History
    LogMessageCollection History { get; }
  }
}
