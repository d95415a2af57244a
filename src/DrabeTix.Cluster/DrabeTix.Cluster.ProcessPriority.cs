/*
 * Lists two process priority levels, Normal and BelowNormal.
 */
namespace DrabeTix.Cluster
{
  public enum ProcessPriority {
    Normal,
    BelowNormal
  }
}
