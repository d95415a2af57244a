using System;
using System.Collections.Generic;
using System.Reflection;
using DrabeTix.Stats.Api;
using DrabeTix.Stats.StatService;

namespace DrabeTix.Stats
{
  /// <summary>
  /// A row of a statistics table: the table is named by the item's TableNameAttribute (else its
  /// type name), the columns are its public read/write properties.
  /// </summary>
  public abstract class StatItem
  {
    /// <summary>
    /// The row as the statistics service takes it.
    /// </summary>
    public StatRecord ToRecord(int database)
    {
      Type type = GetType();
      TableNameAttribute table = (TableNameAttribute)Attribute.GetCustomAttribute(type, typeof(TableNameAttribute));
      List<StatColumn> columns = new List<StatColumn>();
      foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
      {
        if (!property.CanRead || !property.CanWrite)
        {
          continue;
        }
        StatColumn column = new StatColumn();
        column.Name = property.Name;
        DatabaseColumnTypeAttribute columnType = (DatabaseColumnTypeAttribute)Attribute.GetCustomAttribute(property, typeof(DatabaseColumnTypeAttribute));
        if (columnType != null)
        {
          column.Type = columnType.Type;
          column.Size = columnType.Size;
        }
        else
        {
          column.Type = DatabaseColumnTypeAttribute.DefaultType(property.PropertyType, out column.Size);
        }
        column.Value = property.GetValue(this, null);
        columns.Add(column);
      }
      StatRecord record = new StatRecord();
      record.Table = table != null ? table.Name : type.Name;
      record.Database = database;
      record.Columns = columns.ToArray();
      return record;
    }
  }
}
