/*
 * Describes one task, as returned by CreateTask or GetTaskInfos, with its name, target type,
 * target and permission flags.
 */
namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Information about a task.
  /// </summary>
  public interface ITaskInfo
    {
    ITaskLink TaskLink           { get; }
    string TaskName              { get; }
    string TargetType            { get; }
    string Target                { get; }
    bool IsDeleteAllowed         { get; }
    bool IsUpdateAllowed         { get; }
    }
  }
