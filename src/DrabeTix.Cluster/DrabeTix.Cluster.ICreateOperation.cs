/*
 * Declares operation creation with a timeout and a priority, plus storing and looking up operation
 * types by name; IApplication extends this interface.
 */
namespace DrabeTix.Cluster
{
  using System;

  public interface ICreateOperation {
    IOperation CreateOperation(string operationTypeName, 
      object tag, 
      string clientID, 
      string label,
      TimeSpan timeout, 
      int priority);

    void SetOperationType(string name, OperationType operationType);
    OperationType GetOperationType(string name);
  }
}
