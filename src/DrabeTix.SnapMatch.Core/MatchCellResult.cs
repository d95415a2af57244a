namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// Contains the result of the matching process for one table cell.
  /// </summary>
  public class MatchCellResult : MatchCellResultAlternative
  {
    /// <summary>
    /// default constructor (to be used with CollectionPool)
    /// </summary>
    public MatchCellResult()
    {
      // nothing to do
    }

    /// <summary>
    /// constructor with parameters
    /// </summary>
    /// <param name="recordValue">
    /// Reference cell content
    /// </param>
    public MatchCellResult(string recordValue)
    {
      // matchDistance stays 0.
      this.recordValue = recordValue;
    }

    /// <summary>
    /// constructor with parameters
    /// </summary>
    /// <param name="recordValue">
    /// Reference cell content
    /// </param>
    /// <param name="matchDistance">
    /// The match distance.
    /// </param>
    public MatchCellResult(string recordValue, int matchDistance)
    {
      // Both fields are set only here; the other constructors leave them at their defaults.
      this.recordValue = recordValue;
      this.matchDistance = matchDistance;
    }

    /// <summary>
    /// gets or sets the recordValue
    /// </summary>
    public string RecordValue
    {
      get
      {
        return recordValue;
      }
      set
      {
        recordValue = value;
      }
    }

    /// <summary>
    /// gets or sets the match distance.
    /// </summary>
    public int MatchDistance
    {
      get
      {
        return matchDistance;
      }
      set
      {
        matchDistance = value;
      }
    }


    #region privates
    private string recordValue;
    private int matchDistance;
    #endregion
  }
}
