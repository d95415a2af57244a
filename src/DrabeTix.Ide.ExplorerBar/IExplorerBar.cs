/*
 * Key-based contract that ExplorerBar implements: panels are addressed by key, and items by panel
 * key plus item key.
 */
using Infragistics.Win.UltraWinExplorerBar;

namespace DrabeTix.Ide.ExplorerBar
{
    /// <summary>
    /// Member order sets the numeric values that ExplorerBar.SortItem casts to and from the
    /// library's ItemSortType, so reordering changes the mapping.
    /// </summary>
    public enum ItemSortOrder
    {
        Default,
        Ascending,
        Descending,
        None
    }

	public interface IExplorerBar
	{
		// Panel
        void AddPanel( string name );
		void AddPanel( string key, string name );
		void RemovePanel( string key );
		void OpenPanel( string panel );
		void ClosePanel( string panel );
		void DisablePanel( string panel );
		void EnablePanel( string panel );
		void ShowPanel( string panel );
		void HidePanel( string panel );
		// Item panel
        void AddPanelItem( string panel, string key, string name, string tooltip, object image, ItemStyle style, ExplorerEventHandler eventHandler );
		/// <summary>
		/// This overload stores the tag on the item, where it becomes the Tag in click arguments
		/// and the drag data; the other overload passes null.
		/// </summary>
		void AddPanelItem( string panel, string key, string name, string tooltip, object image, ItemStyle style, object tag, ExplorerEventHandler eventHandler );

        void RemovePanelItem( string panel, string key );
		void DisablePanelItem( string panel, string key );
		void EnablePanelItem( string panel, string key );
		void ShowPanelItem( string panel, string key );
		void HidePanelItem( string panel, string key );
        void SetPanelItemName( string panel, string key, string name );
		void SetPanelItemIcon( string panel, string key, System.Drawing.Bitmap image );

        ItemSortOrder SortItem
        {
            set;
            get;
        }
	}
}
