namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Link to a task definition.
  /// </summary>
  public interface ITaskDefinitionLink : INodeLink
    {
    /// <summary>
    /// Its only member; this link offers no update or delete.
    /// </summary>
    ITaskDefinitionInfo GetTaskDefinitionInfo();
    }
  }
