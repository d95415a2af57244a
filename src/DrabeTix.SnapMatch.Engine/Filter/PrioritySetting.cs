using System.ComponentModel;

namespace DrabeTix.SnapMatch.Engine.Filter
{
  /// <summary>
  /// Settings for user defined priorities
  /// </summary>
  public class PrioritySetting : INotifyPropertyChanged
  {
    /// <summary>
    /// Priority
    /// </summary>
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
        // Assigning the current value raises no PropertyChanged event. The same holds for the
        // other setters.
        if (priority == value)
        {
          return;
        }
        // Fields change only through these setters, so every real change produces exactly one
        // notification.
        priority = value;
        OnPropertyChanged("Priority");
      }
    }

    private int minimumFilledColumns;

    /// <summary>
    /// Minimum count of columns filles
    /// </summary>
    public int MinimumFilledColumns
    {
      get
      {
        return minimumFilledColumns;
      }
      set
      {
        if (minimumFilledColumns == value)
        {
          return;
        }
        minimumFilledColumns = value;
        OnPropertyChanged("MinimumFilledColumns");
      }
    }

    private bool exactMatch;

    /// <summary>
    /// True id matches of confidence 100 should be checked
    /// </summary>
    public bool ExactMatch
    {
      get
      {
        return exactMatch;
      }
      set
      {
        if (exactMatch == value)
        {
          return;
        }
        exactMatch = value;
        OnPropertyChanged("ExactMatch");
      }
    }

    /// <summary>
    /// PropertyChange Event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Creates an empty priority configuration
    /// </summary>
    public PrioritySetting()
    {
    }

    /// <summary>
    /// Creates a priority configuration
    /// </summary>
    /// <param name="priority">priority to use</param>
    /// <param name="minimumFilledColumns">minimum filled columns</param>
    /// <param name="exactMatch">only use exact match</param>
    public PrioritySetting(int priority, int minimumFilledColumns, bool exactMatch)
    {
      // Assigned through the properties, but no handler can be attached while the constructor
      // runs, so no events are raised here.
      Priority = priority;
      MinimumFilledColumns = minimumFilledColumns;
      ExactMatch = exactMatch;
    }

    /// <summary>
    /// Called when property changes
    /// </summary>
    /// <param name="name">name of changed property</param>
    protected virtual void OnPropertyChanged(string name)
    {
      // With no subscribers, the change is not reported.
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }
  }
}
