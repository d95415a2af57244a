namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Link to a task.
  /// </summary>
  public interface ITaskLink : INodeLink
    {
    /// <summary>
    /// Check ITaskInfo.IsDeleteAllowed, read through GetTaskInfo, before deleting.
    /// </summary>
    void DeleteTask();
    ITaskInfo GetTaskInfo();
    }
  }
