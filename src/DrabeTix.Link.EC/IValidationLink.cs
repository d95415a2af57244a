/*
 * Gives a user's view of validation work: profile and task names for the user, a summary per task,
 * the next waiting activity, and a DataTable of activities built from the requested column names.
 */
using System.Data;

namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Interface for a validation root link.
  /// </summary>
  public interface IValidationLink : IRootLink
    {
    string[] GetProfileNamesByUser();
    string[] GetValidationTaskNamesByUser();
    IValidationTaskSummary GetValidationTaskSummary(string taskName);
    IActivityLink GetNextValidationActivity(string taskName);
    DataTable GetValidationActivitiesTable(string taskName, string[] columnNames);
    /// <summary>
    /// Maps a DataRow, such as one from GetValidationActivitiesTable, back to its activity link.
    /// </summary>
    IActivityLink GetActivityLinkByRow(DataRow row);
    }

  /// <summary>
  /// Summary of one validation task, including how many activities are waiting.
  /// </summary>
  public interface IValidationTaskSummary
    {
    string ProfileName               { get; }
    string FullTaskName              { get; }
    string DisplayName               { get; }
    string Description               { get; }
    int CountActivitiesWaiting       { get; }
    string[] SubmittableTaskNames    { get; }
    }
  }
