/*
 * Declares an operation that groups other operations, added one at a time through Add and listed
 * through Operations.
 */
namespace DrabeTix.Cluster
{
  public interface IBatchOperation : IOperation {
    void Add(IOperation operation);

    OperationCollection Operations { get; }
  }
}
