using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System;
using System.Windows;
using BELRAVEL;
using Microsoft.Practices.Unity;

namespace Lorvidex.Services
{
  /// <summary>
  /// This service provides the layout of the fields view. The layout defines the position of the
  /// tif view region and the fields / tables region and the number of columns to arrange these
  /// elements in. 
  /// </summary>
  public class LayoutService : INotifyPropertyChanged
  {
    /// <summary>
    /// Kept in a field so EnableLayout3 can add the same instance back after removing it. Its saved
    /// settings stay in the configuration under "Layout3" meanwhile.
    /// </summary>
    private readonly FieldViewLayout layout3;

    /// <summary>
    /// The list of the possible arrangements
    /// </summary>
    public ObservableCollection<FieldViewLayout> FieldLayouts { get; }

    /// <summary>
    /// The list of the possible field filters
    /// </summary>
    public ObservableCollection<IFieldFilter> FieldFilters { get; }

    /// <summary>
    /// Raised when the current field layout has changed
    /// </summary>
    public event EventHandler<EventArgs> FieldLayoutChanged;

    /// <summary>
    /// The currently selected arrangement. This value is persisted in the application configuration.
    /// </summary>
    public FieldViewLayout CurrentFieldLayout
    {
      get
      {
        // An empty string means no layout was stored. A stored key that matches no listed layout,
        // such as "Layout3" while it is disabled, also falls back to the first layout.
        string key = RootService.Instance.Resolve<ApplicationConfiguration>().GetValue("CurrentLayoutKey", "");
        if (key != "")
        {
          foreach (FieldViewLayout fl in FieldLayouts)
          {
            if (key == fl.ResourceKey) return fl;
          }
        }
        // Layout1 is added first and nothing in this class removes it, so index 0 exists unless
        // outside code empties the list.
        return FieldLayouts[0];
      }
      set
      {
        ApplicationConfiguration ac = RootService.Instance.Resolve<ApplicationConfiguration>();
        // The new layout is compared with the stored key, not with the getter. So picking the
        // fallback layout while nothing is stored still saves it and raises both events.
        // Reassigning the stored layout does nothing. value must not be null.
        if (ac.GetValue("CurrentLayoutKey", "") != value.ResourceKey)
        {
          ac.SetValue("CurrentLayoutKey", value.ResourceKey);

          // Fire change event 
          if (FieldLayoutChanged != null)
          {
            // Raised after saving, so handlers reading CurrentFieldLayout get the new layout.
            FieldLayoutChanged(this, new EventArgs());
          }
          
          SendPropertyChanged("CurrentFieldLayout");
        }
      }
    }

    /// <summary>
    /// The current field filter (always the second filter of the list)
    /// </summary>
    public IFieldFilter CurrentFilter
    {
      get
      {
        // Index 1 is FieldFilterErrors because of the order in which the constructor adds the
        // filters.
        return FieldFilters[1];
      }
      set
      {
      }
    }

