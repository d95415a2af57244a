using System.ComponentModel;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// The confidence conditions of one column of a lookup, as a lookup-list function (005) keeps
  /// them with its settings. No file says what a condition holds or how a lookup applies it, so
  /// this engine's lookups read none.
  /// </summary>
  public class ColumnConfidenceConditions
  {
  }

  /// <summary>
  /// The column confidence conditions of a SnapMatch module's settings.
  /// </summary>
  public class ColumnConfidenceConditionsList
  {
    public BindingList<ColumnConfidenceConditions> ConditionsList { get; set; } = new BindingList<ColumnConfidenceConditions>();
  }
}
