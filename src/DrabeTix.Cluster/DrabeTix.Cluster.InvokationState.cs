/*
 * Lists the invocation stages TestOperation records, each paired with one timestamp field in its
 * Timings struct.
 */
namespace DrabeTix.Cluster
{
  public enum InvokationState {
    Creating,
    Created,
    Invoking,
    InvokationError,
    Invoked,
    Returned,
    StoppedWithError,
    Stopped
  }
}
