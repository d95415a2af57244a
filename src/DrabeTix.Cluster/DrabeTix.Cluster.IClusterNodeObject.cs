/*
 * Declares an object that is initialised with an operation type, can be closed, and reports a
 * document count.
 */
namespace DrabeTix.Cluster
{
  public interface IClusterNodeObject {
    OperationType OperationType { get; set; }

    void Init(OperationType operationType);
    void Close();

    uint DocumentCount { get; }
  }
}
