/*
 * Root link for task assignments: it switches the feature on or off, lists task definitions, and
 * creates and lists tasks, users and assignments, each Create call returning the new item's info
 * object.
 */
namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Interface for a task assignment root link.
  /// </summary>
  public interface IUserTasksLink : IRootLink
    {
    void SetTaskAssignmentsEnabled(bool isEnabled);
    bool IsTaskAssignmentsEnabled();
    ITaskDefinitionInfo[] GetTaskDefinitionInfos();
    ITaskInfo CreateTask(string taskName, string targetType, string target);
    ITaskInfo[] GetTaskInfos();
    IUserInfo CreateUser(string userName, string displayName);
    IUserInfo[] GetUserInfos();
    ITaskAssignmentInfo CreateTaskAssignment(string name, string description);
    ITaskAssignmentInfo[] GetTaskAssignmentInfos();
    /// <summary>
    /// This is the only lookup by name, and the only one returning the larger form with task and
    /// user links.
    /// </summary>
    ITaskAssignmentInfoLarge GetTaskAssignmentInfoLarge(string name);

    bool CheckTaskAdministrationPermissionByUser();
    bool IsBuiltinTaskAdministrationUser(string userName);
    }
  }
