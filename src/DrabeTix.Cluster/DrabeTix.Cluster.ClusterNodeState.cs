/*
 * Enumerates nine named states for a cluster node, from Off through End; only the names are
 * defined here.
 */
namespace DrabeTix.Cluster
{
  public enum ClusterNodeState {
    Off,
    Ready,
    Processing,
    Suspended,
    Error,
    Offline,
    Blocked,
    Closing,
    End
  }
}
