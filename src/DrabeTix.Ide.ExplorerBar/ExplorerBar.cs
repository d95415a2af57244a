/*
 * Wraps an Infragistics UltraExplorerBar in a user control and exposes panels (library groups) and
 * their items, all addressed by string keys. Each item added through AddPanelItem also gets a
 * handler record in itemEvents, keyed by panel and item key. The library's ItemClick event is
 * routed through OnItemClick, which finds the matching record and calls its handler with the
 * item's Tag. When EnableTagObjectDragging is on, a left-button press records its position, and a
 * later move beyond the system drag rectangle starts a copy drag of the pressed item's Tag. Most
 * panel and item operations first look the group up by key and do nothing when it is absent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win;
using Infragistics;

namespace DrabeTix.Ide.ExplorerBar
{
    public class ExplorerBar : UserControl, IExplorerBar
    {
        /// <summary>
        /// The hosted library control, created in InitializeComponent; every panel, item and drag
        /// operation goes through it.
        /// </summary>
        private UltraExplorerBar ultraExplorerBar;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Position of the last left-button press, in explorer-bar client coordinates; MouseMove
        /// measures movement from it and picks the item to drag at it.
        /// </summary>
        public Point lastMouseDown;
        /// <summary>
        /// Starts false in the constructor; only gates the drag start in
        /// ultraExplorerBar_MouseMove.
        /// </summary>
        private bool enableTagObjectDragging;
        /// <summary>
        /// One click-handler record per item added through AddItem; RemovePanelItem removes a
        /// single record and RemovePanel removes all records of a panel.
        /// </summary>
        private PanelItemEventCollection itemEvents;

        /// <summary>
        /// Write-only mapping to the library's AllowDragMove; a value with no case here, such as
        /// Copy, leaves the library's Default.
        /// </summary>
        public ItemDragStyle ItemDragStyle
        {
            set
            {
                Infragistics.Win.UltraWinExplorerBar.ItemDragStyle style = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Default;
                switch( value )
                {
                    case ItemDragStyle.None:
                        style = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
                        break;
                    case ItemDragStyle.WithinGroupsOnly:
                        style = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.WithinGroupsOnly;
                        break;
                    case ItemDragStyle.WithinAndAcrossGroups:
                        style = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.WithinAndAcrossGroups;
                        break;
                }
                this.ultraExplorerBar.ItemSettings.AllowDragMove = style;
            }
        }

        /// <summary>
        /// Write-only mapping to the library style, for example Listbox becomes Listbar; an
        /// unmatched value keeps OutlookNavigationPane, the same style InitializeComponent sets.
        /// </summary>
        public ExplorerBarStyle Style
        {
            set
            {
                UltraExplorerBarStyle style = UltraExplorerBarStyle.OutlookNavigationPane;
                switch( value )
                {
                    case ExplorerBarStyle.Outlook:
                        style = UltraExplorerBarStyle.OutlookNavigationPane;
                        break;
                    case ExplorerBarStyle.Toolbox:
                        style = UltraExplorerBarStyle.Toolbox;
                        break;
                    case ExplorerBarStyle.VS2005Toolbox:
                        style = UltraExplorerBarStyle.VisualStudio2005Toolbox;
                        break;
                    case ExplorerBarStyle.Listbox:
                        style = UltraExplorerBarStyle.Listbar;
                        break;
                    case ExplorerBarStyle.Explorer:
                        style = UltraExplorerBarStyle.ExplorerBar;
                        break;
                }
                this.ultraExplorerBar.Style = style;
            }
        }

        /// <summary>
        /// When true, pressing on an item whose Tag is not null and moving past the drag size
        /// starts a copy drag of that Tag.
        /// </summary>
        public bool EnableTagObjectDragging
        {
            get
            {
                return enableTagObjectDragging;
            }
            set
            {
                enableTagObjectDragging = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because the last line uses the control it creates;
        /// sorting is switched off so items show in the order added until SortItem is set.
        /// </summary>
        public ExplorerBar()
        {
            InitializeComponent();
            enableTagObjectDragging = false;
            itemEvents = new PanelItemEventCollection();
            ultraExplorerBar.GroupSettings.ItemSort = Infragistics.Win.UltraWinExplorerBar.ItemSortType.None;
        }

        /// <summary>
        /// Scans itemEvents in order and invokes only the first record that matches both the panel
        /// key and the item key and has a handler, so a duplicate record for the same pair never
        /// fires as well. It is public and can be called directly to raise an item's handler
        /// without a UI click.
        /// </summary>
        public void OnItemClick( string panel, string item, object tag )
        {
            foreach( PanelItemEvent itemEvent in itemEvents )
            {
                if( ( itemEvent.Panel == panel ) && ( itemEvent.Item == item ) && ( itemEvent.Handler != null ) )
                {
                    itemEvent.Handler( this, new ExplorerEventArgs( panel, item, tag ) );
                    break;
                }
            }
        }

        /// <summary>
        /// Disposes the designer container on explicit disposal; the base call runs in both cases.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Methods

        /// <summary>
        /// Uses the name as both key and displayed text.
        /// </summary>
        public void AddPanel( string name )
        {
            this.AddPanel( name, name );
        }

        /// <summary>
        /// Adds a group only when no group has this key, so a repeated key is ignored and keeps its
        /// first text. Returns without effect when the inner control is null.
        /// </summary>
        public void AddPanel( string key, string name )
        {
            if ( ultraExplorerBar == null )
            {
                return;
            }

            if ( GetGroup( key ) == null )
            {
                ultraExplorerBar.Groups.Add( key, name );
            }
        }

        /// <summary>
        /// Returns without effect when the inner control is null or no group has this key.
        /// </summary>
        public void RemovePanel( string key )
        {
            if ( ultraExplorerBar == null )
            {
                return;
            }

            UltraExplorerBarGroup group = GetGroup( key );
            if ( group != null )
            {
                // Handler records go first so none of this panel's items stay clickable through
                // OnItemClick after the group is removed.
                itemEvents.Remove( group.Key );
                ultraExplorerBar.Groups.Remove( group );
            }
        }

        /// <summary>
        /// Passes a null tag, so the item can never start a drag and its click arguments carry a
        /// null Tag.
        /// </summary>
        public void AddPanelItem( string panel, string key, string name, string tooltip, object image, ItemStyle style, ExplorerEventHandler eventHandler )
        {
            AddPanelItem( panel, key, name, tooltip, image, style, null, eventHandler );
        }

        /// <summary>
        /// AddItem returns null when the panel is missing or already holds this key; the tag and
        /// tooltip are then dropped and no handler is registered.
        /// </summary>
        public void AddPanelItem( string panel, string key, string name, string tooltip, object image, ItemStyle style, object tag, ExplorerEventHandler eventHandler )
        {
            UltraExplorerBarItem item = AddItem( panel, key, style, name, image, eventHandler );
            if( item != null )
            {
                item.Tag = tag;
                item.ToolTipText = tooltip;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null handler before anything else, even when the
        /// panel is missing. Returns null without change when the panel is missing or already has
        /// an item with this key; otherwise adds the item, applies style and image, and registers
        /// the handler record.
        /// </summary>
        private UltraExplorerBarItem AddItem( string panel, string key, ItemStyle style, string name, object image, ExplorerEventHandler eventHandler )
        {
            if ( eventHandler == null )
            {
                throw new ArgumentNullException( "eventHandler" );
            }

            UltraExplorerBarGroup group = GetGroup( panel );
            if ( group != null )
            {
                UltraExplorerBarItem[] searchItems = group.GetItemsByKey( key );
                // Duplicate keys are checked only within this group, so the same key may appear in
                // different panels; the handler records keep them apart by panel.
                if ( ( searchItems != null ) && ( searchItems.Length > 0 ) )
                {
                    return null;
                }

                // Starts at the library Default so any style without a case still yields a valid
                // item style.
                Infragistics.Win.UltraWinExplorerBar.ItemStyle itemStyle = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Default;
                switch ( style )
                {
                    case ItemStyle.Button:
                        itemStyle = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Button;
                        break;
                    case ItemStyle.StateButton:
                        itemStyle = Infragistics.Win.UltraWinExplorerBar.ItemStyle.StateButton;
                        break;
                    case ItemStyle.Label:
                        itemStyle = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                        break;
                    case ItemStyle.Separator:
                        itemStyle = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Separator;
                        break;
                }
                UltraExplorerBarItem item = group.Items.Add( key, name );
                item.Settings.Style = itemStyle;

                // A null image leaves the library's default appearance.
                if ( image != null )
                {
                    item.Settings.AppearancesSmall.Appearance.Image = image;
                }

                // The record's panel equals the group's key because GetGroup matched on it, which
                // is what OnItemClick later compares with the clicked group's key.
                itemEvents.Add( new PanelItemEvent( panel, key, eventHandler ) );
                return item;
            }
            return null;
        }

        /// <summary>
        /// Linear scan comparing each group's Key with ordinal, case-sensitive string equality;
        /// returns the first match, or null when none. Nearly every panel and item method starts
        /// here.
        /// </summary>
        private UltraExplorerBarGroup GetGroup( string name )
        {
            foreach( UltraExplorerBarGroup group in ultraExplorerBar.Groups )
            {
                if ( group.Key == name )
                {
                    return group;
                }
            }
            return null;
        }

        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            ultraExplorerBar = new UltraExplorerBar();
            ((System.ComponentModel.ISupportInitialize)(ultraExplorerBar)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraExplorerBar
            // 
            ultraExplorerBar.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBar.Location = new System.Drawing.Point(0, 0);
            ultraExplorerBar.Name = "ultraExplorerBar";
            ultraExplorerBar.ShowDefaultContextMenu = false;
            ultraExplorerBar.Size = new System.Drawing.Size(264, 264);
            ultraExplorerBar.Style = UltraExplorerBarStyle.OutlookNavigationPane;
            ultraExplorerBar.TabIndex = 0;
            ultraExplorerBar.MouseDown += new System.Windows.Forms.MouseEventHandler( this.ultraExplorerBar_MouseDown );
            ultraExplorerBar.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler( this.ultraExplorerBar_ItemClick );
            ultraExplorerBar.MouseMove += new System.Windows.Forms.MouseEventHandler( this.ultraExplorerBar_MouseMove );
            ultraExplorerBar.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler( this.ultraExplorerBar_QueryContinueDrag );
            // 
            // ExplorerBar
            // 
            this.Controls.Add( ultraExplorerBar );
            this.Name = "ExplorerBar";
            this.Size = new System.Drawing.Size(264, 264);
            ((System.ComponentModel.ISupportInitialize)(ultraExplorerBar)).EndInit();
            this.ResumeLayout( false );

        }
        #endregion

        #region Events

        /// <summary>
        /// Forwards the clicked item's group key, item key and Tag, the same pair the handler
        /// record was stored under.
        /// </summary>
        private void ultraExplorerBar_ItemClick( object sender, ItemEventArgs e )
        {
            OnItemClick( e.Item.Group.Key, e.Item.Key, e.Item.Tag );
        }

        /// <summary>
        /// Only left presses update the position; other buttons leave the previous press in place.
        /// </summary>
        private void ultraExplorerBar_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            if( e.Button == MouseButtons.Left )
            {
                lastMouseDown = new Point( e.X, e.Y );
            }
        }

        /// <summary>
        /// The rectangle is centred on the current position, so the drag starts once the press
        /// point falls outside it. With a 4 by 4 drag size and a press at (10,10), a move to
        /// (12,10) gives a rectangle spanning x 10 to 13 that still holds the press, while (13,10)
        /// gives x 11 to 14 and starts the drag.
        /// </summary>
        private void ultraExplorerBar_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            if( this.EnableTagObjectDragging == true )
            {
                UltraExplorerBar bar = sender as UltraExplorerBar;
                if( e.Button == MouseButtons.Left )
                {
                    // get mouse pos relative to the explorer bar
                    Point mouseDown = new Point( e.X, e.Y );
                    // drag rectangle dimensions
                    Size dragSize = System.Windows.Forms.SystemInformation.DragSize;
                    // create a new rectangle the size of the DragSize, centered at the mouse position
                    Rectangle dragRect = new Rectangle( mouseDown.X - ( dragSize.Width / 2 ), mouseDown.Y - ( dragSize.Height / 2 ), dragSize.Width, dragSize.Height );
                    // if the mouse has moved outside the rectangle, start the drag
                    if( !dragRect.Contains( lastMouseDown ) )
                    {
                        // Looks up the item under the original press, not the current position, so
                        // the item the user grabbed is the one dragged; items without a Tag are
                        // never dragged.
                        UltraExplorerBarItem item = bar.ItemFromPoint( lastMouseDown );
                        if( ( item != null ) && ( item.Tag != null ) )
                        {
                            DragDropEffects dde = DragDropEffects.Copy;
                            // DoDragDrop offers only Copy and does not return until the drop ends.
                            bar.DoDragDrop( item.Tag, dde );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Escape cancels the drag; otherwise Action is left as the framework set it.
        /// </summary>
        private void ultraExplorerBar_QueryContinueDrag( object sender, System.Windows.Forms.QueryContinueDragEventArgs e )
        {
            if( e.EscapePressed == true )
            {
                e.Action = DragAction.Cancel;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes only the first item with this key and its handler record; does nothing when the
        /// panel or the item is missing.
        /// </summary>
        public void RemovePanelItem( string panel, string key )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                UltraExplorerBarItem[] searchItems = group.GetItemsByKey( key );
                if( ( searchItems != null ) && ( searchItems.Length > 0 ) )
                {
                    group.Items.Remove( searchItems[0] );
                    itemEvents.Remove( panel, key );
                }
            }
        }

        #endregion

        #region IExplorerBar Implementation

        /// <summary>
        /// Expands and activates the group; ClosePanel below collapses and deactivates it.
        /// </summary>
        public void OpenPanel( string panel )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                group.Expanded = true;
                group.Active = true;
            }
        }

        public void ClosePanel( string panel )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                group.Expanded = false;
                group.Active = false;
            }
        }

        /// <summary>
        /// Disables the whole group; EnablePanel below reverses it. Both ignore unknown keys.
        /// </summary>
        public void DisablePanel( string panel )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                group.Enabled = false;
            }
        }

        public void EnablePanel( string panel )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                group.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the group; HidePanel below hides it. Both ignore unknown keys.
        /// </summary>
        public void ShowPanel( string panel )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                group.Visible = true;
            }
        }

        public void HidePanel( string panel )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                group.Visible = false;
            }
        }

        /// <summary>
        /// Applies to the first item with this key and sets its own Enabled setting to False rather
        /// than relying on a default.
        /// </summary>
        public void DisablePanelItem( string panel, string key )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                foreach( UltraExplorerBarItem item in group.Items )
                {
                    if ( item.Key == key )
                    {
                        item.Settings.Enabled = DefaultableBoolean.False;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The return on a match skips the Refresh below, so Refresh runs only when the panel or
        /// the item is not found.
        /// </summary>
        public void EnablePanelItem( string panel, string key )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                foreach( UltraExplorerBarItem item in group.Items )
                {
                    if ( item.Key == key )
                    {
                        item.Settings.Enabled = DefaultableBoolean.True;
                        return;
                    }
                }
            }
            ultraExplorerBar.Refresh();
        }

        /// <summary>
        /// Shows the first item with this key; HidePanelItem below hides it. Both ignore unknown
        /// keys.
        /// </summary>
        public void ShowPanelItem( string panel, string key )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                foreach( UltraExplorerBarItem item in group.Items )
                {
                    if ( item.Key == key )
                    {
                        item.Visible = true;
                        break;
                    }
                }
            }
        }

        public void HidePanelItem( string panel, string key )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                foreach( UltraExplorerBarItem item in group.Items )
                {
                    if ( item.Key == key )
                    {
                        item.Visible = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the displayed text; the key stays the same, so later lookups and the
        /// handler record still use the old key.
        /// </summary>
        public void SetPanelItemName( string panel, string key, string name )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                foreach( UltraExplorerBarItem item in group.Items )
                {
                    if ( item.Key == key )
                    {
                        item.Text = name;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null image is ignored, so the current image stays and this method cannot clear it.
        /// </summary>
        public void SetPanelItemIcon( string panel, string key, Bitmap image )
        {
            UltraExplorerBarGroup group = GetGroup( panel );
            if( group != null )
            {
                foreach( UltraExplorerBarItem item in group.Items )
                {
                    if ( item.Key == key )
                    {
                        if ( image != null )
                        {
                            item.Settings.AppearancesSmall.Appearance.Image = image;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Converts by plain numeric cast in both directions, so each ItemSortOrder value maps to
        /// the ItemSortType with the same underlying number.
        /// </summary>
        public ItemSortOrder SortItem
        {
            get
            {
                return (ItemSortOrder) ultraExplorerBar.GroupSettings.ItemSort;
            }
            set
            {
                ultraExplorerBar.GroupSettings.ItemSort = (ItemSortType) value;
            }
        }

        #endregion
    }
}
