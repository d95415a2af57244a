using System.ComponentModel;

namespace DrabeTix.SnapMatch.Engine.Filter
{
  /// <summary>
  /// Settings for the priority of a column
  /// </summary>
  public class ColumnSetting : INotifyPropertyChanged
  {
    private string columnName;

    /// <summary>
    /// Name of the column
    /// </summary>
    public string ColumnName
    {
      get
      {
        return columnName;
      }
      set
      {
        // String == compares by value, so assigning an equal name, or null when already null,
        // raises no event.
        if (columnName == value)
        {
          return;
        }
        columnName = value;
        OnPropertyChanged("ColumnName");
      }
    }

    private int priority;

    /// <summary>
    /// Priority
    /// </summary>
    public int Priority
    {
      get
      {
        return priority;
      }
      set
      {
        if (priority == value)
        {
          return;
        }
        priority = value;
        OnPropertyChanged("Priority");
      }
    }

    /// <summary>
    /// PropertyChange Event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Creates an empty column configuration
    /// </summary>
    public ColumnSetting()
    {
    }

    /// <summary>
    /// Creates a column configuration
    /// </summary>
    /// <param name="columnName">name of the column</param>
    /// <param name="priority">priority to use</param>
    public ColumnSetting(string columnName, int priority)
    {
      // No handler can be attached during construction, so these assignments raise no
      // PropertyChanged events.
      ColumnName = columnName;
      Priority = priority;
    }

    /// <summary>
    /// Called when property changes
    /// </summary>
    /// <param name="name">name of changed property</param>
    protected virtual void OnPropertyChanged(string name)
    {
      // Nothing is reported when no handler is subscribed.
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }
  }
}
