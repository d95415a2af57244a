// Stand-in for the Infragistics WPF ribbon (Infragistics.Windows.Ribbon.XamRibbon): a plain WPF
// control that holds its quick access toolbar; a tab of the ribbon holds its groups, and a group is
// a plain items control.
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class XamRibbon : Control
    {
        public QuickAccessToolbar QuickAccessToolbar { get; } = new QuickAccessToolbar();
    }

    public class QuickAccessToolbar : ItemsControl
    {
    }

    public class RibbonTabItem : TabItem
    {
        public System.Collections.ObjectModel.ObservableCollection<RibbonGroup> RibbonGroups { get; } = new System.Collections.ObjectModel.ObservableCollection<RibbonGroup>();
    }

    public class RibbonGroup : ItemsControl
    {
    }
}
