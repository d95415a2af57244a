/*
 * Shows a data pool XML document or a cache folder in an embedded viewer and reacts to what the
 * user picks in it. Toolbar clicks, dropped files and the public LoadPool lead to the two load
 * methods. Each load first clears the per-image lookup record, then sets or clears the pool folder
 * that the two viewer handlers share. When the viewer reports a selected or double-clicked image,
 * the form may point its Url at a file of the same name beside the pool file and shows the result
 * in the status bar. For a PDF name it copies or writes a .pdf temp file and opens it. The image
 * tools are disabled at start and are enabled only by a successful LoadPool.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Ide;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Common;
using Infragistics.Win;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DrabeTix.Data.Viewer
{
    /// <summary>
    /// Holds one loaded pool or cache folder at a time. The state shared between handlers is
    /// dataPoolPath and localImagePathUsed, and every load resets both.
    /// </summary>
    public class FormViewer : Form
    {
        /// <summary>
        /// Set only by a successful LoadPool. LoadCacheFolder works with a local of the same name
        /// and leaves this field unchanged.
        /// </summary>
        private DataPool dataPool;
        private IContainer components;
        private XmlDataViewer xmlDataViewer;
        private UltraToolbarsManager ultraToolbarsManager;
        private UltraToolbarsDockArea _FormViewer_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _FormViewer_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _FormViewer_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _FormViewer_Toolbars_Dock_Area_Bottom;
        private UltraStatusBar ultraStatusBar;

        #region Visibility Management

        /// <summary>
        /// Empty before any load and after a cache folder load, so SetImageFilePath is not called
        /// for those items.
        /// </summary>
        private string dataPoolPath = string.Empty;

        #endregion //Visibility Management

        #region Ctors

        public FormViewer()
        {
            this.InitializeComponent();
            if (this.xmlDataViewer != null)
            {
                // The viewer's own toolbar stays hidden until a cache folder loads. LoadPool hides
                // it again.
                this.xmlDataViewer.ToolbarVisible = false;
                this.xmlDataViewer.ResourceSelected += this.xmlDataViewer_ResourceSelected;
                this.xmlDataViewer.ResourceDoubleClick += this.xmlDataViewer_ResourceDoubleClick;
                // The image tools stay disabled until a pool file has loaded.
                this.SetMenuState("ZoomIn", false);
                this.SetMenuState("ZoomOut", false);
                this.SetMenuState("Fit", false);
                this.SetMenuState("RotateRight", false);
                this.SetMenuState("RotateLeft", false);
            }
        }

        #endregion //Ctors

        #region Event Handling

        /// <summary>
        /// Acts only on ImageSource data whose Name ends in .pdf, in any case, so other
        /// double-clicks do nothing. The Url left after the lookup beside the pool file decides
        /// whether a file is copied or embedded bytes are written.
        /// </summary>
        private void xmlDataViewer_ResourceDoubleClick(object sender, DataEventArgs<object> e)
        {
            if (typeof(ImageSource).IsInstanceOfType(e.Data))
            {
                ImageSource imageSource = e.Data as ImageSource;
                // The file type is taken from the Name, not from the Url.
                if (imageSource != null && imageSource.Name.ToLower().EndsWith(".pdf"))
                {
                    // try to find file in folder of data pool cache
                    if (!string.IsNullOrEmpty(this.dataPoolPath))
                    {
                        // This may rewrite imageSource.Url, and the tests below then read the new
                        // value.
                        this.SetImageFilePath(imageSource, this.dataPoolPath);
                    }
                    string tempFileName = string.Empty;
                    // A leading '#' marks data embedded in the pool rather than a path on disk.
                    if (imageSource.Url[0] != '#')	// regular file
                    {
                        tempFileName = imageSource.Url;
                        // A file that already ends in .pdf is opened in place; only other names
                        // are copied.
                        if (!tempFileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) && File.Exists(tempFileName))
                        {
                            // open a copy with the *.pdf extension, so that the app associated with pdf documents is used
                            string pdfFileName = Path.GetTempFileName() + ".pdf";
                            // Set before the copy, so a failed copy leaves no file at this name
                            // and the not-found message below is shown.
                            tempFileName = pdfFileName;
                            try
                            {
                                // GetTempFileName creates an empty file at its own name. The .pdf
                                // name beside it is a separate file that only this copy writes.
                                File.Copy(imageSource.Url, pdfFileName, true);
                            }
                            catch
                            {	// nothing to do here
                            }
                        }
                    }
                    else // encoded base64 data
                    {
                        // If reading or writing fails, no file exists at this name and the
                        // not-found message below is shown.
                        tempFileName = Path.GetTempFileName() + ".pdf";	// *.pdf necessary, otherwise the associated app is not found
                        try
                        {
                            // file data is encoded in Base64, but not the Source object. It contains an embedded pdf document, therefore
                            // use the to a byte array encoded source data object. This code returns a clear data object.
                            byte[] fileData = imageSource.ReadBytes();
                            // FileMode.Create replaces any file of that name. Disposing the writer
                            // at the end of the block closes the file before Process.Start opens
                            // it.
                            using (BinaryWriter binWriter = new BinaryWriter(File.Open(tempFileName, FileMode.Create)))
                            {
                                binWriter.Write(fileData);
                            }
                        }
                        catch
                        {	// nothing to do here
                        }
                    }
                    // A Url ending in .pdf that does not exist also ends up here, because it is
                    // used as is and the message then names it.
                    if (File.Exists(tempFileName))
                    {
                        // Starting a document path opens it in the application associated with its
                        // extension, which is why the temporary names end in .pdf.
                        Process.Start(tempFileName);
                    }
                    else
                    {
                        MessageBox.Show("File \"" + tempFileName + "\" is not found!", "File not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Toolbars[0] is the Standard toolbar built in InitializeComponent, which holds all eight
        /// buttons. A key that matches none of them changes nothing and raises no error.
        /// </summary>
        private void SetMenuState(string key, bool state)
        {
            // Only the first toolbar is searched. The enabled state is set on SharedProps, so it
            // also applies to other instances of the tool with the same key.
            foreach (ToolBase toolBase in this.ultraToolbarsManager.Toolbars[0].Tools)
            {
                if (toolBase.Key == key)
                {
                    toolBase.SharedProps.Enabled = state;
                }
            }
        }

        /// <summary>
        /// Writes a status text for the selection. For an image it shows the Url, a note that it is
        /// local, or a note that it is embedded. For anything else it shows the node's FullPath.
        /// </summary>
        private void xmlDataViewer_ResourceSelected(object sender, DataEventArgs<object> e)
        {
            if (typeof(ImageSource).IsInstanceOfType(e.Data))
            {
                ImageSource imageSource = e.Data as ImageSource;
                if (imageSource != null)
                {
                    if (!string.IsNullOrEmpty(this.dataPoolPath))
                    {
                        this.SetImageFilePath(imageSource, this.dataPoolPath);
                    }
                    // Runs after the local lookup, so the Url shown may already point beside the
                    // pool file.
                    if (imageSource.Url[0] != '#')	// regular file
                    {
                        // False means the image was found neither at its Url nor beside the pool,
                        // so the plain Url is shown. No entry means it was never redirected, so it
                        // also gets the plain Url.
                        if (this.localImagePathUsed.ContainsKey(imageSource))
                        {
                            if (this.localImagePathUsed[imageSource] == false)
                            {
                                this.ultraStatusBar.Text = imageSource.Url;
                            }
                            else
                            {
                                this.ultraStatusBar.Text = "Viewing local image: " + imageSource.Url;
                            }
                        }
                        else
                        {
                            this.ultraStatusBar.Text = imageSource.Url;
                        }
                    }
                    else
                    {
                        this.ultraStatusBar.Text = "Embedded resource";
                    }
                }
            }
            else
            {
                // Anything selected that is not an ImageSource is taken to be an IDataNode.
                IDataNode node = (IDataNode)e.Data;
                this.ultraStatusBar.Text = node.FullPath;
            }
        }

        #endregion // Event Handling

        #region Properties

        #region Visibility Management

        /// <summary>
        /// Entry true means the image was redirected beside the pool file, false means it was found
        /// neither at its own path nor there, and no entry means it was not redirected.
        /// </summary>
        private Dictionary<ImageSource, bool> localImagePathUsed = new Dictionary<ImageSource, bool>();

        #endregion //Visibility Management

        #endregion // Properties

        #region Methods

        private void FormViewer_Load(object sender, EventArgs e)
        {
            // when FormViewer is called from a command line (or batch) with a parameter containing a datapool file the app needs to show up
            this.Visible = true;
        }

        /// <summary>
        /// Dispatches on the keys given in InitializeComponent. The image commands act on the
        /// viewer's Image. Keys with no case, such as the File and Help menus, do nothing.
        /// </summary>
        private void ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "Open":
                    Open();
                    break;
                case "OpenCacheFolder":
                    OpenCacheFolder();
                    break;
                case "ZoomIn":
                    {
                        this.xmlDataViewer.Image.ZoomIn();
                        break;
                    }
                case "ZoomOut":
                    {
                        this.xmlDataViewer.Image.ZoomOut();
                        break;
                    }
                case "RotateLeft":
                    this.xmlDataViewer.Image.Left();
                    break;
                case "RotateRight":
                    this.xmlDataViewer.Image.Right();
                    break;
                case "Fit":
                    this.xmlDataViewer.Image.Fit();
                    break;
                case "Exit":
                    Application.Exit();
                    break;
            }
        }

        /// <summary>
        /// A cancelled dialog returns without touching the current pool or its state.
        /// </summary>
        private void Open()
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.RestoreDirectory = true;
            dlg.Title = "Open datapool document";
            dlg.Multiselect = false;
            dlg.Filter = "Datapool documents (*.data;*.xml)|*.data;*.xml|All files (*.*)|*.*";

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            LoadPool(dlg.FileName);

        }

        /// <summary>
        /// A cancelled dialog loads nothing. With MyComputer as root, the user can browse every
        /// drive.
        /// </summary>
        private void OpenCacheFolder()
        {
            var folder = new FolderBrowserDialog();
            folder.Description = "Select a Capture Document Reader cache folder";
            folder.RootFolder = System.Environment.SpecialFolder.MyComputer;
            if (folder.ShowDialog() == DialogResult.OK)
            {
                LoadCacheFolder(folder.SelectedPath);
            }
        }

        #region Visibility Management

        private void Init()
        {
            // Entries belong to the previously loaded pool and must not carry over to the next
            // one.
            this.localImagePathUsed.Clear();
        }

        /// <summary>
        /// Resolves and saves each item pool in the folder, then hands the folder to the viewer and
        /// shows the viewer's toolbar. A failure stops the loop at that item, so items saved before
        /// it stay rewritten. Unlike LoadPool, it leaves the menu tools, the window title and the
        /// cursor unchanged.
        /// </summary>
        internal void LoadCacheFolder(string cacheFolder)
        {
            Init();
            // Cleared so that no image lookup beside a pool file happens for cache folder items.
            this.dataPoolPath = "";
            this.ultraStatusBar.Text = "Loading cache folder " + cacheFolder;
            // Refresh paints the text now, before the loading work below runs on this thread.
            this.ultraStatusBar.Refresh();
            try
            {
                CacheFolder cFolder = new CacheFolder(cacheFolder);
                string[] itemIds = cFolder.GetItemIds();
                foreach (string itemId in itemIds)
                {
                    DataPool dataPool = cFolder.GetItem(itemId);
                    DataPoolUtils.ResolveSourcesInDataPool(dataPool, cacheFolder, Path.GetFileName(itemId));
                    // Each item is saved back under its own id, so the files in the cache folder
                    // are rewritten.
                    dataPool.Save(itemId);
                }
                // Only the last segment becomes the name: C:\cache\batch1 gives batch1.
                var folder = new DirectoryInfo(cacheFolder);
                xmlDataViewer.Initialize(folder.Name, cFolder);
                this.xmlDataViewer.ToolbarVisible = true;
            }
            catch (CacheCorruptException ex)
            {
                // Only this exception adds its own message; any other failure gets the generic
                // hint.
                MessageBox.Show(ex.Message + Environment.NewLine + Environment.NewLine + "Try opening a cache folder of ONE batch.", "Opening cache folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch
            {
                MessageBox.Show("Try opening a cache folder of ONE batch.", "Opening cache folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Cleared on success and on failure alike, so the loading text never stays.
            this.ultraStatusBar.Text = "";
            this.ultraStatusBar.Refresh();
        }

        /// <summary>
        /// The entry point for the Open dialog, for dropped files and for callers outside the form.
        /// On success the viewer shows the new pool and all image tools are enabled. If the
        /// document fails to load, dataPool keeps its previous value and the image tools keep their
        /// previous state. In that case dataPoolPath still names the new file's folder and the
        /// lookup record stays empty.
        /// </summary>
        public void LoadPool(string filename)
        {
            Init();
            // Set before loading so that images moved elsewhere can be looked up in the pool
            // file's folder.
            this.dataPoolPath = Path.GetDirectoryName(filename);
            Cursor.Current = Cursors.WaitCursor;

            // Both open commands are disabled while loading so that another load cannot start
            // meanwhile.
            this.SetMenuState("Open", false);
            this.SetMenuState("OpenCacheFolder", false);
            try
            {
                this.xmlDataViewer.ToolbarVisible = false;
                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                doc.XmlResolver = null;

                // XmlDocument.Load throws for a missing file or malformed XML, and the catch below
                // turns that into the warning.
                doc.Load(filename);

                this.dataPool = new DataPool(doc);
                this.ultraStatusBar.Text = "";
                this.xmlDataViewer.Initialize(this.dataPool);
                this.SetMenuState("Open", true);
                this.SetMenuState("OpenCacheFolder", true);
                // The image tools are enabled only after the pool has loaded without error.
                this.SetMenuState("ZoomIn", true);
                this.SetMenuState("ZoomOut", true);
                this.SetMenuState("Fit", true);
                this.SetMenuState("RotateRight", true);
                this.SetMenuState("RotateLeft", true);
                // GetFullPath turns a relative command line argument into an absolute path for the
                // title.
                this.Text = "Data Viewer - " + Path.GetFullPath(filename);
            }
            catch
            {
                // These resets run before the message box so the UI is usable while it shows. The
                // same status and cursor resets run again after the catch.
                this.ultraStatusBar.Text = "";
                Cursor.Current = Cursors.Default;
                this.SetMenuState("Open", true);
                this.SetMenuState("OpenCacheFolder", true);
                MessageBox.Show(filename + " is not a valid Capture Document Reader datapool document!", "Document not valid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.ultraStatusBar.Text = "";
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Points an image whose file is missing at the folder given, keeping only its file name:
        /// Url "C:\scan\p1.tif" with newLocation "D:\pools" becomes "D:\pools\p1.tif". The result
        /// is recorded per image, so each image is looked up at most once per loaded pool.
        /// </summary>
        private void SetImageFilePath(ImageSource imageSource, string newLocation)
        {
            // Both callers already skip an empty folder, and this check also skips one made only
            // of whitespace.
            if (string.IsNullOrWhiteSpace(newLocation))
            {
                return;
            }
            // An image already recorded, found or not, is never looked up again and its Url is
            // never rewritten twice.
            if (this.localImagePathUsed.ContainsKey(imageSource))
            {
                return;
            }
            // Images still at their own path get no entry and keep their Url.
            if (!File.Exists(imageSource.Url))
            {
                string newImagePath = Path.Combine(newLocation, Path.GetFileName(imageSource.Url));
                if (File.Exists(newImagePath))
                {
                    imageSource.Url = newImagePath;
                    // Add cannot meet a duplicate key, because images already recorded returned
                    // above.
                    this.localImagePathUsed.Add(imageSource, true);
                }
                else
                {
                    this.localImagePathUsed.Add(imageSource, false);
                }
            }
        }

        #endregion //Visibility Management

        /// <summary>
        /// Any drag carrying file paths is accepted. For other data the effect stays at its
        /// default, so the drop is refused and DragDrop does not fire.
        /// </summary>
        private void FormViewer_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                e.Effect = DragDropEffects.All;
            }
        }

        private void FormViewer_DragDrop(object sender, DragEventArgs e)
        {
            // handle FileDrop data
            string[] files = null;
            try
            {
                // If the cast fails, the message is shown and files stays null, so nothing loads.
                files = (string[])e.Data.GetData(DataFormats.FileDrop);
            }
            catch
            {
                MessageBox.Show("Cannot open selected files");
            }
            if (files != null)
            {
                if (files.Length > 0)
                {
                    // Only the first dropped file is loaded; the others are ignored.
                    LoadPool(files[0]);
                }
            }
        }

        private void FormViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.xmlDataViewer != null)
            {
                // Detached here so that viewer events raised during shutdown no longer reach this
                // form.
                this.xmlDataViewer.ResourceSelected -= this.xmlDataViewer_ResourceSelected;
                this.xmlDataViewer.ResourceDoubleClick -= this.xmlDataViewer_ResourceDoubleClick;
            }
        }

        #endregion // Methods

        /// <summary>
        /// components holds the toolbars manager. The controls added to Controls are disposed by
        /// the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds each tool twice under the same key. The instances on the Standard toolbar set
        /// order and grouping, and the tools in the manager's Tools collection carry the shared
        /// captions and images. SetMenuState and ToolClick match these key strings, so renaming a
        /// key here needs the same change there.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            UltraToolbar ultraToolbar1 = new UltraToolbar("Standard");
            ButtonTool buttonTool1 = new ButtonTool("Open");
            ButtonTool buttonTool2 = new ButtonTool("OpenCacheFolder");
            ButtonTool buttonTool3 = new ButtonTool("RotateLeft");
            ButtonTool buttonTool4 = new ButtonTool("RotateRight");
            ButtonTool buttonTool5 = new ButtonTool("ZoomIn");
            ButtonTool buttonTool6 = new ButtonTool("ZoomOut");
            ButtonTool buttonTool7 = new ButtonTool("Fit");
            ButtonTool buttonTool8 = new ButtonTool("Exit");
            PopupMenuTool popupMenuTool1 = new PopupMenuTool("File");
            PopupMenuTool popupMenuTool2 = new PopupMenuTool("Help");
            ButtonTool buttonTool9 = new ButtonTool("Open");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool10 = new ButtonTool("RotateLeft");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool11 = new ButtonTool("RotateRight");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool12 = new ButtonTool("ZoomIn");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool13 = new ButtonTool("ZoomOut");
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool14 = new ButtonTool("Fit");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool15 = new ButtonTool("Exit");
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool16 = new ButtonTool("OpenCacheFolder");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormViewer));
            this.ultraStatusBar = new UltraStatusBar();
            this.xmlDataViewer = new XmlDataViewer();
            this._FormViewer_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this.ultraToolbarsManager = new UltraToolbarsManager(this.components);
            this._FormViewer_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._FormViewer_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._FormViewer_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            ((ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            //
            // ultraStatusBar
            //
            this.ultraStatusBar.Location = new Point(0, 604);
            this.ultraStatusBar.Name = "ultraStatusBar";
            this.ultraStatusBar.Size = new Size(1063, 26);
            this.ultraStatusBar.TabIndex = 5;
            this.ultraStatusBar.Text = "Ready";
            this.ultraStatusBar.ViewStyle = Infragistics.Win.UltraWinStatusBar.ViewStyle.Office2007;
            //
            // xmlDataViewer
            //
            this.xmlDataViewer.BackColor = SystemColors.Control;
            this.xmlDataViewer.Dock = DockStyle.Fill;
            this.xmlDataViewer.Location = new Point(0, 42);
            this.xmlDataViewer.Name = "xmlDataViewer";
            this.xmlDataViewer.ShowOnlyStructure = false;
            this.xmlDataViewer.Size = new Size(1063, 562);
            this.xmlDataViewer.TabIndex = 0;
            this.xmlDataViewer.ToolbarVisible = true;
            //
            // _FormViewer_Toolbars_Dock_Area_Left
            //
            this._FormViewer_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._FormViewer_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(191, 219, 255);
            this._FormViewer_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._FormViewer_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._FormViewer_Toolbars_Dock_Area_Left.Location = new Point(0, 42);
            this._FormViewer_Toolbars_Dock_Area_Left.Name = "_FormViewer_Toolbars_Dock_Area_Left";
            this._FormViewer_Toolbars_Dock_Area_Left.Size = new Size(0, 562);
            this._FormViewer_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            //
            // ultraToolbarsManager
            //
            this.ultraToolbarsManager.DesignerFlags = 1;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.DockWithinContainerBaseType = typeof(Form);
            this.ultraToolbarsManager.LockToolbars = true;
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager.Style = ToolbarStyle.Office2007;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.FloatingLocation = new Point(132, 281);
            ultraToolbar1.FloatingSize = new Size(410, 38);
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            buttonTool3.InstanceProps.IsFirstInGroup = true;
            buttonTool5.InstanceProps.IsFirstInGroup = true;
            buttonTool8.InstanceProps.IsFirstInGroup = true;
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] {
                buttonTool1,
                buttonTool2,
                buttonTool3,
                buttonTool4,
                buttonTool5,
                buttonTool6,
                buttonTool7,
                buttonTool8});
            ultraToolbar1.Settings.AllowCustomize = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockBottom = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockTop = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowFloating = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = DefaultableBoolean.False;
            ultraToolbar1.Settings.FillEntireRow = DefaultableBoolean.True;
            ultraToolbar1.Settings.ToolDisplayStyle = ToolDisplayStyle.ImageAndText;
            ultraToolbar1.ShowInToolbarList = false;
            ultraToolbar1.Text = "Standard";
            this.ultraToolbarsManager.Toolbars.AddRange(new UltraToolbar[] {
                ultraToolbar1});
            popupMenuTool1.SharedProps.Caption = "&File";
            popupMenuTool1.SharedProps.Category = "File";
            popupMenuTool2.SharedProps.Caption = "&Help";
            popupMenuTool2.SharedProps.Category = "Help";
            appearance11.Image = resources.GetObject("appearance11.Image");
            buttonTool9.SharedProps.AppearancesLarge.Appearance = appearance11;
            buttonTool9.SharedProps.Caption = "&Open";
            buttonTool9.SharedProps.Category = "File";
            buttonTool9.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            appearance12.Image = resources.GetObject("appearance12.Image");
            buttonTool10.SharedProps.AppearancesLarge.Appearance = appearance12;
            buttonTool10.SharedProps.Caption = "Rotate &Left";
            buttonTool10.SharedProps.Category = "Standard";
            buttonTool10.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            appearance13.Image = resources.GetObject("appearance13.Image");
            buttonTool11.SharedProps.AppearancesLarge.Appearance = appearance13;
            buttonTool11.SharedProps.Caption = "Rotate &Right";
            buttonTool11.SharedProps.Category = "Standard";
            buttonTool11.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            appearance14.Image = resources.GetObject("appearance14.Image");
            buttonTool12.SharedProps.AppearancesLarge.Appearance = appearance14;
            buttonTool12.SharedProps.Caption = "Zoom &In";
            buttonTool12.SharedProps.Category = "Standard";
            buttonTool12.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            appearance15.Image = resources.GetObject("appearance15.Image");
            buttonTool13.SharedProps.AppearancesLarge.Appearance = appearance15;
            buttonTool13.SharedProps.Caption = "Zoom O&ut";
            buttonTool13.SharedProps.Category = "Standard";
            buttonTool13.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            appearance16.Image = resources.GetObject("appearance16.Image");
            buttonTool14.SharedProps.AppearancesLarge.Appearance = appearance16;
            buttonTool14.SharedProps.Caption = "&Fit to Size";
            buttonTool14.SharedProps.Category = "Standard";
            buttonTool14.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            appearance17.Image = resources.GetObject("appearance17.Image");
            buttonTool15.SharedProps.AppearancesLarge.Appearance = appearance17;
            buttonTool15.SharedProps.Caption = "&Exit";
            appearance18.Image = resources.GetObject("appearance18.Image");
            buttonTool16.SharedProps.AppearancesLarge.Appearance = appearance18;
            buttonTool16.SharedProps.Caption = "Open &cache folder";
            buttonTool16.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            this.ultraToolbarsManager.Tools.AddRange(new ToolBase[] {
                popupMenuTool1,
                popupMenuTool2,
                buttonTool9,
                buttonTool10,
                buttonTool11,
                buttonTool12,
                buttonTool13,
                buttonTool14,
                buttonTool15,
                buttonTool16});
            this.ultraToolbarsManager.UseLargeImagesOnToolbar = true;
            this.ultraToolbarsManager.ToolClick += new ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            //
            // _FormViewer_Toolbars_Dock_Area_Right
            //
            this._FormViewer_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._FormViewer_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(191, 219, 255);
            this._FormViewer_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._FormViewer_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._FormViewer_Toolbars_Dock_Area_Right.Location = new Point(1063, 42);
            this._FormViewer_Toolbars_Dock_Area_Right.Name = "_FormViewer_Toolbars_Dock_Area_Right";
            this._FormViewer_Toolbars_Dock_Area_Right.Size = new Size(0, 562);
            this._FormViewer_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            //
            // _FormViewer_Toolbars_Dock_Area_Top
            //
            this._FormViewer_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._FormViewer_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(191, 219, 255);
            this._FormViewer_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._FormViewer_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._FormViewer_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._FormViewer_Toolbars_Dock_Area_Top.Name = "_FormViewer_Toolbars_Dock_Area_Top";
            this._FormViewer_Toolbars_Dock_Area_Top.Size = new Size(1063, 42);
            this._FormViewer_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            //
            // _FormViewer_Toolbars_Dock_Area_Bottom
            //
            this._FormViewer_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._FormViewer_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(191, 219, 255);
            this._FormViewer_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._FormViewer_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._FormViewer_Toolbars_Dock_Area_Bottom.Location = new Point(0, 604);
            this._FormViewer_Toolbars_Dock_Area_Bottom.Name = "_FormViewer_Toolbars_Dock_Area_Bottom";
            this._FormViewer_Toolbars_Dock_Area_Bottom.Size = new Size(1063, 0);
            this._FormViewer_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            //
            // FormViewer
            //
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1063, 630);
            this.Controls.Add(this.xmlDataViewer);
            this.Controls.Add(this._FormViewer_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._FormViewer_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._FormViewer_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._FormViewer_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.ultraStatusBar);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormViewer";
            this.Text = "Data Viewer";
            this.Load += new EventHandler(this.FormViewer_Load);
            this.DragDrop += new DragEventHandler(this.FormViewer_DragDrop);
            this.DragEnter += new DragEventHandler(this.FormViewer_DragEnter);
            ((ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
