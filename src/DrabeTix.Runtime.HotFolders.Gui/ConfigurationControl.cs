/*
 * Shows the hot folder connector instances of one remote configuration service in a list view and
 * lets the user create, edit, start, stop, run and delete them. A background worker fetches
 * connector types and instances through Globals.Service, and its completion handler merges them
 * into the list by instance Guid, builds status texts, counts errors and raises
 * ErrorOrConnectionStateChanged. A timer re-runs that refresh every five seconds, and faster right
 * after a manual run or while an interim result is shown. Every editing command sends its change
 * to the service and then starts another refresh, so the list always comes back from the server.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Globalization;
using DrabeTix.Diagnostics.Tracing;
using System.Xml.Serialization;
using System.Linq;
using System.Text;

namespace DrabeTix.Runtime.HotFolders {
    public partial class ConfigurationControl : UserControl {
        /// <summary>
        /// Filled by the load worker on its own thread and read by the completion handler and by
        /// Instances; null until the first successful load.
        /// </summary>
        private List<InstanceInfo> connectorInstances = null;
        /// <summary>
        /// Cache of connector types keyed by type Guid; the worker fills it only while it is null
        /// or empty, so types are fetched once per control.
        /// </summary>
        private Dictionary<Guid, ConnectorTypeInfo> connectorTypes = null;
        private string uri;
        private string server;
        private string siteMapFilter;
        private bool fixedSiteMap;
        /// <summary>
        /// Set by the worker when loading fails and cleared on success; the completion handler,
        /// IsServerConnected and LastException all read it.
        /// </summary>
        private Exception lastException = null;
        /// <summary>
        /// These error counters are reset at the start of every refresh and summed again over all
        /// instances.
        /// </summary>
        private int transferError;
        private int processingError;
        private int configurationErros;
        /// <summary>
        /// Buttons added by the host, keyed by their caller-given key; the count also decides
        /// whether a separator is needed first.
        /// </summary>
        private Dictionary<string, ToolStripButton> addedButtons = new Dictionary<string, ToolStripButton>();
        /// <summary>
        /// Connector type names that get no entry in the New drop-down, although their icons are
        /// still loaded.
        /// </summary>
        private List<string> ignoreList = new List<string>();
        private string dateFormat = String.Empty;
        /// <summary>
        /// Maps a lowercased profile folder name to its display name; filled by SetProfilenames and
        /// read by GetOccProfileName.
        /// </summary>
        private Dictionary<string, string> profileNamesDict = new Dictionary<string, string>();
        /// <summary>
        /// Status text per list row, written during each refresh and shown in the status bar for
        /// the selected row.
        /// </summary>
        private Dictionary<ListViewItem, string> messages = new Dictionary<ListViewItem, string>();
        private delegate void createItemDelegate(ConnectorTypeInfo type, Icon icon, bool enabled);
        /// <summary>
        /// Decides whether the New split button is enabled whenever checkButtons runs.
        /// </summary>
        private bool allowNewCommand = true;
        private bool enableMenue;
        private bool readOnly;

        

        public ConfigurationControl() {
            InitializeComponent();
            // Mono makes a control's window on the thread that first needs it, and only that thread
            // serves it: the New drop-down's window is made here, before the load worker fills it.
            IntPtr dropDownHandle = tsbNew.DropDown.Handle;
            // Empty entries are dropped, so a setting such as ";A;;B;" yields just A and B.
            this.ignoreList = new List<string>(Properties.Settings.Default.IgnoreConnectorTypes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            this.enableMenue = true;
            // The profile column stays hidden at width zero until SetProfilenames supplies at
            // least one profile.
            this.chProfile.Width = 0;
        }

        /// <summary>
        /// Setting true removes the toolbar and the context menu, leaving only the list and
        /// keyboard handlers; setting false later does not add them back.
        /// </summary>
        public bool ReadOnly {
            get { return this.readOnly; }
            set {
                this.readOnly = value;
                if (this.readOnly) {
                    this.Controls.Remove(toolStripMain);
                    this.listViewInstances.ContextMenuStrip = null;
                }
            }
        }

        /// <summary>
        /// Setting the URL creates a remoting proxy for the configuration service and stores it in
        /// Globals.Service, which every service call below uses.
        /// </summary>
        public string URL {
            get {
                return uri;
            }
            set {
                this.uri = value;
                Globals.Service = (IHotFolderConfigurationService)Activator.GetObject(typeof(IHotFolderConfigurationService), this.uri);
            }
        }

        /// <summary>
        /// The getter reads the host from the current URL, not the stored server field, and returns
        /// null before any URL is set.
        /// </summary>
        public string Server {
            get {
                if (uri == null) {
                    return null;
                }
                return (new Uri(uri)).Host;
            }
            set {
                this.server = value;

                this.URL = string.Format("tcp://{0}:{1}/{2}.rem", value, 23062, typeof(IHotFolderConfigurationService).Name);
            }
        }

        /// <summary>
        /// The getter joins the entries with semicolons, so a value set as "A;;B" reads back as
        /// "A;B".
        /// </summary>
        public string IgnoreList {
            get {
                string result = string.Empty;
                foreach(string type in this.ignoreList) {
                    result += String.IsNullOrEmpty(result) ? type : ";" + type;
                }
                return result;
            }
            set {
                this.ignoreList = new List<string>(value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>
        /// Both arrays are paired by index: each home directory, lowercased, becomes the key for
        /// the profile name at the same position; earlier entries are cleared first, and a
        /// duplicate directory keeps the later name.
        /// </summary>
        public void SetProfilenames(string[] profileNames, string[] profileHomeDirectories) {
            if (profileNames == null || profileHomeDirectories == null) {
                throw new ArgumentException("Arrays profileNames and profileHomeDirectories must not be null.");
            }
            if (profileNames.Length != profileHomeDirectories.Length) {
                throw new ArgumentException("Arrays profileNames and profileHomeDirectories must have same length.");
            }
            if (profileNames.Contains(null) || profileHomeDirectories.Contains(null)) {
                throw new ArgumentException("Arrays profileNames and profileHomeDirectories must not contain null valued items.");
            }
            this.profileNamesDict.Clear();
            for (int i = 0; i < profileHomeDirectories.Length; i++) {
                this.profileNamesDict[profileHomeDirectories[i].ToLower()] = profileNames[i];
            }
            // The profile column is shown at 120 pixels only when at least one profile is known,
            // otherwise it is hidden again.
            if (this.profileNamesDict.Keys.Count > 0) {
                this.chProfile.Width = 120;
            }
            else {
                this.chProfile.Width = 0;
            }
        }

        /// <summary>
        /// Builds the date format used for the last-run column and starts the first load once the
        /// control is loaded.
        /// </summary>
        private void ConfigurationControl_Load(object sender, EventArgs e) {
            Thread th = new Thread(() => { return; });
            DateTimeFormatInfo dtfi = th.CurrentCulture.DateTimeFormat;
            th.Abort();

            // The short date and long time patterns are joined by two spaces; for patterns
            // "M/d/yyyy" and "h:mm:ss tt" this gives "M/d/yyyy  h:mm:ss tt".
            this.dateFormat = dtfi.ShortDatePattern + "  " + dtfi.LongTimePattern;
            this.updateColumns();
        }

        /// <summary>
        /// Starts a refresh and disables the command buttons; they stay off until the completion
        /// handler calls checkButtons.
        /// </summary>
        private void updateColumns() {
            this.update();
            tsbStart.Enabled = false;
            tsbStop.Enabled = false;
            tsbProperties.Enabled = false;
            tsbRunNow.Enabled = false;
            tsbDelete.Enabled = false;
            tsStatus.Text = String.Empty;
        }

        /// <summary>
        /// A call made while the worker is still running is simply dropped, since
        /// BackgroundWorker.RunWorkerAsync throws when the worker is busy.
        /// </summary>
        private void update() {
            if (bwLoadConfiguration.IsBusy) {
                return;
            }
            bwLoadConfiguration.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread and only fetches data; all list changes happen later in the
        /// completion handler on the UI thread.
        /// </summary>
        private void bwLoadConfiguration_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
            // Invoke below needs the control's window handle, so the worker polls every 100 ms
            // until it exists.
            while (!this.IsHandleCreated) {
                System.Threading.Thread.Sleep(100);   
            }
            try {
                if (connectorTypes == null || connectorTypes.Count == 0) {
                    connectorTypes = new Dictionary<Guid, ConnectorTypeInfo>();
                    tsbNew.DropDownItems.Clear();
                    foreach (ConnectorTypeInfo type in Globals.Service.GetConnectorTypes()) {
                        connectorTypes.Add(type.Guid, type);
                        // Types without an icon are still registered in connectorTypes but get
                        // neither an image nor a New menu entry.
                        if (type.Icon != null && type.Icon.Length > 0) {
                            Icon icon = null;
                            using (MemoryStream ms = new MemoryStream(type.Icon)) {
                                icon = new Icon(ms);
                            }
                            // Menu items and images must be created on the UI thread, so
                            // createItem is marshalled there with Invoke and the worker waits for
                            // it.
                            this.Invoke(new createItemDelegate(createItem), new object[] { type, icon, type.NewInstanceEnabled });
                        }
                    }
                }
                // A failure at any point leaves lastException set, which the completion handler
                // turns into a red status text.
                connectorInstances = new List<InstanceInfo>(Globals.Service.GetConnectorInstances());
                lastException = null;
            }
            catch(Exception ex) {
                lastException = ex;
            }
        }

        /// <summary>
        /// Registers the icon under the type Guid string so rows of that type can find their image,
        /// then adds a New menu item unless the type name is in the ignore list.
        /// </summary>
        private void createItem(ConnectorTypeInfo type, Icon icon, bool enabled) {
            imageList.Images.Add(type.Guid.ToString(), icon);
            if (!this.ignoreList.Contains(type.TypeName)) {
                ToolStripItem newButton = tsbNew.DropDownItems.Add(type.DisplayName, icon.ToBitmap(), onNewTypeClick);
                // The type is kept in the item's Tag so onNewTypeClick knows which connector type
                // to create.
                newButton.Tag = type;
                newButton.Enabled = enabled;
            }
        }

        /// <summary>
        /// Merges the freshly loaded instances into the list: rows are matched by instance Guid and
        /// updated in place, new instances get new rows, and rows whose instance is gone or
        /// filtered out are removed.
        /// </summary>
        private void bwLoadConfiguration_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
            this.transferError = 0;
            this.processingError = 0;
            this.configurationErros = 0;
            ListViewItem newItem = null;

            // Remembers whether the list was empty before this refresh, which decides below
            // whether the first row gets selected.
            bool empty = false;
            if (listViewInstances.Items.Count == 0) {
                empty = true;
            }

            // On a load error the list is left as it was, the message is traced and shown in red,
            // and listeners are told about the state change.
            if (lastException != null) {
                ITrace tracer = TraceManager.GetTracer(this.GetType());
                tracer.WriteError(lastException.Message, lastException);
                tsStatus.ForeColor = Color.Red;
                tsStatus.Text = lastException.Message;
                this.raiseErrorOrConnectionStateChanged();
                return;
            }      
            try {
                tsStatus.ForeColor = Color.Black;
                tsStatus.Text = Properties.Resources.Connected;
                this.Enabled = true;

                // Every current row starts in existingitems; rows matched by a loaded instance are
                // taken out, so whatever remains afterwards is obsolete.
                List<ListViewItem> existingitems = new List<ListViewItem>();
                Dictionary<Guid, ListViewItem> dict = new Dictionary<Guid, ListViewItem>();
                foreach (ListViewItem item in this.listViewInstances.Items) {
                    existingitems.Add(item);
                    InstanceInfo info = (InstanceInfo)item.Tag;
                    dict.Add(info.Config.InstanceGuid, item);
                }

                foreach (InstanceInfo info in connectorInstances) {
                    string connectorName = connectorTypes[info.Config.ConnectorGuid].DisplayName;
                    string sitemap = info.Config.SiteMap;
                    string profileName = GetOccProfileName(info.Config.SiteMap);
                    // If any instance cannot monitor its consumer, the processing column header
                    // switches to the current-run caption and stays that way.
                    if (!info.CanMonitorConsumer) {
                        this.chProcessing.Text = Properties.Resources.CurrentRun;
                    }
                    string status = info.State.ToString();
                    string lastRun = String.Empty;
                    // DateTime.MinValue marks an instance that has never run, which leaves the
                    // last-run cell empty.
                    if (info.Lastrun != DateTime.MinValue) {
                        if (String.IsNullOrEmpty(this.dateFormat)) {
                            lastRun = Convert.ToString(info.Lastrun, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else {
                            lastRun = info.Lastrun.ToString(dateFormat);
                        }
                    }
                    if (info != null && info.LastResult != null) {
                        if (info.CanMonitorConsumer) {
                            lastRun += string.Format(Properties.Resources.Documents, info.LastResult.ImagesOK);
                        }
                        else {
                            lastRun += String.Format(" ({0} {1})", info.LastResult.ImagesOK, Properties.Resources.Batches);
                        }
                    }
                    // The status message is chosen by priority: disabled, then init error,
                    // transfer errors only, transfer and processing errors, processing errors
                    // only, a clean run (empty text), and finally no run yet; each error case also
                    // adds to its counter.
                    string msg;
                    if (info.State == ConnectorState.NotEnabled) {
                        msg = Properties.Resources.Disabled;
                    }
                    else if (info.LastResult != null && !String.IsNullOrEmpty(info.LastResult.InitError)) {
                        msg = Properties.Resources.ConfigurationOrInitializationError;
                        this.configurationErros++;
                    }
                    else if (info.LastResult != null && info.LastResult.ImagesFailed > 0 && info.ErrorDocuments == 0) {
                        msg = Properties.Resources.TransferError;
                        this.transferError += info.LastResult.ImagesFailed;
                    }
                    else if (info.LastResult != null && info.LastResult.ImagesFailed > 0 && info.ErrorDocuments > 0) {
                        msg = Properties.Resources.TransferAndProcessingError;
                        this.transferError += info.LastResult.ImagesFailed;
                        this.processingError += info.ErrorDocuments;
                    }
                    else if (info.LastResult != null && info.ErrorDocuments > 0) {
                        msg = Properties.Resources.ProcessingError;
                        this.processingError += info.ErrorDocuments;

                    }
                    else if (info.LastResult != null) {
                        msg = String.Empty;
                    }
                    else {
                        msg = Properties.Resources.NoRun;
                    }
                    // With no filter every instance is shown; otherwise both sitemaps are
                    // normalized first, so rows whose sitemap differs from the filter are left out
                    // and later removed as obsolete.
                    if (String.IsNullOrEmpty(this.siteMapFilter) || (sitemap != null && NormalizeSitemapName(this.siteMapFilter) == NormalizeSitemapName(sitemap))) {
                        // Cell order must match the column order set in the designer: name,
                        // profile, location, state, last run, processing, message.
                        string[] item = new string[] {
                            info.Config.InstanceName,
                            profileName,
                            info.Config.LocationName,
                            status,
                            lastRun,
                            info.CanMonitorConsumer ? info.PendingDocuments.ToString() : GetInterimResult(info),
                            msg
                        };
                        // An existing row is updated cell by cell so its selection and position in
                        // the list are kept.
                        if (dict.ContainsKey(info.Config.InstanceGuid)) {
                            for (int i = 0; i < item.Length; i++) {
                                dict[info.Config.InstanceGuid].SubItems[i].Text = item[i];
                            }
                            dict[info.Config.InstanceGuid].Tag = info;
                            this.messages[dict[info.Config.InstanceGuid]] = msg;
                            existingitems.Remove(dict[info.Config.InstanceGuid]);
                        }
                        else {
                            ListViewItem lvitem = new ListViewItem(item);
                            lvitem.Tag = info;
                            // Rows are grouped by connector display name, and a group is created
                            // the first time its name appears.
                            if (listViewInstances.Groups[connectorName] == null) {
                                listViewInstances.Groups.Add(connectorName, connectorName);
                            }
                            if (this.imageList.Images.ContainsKey(info.Config.ConnectorGuid.ToString())) { 
                                lvitem.ImageIndex = imageList.Images.IndexOfKey(info.Config.ConnectorGuid.ToString());
                            }
                            lvitem.Group = listViewInstances.Groups[connectorName];
                            listViewInstances.Items.Add(lvitem);
                            this.messages[lvitem] = msg;
                            // The last row added in this pass becomes the candidate for selection.
                            newItem = lvitem;
                        }
                    }
                }
                // Removing a row makes the row just above it the selection candidate, replacing
                // any added row; the first row has none above it, so the candidate becomes null.
                foreach (ListViewItem obsoleteItem in existingitems) {
                    newItem = GetPreviousItemOfList(listViewInstances.Items, obsoleteItem);
                    obsoleteItem.Remove();
                }
                // After the first fill the first row is selected; later refreshes select the
                // candidate and scroll to it, or fall back to the first row when nothing is
                // selected.
                if (empty) {
                    if (listViewInstances.Items.Count > 0 && listViewInstances.SelectedItems.Count == 0) {
                        listViewInstances.SelectedIndices.Add(listViewInstances.Items[0].Index);
                    }
                }
                else {
                    if (newItem != null) {
                        listViewInstances.SelectedIndices.Add(newItem.Index);
                        listViewInstances.EnsureVisible(newItem.Index);
                    }
                    else {
                        if (listViewInstances.Items.Count > 0 && listViewInstances.SelectedItems.Count == 0) {
                            listViewInstances.SelectedIndices.Add(listViewInstances.Items[0].Index);
                        }
                    }
                }
                
                this.checkButtons();

                this.raiseErrorOrConnectionStateChanged();
            }
            catch (Exception ex) {
                tsStatus.ForeColor = Color.Red;
                tsStatus.Text = ex.Message;
                ITrace tracer = TraceManager.GetTracer(this.GetType());
                tracer.WriteError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Lowercases the sitemap and, when it contains both "rdaproject" and "jobclass", drops
        /// everything before "rdaproject", so "C:\Data\RdaProject\x\JobClass_HotSpot.sitemap"
        /// becomes "rdaproject\x\jobclass_hotspot.sitemap" and paths with different roots compare
        /// equal.
        /// </summary>
        private string NormalizeSitemapName(string sitemap) {
            if (sitemap == null) {
                return null;
            }
            string sitemapname = sitemap.ToLower();
            int index = sitemapname.IndexOf("rdaproject");
            if (index >= 0 && sitemapname.Contains("jobclass")) {
                sitemapname = sitemapname.Substring(index);
            }
            return sitemapname;
        }
        
        /// <summary>
        /// Returns the row directly above the given row, or null when the list has at most one row
        /// or the row is the first.
        /// </summary>
        private ListViewItem GetPreviousItemOfList(ListView.ListViewItemCollection list, ListViewItem item) {
            if (list == null) {
                return null;
            }
            if (list.Count <= 1) {
                return null;
            }
            if (item.Index > 0) {
                return list[item.Index - 1];
            }
            return null;
        }

        /// <summary>
        /// Finds the profile name for a sitemap path shaped like
        /// "...\Name_Steps\HotSpot\JobClassX_HotSpot.sitemap": the folder two levels up, lowercased
        /// to "name_steps", is the lookup key.
        /// </summary>
        private string GetOccProfileName(string sitemapPath) {
            // Without any known profiles there is nothing to look up, so the path is not checked
            // at all.
            if (this.profileNamesDict.Keys.Count <= 0) {
                return null;
            }
            string sitemapPrefix = "JobClass";
            string hotspotSitemapPostfix = "_HotSpot.sitemap";
            string hotSpotDirectory = "HotSpot";
            string steps = "_Steps";

            // Each check that fails throws, and the refresh that called this method stops in its
            // catch block.
            if (sitemapPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0) {
                throw new Exception(string.Format("The sitemap importPath '{0}' contains illegal characters.", sitemapPath));
            }
            string sitemapName = Path.GetFileName(sitemapPath);
            if (!sitemapName.ToLower().EndsWith(hotspotSitemapPostfix.ToLower())) {
                throw new Exception(string.Format("Sitemap name '{0}' has invalid postfix. Expected postfix '{1}'.", sitemapName, hotspotSitemapPostfix));
            }
            if (!sitemapName.ToLower().StartsWith(sitemapPrefix.ToLower())) {
                throw new Exception(string.Format("Invalid sitemap filename '{0}'. Expected prefix '{1}'.", sitemapName, sitemapPrefix));
            }
            string dir1 = Path.GetDirectoryName(sitemapPath);
            string hotspotDir = Path.GetFileName(dir1);
            if (hotspotDir.ToLower() != hotSpotDirectory.ToLower()) {
                throw new Exception(string.Format("Invalid hot spot directory name in '{0}'. Expected name '{1}'.", sitemapPath, hotSpotDirectory));
            }
            dir1 = Path.GetDirectoryName(dir1);
            string dir2 = Path.GetFileName(dir1).ToLower();
            if (!dir2.EndsWith(steps.ToLower())) {
                throw new Exception(string.Format("Invalid steps directory name in '{0}'. Expected postfix '{1}'.", sitemapPath, steps));
            }
            // A well-formed path whose steps folder is not among the profile keys gives null,
            // which shows as an empty profile cell.
            if (!this.profileNamesDict.ContainsKey(dir2))  {
                return null;
            }
            return this.profileNamesDict[dir2];
        }

        /// <summary>
        /// Shows how many images of the running pass are still open out of the total, so Images 10,
        /// ImagesOK 6 and ImagesFailed 1 give "3/10".
        /// </summary>
        private string GetInterimResult(InstanceInfo info) {
            if (info == null || info.InterimResult == null) {
                return ("");
            }
            // While an interim result is shown, polling drops to 500 ms and the tick handler slows
            // it down again step by step.
            this.tmrUpdate.Interval = 500;
            return string.Format("{0}/{1}", info.InterimResult.Images - info.InterimResult.ImagesOK - info.InterimResult.ImagesFailed, info.InterimResult.Images);
        }

        /// <summary>
        /// Enables the commands from the selected row: Properties, Start and Delete only for a
        /// stopped instance, Stop and Run now only for a running one, and the context menu mirrors
        /// the toolbar.
        /// </summary>
        private void checkButtons() {
            this.tsbNew.Enabled = this.allowNewCommand;
            if (listViewInstances.SelectedItems.Count == 1) {
                InstanceInfo info = (InstanceInfo)listViewInstances.SelectedItems[0].Tag;
                tsbProperties.Enabled = !info.Config.Enabled;
                tsbStart.Enabled = !info.Config.Enabled;
                tsbStop.Enabled = info.Config.Enabled;
                tsbRunNow.Enabled = info.Config.Enabled;
                tsbDelete.Enabled = !info.Config.Enabled;
                // Transfer details are offered only once the instance has a last result, which
                // showDetails needs.
                cmTransferProcessing.Enabled = info.LastResult != null;
            }
            else {
                tsbProperties.Enabled = false;
                tsbStart.Enabled = false;
                tsbStop.Enabled = false;
                tsbRunNow.Enabled = false;
                tsbDelete.Enabled = false;
                cmTransferProcessing.Enabled = false;
            }

            this.cmProperties.Enabled = this.tsbProperties.Enabled;
            this.cmStart.Enabled = this.tsbStart.Enabled;
            this.cmStop.Enabled = this.tsbStop.Enabled;
            this.cmRunNow.Enabled = this.tsbRunNow.Enabled;
            this.cmDelete.Enabled = this.tsbDelete.Enabled;

            if (listViewInstances.SelectedItems.Count > 0) {
                // Every row is entered into messages when it is added or updated, so the selected
                // row always has an entry.
                this.tslConnectorStatus.Text = this.messages[listViewInstances.SelectedItems[0]];
            }
            else {
                this.tslConnectorStatus.Text = String.Empty;
            }
        }

        /// <summary>
        /// The Properties button state doubles as the guard: it is on only with exactly one stopped
        /// instance selected.
        /// </summary>
        private void config() {
            if (!tsbProperties.Enabled) {
                return;
            }
            ListViewItem item = listViewInstances.SelectedItems[0];
            InstanceInfo info = (InstanceInfo)item.Tag;
            // The dialog edits a copy, so cancelling leaves the row's configuration untouched;
            // only OK sends the copy to the service and refreshes.
            IConnectorConfiguration config = cloneCC(info.Config);
            ConnectorTypeInfo type = connectorTypes[config.ConnectorGuid];
            using (ConfigurationForm cf = new ConfigurationForm()) {
                // A fixed sitemap is passed on to the dialog.
                if (this.FixedSiteMap) {
                    cf.FixedSiteMap = true;
                }
                cf.SetData(config, type);
                if (cf.ShowDialog(this) == DialogResult.OK) {
                    Globals.Service.SaveInstance(config);
                    update();
                }
            }
        }

        /// <summary>
        /// The Delete button state is the guard, so only a single stopped instance can be deleted.
        /// </summary>
        private void delete() {
            if (!tsbDelete.Enabled) {
                return;
            }
            ListViewItem item = listViewInstances.SelectedItems[0];
            InstanceInfo info = (InstanceInfo)item.Tag;
            delete(info);
        }

        /// <summary>
        /// Asks for confirmation with the parent form's title as caption; if the control has no
        /// parent form, FindForm returns null and the caption falls back to "Sources".
        /// </summary>
        private void delete(InstanceInfo iinfo) {
            IConnectorConfiguration config = cloneCC(iinfo.Config);
            string message = String.Format(Properties.Resources.DeleteConnector0, config.InstanceName);
            string caption;
            try {
                caption = this.FindForm().Text;
            }
            catch (NullReferenceException) {
                caption = "Sources";
            }
            if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                Globals.Service.RemoveInstance(config.InstanceGuid.ToString());
                update();
            }
        }

        /// <summary>
        /// Makes a deep copy by serializing the configuration into memory and reading it back, so
        /// the copy shares no objects with the original.
        /// </summary>
        private static IConnectorConfiguration cloneCC(IConnectorConfiguration orginal) {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, orginal);
            stream.Position = 0;
            return (IConnectorConfiguration)formatter.Deserialize(stream);
        }

        private void lvInstances_SelectedIndexChanged(object sender, EventArgs e) {
            checkButtons();
        }

        /// <summary>
        /// Menu items built by createItem carry their ConnectorTypeInfo in Tag; any other sender or
        /// tag is ignored.
        /// </summary>
        private void onNewTypeClick(object sender, EventArgs e) {
            try {
                ToolStripItem newButton = sender as ToolStripItem;
                if (newButton == null) {
                    return;
                }
                ConnectorTypeInfo type = newButton.Tag as ConnectorTypeInfo;
                if (type == null) {
                    return;
                }
                newConnector(type);
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        /// <summary>
        /// The service creates the new configuration; the client fills in defaults, a schedule with
        /// AllHours set to 1 and a unique name, before the user edits it, and nothing is saved
        /// unless the dialog ends with OK.
        /// </summary>
        private void newConnector(ConnectorTypeInfo info) {
            IConnectorConfiguration config = Globals.Service.CreateNewInstance(info.Guid.ToString());
            if (config.Schedule == null) {
                config.Schedule = new ConnectorSchedule();
            }
            config.Schedule.AllHours = 1;
            ConnectorTypeInfo type = connectorTypes[config.ConnectorGuid];
            using (ConfigurationForm cf = new ConfigurationForm()) {
                // With a fixed sitemap and a filter set, the new instance is bound to the filter's
                // sitemap.
                if (this.FixedSiteMap && !string.IsNullOrEmpty(this.siteMapFilter)) {
                    config.SiteMap = this.siteMapFilter;
                    cf.FixedSiteMap = true;
                }
                config.InstanceName = this.getDefaultInstanceName(info);
                cf.SetData(config, type);
                if (cf.ShowDialog(this) == DialogResult.OK) {
                    Globals.Service.SaveInstance(config);
                    this.update();
                }
            }
        }

        /// <summary>
        /// Builds a camel-case name from the type's display name: "Hot Folder" is trimmed and
        /// lowercased to "hot folder", each word's first letter is raised and spaces dropped,
        /// giving "NewHotFolderSource".
        /// </summary>
        private string getDefaultInstanceName(ConnectorTypeInfo info) {
            StringBuilder result = new StringBuilder();
            result.Append("New");
            string text = info.DisplayName.Trim().ToLower();
            for (int i = 0; i < text.Length; i++) {
                if (i == 0 || text[i - 1] == ' ') {
                    result.Append(char.ToUpper(text[i]));
                }
                else {
                    if (text[i] != ' ') {
                        result.Append(text[i]);
                    }
                }
            }
            result.Append("Source");
            return getNameWithNumber(result.ToString(), 1);
        }

        /// <summary>
        /// Tries the bare name first, then appends " 2", " 3" and so on until no loaded instance
        /// has that exact name; "NewHotFolderSource" taken gives "NewHotFolderSource 2".
        /// </summary>
        private string getNameWithNumber(string name, int number) {
            string result = name;
            if (number > 1) {
                result = name + " " + number.ToString();
            }
            foreach (InstanceInfo info in this.Instances) {
                if (info.Config.InstanceName == result) {
                    return getNameWithNumber(name, number + 1);
                }
            }
            return result;
        }

        /// <summary>
        /// Clicking the main part of the split button opens its drop-down at the control's bottom
        /// edge, so there is no separate default type.
        /// </summary>
        private void tsbNew_ButtonClick(object sender, EventArgs e) {
            this.tsbNew.DropDown.Show(this, 0, this.Height);
        }

        /// <summary>
        /// Unlike config, this changes the row's own configuration object before saving it, and the
        /// refresh then replaces the row's data.
        /// </summary>
        private void onStartClicked(object sender, EventArgs e) {
            try {
                InstanceInfo info = (InstanceInfo)listViewInstances.SelectedItems[0].Tag;
                info.Config.Enabled = true;
                Globals.Service.SaveInstance(info.Config);
                this.update();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        private void onStopClicked(object sender, EventArgs e) {
            try {
                InstanceInfo info = (InstanceInfo)listViewInstances.SelectedItems[0].Tag;
                IConnectorConfiguration config = info.Config;
                config.Enabled = false;
                Globals.Service.SaveInstance(config);
                this.update();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        /// <summary>
        /// After triggering a run, polling drops to 500 ms so progress shows quickly.
        /// </summary>
        private void onNowClicked(object sender, EventArgs e) {
            try {
                InstanceInfo info = (InstanceInfo)listViewInstances.SelectedItems[0].Tag;
                IConnectorConfiguration config = info.Config;
                Globals.Service.RunNow(config.InstanceGuid.ToString());
                this.tmrUpdate.Interval = 500;
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        private void onPropertiesClicked(object sender, EventArgs e) {
            try {
                this.config();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        private void lvInstances_DoubleClick(object sender, EventArgs e) {
            try {
                if (listViewInstances.SelectedItems.Count != 1) {
                    return;
                }
                this.config();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }
        
        /// <summary>
        /// Opens the detail dialog for the selected row; a row without a last result shows nothing.
        /// </summary>
        private void showDetails() {
            ListViewItem item = listViewInstances.SelectedItems[0];
            InstanceInfo info = (InstanceInfo)item.Tag;
            if (info.LastResult == null) {
                return;
            }
            using (ErrorDetailForm form = new ErrorDetailForm()) {
                form.Text = info.Config.InstanceName;
                form.SetData(info);
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Each tick slows a shortened interval by 500 ms until it reaches 5000 ms again; from 500
        /// ms that takes nine ticks.
        /// </summary>
        private void tmrUpdate_Tick(object sender, EventArgs e) {
            try {
                if (this.tmrUpdate.Interval < 5000) {
                    tmrUpdate.Interval += 500;
                }
                this.update();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        private void onDeletedClicked(object sender, EventArgs e) {
            try {
                delete();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Stores the parent position and the column widths in an XML file per application name;
        /// errors are shown to the user, not thrown.
        /// </summary>
        public void SaveConfig(string applicationName, int X, int Y) {
            try {
                GuiSettings settings = new GuiSettings();
                settings.ParentX = X;
                settings.ParentY = Y;
                settings.WMessage = chMessage.Width;
                settings.WLastRun = chLastRun.Width;
                settings.WName = chName.Width;
                settings.WLocation = chLocation.Width;
                settings.WProcessing = chProcessing.Width;
                settings.WState = chState.Width;
                settings.Save(this.getConfigFileName(applicationName));
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        /// <summary>
        /// X and Y stay 0 when the file is missing or loading fails; only positive stored widths
        /// are applied, so zero keeps the current width.
        /// </summary>
        public void LoadConfig(string applicationName, out int X, out int Y) {
            X = 0;
            Y = 0;
            try {
                string filename = this.getConfigFileName(applicationName);
                if (!File.Exists(filename)) {
                    return;
                }
                GuiSettings settings = GuiSettings.Load(filename);
                X = settings.ParentX;
                Y = settings.ParentY;
                if (settings.WMessage > 0) chMessage.Width = settings.WMessage;
                if (settings.WLastRun > 0) chLastRun.Width = settings.WLastRun;
                if (settings.WName > 0) chName.Width = settings.WName;
                if (settings.WProcessing > 0) chProcessing.Width = settings.WProcessing;
                if (settings.WState > 0) chState.Width = settings.WState;
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Builds HotFoldersUserBaseFolder\Gui\&lt;applicationName&gt;.xml, creating the Gui folder
        /// if needed.
        /// </summary>
        private string getConfigFileName(string applicationName) {
            string directory = HotFolderConfiguration.HotFoldersUserBaseFolder;
            directory = Path.Combine(directory, "Gui");
            Directory.CreateDirectory(directory);
            directory = Path.Combine(directory, applicationName + ".xml");

            return directory;
        }

        private void cmTransferProcessing_Click(object sender, EventArgs e) {
            try {
                this.showDetails();
            }
            catch (Exception ex) {
                ErrorHandler.ShowError(this, ex);
            }
        }

        /// <summary>
        /// True before the first load too, since lastException starts out null.
        /// </summary>
        public bool IsServerConnected {
            get {
                return lastException == null;
            }
        }

        /// <summary>
        /// Counts instances with a configuration or init error in the last successful refresh.
        /// </summary>
        public int ConfigurationErros {
            get {
                return this.configurationErros;
            }
        }

        public Exception LastException {
            get {
                return this.lastException;
            }
        }

        public event EventHandler ErrorOrConnectionStateChanged;
        /// <summary>
        /// Raised after every refresh, whether it failed or succeeded, so hosts can re-read
        /// IsServerConnected and the error counts.
        /// </summary>
        private void raiseErrorOrConnectionStateChanged() {
            if(this.ErrorOrConnectionStateChanged != null) {
                this.ErrorOrConnectionStateChanged(this, EventArgs.Empty);
            }
        }

        private void lvInstances_MouseDown(object sender, MouseEventArgs e) {
        }

        /// <summary>
        /// Delete and Return reuse delete and config, whose own button checks still stop them for a
        /// running instance.
        /// </summary>
        private void lvInstances_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete && listViewInstances.SelectedItems.Count == 1) {
                delete();
            }
            if (e.KeyCode == Keys.Return && listViewInstances.SelectedItems.Count == 1) {
                this.config();
            }
        }

        /// <summary>
        /// Lets the host route F5, F6 and F10 to Start, Run now and Stop, each only when its button
        /// is enabled.
        /// </summary>
        public void PerformKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F5 && tsbStart.Enabled) {
                tsbStart.PerformClick();
            }
            if (e.KeyCode == Keys.F6 && tsbRunNow.Enabled) {
                tsbRunNow.PerformClick();
            }
            if (e.KeyCode == Keys.F10 && tsbStop.Enabled) {
                tsbStop.PerformClick();
            }
        }

        /// <summary>
        /// Setting the filter starts a refresh so the list shows the matching instances.
        /// </summary>
        public string SiteMapFilter {
            get {
                return this.siteMapFilter;
            }
            set {
                this.siteMapFilter = value;
                this.update();
            }
        }

        public bool FixedSiteMap {
            get {
                return this.fixedSiteMap;
            }
            set {
                this.fixedSiteMap = value;
            }
        }

        public bool ShowStatusbar {
            get {
                return ssStatusbar.Visible;
            }
            set {
                ssStatusbar.Visible = value;
            }
        }

        /// <summary>
        /// The first added button is preceded by a separator; a duplicate key makes Dictionary.Add
        /// throw before the button is put on the toolbar.
        /// </summary>
        public void AddToolBarButton(string key, string text, Image icon) {
            if (addedButtons.Count == 0) {
                this.toolStripMain.Items.Add(new ToolStripSeparator());
            }
            ToolStripButton button = new ToolStripButton(text);
            if (icon == null) {
                button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            }
            else {
                button.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                button.Image = icon;
            }
            // The key is kept in Tag so the shared click handler can pass it on in
            // ToolBarButtonClickedEventArgs.
            button.Tag = key;
            this.addedButtons.Add(key, button);
            this.toolStripMain.Items.Add(button);
            button.Click += new EventHandler(newButton_Click);
        }

        private void newButton_Click(object sender, EventArgs e) {
            string key = (string)((ToolStripButton)sender).Tag;
            if (AddedToolbarButtonClicked != null) {
                this.AddedToolbarButtonClicked(this, new ToolBarButtonClickedEventArgs(key));
            }
        }

        public event EventHandler<ToolBarButtonClickedEventArgs> AddedToolbarButtonClicked;

        public class ToolBarButtonClickedEventArgs : EventArgs {
            private string key;
            public ToolBarButtonClickedEventArgs(string key) {
                this.key = key;
            }

            public string Key {
                get {
                    return this.key;
                }
                set {
                    this.key = value;
                }
            }
        }

        /// <summary>
        /// Returns a new array each call and an empty array before any successful load.
        /// </summary>
        public InstanceInfo[] Instances {
            get {
                if (connectorInstances != null) {
                    return connectorInstances.ToArray();
                }
                return new InstanceInfo[] { };
            }
        }

        private void tsMain_Resize(object sender, EventArgs e) {
            setMessageColumnWidth();
        }

        /// <summary>
        /// The message column takes the width left over by the other five columns minus 10 pixels,
        /// so a width of 800 with 540 used leaves 250.
        /// </summary>
        private void setMessageColumnWidth() {
            if (this.Visible) {
                this.chMessage.Width = this.Width - this.chLastRun.Width - this.chName.Width - this.chLocation.Width - this.chProcessing.Width - this.chState.Width - 10;
            }
        }

        /// <summary>
        /// Setting the message column width raises this event again for that column, and skipping
        /// it prevents endless recursion.
        /// </summary>
        private void lvInstances_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e) {
            if (e.ColumnIndex != this.chMessage.Index) {
                this.setMessageColumnWidth();
            }
        }

        public void HideListViewBorder() {
            this.listViewInstances.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Changing this re-evaluates all buttons at once through checkButtons.
        /// </summary>
        public bool AllowNewCommand {
            get {
                return this.allowNewCommand;
            }
            set {
                this.allowNewCommand = value;
                this.checkButtons();
            }
        }

        public bool EnableMenue {
            get {
                return this.enableMenue;
            }
            set {
                this.enableMenue = value;
                this.checkButtons();
            }
        }
    }
}
