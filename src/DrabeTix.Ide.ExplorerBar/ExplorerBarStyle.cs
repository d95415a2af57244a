/*
 * Choices for the bar's overall look; ExplorerBar.Style translates each one case by case to the
 * library style named in its trailing comment.
 */
namespace DrabeTix.Ide.ExplorerBar
{
    public enum ExplorerBarStyle
    {
        Outlook, // Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane
        Listbox, // Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Listbar
        Explorer, // Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.ExplorerBar
        VS2005Toolbox, // Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.VisualStudio2005Toolbox
        Toolbox // Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Toolbox
    }
}
