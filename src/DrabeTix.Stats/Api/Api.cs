using System;
using DrabeTix.Stats.StatService;

namespace DrabeTix.Stats.Api
{
  /// <summary>
  /// The statistics service: stores each record as a row of its table.
  /// </summary>
  public interface IStatService
  {
    void Write(StatRecord record);
  }

  [Serializable]
  public class StatRecord
  {
    public string Table;
    public int Database;
    public StatColumn[] Columns;
  }

  [Serializable]
  public class StatColumn
  {
    public string Name;
    public DbType Type;
    public int Size;
    public object Value;
  }
}
