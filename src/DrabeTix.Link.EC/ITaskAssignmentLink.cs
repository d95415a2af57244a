/*
 * Acts on one task assignment: users and tasks can be added or removed one at a time, or replaced
 * as a whole by the Set methods taking arrays, and the info and current members read back.
 */
namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Link to a task assignment.
  /// </summary>
  public interface ITaskAssignmentLink : INodeLink
    {
    void UpdateTaskAssignment(string description);
    void AddUserToTaskAssignment(IUserLink userLink);
    void RemoveUserFromTaskAssignment(IUserLink userLink);
    void SetTaskAssignmentUsers(IUserLink[] userLinks);
    void AddTaskToTaskAssignment(ITaskLink taskLink);
    void RemoveTaskFromTaskAssignment(ITaskLink taskLink);
    void SetTaskAssignmentTasks(ITaskLink[] taskLinks);
    void DeleteTaskAssignment();
    ITaskAssignmentInfo GetTaskAssignmentInfo();
    ITaskLink[] GetTaskLinks();
    IUserLink[] GetUserLinks();
    }
  }
