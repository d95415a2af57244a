/*
 * Lists six named operation states, from Ready through End, as reported by IOperation.State.
 */
namespace DrabeTix.Cluster
{
  public enum OperationState {
    Ready,
    Pending,
    Processing,
    OK,
    Error,
    End
  }
}
