/*
 * Lists the .log and .trc files found under a root folder, grouped by parent folder, and keeps
 * only files that have a line whose text after the timestamp prefix matches the pattern of the
 * filter picked in the combo box. A rescan fills logFiles newest first. A filter selection then
 * tests those files in parallel and rebuilds the rows on the UI thread. InitializeControl ends by
 * selecting the first filter, and that selection change produces the first listing.
 * Double-clicking opens the first selected file in the attached TraceListView. Delete or the
 * context menu removes the selected files after confirmation and rescans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Reflection;

namespace DrabeTix.Diagnostics.Tracing.UI
{
    public class TraceFileView : UserControl
    {
        /// <summary>
        /// Folder searched recursively for log files; assigning TraceRootPath rescans it at once.
        /// </summary>
        string traceRootPath = "";
        /// <summary>
        /// Filter choices in combo-box order; index 0, the empty pattern that accepts every file,
        /// is selected after each InitializeControl.
        /// </summary>
        List<FilterExpression> filters = new List<FilterExpression>();
        /// <summary>
        /// Optional target for double-click; when null, double-click only raises this control's own
        /// DoubleClick event.
        /// </summary>
        TraceListView viewer;
        /// <summary>
        /// Result of the latest scan, newest LastWriteTime first; each rescan replaces the whole
        /// list, and RefreshListView filters it.
        /// </summary>
        List<FileInfo> logFiles = new List<FileInfo>();
        /// <summary>
        /// Lock for validFiles inside the Parallel.ForEach in RefreshListView, because
        /// List&lt;T&gt;.Add may not be called from several threads at once.
        /// </summary>
        object syncLogFileInfo = new object();

        private System.ComponentModel.IContainer components;
        private ListView listView1;
        private ComboBox comboBoxFilter;
        private Label labelFilter;
        private ColumnHeader columnHeaderFile;
        private ColumnHeader columnHeaderLocation;
        private ColumnHeader columnHeaderSize;
        private ColumnHeader columnHeaderModified;
        private ColumnHeader columnHeaderCreated;
        private ImageList imageList1;
        private Panel panel1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;

        public TraceFileView()
        {
            // Must run first: it creates the combo box and hooks SelectedIndexChanged, which
            // InitializeControl relies on below.
            InitializeComponent();
            SetDoubleBuffered(listView1);
            // The filters must be added before InitializeControl, which copies them into the combo
            // box and selects index 0; with no entries that selection would throw.
            filters.Add(new FilterExpression(Properties.Resources.FilterAll, ""));
            // Each pattern looks for the level word set off by whitespace and a colon, such as "
            // Error: ", in the part of a line after its timestamp.
            filters.Add(new FilterExpression(Properties.Resources.FilterOnlyErrors, @"(\sFatal\:\s)|(\sError\:\s)"));
            filters.Add(new FilterExpression(Properties.Resources.FilterOnlyErrorsAndWarnings, @"(\sFatal\:\s)|(\sError\:\s)|(\sWarning\:\s)"));
            // Initialize the default root path.
            traceRootPath = TraceManager.RootPath;
            // Scans the root folder, fills the combo box and, through the resulting selection
            // change, lists the files.
            InitializeControl();

        }

        /// <summary>
        /// Sets the double-buffered property of the ListView in order 
        /// to elimate flickering.
        /// </summary>
        /// <param name="control">The control to double-buffer.</param>
        public static void SetDoubleBuffered(Control control)
        {
            // DoubleBuffered is a protected property of Control, so it can only be set from
            // outside through reflection with NonPublic binding; this works for any Control, not
            // only a ListView.
            typeof(Control).InvokeMember("DoubleBuffered",
                BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                null, control, new object[] { true });
        }

        /// <summary>
        /// Hidden from the designer's property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public string TraceRootPath
        {
            get { return traceRootPath; }
            // Every assignment rescans and resets the filter to its first entry, even when the
            // value is unchanged.
            set
            {
                traceRootPath = value;
                InitializeControl();
            }
        }

        public TraceListView Viewer
        {
            get { return viewer; }
            set { viewer = value; }
        }

        /// <summary>
        /// Tells whether any line of the file matches. An empty pattern accepts the file without
        /// opening it. If reading the file in place throws, the file is copied to a temp file and
        /// the copy is read; any failure in that second attempt, including the copy itself, gives
        /// false.
        /// </summary>
        bool ExecuteRegExp(FileInfo file, string expression)
        {
            // check params.
            if (file == null) throw new ArgumentNullException("file");
            if (expression == string.Empty) return true;
            // Compile regular expresstion instance
            Regex re = new Regex(expression, RegexOptions.Compiled);
            bool flag = false;
            try
            {
                // read the log file
                flag = ReadLine_internal(re, file.FullName);
            }
            catch (Exception)
            {
                try
                {
                    // create an temporary file
                    string tempFileName = System.IO.Path.GetTempFileName();
                    // make a copy of the file 
                    file.CopyTo(tempFileName, true);
                    // read the copied file with UTF-8 encoding
                    flag = ReadLine_internal(re, tempFileName);
                    // remove the temporary file.
                    System.IO.File.Delete(tempFileName);
                }
                catch
                { }// do nothing
            }
            // False when no line matched or when both reads failed.
            return flag;
        }

        /// <summary>
        /// Read a file an check if it matchs the expression.
        /// </summary>
        /// <param name="searchExp">Expressen to find.</param>
        /// <param name="myFile">File name to check.</param>
        /// <returns>True: match. False: otherwise.</returns>
        private bool ReadLine_internal(Regex searchExp, string myFile)
        {
            // Open file as an UTF8 text reader
            using (TextReader reader = new StreamReader(myFile, System.Text.Encoding.UTF8))
            {
                // Loop through all lines of the file.
                string line = string.Empty;
                // Returning from inside the loop on the first hit still closes the reader through
                // the using block.
                while ((line = reader.ReadLine()) != null)
                {
                    // check the line format
                    if (line.Length > 29)
                    {
                        // Only check the text contain from the index 23 [YYYY-MM-DD HH:MM:SS.000] some text comes from here
                        if (searchExp.IsMatch(line, 23)) return true;
                    }
                }
            }
            // Reached when no line matched, including for an empty file.
            return false;
        }

        /// <summary>
        /// Builds a new list on each call from the Tag of every selected row; changing the returned
        /// list does not change the selection.
        /// </summary>
        public List<FileInfo> SelectedItems
        {
            get
            {
                List<FileInfo> result = new List<FileInfo>();
                foreach (ListViewItem listViewItem in listView1.SelectedItems)
                    result.Add((FileInfo)listViewItem.Tag);
                return result;
            }
        }

        private void InitializeControl()
        {
            // Rescans before the combo box is refilled, so the listing triggered below sees the
            // new files.
            logFiles = GetLogFiles(new DirectoryInfo(traceRootPath));
            logFiles.Sort(new CompareFileInfoEntries());

            comboBoxFilter.Items.Clear();
            foreach (FilterExpression expresstion in filters)
            {
                comboBoxFilter.Items.Add(expresstion);
            }
            // Items.Clear leaves no selection, so setting index 0 changes the selection, raises
            // SelectedIndexChanged and thereby calls RefreshListView.
            comboBoxFilter.SelectedIndex = 0;
        }

        private List<FileInfo> GetLogFiles(DirectoryInfo location)
        {
            List<FileInfo> result = new List<FileInfo>();
            // A missing folder gives an empty list instead of an exception.
            if (!location.Exists) return result;
            // Searches the folder and every subfolder; .log files come before .trc files until the
            // caller sorts them. With a three-letter extension, Windows also matches longer
            // extensions that start with it, such as .logx. An unreadable subfolder makes GetFiles
            // throw, and this method does not catch it.
            result.AddRange(location.GetFiles("*.log", SearchOption.AllDirectories));
            result.AddRange(location.GetFiles("*.trc", SearchOption.AllDirectories));
            return result;
        }

        /// <summary>
        /// Orders files newest first: DateTime.Compare returns a negative number, zero or a
        /// positive number, and multiplying by -1 flips the sign, so a file written later sorts
        /// ahead of an older one.
        /// </summary>
        private class CompareFileInfoEntries : IComparer<FileInfo>
        {
            public int Compare(FileInfo fi1, FileInfo fi2)
            {
                return DateTime.Compare(fi1.LastWriteTime, fi2.LastWriteTime) * -1;
            }
        }

        /// <summary>
        /// Clears the rows, tests every scanned file against the filter in parallel, then adds the
        /// matches on the calling UI thread. A null filter, which only happens when the combo box
        /// has no selection, is rejected.
        /// </summary>
        private void RefreshListView(FilterExpression filter)
        {
            if (filter == null) throw new ArgumentNullException("filter");
            this.Cursor = Cursors.WaitCursor;

            // Clear the list view
            listView1.BeginUpdate();
            listView1.Items.Clear();
            listView1.EndUpdate();

            // Files are added in the order their tests finish, so the rows do not follow the
            // newest-first order of logFiles.
            List<FileInfo> validFiles = new List<FileInfo>();
            // Looping by parallel
            Parallel.ForEach(logFiles, logFile =>
            {
                // Check by regular expression
                if (ExecuteRegExp(logFile, filter.Expression))
                {
                    lock (syncLogFileInfo) validFiles.Add(logFile);
                }
            });

            // Suspending control for performance
            listView1.BeginUpdate();
            // Field each file and add it to the list view 
            foreach (FileInfo logFile in validFiles)
            {
                // The file is opened again here, so a file that cannot be opened now, for instance
                // one deleted since the scan, gives -1 and gets no row. The subitems below follow
                // the column order set in InitializeComponent (size, modified, created, location),
                // and the two must change together.
                long fileSize = GetFileSize(logFile.FullName);
                // If the file size is -1 the file is open by an other process in some cases we 
                // could not detect the file size. Then we not use the column size. If the size was 
                // determinded we can show the file in the column.
                if (fileSize != -1)
                {
                    // Create new list item.
                    ListViewItem item = new ListViewItem();
                    // Set image
                    item.ImageIndex = 0;
                    // Set each text as group item
                    item.Text = logFile.Name; 
                    // The second has the file size
                    item.SubItems.Add(fileSize.ToString());
                    // Next is the modified date
                    item.SubItems.Add(logFile.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    // Next is the Created date
                    item.SubItems.Add(logFile.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    // The last is the location 
                    item.SubItems.Add(logFile.Directory.ToString());
                    // Take over the reference to the file info
                    item.Tag = logFile;
                    // Heandle the group location
                    string groupName = logFile.Directory.Name;
                    // Groups are keyed by the short folder name, so files from different folders
                    // with the same name, such as a\logs and b\logs, share one group while the
                    // Location column still shows the full path; an unknown key returns null.
                    ListViewGroup group = listView1.Groups[groupName];
                    if(group == null)
                    {
                        // Key and header text are both the folder name.
                        group = new ListViewGroup(groupName, groupName);
                        listView1.Groups.Add(group);
                    }
                    item.Group = group;
                    // Add new item to list view
                    listView1.Items.Add(item);
                }
            }

            // New groups were appended in the order they were first seen, so they are sorted on
            // each refresh.
            SortGroups(listView1);
            listView1.EndUpdate();
            this.Cursor = Cursors.Default;
        }

        private void SortGroups(ListView groupListView)
        {
            // The order is a constant Ascending, so only the first case of the switch ever runs.
            const System.Windows.Forms.SortOrder sortOrder = System.Windows.Forms.SortOrder.Ascending;
            var ar = new ListViewGroup[groupListView.Groups.Count];
            // Groups are copied out and the collection cleared so they can be added back in the
            // new order.
            groupListView.Groups.CopyTo(ar, 0);
            groupListView.Groups.Clear();
            switch(sortOrder)
            {
                case System.Windows.Forms.SortOrder.Ascending:
                    // Sorted by Name, which is the group key passed to the constructor, using the
                    // default culture-sensitive string comparison.
                    groupListView.Groups.AddRange(ar.OrderBy(x => x.Name).ToArray());
                    break;
                case System.Windows.Forms.SortOrder.Descending:
                    groupListView.Groups.AddRange(ar.OrderByDescending(x => x.Name).ToArray());
                    break;
                default:
                    groupListView.Groups.AddRange(ar);
                    break;
            }
        }

        /// <summary>
        /// Get the file size in byte of the file name. If the file not
        /// exsits or cannot read the size -1 is returned.
        /// <param name="name">a file name to get the size from.</param>
        /// <returns>The size bytes of the file of the given name.</returns>
        /// </summary>
        private long GetFileSize(string name)
        {
            // Calculate the file size verry simple and fast without using
            // System.IO.FileInfo or System.IO.DirectoryInfo classes.
            try
            {
                // Try open and close the file to determined the lenght
                using (FileStream fs = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // FileShare.ReadWrite means this open does not prevent other processes from
                    // reading or writing the file; Length is the size at this moment.
                    return fs.Length;
                }
            }
            catch
            {
                // Any failure, such as a missing file or denied access, maps to -1, which
                // RefreshListView treats as a reason to leave the file out.
                return -1;
            }

        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs for the selection that InitializeControl makes.
            RefreshListView((FilterExpression)comboBoxFilter.SelectedItem);
        }

        private void listView1_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // This control's own DoubleClick is raised first, so listeners are told even when
            // there is no viewer or no selection.
            OnDoubleClick(new EventArgs());
            // Check the listView
            if (viewer != null && listView1.SelectedItems.Count > 0)
            {
                // The previous cursor is saved and restored in finally, so an exception from Open
                // does not leave the wait cursor showing.
                Cursor cursor = System.Windows.Forms.Cursor.Current;
                try
                {
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    // Clear the viewer
                    viewer.Clear();
                    // Repaints the now empty viewer at once, so the old content is not left on
                    // screen while Open runs on this thread.
                    viewer.Refresh();
                    // Get the selected item
                    FileInfo fi = (FileInfo)listView1.SelectedItems[0].Tag;
                    // When several rows are selected, only the first one is opened.
                    viewer.Open(fi.FullName);
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = cursor;
                }
            }
        }

        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
            // The keys are checked independently, so each check runs on every key event.
            if (e.KeyCode == Keys.Delete)
            {
                DeleteSelectedFiles();
            }
            if (e.KeyCode == Keys.F5)
            {
                RefreshList();
            }
            // Ctrl+A selects the rows one at a time, and each assignment raises the list view's
            // selection events.
            if (e.Control && e.KeyCode == Keys.A)
            {
                foreach (ListViewItem item in listView1.Items)
                {
                    item.Selected = true;
                }
            }
            if (e.Control && e.KeyCode == Keys.R)
            {
                // Same rescan and refresh as RefreshList.
                logFiles = GetLogFiles(new DirectoryInfo(traceRootPath));
                logFiles.Sort(new CompareFileInfoEntries());
                RefreshListView((FilterExpression)comboBoxFilter.SelectedItem);
            }
        }

        private void DeleteSelectedFiles()
        {
            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(Properties.Resources.DeleteSelectedFiles_Question, Properties.Resources.DeleteSelectedFiles_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                string errorMessage = string.Empty;
                // Deletes all selected files
                foreach (ListViewItem item in listView1.SelectedItems)
                {
                    FileInfo file = null;
                    // A failed delete does not stop the loop, so every selected file is tried.
                    try
                    {
                        file = (FileInfo)item.Tag;
                        file.Delete();
                    }
                    catch (Exception)
                    {
                        // Each failed name is appended on a new line, so the message lists one
                        // file per line.
                        errorMessage = errorMessage + "\n" + file.Name;
                    }
                }
                // One message reports all the failures together after the loop.
                if (errorMessage != string.Empty)
                {
                    MessageBox.Show($"{Properties.Resources.DeleteSelectedFiles_CannotDeleteSomeFiles} {errorMessage}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Refresh the file list
                logFiles = GetLogFiles(new DirectoryInfo(traceRootPath));
                logFiles.Sort(new CompareFileInfoEntries());
                RefreshListView((FilterExpression)comboBoxFilter.SelectedItem);
                // The viewer is cleared after any deletion, so it does not keep showing a file
                // that may have been removed.
                if (viewer != null) viewer.Clear();
            }
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Public way to rescan with the current filter; unlike the TraceRootPath setter, it keeps
        /// the selected filter.
        /// </summary>
        public void RefreshList()
        {
            logFiles.Clear();
            logFiles = GetLogFiles(new DirectoryInfo(traceRootPath));
            logFiles.Sort(new CompareFileInfoEntries());
            RefreshListView((FilterExpression)comboBoxFilter.SelectedItem);
        }


        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedFiles();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu and image list; the child controls are disposed by
            // the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and wires the child controls: the five columns in the order File, Size,
        /// Modified, Created, Location that RefreshListView's subitems follow, the Refresh and
        /// Delete context menu, the filter combo box inside a panel, and the event handlers. Sizes,
        /// texts and layout come from the control's resource file through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceFileView));
            this.listView1 = new ListView();
            this.columnHeaderFile = new ColumnHeader();
            this.columnHeaderSize = new ColumnHeader();
            this.columnHeaderModified = new ColumnHeader();
            this.columnHeaderCreated = new ColumnHeader();
            this.columnHeaderLocation = new ColumnHeader();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new ToolStripMenuItem();
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.imageList1 = new ImageList(this.components);
            this.comboBoxFilter = new ComboBox();
            this.labelFilter = new Label();
            this.panel1 = new Panel();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // listView1
            this.listView1.Activation = ItemActivation.OneClick;
            this.listView1.Columns.AddRange(new ColumnHeader[] {
                this.columnHeaderFile,
                this.columnHeaderSize,
                this.columnHeaderModified,
                this.columnHeaderCreated,
                this.columnHeaderLocation});
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.DoubleClick += new EventHandler(this.listView1_DoubleClick);
            this.listView1.KeyDown += new KeyEventHandler(this.listView1_KeyDown);
            this.listView1.KeyUp += new KeyEventHandler(this.listView1_KeyUp);
            // column headers
            resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
            resources.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
            resources.ApplyResources(this.columnHeaderModified, "columnHeaderModified");
            resources.ApplyResources(this.columnHeaderCreated, "columnHeaderCreated");
            resources.ApplyResources(this.columnHeaderLocation, "columnHeaderLocation");
            // contextMenuStrip1
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.refreshToolStripMenuItem,
                this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // refreshToolStripMenuItem
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
            // deleteToolStripMenuItem
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
            // imageList1
            this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "document_pulse.ico");
            // comboBoxFilter
            resources.ApplyResources(this.comboBoxFilter, "comboBoxFilter");
            this.comboBoxFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFilter.FormattingEnabled = true;
            this.comboBoxFilter.Name = "comboBoxFilter";
            this.comboBoxFilter.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // labelFilter
            resources.ApplyResources(this.labelFilter, "labelFilter");
            this.labelFilter.Name = "labelFilter";
            // panel1
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.labelFilter);
            this.panel1.Controls.Add(this.comboBoxFilter);
            this.panel1.Name = "panel1";
            // TraceFileView
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Name = "TraceFileView";
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
