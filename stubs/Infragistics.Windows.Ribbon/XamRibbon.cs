// Stand-in for the Infragistics WPF ribbon (Infragistics.Windows.Ribbon.XamRibbon): a plain WPF
// control that holds its quick access toolbar.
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
}