    /// <summary>
    /// constructor
    /// </summary>
    public LayoutService()
    {
      FieldLayouts = new ObservableCollection<FieldViewLayout>();
      
      FieldViewLayout layout0 = new FieldViewLayout()
      {
        ResourceKey = "Layout1",
        Name = Lorvidex.Data.Properties.Resources.Vertical,
        Description = Lorvidex.Data.Properties.Resources.DisplaysTheFieldsOnTheLeftThePageInTheMiddleAndThumbnailsToTheRight,
        Image = "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/LayoutImages/Standard.png",
        FieldsVisible = true,
        TablesVisible = true,
        ToolbarBelowFieldsVisible = true,
        MinFieldColumns = 1,
        DefaultFieldColumns = 2,
        MaxFieldColumns = 6,
        KeyboardShortcut = Key.F6
      };
      
      FieldLayouts.Add(layout0);

      // Layout2 and Layout3 hide the snippet pane by default with a zero-pixel size and fit the
      // page by height.
      FieldViewLayout layout1 = new FieldViewLayout()
      {
        ResourceKey = "Layout2",
        Name = Lorvidex.Data.Properties.Resources.Horizontal,
        Image = "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/LayoutImages/Horizontal.png",
        Description = Lorvidex.Data.Properties.Resources.DisplaysTheFieldsInTheUpperPartAndThePageBelowThumbnailsAreDisplayedToTheRight,
        FieldsVisible = true,
        TablesVisible = true,
        ToolbarBelowFieldsVisible = true,
        DefaultSnippetWindowSize = new GridLength(0, GridUnitType.Pixel),
        MinFieldColumns = 1,
        MaxFieldColumns = 10,
        DefaultFieldColumns = 6,
        DefaultFitStyle = FitStyle.FitToHeightStyle,
        KeyboardShortcut = Key.F7
      };
      
      FieldLayouts.Add(layout1);

      layout3 = new FieldViewLayout()
      {
        ResourceKey = "Layout3",
        Name = Lorvidex.Data.Properties.Resources.HorizontalTable,
        Image = "pack://application:,,,/Lorvidex.DalmeVia.Advanced.Infrastructure.ResourceCabinet;component/LayoutImages/Table.png",
        Description = Lorvidex.Data.Properties.Resources.DisplaysOnlyTheTableFieldSOfTheDocumentInTheUpperPartOfTheWindowThePageIsDisplayedBelowThumbnailsAreDisplayedToTheRight,
        FieldsVisible = false,
        TablesVisible = true,
        ToolbarBelowFieldsVisible = false,
        DefaultSnippetWindowSize = new GridLength(0, GridUnitType.Pixel),
        MinFieldColumns = 1,
        MaxFieldColumns = 10,
        DefaultFieldColumns = 6,
        DefaultFitStyle = FitStyle.FitToHeightStyle,
        KeyboardShortcut = Key.F8
      };
      
      FieldLayouts.Add(layout3);

      // Order matters: CurrentFilter reads index 1.
      FieldFilters = new ObservableCollection<IFieldFilter>();
      IFieldFilter filter = new FieldFilterAll();
      FieldFilters.Add(filter);
      filter = new FieldFilterErrors();
      FieldFilters.Add(filter);
      filter = new FieldFilterErrorsAndEmpty();
      FieldFilters.Add(filter);
    }

    /// <summary>
    /// Enables the third field layout (Layout3) to be shown in the UserInterface
    /// </summary>
    /// <param name="enabled">Enables or disables Layout3</param>
    public void EnableLayout3(bool enabled)
    {
      if (enabled == true)
      {
        if (GetFieldLayout("Layout3") == null)
        {
          // The check keeps it from being added twice. It goes back at the end of the list.
          FieldLayouts.Add(layout3);
        }
      }
      else
      {
        if (GetFieldLayout("Layout3") != null)
        {
          FieldLayouts.Remove(layout3);
        }
      }
      // Raised even when the list did not change.
      SendPropertyChanged("FieldLayouts");
    }

    /// <summary>
    /// Gets the field layout with the given name.
    /// </summary>
    /// <param name="resourceName">The resource name of the field layout ("Layout1", "Layout2", "Layout3")</param>
    /// <returns>the field layout with the given name, if available. Otherwise null</returns>
    public FieldViewLayout GetFieldLayout(string resourceName)
    {
      foreach (FieldViewLayout fl in FieldLayouts)
      {
        if (fl.ResourceKey == resourceName) return fl;
      }
      return null;
    }

    /// <summary>
    /// Sets the current field view layout to used
    /// </summary>
    /// <param name="resourceName">The resource name of the field layout you want to set ("Layout1", "Layout2", "Layout3")</param>
    public void SetCurrentFieldLayout(string resourceName)
    {
      FieldViewLayout layout = GetFieldLayout(resourceName);
      // Unknown names are ignored and the current layout stays as it is.
      if (layout != null) CurrentFieldLayout = layout;
    }

    private void SendPropertyChanged(String name)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

    #region INotifyPropertyChanged Members
    /// <summary>
    /// Event is thrown when properties changed
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

  }
}
