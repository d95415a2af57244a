/*
 * Declares an operation that runs a named method either synchronously through Invoke or
 * asynchronously through BeginInvoke and EndInvoke, optionally with a callback, and that can be
 * cancelled and queried for state, completion, failure and properties.
 */
namespace DrabeTix.Cluster
{
  public interface IOperation {
    void BeginInvoke(string methodName, object[] parameters, IOperationCallback callback);
    void BeginInvoke(string methodName, object[] parameters, IOperationCallback callback, bool oneWay);
    object EndInvoke();
    object Invoke(string methodName, object[] parameters);
    void Cancel();

    IOperationCallback Callback { set; }
    OperationState State { get; }
    bool IsComplete { get; }
    bool HasFailed { get; }
    OperationProperties Properties { get; }
    OperationType OperationType { get; }
  }
}
