using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Engine.Filter
{
  /// <summary>
  /// The priority table of a vendor search: one PrioritySetting per priority level and one
  /// ColumnSetting per column with the priority it belongs to.
  /// </summary>
  public class FieldPrioritySettings
  {
    public List<PrioritySetting> PrioritySettings { get; set; } = new List<PrioritySetting>();

    public List<ColumnSetting> ColumnSettings { get; set; } = new List<ColumnSetting>();
  }
}
