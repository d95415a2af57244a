/*
 * Describes one task assignment through get-only properties: its name, its comment, flags for
 * which changes are allowed, and a link for acting on it.
 */
namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Information about a task assignment.
  /// </summary>
  public interface ITaskAssignmentInfo
    {
    ITaskAssignmentLink TaskAssignmentLink       { get; }
    string TaskAssignmentName                    { get; }
    string Comment                               { get; }
    bool IsDeleteAllowed                         { get; }
    bool IsUpdateAllowed                         { get; }
    bool IsUsersChangeAllowed                    { get; }
    bool IsTasksChangeAllowed                    { get; }
    }

  /// <summary>
  /// Adds the assignment's task and user links; IUserTasksLink returns this larger form only from
  /// its lookup by assignment name.
  /// </summary>
  public interface ITaskAssignmentInfoLarge : ITaskAssignmentInfo
    {
    ITaskLink[] TaskLinks                        { get; }
    IUserLink[] UserLinks                        { get; }
    }
  }
