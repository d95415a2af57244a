namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Information about a task definition.
  /// </summary>
  public interface ITaskDefinitionInfo
    {
    ITaskDefinitionLink TaskDefinitionLink { get; }
    string TaskName                        { get; }
    /// <summary>
    /// TaskName and TargetType also appear on ITaskInfo.
    /// </summary>
    string TargetType                      { get; }
    }
  }
