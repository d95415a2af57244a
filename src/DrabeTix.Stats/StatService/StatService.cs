using System;

namespace DrabeTix.Stats.StatService
{
  /// <summary>
  /// Column types of the statistics tables.
  /// </summary>
  public enum DbType
  {
    String,
    Text,
    Int32,
    Int64,
    Double,
    Boolean,
    DateTime,
    Guid
  }

  /// <summary>
  /// The table that the rows of a StatItem type go to.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class TableNameAttribute : Attribute
  {
    private readonly string name;

    public TableNameAttribute(string name)
    {
      this.name = name;
    }

    public string Name
    {
      get { return name; }
    }
  }

  /// <summary>
  /// The column type of a StatItem property; a property without it gets the type of its CLR type
  /// (a string a 255-character String column).
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class DatabaseColumnTypeAttribute : Attribute
  {
    private readonly DbType type;
    private readonly int size;

    public DatabaseColumnTypeAttribute(DbType type)
      : this(type, 0)
    {
    }

    public DatabaseColumnTypeAttribute(DbType type, int size)
    {
      this.type = type;
      this.size = size;
    }

    public DbType Type
    {
      get { return type; }
    }

    public int Size
    {
      get { return size; }
    }

    public static DbType DefaultType(Type propertyType, out int size)
    {
      size = 0;
      if (propertyType == typeof(DateTime)) return DbType.DateTime;
      if (propertyType == typeof(bool)) return DbType.Boolean;
      if (propertyType == typeof(int)) return DbType.Int32;
      if (propertyType == typeof(long)) return DbType.Int64;
      if (propertyType == typeof(double)) return DbType.Double;
      if (propertyType == typeof(Guid)) return DbType.Guid;
      size = 255;
      return DbType.String;
    }
  }
}
