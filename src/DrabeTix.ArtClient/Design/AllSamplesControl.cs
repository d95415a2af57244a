/*
 * Shows the document samples of the repository behind a session in a list view, with a toolbar and
 * context menus to edit, delete and refresh samples and to switch the view style. Assigning
 * Session resets the control, reloads the repository's document infos into samples and rebuilds
 * the list through AddSamples; RefreshSamples runs the same path again. Deleting removes the
 * selected rows from the view first, then deletes them in the repository, reports the outcome
 * through Sample.Deleted and reloads samples. Selection changes set which toolbar tools are
 * enabled, and the context menu items copy that state when the menu opens.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinToolbars;

using DrabeTix.ArtClient.Events;
using DrabeTix.ArtClient.Properties;

using System.ComponentModel;
using System.Drawing;

#endregion

namespace DrabeTix.ArtClient.Design
{
    /// <summary>
    /// Control with all design samples.
    /// </summary>
    public class AllSamplesControl : UserControl
    {
        #region Constants

        /// <summary>
        /// Tool keys, used both to create the toolbar's ButtonTools and to look them up in Tools,
        /// so each must match its tool key exactly; EditDocumentTool is also the caption of the
        /// context menu's edit item.
        /// </summary>
        public const string DeleteDocumentTool = "Delete document";
        public const string EditDocumentTool = "Edit document";
        public const string SelectStyleTool = "Select Style";

        #endregion

        #region Fields

        /// <summary>
        /// Set only through ChangeSession; null while not connected.
        /// </summary>
        private ISession session;
        /// <summary>
        /// Taken from the session in ChangeSession; Reset clears session and samples but leaves
        /// this field as it was.
        /// </summary>
        private ArtRepository repository;
        /// <summary>
        /// Last document list read from the repository; null after Reset. AddSamples builds every
        /// row from it.
        /// </summary>
        private DocumentInfoCollection samples;

        /// <summary>
        /// Owns the image lists, the style menu and the toolbars manager, and is disposed with the
        /// control.
        /// </summary>
        private IContainer components;
        private ImageList imageListLarge;
        private ImageList imageListSmall;
        private Panel panelContent;
        private UltraListView listViewDocuments;
        private UltraToolbarsManager ultraToolbarsManager;
        private UltraToolbarsDockArea _AllSamplesControl_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _AllSamplesControl_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _AllSamplesControl_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _AllSamplesControl_Toolbars_Dock_Area_Bottom;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem detailsToolStripMenuItem;
        private ToolStripMenuItem largeToolStripMenuItem;
        private ToolStripMenuItem smallToolStripMenuItem;
        private Label labelRepositoryInfo;
        private Panel panelBottom;

        #endregion

        #region Constructor

        public AllSamplesControl()
        {
            InitializeComponent();

            // The style menu starts with nothing checked, and Details is then checked to match the
            // Details view set next.
            ResetWindowMenu();
            detailsToolStripMenuItem.Checked = true;
            listViewDocuments.View = UltraListViewStyle.Details;

            // This menu is separate from the designer's contextMenuStrip, which holds only the
            // view-style items; contextMenuStrip_Opening clears and refills it each time it opens.
            ContextMenuStrip documentMenu = new ContextMenuStrip();
            documentMenu.Opening += new CancelEventHandler(contextMenuStrip_Opening);
            listViewDocuments.ContextMenuStrip = documentMenu;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Precondition for a non-empty selection: SelectedItems is read before the rows are
        /// cleared, because clearing drops the selection.
        /// </summary>
        public void DeleteSelectedDocuments()
        {
            try
            {
                UltraListViewSelectedItemsCollection selectedItems = listViewDocuments.SelectedItems;
                if (selectedItems.Count > 0)
                {
                    listViewDocuments.BeginUpdate();
                    DocumentInfoCollection documents = SelectedItems;
                    // Example: with five rows, deleting the rows at 3 and 4 gives firstIndex 3;
                    // three rows remain, so Math.Min(2, 3) scrolls to the new last row.
                    int firstIndex = listViewDocuments.Items.IndexOf(selectedItems[0]);

                    // The snapshot covers the list while it is emptied and rebuilt without the
                    // deleted documents, so the intermediate empty state is not painted.
                    using (new BitmapListView(listViewDocuments))
                    {
                        listViewDocuments.Items.Clear();
                    }
                    AddSamples(documents);

                    if (listViewDocuments.Items.Count > 0)
                    {
                        DocumentListViewItem nextItem = (DocumentListViewItem)listViewDocuments.Items[Math.Min(listViewDocuments.Items.Count - 1, firstIndex)];
                        nextItem.BringIntoView();
                    }

                    // A repository failure is not thrown; it is handed to the Deleted event,
                    // although the rows are already gone from the view.
                    Exception deleteException = null;
                    try
                    {
                        repository.DeleteDocuments(documents);
                    }
                    catch (Exception ex)
                    {
                        deleteException = ex;
                    }
                    FireDeleted(documents, deleteException);

                    // If reloading fails, samples keeps the list read before the delete.
                    try
                    {
                        samples = repository.DocumentInfos;
                    }
                    catch
                    {
                        // keep the previous list of samples
                    }
                }
            }
            finally
            {
                listViewDocuments.EndUpdate();
            }
        }

        /// <summary>
        /// Clears the rows, samples and session; with no selection left, UpdateToolbar disables
        /// both Edit and Delete.
        /// </summary>
        public void Reset()
        {
            listViewDocuments.BeginUpdate();
            listViewDocuments.Items.Clear();
            listViewDocuments.EndUpdate();
            samples = null;
            session = null;
            labelRepositoryInfo.Text = Resources.RepositoryNotConnected;
            UpdateToolbar();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until a session is set and after Reset.
        /// </summary>
        public DocumentInfoCollection Items
        {
            get { return samples; }
        }

        /// <summary>
        /// Builds a new collection on each read, empty when nothing is selected; the cast holds
        /// because AddSamples adds only DocumentListViewItem rows.
        /// </summary>
        public DocumentInfoCollection SelectedItems
        {
            get
            {
                DocumentInfoCollection documents = new DocumentInfoCollection(listViewDocuments.SelectedItems.Count);
                foreach (UltraListViewItem item in listViewDocuments.SelectedItems)
                {
                    DocumentListViewItem documentItem = (DocumentListViewItem)item;
                    documents.Add(documentItem.DocumentInfo);
                }
                return documents;
            }
        }

        public ISession Session
        {
            get { return session; }
            // Assigning the session that is already set still reloads the whole list.
            set { ChangeSession(value); }
        }

        #endregion

        #region Events

        private void FireSelected()
        {
            Sample.Selected.Fire(new SamplesDataEventArgs(null, SelectedItems, null));
        }

        private void FireDeleted(DocumentInfoCollection documents, Exception exception)
        {
            Sample.Deleted.Fire(new SamplesDataEventArgs(null, documents, exception));
        }

        private void FireOpen(IDocumentInfo document)
        {
            Sample.Open.Fire(new SampleDataEventArgs(this.Session, document.DocumentId));
        }

        private void FireContextMenu(DocumentInfoCollection documents, ContextMenuStrip menu)
        {
            Sample.ContextMenu.Fire(new SampleContextMenuEventArgs(menu, this.Session, documents));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reset runs first, so assigning null leaves an empty, disconnected view.
        /// </summary>
        private void ChangeSession(ISession value)
        {
            Reset();
            session = value;
            if (value == null)
            {
                return;
            }

            repository = session.Repository;
            // The cached document infos are reset before they are read, so the list reflects the
            // repository's current state.
            repository.ResetDocumentInfos();
            samples = repository.DocumentInfos;

            // Example: ComputerName "PC1" and InstanceName "SQL" give "PC1\SQL"; an empty instance
            // name gives just "PC1".
            string server = string.Format("{0}{1}{2}",
                session.Settings.ComputerName,
                session.Settings.InstanceName == "" ? "" : "\\",
                session.Settings.InstanceName);
            labelRepositoryInfo.Text = string.Format("{0}@{1}#{2}",
                session.Settings.RepositoryName,
                server,
                session.Settings.DatabaseName);

            AddSamples(null);
        }

        /// <summary>
        /// The loop casts every entry to ToolStripMenuItem; the designer menu holds only the three
        /// style items.
        /// </summary>
        private void ResetWindowMenu()
        {
            foreach (ToolStripMenuItem item in contextMenuStrip.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary>
        /// Rebuilds every row from samples, leaving out any document whose DocumentId matches one
        /// in documentsToSkip; when samples is null the list stays empty.
        /// </summary>
        private void AddSamples(DocumentInfoCollection documentsToSkip)
        {
            listViewDocuments.BeginUpdate();
            listViewDocuments.Items.Clear();
            try
            {
                if (samples != null)
                {
                    List<UltraListViewItem> items = new List<UltraListViewItem>(samples.Count);
                    Image image = imageListLarge.Images[0];

                    foreach (IDocumentInfo documentInfo in samples)
                    {
                        if (documentsToSkip != null)
                        {
                            // Linear search per sample, so the cost grows with samples times
                            // skipped documents.
                            IDocumentInfo skipped = documentsToSkip.Find(info => info.DocumentId == documentInfo.DocumentId);
                            if (skipped != null)
                            {
                                continue;
                            }
                        }

                        // The two sub-items follow the order of SubItemColumns: the Id column
                        // first, then Type.
                        UltraListViewSubItem idSubItem = new UltraListViewSubItem();
                        idSubItem.Value = documentInfo.DocumentId.ToString(CultureInfo.InvariantCulture);
                        UltraListViewSubItem typeSubItem = new UltraListViewSubItem();
                        typeSubItem.Value = documentInfo.DocumentType;

                        DocumentListViewItem item = new DocumentListViewItem(documentInfo, documentInfo.Name, new UltraListViewSubItem[] { idSubItem, typeSubItem });
                        item.Appearance.Image = image;
                        items.Add(item);
                    }

                    listViewDocuments.Items.AddRange(items.ToArray());
                }
            }
            finally
            {
                // Runs even if building the rows throws, so updating stays balanced and the tools
                // match the now-empty selection.
                listViewDocuments.EndUpdate();
                UpdateToolbar();
            }
        }

        private void AddDeleteDocument(ContextMenuStrip contextMenuStrip)
        {
            // The caption becomes "Delete documents" when more than one row is selected.
            ToolStripMenuItem item = new ToolStripMenuItem(
                string.Format(CultureInfo.InvariantCulture, "Delete document{0}", listViewDocuments.SelectedItems.Count > 1 ? "s" : string.Empty),
                imageListSmall.Images[2]);
            item.Click += new EventHandler(deleteDocumentItem_Click);
            // Enabled mirrors the toolbar tool, which UpdateToolbar sets to need at least one
            // selected row.
            item.Enabled = ultraToolbarsManager.Tools[DeleteDocumentTool].SharedProps.Enabled;
            contextMenuStrip.Items.Add(item);
        }

        private void AddEditDocument(ContextMenuStrip contextMenuStrip)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(EditDocumentTool, imageListSmall.Images[3]);
            item.Click += new EventHandler(editDocumentItem_Click);
            // Enabled mirrors the toolbar tool, which UpdateToolbar sets to need exactly one
            // selected row.
            item.Enabled = ultraToolbarsManager.Tools[EditDocumentTool].SharedProps.Enabled;
            contextMenuStrip.Items.Add(item);
        }

        /// <summary>
        /// The loop stops one short of the end so that index i + 1 is valid for the separator
        /// check; after any removal, i-- revisits the same index.
        /// </summary>
        private void NiceMenu(ToolStripItemCollection toolStripItemCollection)
        {
            for (int i = 0; i < toolStripItemCollection.Count - 1; i++)
            {
                ToolStripItem item = toolStripItemCollection[i];
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null)
                {
                    // A submenu is cleaned recursively and removed if cleaning leaves it empty;
                    // items that never had drop-down entries are kept.
                    if (menuItem.DropDownItems.Count > 0)
                    {
                        NiceMenu(menuItem.DropDownItems);
                        if (menuItem.DropDownItems.Count == 0)
                        {
                            toolStripItemCollection.Remove(menuItem);
                            i--;
                        }
                    }
                }
                else if (item is ToolStripSeparator && toolStripItemCollection[i + 1] is ToolStripSeparator)
                {
                    toolStripItemCollection.Remove(item);
                    i--;
                }
            }

            // A separator left at the start or the end is trimmed after the loop.
            if (toolStripItemCollection.Count > 0 && toolStripItemCollection[0] is ToolStripSeparator)
            {
                toolStripItemCollection.RemoveAt(0);
            }
            if (toolStripItemCollection.Count > 0 && toolStripItemCollection[toolStripItemCollection.Count - 1] is ToolStripSeparator)
            {
                toolStripItemCollection.RemoveAt(toolStripItemCollection.Count - 1);
            }
        }

        /// <summary>
        /// Expects at least one selected row; the Edit tool and menu item are enabled only with
        /// exactly one.
        /// </summary>
        private void EditSelectedDocument()
        {
            try
            {
                listViewDocuments.Refresh();
                DocumentListViewItem item = (DocumentListViewItem)listViewDocuments.SelectedItems[0];
                if (item != null)
                {
                    FireOpen(item.DocumentInfo);
                }
            }
            catch (ArtRepositoryException ex)
            {
                // Only a message beginning "Sample to docId " is taken to mean the sample is gone
                // from the repository; the list is then reloaded and the user told, and any other
                // repository error is rethrown.
                if (!ex.Message.StartsWith("Sample to docId "))
                {
                    throw;
                }
                RefreshSamples();
                MessageBox.Show(ex.Message, "Sample is no longer in repository");
            }
        }

        private void UpdateToolbar()
        {
            ultraToolbarsManager.Tools[DeleteDocumentTool].SharedProps.Enabled = listViewDocuments.SelectedItems.Count > 0;
            ultraToolbarsManager.Tools[EditDocumentTool].SharedProps.Enabled = listViewDocuments.SelectedItems.Count == 1;
        }

        #endregion

        #region Eventhandlers

        /// <summary>
        /// Builds Edit, a separator, whatever Sample.ContextMenu subscribers add for the selection,
        /// another separator and Delete; when subscribers add nothing, NiceMenu folds the two
        /// separators into one.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            menu.Items.Clear();

            AddEditDocument(menu);
            menu.Items.Add(new ToolStripSeparator());
            FireContextMenu(SelectedItems, menu);
            menu.Items.Add(new ToolStripSeparator());
            AddDeleteDocument(menu);
            NiceMenu(menu.Items);
            e.Cancel = false;
        }

        private void editDocumentItem_Click(object sender, EventArgs e)
        {
            EditSelectedDocument();
        }

        private void deleteDocumentItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDocuments();
        }

        private void largeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetWindowMenu();
            // The item named "Large" switches to List view and the one named "Small" to Icons
            // view.
            listViewDocuments.View = UltraListViewStyle.List;
            largeToolStripMenuItem.Checked = true;
        }

        private void smallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetWindowMenu();
            listViewDocuments.View = UltraListViewStyle.Icons;
            smallToolStripMenuItem.Checked = true;
        }

        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetWindowMenu();
            listViewDocuments.View = UltraListViewStyle.Details;
            detailsToolStripMenuItem.Checked = true;
        }

        private void listViewDocuments_Enter(object sender, EventArgs e)
        {
            FireSelected();
        }

        private void listViewDocuments_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
        {
            EditSelectedDocument();
        }

        private void listViewDocuments_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            FireSelected();
            UpdateToolbar();
        }

        /// <summary>
        /// A right-click on an unselected row makes it the only selection before the context menu
        /// opens, so the menu acts on that row; a right-click on a selected row keeps a multiple
        /// selection.
        /// </summary>
        private void listViewDocuments_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                UltraListViewItem item = listViewDocuments.ItemFromPoint(new Point(e.X, e.Y));
                if (item != null)
                {
                    if (!item.IsSelected)
                    {
                        listViewDocuments.SelectedItems.Clear();
                        listViewDocuments.SelectedItems.Add(item);
                        item.Activate();
                    }
                }
            }
        }

        private void ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case SelectStyleTool:
                    // Shows the designer's style menu at the mouse position.
                    contextMenuStrip.Show(Control.MousePosition);
                    break;
                case DeleteDocumentTool:
                    DeleteSelectedDocuments();
                    break;
                case EditDocumentTool:
                    EditSelectedDocument();
                    break;
                // Matches the "Refresh" tool key created in InitializeComponent.
                case "Refresh":
                    RefreshSamples();
                    break;
            }
        }

        #region GUI helper methods

        /// <summary>
        /// Renders the list view's current appearance into a bitmap shown in a PictureBox added to
        /// the same parent, then hides the list view; Dispose restores the earlier visibility and
        /// removes and disposes the PictureBox.
        /// </summary>
        class BitmapListView : IDisposable
        {
            UltraListView listViewDocuments;
            bool previous;
            PictureBox pictureBox;

            public BitmapListView(UltraListView listViewDocuments)
            {
                this.listViewDocuments = listViewDocuments;

                // Create a bitmap
                this.pictureBox = new PictureBox();
                pictureBox.Dock = DockStyle.Fill;
                pictureBox.Size = this.listViewDocuments.Size;
                pictureBox.Location = this.listViewDocuments.Location;

                Bitmap bmp = new Bitmap(pictureBox.Size.Width, pictureBox.Size.Height);
                Graphics g = Graphics.FromImage(bmp);

                pictureBox.Image = bmp;

                // Draws the whole list view area into the bitmap.
                this.listViewDocuments.UIElement.Draw(g, new Rectangle(0, 0, bmp.Width, bmp.Height), false, listViewDocuments.AlphaBlendMode);

                this.listViewDocuments.Parent.Controls.Add(this.pictureBox);

                // unpaint the listview
                this.previous = this.listViewDocuments.Visible;
                // The earlier visibility is stored so Dispose puts it back rather than always
                // showing the list view.
                this.listViewDocuments.Visible = false;
            }

            public void Dispose()
            {
                // set listview visible again
                listViewDocuments.Visible = this.previous;
                listViewDocuments.Parent.Controls.Remove(this.pictureBox);
                pictureBox.Dispose();
            }
        }
        #endregion

        #region Tools

        /// <summary>
        /// Reapplies the current session, which resets, rereads the document infos and rebuilds the
        /// list; with no session it only resets.
        /// </summary>
        private void RefreshSamples()
        {
            ChangeSession(session);
        }

        #endregion

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each tool key is created twice: the instances placed on the toolbar and the shared
        /// definitions added to Tools, whose SharedProps start Edit and Delete disabled. The Id
        /// column sits at details position 2 and Type at 1, so the details view shows Name, Type,
        /// Id.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AllSamplesControl));
            UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new UltraListViewSubItemColumn("SubItemColumn 0");
            UltraListViewSubItemColumn ultraListViewSubItemColumn2 = new UltraListViewSubItemColumn("Type");
            UltraToolbar ultraToolbar1 = new UltraToolbar("ultraToolbar");
            ButtonTool buttonTool1 = new ButtonTool(SelectStyleTool);
            ButtonTool buttonTool2 = new ButtonTool(EditDocumentTool);
            ButtonTool buttonTool3 = new ButtonTool(DeleteDocumentTool);
            ButtonTool buttonTool4 = new ButtonTool("Refresh");
            ButtonTool buttonTool5 = new ButtonTool(SelectStyleTool);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool6 = new ButtonTool(DeleteDocumentTool);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool7 = new ButtonTool(EditDocumentTool);
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool8 = new ButtonTool("Refresh");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            this.imageListLarge = new ImageList(this.components);
            this.imageListSmall = new ImageList(this.components);
            this.panelContent = new Panel();
            this.panelBottom = new Panel();
            this.labelRepositoryInfo = new Label();
            this.listViewDocuments = new UltraListView();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.detailsToolStripMenuItem = new ToolStripMenuItem();
            this.largeToolStripMenuItem = new ToolStripMenuItem();
            this.smallToolStripMenuItem = new ToolStripMenuItem();
            this._AllSamplesControl_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this.ultraToolbarsManager = new UltraToolbarsManager(this.components);
            this._AllSamplesControl_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._AllSamplesControl_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            this.panelContent.SuspendLayout();
            this.panelBottom.SuspendLayout();
            ((ISupportInitialize)(this.listViewDocuments)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            ((ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListLarge
            // 
            this.imageListLarge.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListLarge.ImageStream")));
            this.imageListLarge.TransparentColor = Color.Transparent;
            this.imageListLarge.Images.SetKeyName(0, "document.ico");
            this.imageListLarge.Images.SetKeyName(1, "window.ico");
            this.imageListLarge.Images.SetKeyName(2, "deletedocument.ico");
            this.imageListLarge.Images.SetKeyName(3, "document_edit.png");
            this.imageListLarge.Images.SetKeyName(4, "data_refresh32.png");
            // 
            // imageListSmall
            // 
            this.imageListSmall.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
            this.imageListSmall.TransparentColor = Color.Transparent;
            this.imageListSmall.Images.SetKeyName(0, "");
            this.imageListSmall.Images.SetKeyName(1, "");
            this.imageListSmall.Images.SetKeyName(2, "document_delete.png");
            this.imageListSmall.Images.SetKeyName(3, "document_edit.png");
            this.imageListSmall.Images.SetKeyName(4, "data_refresh16.png");
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelBottom);
            this.panelContent.Controls.Add(this.listViewDocuments);
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new Point(0, 26);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new Size(420, 258);
            this.panelContent.TabIndex = 0;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.labelRepositoryInfo);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 239);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(420, 19);
            this.panelBottom.TabIndex = 3;
            // 
            // labelRepositoryInfo
            // 
            this.labelRepositoryInfo.AutoSize = true;
            this.labelRepositoryInfo.Location = new Point(3, 0);
            this.labelRepositoryInfo.Name = "labelRepositoryInfo";
            this.labelRepositoryInfo.Padding = new Padding(0, 0, 0, 2);
            this.labelRepositoryInfo.Size = new Size(146, 15);
            this.labelRepositoryInfo.TabIndex = 2;
            this.labelRepositoryInfo.Text = "Repository: <Not connected>";
            // 
            // listViewDocuments
            // 
            this.listViewDocuments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewDocuments.ItemSettings.HideSelection = false;
            this.listViewDocuments.Location = new Point(0, 0);
            this.listViewDocuments.MainColumn.Text = "Name";
            this.listViewDocuments.MainColumn.VisiblePositionInDetailsView = 0;
            this.listViewDocuments.Name = "listViewDocuments";
            this.listViewDocuments.Size = new Size(420, 233);
            ultraListViewSubItemColumn1.Key = "SubItemColumn 0";
            ultraListViewSubItemColumn1.Text = "Id";
            ultraListViewSubItemColumn1.VisiblePositionInDetailsView = 2;
            ultraListViewSubItemColumn2.Key = "Type";
            ultraListViewSubItemColumn2.VisiblePositionInDetailsView = 1;
            this.listViewDocuments.SubItemColumns.AddRange(new UltraListViewSubItemColumn[] {
                ultraListViewSubItemColumn1,
                ultraListViewSubItemColumn2});
            this.listViewDocuments.TabIndex = 1;
            this.listViewDocuments.Text = "listViewDocuments";
            this.listViewDocuments.ViewSettingsDetails.AllowColumnMoving = false;
            this.listViewDocuments.ViewSettingsDetails.AllowColumnSorting = false;
            this.listViewDocuments.ViewSettingsDetails.FullRowSelect = true;
            this.listViewDocuments.ViewSettingsDetails.ImageList = this.imageListSmall;
            this.listViewDocuments.ViewSettingsIcons.ImageList = this.imageListSmall;
            this.listViewDocuments.ViewSettingsList.ImageList = this.imageListSmall;
            this.listViewDocuments.ViewSettingsThumbnails.ImageList = this.imageListLarge;
            this.listViewDocuments.ViewSettingsTiles.ImageList = this.imageListLarge;
            this.listViewDocuments.ItemSelectionChanged += new ItemSelectionChangedEventHandler(this.listViewDocuments_ItemSelectionChanged);
            this.listViewDocuments.ItemDoubleClick += new ItemDoubleClickEventHandler(this.listViewDocuments_ItemDoubleClick);
            this.listViewDocuments.MouseDown += new MouseEventHandler(this.listViewDocuments_MouseDown);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.detailsToolStripMenuItem,
                this.largeToolStripMenuItem,
                this.smallToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new Size(107, 70);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Size = new Size(106, 22);
            this.detailsToolStripMenuItem.Text = "Details";
            this.detailsToolStripMenuItem.Click += new EventHandler(this.detailsToolStripMenuItem_Click);
            // 
            // largeToolStripMenuItem
            // 
            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new Size(106, 22);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.Click += new EventHandler(this.largeToolStripMenuItem_Click);
            // 
            // smallToolStripMenuItem
            // 
            this.smallToolStripMenuItem.Name = "smallToolStripMenuItem";
            this.smallToolStripMenuItem.Size = new Size(106, 22);
            this.smallToolStripMenuItem.Text = "Small";
            this.smallToolStripMenuItem.Click += new EventHandler(this.smallToolStripMenuItem_Click);
            // 
            // _AllSamplesControl_Toolbars_Dock_Area_Left
            // 
            this._AllSamplesControl_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._AllSamplesControl_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(158, 190, 245);
            this._AllSamplesControl_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._AllSamplesControl_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._AllSamplesControl_Toolbars_Dock_Area_Left.Location = new Point(0, 26);
            this._AllSamplesControl_Toolbars_Dock_Area_Left.Name = "_AllSamplesControl_Toolbars_Dock_Area_Left";
            this._AllSamplesControl_Toolbars_Dock_Area_Left.Size = new Size(0, 258);
            this._AllSamplesControl_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // ultraToolbarsManager
            // 
            this.ultraToolbarsManager.AlwaysShowMenusExpanded = Infragistics.Win.DefaultableBoolean.True;
            this.ultraToolbarsManager.DesignerFlags = 0;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.ImageListLarge = this.imageListLarge;
            this.ultraToolbarsManager.ImageListSmall = this.imageListSmall;
            this.ultraToolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager.ShowQuickCustomizeButton = false;
            this.ultraToolbarsManager.Style = ToolbarStyle.OfficeXP;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            buttonTool3.InstanceProps.IsFirstInGroup = true;
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] {
                buttonTool1,
                buttonTool2,
                buttonTool3,
                buttonTool4});
            ultraToolbar1.ShowInToolbarList = false;
            ultraToolbar1.Text = "ultraToolbar";
            this.ultraToolbarsManager.Toolbars.AddRange(new UltraToolbar[] {
                ultraToolbar1});
            this.ultraToolbarsManager.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            this.ultraToolbarsManager.ToolbarSettings.GrabHandleStyle = GrabHandleStyle.None;
            appearance1.Image = 1;
            buttonTool5.SharedProps.AppearancesLarge.Appearance = appearance1;
            appearance2.Image = 1;
            buttonTool5.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool5.SharedProps.Caption = SelectStyleTool;
            buttonTool5.SharedProps.ShowInCustomizer = false;
            appearance3.Image = "document_delete.png";
            buttonTool6.SharedProps.AppearancesLarge.Appearance = appearance3;
            appearance4.Image = "document_delete.png";
            buttonTool6.SharedProps.AppearancesSmall.Appearance = appearance4;
            buttonTool6.SharedProps.Caption = "Delete document(s)";
            buttonTool6.SharedProps.Enabled = false;
            appearance5.Image = resources.GetObject("appearance5.Image");
            buttonTool7.SharedProps.AppearancesLarge.Appearance = appearance5;
            appearance6.Image = resources.GetObject("appearance6.Image");
            buttonTool7.SharedProps.AppearancesSmall.Appearance = appearance6;
            buttonTool7.SharedProps.Caption = EditDocumentTool;
            buttonTool7.SharedProps.Enabled = false;
            appearance7.Image = 4;
            buttonTool8.SharedProps.AppearancesLarge.Appearance = appearance7;
            appearance8.Image = 4;
            buttonTool8.SharedProps.AppearancesSmall.Appearance = appearance8;
            buttonTool8.SharedProps.Caption = "Refresh";
            this.ultraToolbarsManager.Tools.AddRange(new ToolBase[] {
                buttonTool5,
                buttonTool6,
                buttonTool7,
                buttonTool8});
            this.ultraToolbarsManager.ToolClick += new ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            // 
            // _AllSamplesControl_Toolbars_Dock_Area_Right
            // 
            this._AllSamplesControl_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._AllSamplesControl_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(158, 190, 245);
            this._AllSamplesControl_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._AllSamplesControl_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._AllSamplesControl_Toolbars_Dock_Area_Right.Location = new Point(420, 26);
            this._AllSamplesControl_Toolbars_Dock_Area_Right.Name = "_AllSamplesControl_Toolbars_Dock_Area_Right";
            this._AllSamplesControl_Toolbars_Dock_Area_Right.Size = new Size(0, 258);
            this._AllSamplesControl_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _AllSamplesControl_Toolbars_Dock_Area_Top
            // 
            this._AllSamplesControl_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._AllSamplesControl_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(158, 190, 245);
            this._AllSamplesControl_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._AllSamplesControl_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._AllSamplesControl_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._AllSamplesControl_Toolbars_Dock_Area_Top.Name = "_AllSamplesControl_Toolbars_Dock_Area_Top";
            this._AllSamplesControl_Toolbars_Dock_Area_Top.Size = new Size(420, 26);
            this._AllSamplesControl_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _AllSamplesControl_Toolbars_Dock_Area_Bottom
            // 
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(158, 190, 245);
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.Location = new Point(0, 284);
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.Name = "_AllSamplesControl_Toolbars_Dock_Area_Bottom";
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.Size = new Size(420, 0);
            this._AllSamplesControl_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // AllSamplesControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this._AllSamplesControl_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._AllSamplesControl_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._AllSamplesControl_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._AllSamplesControl_Toolbars_Dock_Area_Bottom);
            this.Name = "AllSamplesControl";
            this.Size = new Size(420, 284);
            this.panelContent.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            ((ISupportInitialize)(this.listViewDocuments)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            ((ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
