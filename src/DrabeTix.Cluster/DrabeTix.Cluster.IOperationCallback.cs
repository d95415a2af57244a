/*
 * Declares the callback passed to BeginInvoke; TestOperation implements it and collects the result
 * there with EndInvoke.
 */
namespace DrabeTix.Cluster
{
  public interface IOperationCallback {
    void OperationCallback(IOperation operation);
  }
}
