/*
 * Selects how TestOperation invokes: asynchronously with a callback, synchronously, or by polling
 * IsComplete.
 */
namespace DrabeTix.Cluster
{
  public enum InvokeType {
    Asynchron,
    Synchron,
    Poll
  }
}
