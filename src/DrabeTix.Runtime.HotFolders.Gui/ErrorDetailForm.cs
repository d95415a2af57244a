/*
 * Shows the error state of one instance in a dialog with two tabs. The transfer tab lists
 * documents whose status text is not OK. The processing-errors tab is filled by a background
 * worker that asks Globals.Service for error documents. SetData must run before the form loads: it
 * stores the instance, places the transfer panel according to whether the consumer can be
 * monitored, and fills the transfer list, after which Load starts the worker. Restart, Restart All
 * and Delete call the service once per document, clear the list and reload through the same
 * worker, whose completion handler rebuilds the list and re-enables Refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Runtime.HotFolders.Properties;
using DrabeTix.Runtime.HotFolders.Library;
using Microsoft.Win32;
using DrabeTix.Diagnostics.Tracing;
using System.Text;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Error detail form of an instance
    /// </summary>
    public class ErrorDetailForm : Form
    {
        /// <summary>
        /// Last check result
        /// </summary>
        private RunningResult runningResult;
        /// <summary>
        /// Instance whose results are shown; set by SetData. Load and
        /// ShowTransferPanelByConsumerType check it for null, but the worker and the button
        /// handlers read its InstanceGuid directly.
        /// </summary>
        private InstanceInfo info;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Hidden, with panelTabControl shown in its place, when the consumer cannot be monitored.
        /// </summary>
        private TabControl tabControl;
        private TabPage tabPageProcessingErrors;
        private TabPage tabPageTransfer;
        private ListView listViewTransfer;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label labelTransferErrorWhileTransfering;
        private Label labelTransfer2;
        private Label labelTransfer1;
        private PictureBox pbCheck;
        private PictureBox pictureBoxError;
        private ListView listViewDocuments;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        /// <summary>
        /// The one worker behind every document load. RunWorkerAsync throws if a load is still
        /// running, and only Refresh checks IsBusy first.
        /// </summary>
        private BackgroundWorker bwLoadErrorDocuments;
        private Button buttonRestartAll;
        private Button buttonRestart;
        private Button buttonClose;
        private Button buttonRefresh;
        private PictureBox pictureBoxDocumentsOK;
        private PictureBox pbDocumentErrors;
        private Button buttonDelete;
        private TextBox textBoxErrorText;
        /// <summary>
        /// Moves between tabPageTransfer and panelTabControl, so it must never be added to both.
        /// </summary>
        private Panel panelTransfer;
        private Panel panelTabControl;
        /// <summary>
        /// Holds labelTransferInitError, which SetData fills in red when the last result has an
        /// init error.
        /// </summary>
        private Panel panelConnectorConfiguration;
        private Label labelTransferInitError;

        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorDetailForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Copies the caption as it stands after InitializeComponent has applied the resources.
            AccessibleDescription = Text;
            // Set after InitializeComponent so that AutoScaleMode.Font rescales the layout to the
            // system font.
            Font = SystemFonts.IconTitleFont;

            // User preference changed event
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// Subscribed in the constructor and removed in FormClosing. The event is static, so it
        /// holds a reference to the form until then.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Only Window changes affect the icon title font, so other categories are ignored.
            if (e.Category != UserPreferenceCategory.Window)
                return;

            // Reassigning Font lets AutoScaleMode.Font rescale the layout to the new system font
            // size.
            Font = SystemFonts.IconTitleFont;
        }

        /// <summary>
        /// Call this before the form is shown: Load reads info to decide whether to fetch error
        /// documents. Neither instanceInfo nor its LastResult may be null, because both are
        /// dereferenced.
        /// </summary>
        public void SetData(InstanceInfo instanceInfo)
        {
            // Set initial data for form
            runningResult = instanceInfo.LastResult;
            // Must be set before ShowTransferPanelByConsumerType, which reads
            // info.CanMonitorConsumer.
            info = instanceInfo;

            // Transfer panel
            ShowTransferPanelByConsumerType();

            // An init error ends setup early: the transfer list stays empty and both document
            // status icons are hidden.
            if (!string.IsNullOrEmpty(runningResult.InitError))
            {
                labelTransferInitError.ForeColor = Color.Red;
                labelTransferInitError.Text = runningResult.InitError;
                // Greys out the labels that describe the transfer step, which did not take place.
                labelTransfer2.Enabled = false;
                labelTransferErrorWhileTransfering.Enabled = false;

                // The error icon takes the place of pbCheck, which the normal path shows instead.
                pictureBoxError.Visible = true;
                pbCheck.Visible = false;
                pbDocumentErrors.Visible = false;
                pictureBoxDocumentsOK.Visible = false;
                return;
            }

            // Fill transfer error list
            foreach (KeyValuePair<string, string> kv in runningResult.Documents)
            {
                // Compares against the resource string, so only entries whose text differs from
                // Resources.OK are listed.
                if (kv.Value != Resources.OK)
                {
                    // Each value becomes the subitem under the second column. For example, key
                    // "a.pdf" with value "Timeout" gives the row "a.pdf | Timeout".
                    var columnValues = new string[] { kv.Value };
                    ListViewItem item = listViewTransfer.Items.Add(kv.Key);
                    foreach (string v in columnValues)
                    {
                        item.SubItems.Add(v);
                    }
                }
            }

            // Error icon
            pictureBoxError.Visible = false;
            pbCheck.Visible = true;

            // Counts the rows in the list, including any added by an earlier SetData call, since
            // the list is not cleared here.
            if (listViewTransfer.Items.Count == 0)
            {
                labelTransferErrorWhileTransfering.Text = Resources.NoErrorsWhileTransferingDocuments;
                pbDocumentErrors.Visible = false;
                pictureBoxDocumentsOK.Visible = true;
                // The empty list is disabled, and the label and the OK icon carry the result
                // instead.
                listViewTransfer.Enabled = false;
            }
            else
            {
                labelTransferErrorWhileTransfering.Text = Resources.ErrorsWhileTransferingDocuments;
                pbDocumentErrors.Visible = true;
                pictureBoxDocumentsOK.Visible = false;
                listViewTransfer.Enabled = true;
            }
        }

        /// <summary>
        /// Called from SetData once info is set. A null info falls to the else branch and keeps the
        /// tabbed layout.
        /// </summary>
        private void ShowTransferPanelByConsumerType()
        {
            // A control has only one parent. When the consumer cannot be monitored, panelTransfer
            // is moved out of its tab into panelTabControl and the tabs are hidden. The Contains
            // checks let repeated calls move it back and forth without error.
            if (info != null && !info.CanMonitorConsumer)
            {
                // Remove panels from current places
                if (tabPageTransfer.Controls.Contains(panelTransfer))
                {
                    tabPageTransfer.Controls.Remove(panelTransfer);
                    panelTabControl.Controls.Add(panelTransfer);
                }

                tabControl.Visible = false;
                panelTabControl.Visible = true;
            }
            else
            {
                if (!tabPageTransfer.Controls.Contains(panelTransfer))
                {
                    panelTabControl.Controls.Remove(panelTransfer);
                    tabPageTransfer.Controls.Add(panelTransfer);
                }

                tabControl.Visible = true;
                panelTabControl.Visible = false;
            }
        }

        private void bwLoadErrorDocuments_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it must not touch any controls; the result is consumed
            // in RunWorkerCompleted.
            e.Result = Globals.Service.GetErrorDocuments(info.InstanceGuid);
        }

        /// <summary>
        /// Raised back on the UI thread, so controls can be updated here. An exception thrown in
        /// DoWork arrives as e.Error, not as a throw.
        /// </summary>
        private void bwLoadErrorDocuments_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ShowException(e.Error);
                // On failure the list keeps whatever it held, which is empty after a restart or
                // delete cleared it, and Refresh is enabled again so the user can retry.
                buttonRefresh.Enabled = true;
                return;
            }

            ErrorDocument[] docs = (ErrorDocument[]) e.Result;

            // Items.Clear below drops the selection, so Restart stays off until the user selects
            // again.
            buttonRestart.Enabled = false;
            // Restart All is offered only when at least one error document came back.
            buttonRestartAll.Enabled = docs.Length > 0;

            listViewDocuments.Items.Clear();
            foreach (ErrorDocument doc in docs)
            {
                // Together with the name, these fill the three columns of listViewDocuments: file
                // name, time and error text.
                var columnValues = new[] {doc.DateTime, doc.ErrorText};
                string docName = doc.FileName;
                // Shows only the part after the first underscore, e.g. "1234_invoice.pdf" becomes
                // "invoice.pdf". A name without an underscore, or with one only at position 0, is
                // shown unchanged.
                int index = docName.IndexOf("_");
                if (index > 0 && index < docName.Length)
                {
                    docName = docName.Substring(index + 1);
                }
                ListViewItem item = listViewDocuments.Items.Add(docName);
                // The Tag carries the ErrorDocument that the selection, copy, restart and delete
                // handlers cast back.
                item.Tag = doc;
                foreach (string v in columnValues)
                {
                    item.SubItems.Add(v);
                }
            }
            // Refresh is re-enabled only when a load finishes; the handlers that start a load
            // disable it.
            buttonRefresh.Enabled = true;
            
        }

        /// <summary>
        /// Refresh stays disabled until the first load completes, so it cannot start a second load
        /// alongside it.
        /// </summary>
        private void ErrorDetailForm_Load(object sender, EventArgs e)
        {
            buttonRefresh.Enabled = false;
            if (info != null && info.CanMonitorConsumer)
            {
                // Without a monitorable consumer no load is started, and Refresh stays disabled.
                bwLoadErrorDocuments.RunWorkerAsync();
            }
        }

        /// <summary>
        /// With several rows selected, the text box shows the error of the first one.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewDocuments.SelectedItems.Count > 0)
            {
                buttonRestart.Enabled = true;
                buttonDelete.Enabled = true;
                ErrorDocument doc = (ErrorDocument) listViewDocuments.SelectedItems[0].Tag;
                textBoxErrorText.Text = doc.ErrorText;
                return;
            }
            textBoxErrorText.Text = String.Empty;
        }

        /// <summary>
        /// Disables the action buttons before calling the service. If a load is already running,
        /// RunWorkerAsync throws and the catch shows the message.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                buttonRestart.Enabled = false;
                buttonRestartAll.Enabled = false;
                buttonDelete.Enabled = false;
                // Clears the text box because the selected documents are about to be removed.
                textBoxErrorText.Text = String.Empty;
                // Documents are handled one at a time. If a call throws, the rest are skipped and
                // the list is not reloaded.
                foreach (ListViewItem item in listViewDocuments.SelectedItems)
                {
                    ErrorDocument doc = (ErrorDocument) item.Tag;
                    Globals.Service.Delete(info.InstanceGuid, doc.FileName);
                }
                // Emptying the view here leaves the list blank while the worker runs, and the
                // completion handler refills it.
                listViewDocuments.Items.Clear();
                bwLoadErrorDocuments.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Follows the same flow as Delete but calls Restart and leaves the error text box as it
        /// is.
        /// </summary>
        private void btnRestart_Click(object sender, EventArgs e)
        {
            try
            {
                buttonRestart.Enabled = false;
                buttonRestartAll.Enabled = false;
                buttonDelete.Enabled = false;
                foreach (ListViewItem item in listViewDocuments.SelectedItems)
                {
                    ErrorDocument doc = (ErrorDocument) item.Tag;
                    Globals.Service.Restart(info.InstanceGuid, doc.FileName);
                }
                listViewDocuments.Items.Clear();
                bwLoadErrorDocuments.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Uses the form as owner and its caption as the title, so the message box stays in front
        /// of this dialog.
        /// </summary>
        private void ShowException(Exception ex)
        {
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Unlike Restart and Delete, this also disables Refresh before reloading, and it leaves
        /// the Delete button untouched.
        /// </summary>
        private void btnRestartAll_Click(object sender, EventArgs e)
        {
            try
            {
                buttonRestart.Enabled = false;
                buttonRestartAll.Enabled = false;
                // Restarts what is currently listed, not a fresh list from the service.
                foreach (ListViewItem item in listViewDocuments.Items)
                {
                    ErrorDocument doc = (ErrorDocument) item.Tag;
                    Globals.Service.Restart(info.InstanceGuid, doc.FileName);
                }
                listViewDocuments.Items.Clear();
                // Keeps Refresh off until the reload started below completes and re-enables it.
                buttonRefresh.Enabled = false;
                bwLoadErrorDocuments.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Refresh is disabled before the busy check. If a load is running, its completion
        /// re-enables the button, so the click just waits for that result.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            buttonRefresh.Enabled = false;
            // RunWorkerAsync throws while a load is still running, so a refresh is only started
            // when the worker is idle.
            if (!bwLoadErrorDocuments.IsBusy)
            {
                bwLoadErrorDocuments.RunWorkerAsync();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ErrorDetailForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // KeyPreview is set, so the form sees Ctrl+C before the list does. Setting Handled
                // keeps the key from reaching the focused list.
                if (listViewDocuments.IsHandleCreated && listViewDocuments.Focused &&
                    e.Control && e.KeyCode == Keys.C)
                {
                    StringBuilder message = new StringBuilder();
                    // Builds one block per selected document. For example, "7_a.pdf" with error
                    // "Bad format" gives "Document: a.pdf", "Time: …", "ErrorText: ", "Bad
                    // format".
                    for (int i = 0; i < listViewDocuments.SelectedItems.Count; i++)
                    {
                        ErrorDocument item = (ErrorDocument) listViewDocuments.SelectedItems[i].Tag;
                        string fileName = item.FileName;
                        int index = fileName.IndexOf("_");
                        if (index > 0 && index < fileName.Length)
                        {
                            fileName = fileName.Substring(index + 1);
                        }
                        // Applies the same name trimming as the list, so the copied name matches
                        // what is shown.
                        message.AppendLine("Document: " + fileName);
                        message.AppendLine("Time: " + item.DateTime);
                        message.AppendLine("ErrorText: ");
                        message.AppendLine(item.ErrorText);
                        // Separates entries with blank lines but adds none after the last one.
                        if (i < listViewDocuments.SelectedItems.Count - 1)
                        {
                            message.AppendLine(String.Empty);
                            message.AppendLine(String.Empty);
                        }
                    }
                    Clipboard.SetText(message.ToString());
                    e.Handled = true;
                }

            }
            catch (Exception ex)
            {
                // Clipboard failures are only traced, not shown to the user.
                ITrace tracer = TraceManager.GetTracer(GetType());
                tracer.WriteFine("Error handling Control-C", ex);
            }
        }

        private void lvDocuments_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // A double-click with nothing selected, or on a path that cannot be opened, is
                // ignored.
                ErrorDocument doc = (ErrorDocument)listViewDocuments.SelectedItems[0].Tag;
                // Opens the file with the program the shell associates with it.
                System.Diagnostics.Process.Start(doc.Path);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Removing the static handler lets the form be collected after it closes.
        /// </summary>
        private void ErrorDetailForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Remove event handlers
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// Handles Ctrl+C for the transfer list, because the form's KeyDown handler only copies
        /// from listViewDocuments.
        /// </summary>
        private void listViewTransfer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                Copy();
            }
        }

        /// <summary>
        /// Copies every item, not just the selection. Each cell is followed by a tab and rows are
        /// not separated, e.g. two rows give "a\tX\tb\tY\t". Each item needs a subitem per column.
        /// </summary>
        public void Copy()
        {
            // A clipboard failure, or an item with fewer subitems than columns, is ignored without
            // a message.
            try
            {
                StringBuilder value = new StringBuilder();
                for (int i = 0; i < listViewTransfer.Items.Count; i++)
                {
                    for (int j = 0; j < listViewTransfer.Columns.Count; j++)
                    {
                        value.Append(listViewTransfer.Items[i].SubItems[j].Text);
                        value.Append("\t");
                    }
                }
                // Stored as plain text, so the tabs are kept when the text is pasted into another
                // program.
                Clipboard.SetData(DataFormats.Text, value.ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only base.Dispose
            // releases the controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ErrorDetailForm));
            this.tabControl = new TabControl();
            this.tabPageTransfer = new TabPage();
            this.panelTransfer = new Panel();
            this.panelConnectorConfiguration = new Panel();
            this.labelTransferInitError = new Label();
            this.pictureBoxDocumentsOK = new PictureBox();
            this.pictureBoxError = new PictureBox();
            this.pbCheck = new PictureBox();
            this.listViewTransfer = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.labelTransferErrorWhileTransfering = new Label();
            this.labelTransfer2 = new Label();
            this.labelTransfer1 = new Label();
            this.pbDocumentErrors = new PictureBox();
            this.tabPageProcessingErrors = new TabPage();
            this.textBoxErrorText = new TextBox();
            this.buttonDelete = new Button();
            this.buttonRefresh = new Button();
            this.buttonRestartAll = new Button();
            this.buttonRestart = new Button();
            this.listViewDocuments = new ListView();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.bwLoadErrorDocuments = new BackgroundWorker();
            this.buttonClose = new Button();
            this.panelTabControl = new Panel();
            this.tabControl.SuspendLayout();
            this.tabPageTransfer.SuspendLayout();
            this.panelTransfer.SuspendLayout();
            this.panelConnectorConfiguration.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxDocumentsOK)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxError)).BeginInit();
            ((ISupportInitialize)(this.pbCheck)).BeginInit();
            ((ISupportInitialize)(this.pbDocumentErrors)).BeginInit();
            this.tabPageProcessingErrors.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageTransfer);
            this.tabControl.Controls.Add(this.tabPageProcessingErrors);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageTransfer
            // 
            this.tabPageTransfer.BackColor = SystemColors.Control;
            this.tabPageTransfer.Controls.Add(this.panelTransfer);
            resources.ApplyResources(this.tabPageTransfer, "tabPageTransfer");
            this.tabPageTransfer.Name = "tabPageTransfer";
            // 
            // panelTransfer
            // 
            this.panelTransfer.Controls.Add(this.panelConnectorConfiguration);
            this.panelTransfer.Controls.Add(this.pictureBoxDocumentsOK);
            this.panelTransfer.Controls.Add(this.pictureBoxError);
            this.panelTransfer.Controls.Add(this.pbCheck);
            this.panelTransfer.Controls.Add(this.listViewTransfer);
            this.panelTransfer.Controls.Add(this.labelTransferErrorWhileTransfering);
            this.panelTransfer.Controls.Add(this.labelTransfer2);
            this.panelTransfer.Controls.Add(this.labelTransfer1);
            this.panelTransfer.Controls.Add(this.pbDocumentErrors);
            resources.ApplyResources(this.panelTransfer, "panelTransfer");
            this.panelTransfer.Name = "panelTransfer";
            // 
            // panelConnectorConfiguration
            // 
            resources.ApplyResources(this.panelConnectorConfiguration, "panelConnectorConfiguration");
            this.panelConnectorConfiguration.Controls.Add(this.labelTransferInitError);
            this.panelConnectorConfiguration.Name = "panelConnectorConfiguration";
            // 
            // labelTransferInitError
            // 
            resources.ApplyResources(this.labelTransferInitError, "labelTransferInitError");
            this.labelTransferInitError.Name = "labelTransferInitError";
            // 
            // pictureBoxDocumentsOK
            // 
            resources.ApplyResources(this.pictureBoxDocumentsOK, "pictureBoxDocumentsOK");
            this.pictureBoxDocumentsOK.Image = Resources.check2;
            this.pictureBoxDocumentsOK.Name = "pictureBoxDocumentsOK";
            this.pictureBoxDocumentsOK.TabStop = false;
            // 
            // pictureBoxError
            // 
            resources.ApplyResources(this.pictureBoxError, "pictureBoxError");
            this.pictureBoxError.Image = Resources.error;
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.TabStop = false;
            // 
            // pbCheck
            // 
            resources.ApplyResources(this.pbCheck, "pbCheck");
            this.pbCheck.Image = Resources.check2;
            this.pbCheck.Name = "pbCheck";
            this.pbCheck.TabStop = false;
            // 
            // listViewTransfer
            // 
            resources.ApplyResources(this.listViewTransfer, "listViewTransfer");
            this.listViewTransfer.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewTransfer.FullRowSelect = true;
            this.listViewTransfer.Name = "listViewTransfer";
            this.listViewTransfer.UseCompatibleStateImageBehavior = false;
            this.listViewTransfer.View = View.Details;
            this.listViewTransfer.KeyUp += new KeyEventHandler(this.listViewTransfer_KeyUp);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // labelTransferErrorWhileTransfering
            // 
            resources.ApplyResources(this.labelTransferErrorWhileTransfering, "labelTransferErrorWhileTransfering");
            this.labelTransferErrorWhileTransfering.Name = "labelTransferErrorWhileTransfering";
            // 
            // labelTransfer2
            // 
            resources.ApplyResources(this.labelTransfer2, "labelTransfer2");
            this.labelTransfer2.Name = "labelTransfer2";
            // 
            // labelTransfer1
            // 
            resources.ApplyResources(this.labelTransfer1, "labelTransfer1");
            this.labelTransfer1.Name = "labelTransfer1";
            // 
            // pbDocumentErrors
            // 
            resources.ApplyResources(this.pbDocumentErrors, "pbDocumentErrors");
            this.pbDocumentErrors.Image = Resources.error;
            this.pbDocumentErrors.Name = "pbDocumentErrors";
            this.pbDocumentErrors.TabStop = false;
            // 
            // tabPageProcessingErrors
            // 
            this.tabPageProcessingErrors.BackColor = SystemColors.Control;
            this.tabPageProcessingErrors.Controls.Add(this.textBoxErrorText);
            this.tabPageProcessingErrors.Controls.Add(this.buttonDelete);
            this.tabPageProcessingErrors.Controls.Add(this.buttonRefresh);
            this.tabPageProcessingErrors.Controls.Add(this.buttonRestartAll);
            this.tabPageProcessingErrors.Controls.Add(this.buttonRestart);
            this.tabPageProcessingErrors.Controls.Add(this.listViewDocuments);
            resources.ApplyResources(this.tabPageProcessingErrors, "tabPageProcessingErrors");
            this.tabPageProcessingErrors.Name = "tabPageProcessingErrors";
            // 
            // textBoxErrorText
            // 
            resources.ApplyResources(this.textBoxErrorText, "textBoxErrorText");
            this.textBoxErrorText.BackColor = Color.White;
            this.textBoxErrorText.Name = "textBoxErrorText";
            this.textBoxErrorText.ReadOnly = true;
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // buttonRefresh
            // 
            resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // buttonRestartAll
            // 
            resources.ApplyResources(this.buttonRestartAll, "buttonRestartAll");
            this.buttonRestartAll.Name = "buttonRestartAll";
            this.buttonRestartAll.UseVisualStyleBackColor = true;
            this.buttonRestartAll.Click += new EventHandler(this.btnRestartAll_Click);
            // 
            // buttonRestart
            // 
            resources.ApplyResources(this.buttonRestart, "buttonRestart");
            this.buttonRestart.Name = "buttonRestart";
            this.buttonRestart.UseVisualStyleBackColor = true;
            this.buttonRestart.Click += new EventHandler(this.btnRestart_Click);
            // 
            // listViewDocuments
            // 
            resources.ApplyResources(this.listViewDocuments, "listViewDocuments");
            this.listViewDocuments.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.listViewDocuments.FullRowSelect = true;
            this.listViewDocuments.Name = "listViewDocuments";
            this.listViewDocuments.UseCompatibleStateImageBehavior = false;
            this.listViewDocuments.View = View.Details;
            this.listViewDocuments.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);
            this.listViewDocuments.DoubleClick += new EventHandler(this.lvDocuments_DoubleClick);
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // bwLoadErrorDocuments
            // 
            this.bwLoadErrorDocuments.DoWork += new DoWorkEventHandler(this.bwLoadErrorDocuments_DoWork);
            this.bwLoadErrorDocuments.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bwLoadErrorDocuments_RunWorkerCompleted);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // panelTabControl
            // 
            resources.ApplyResources(this.panelTabControl, "panelTabControl");
            this.panelTabControl.BackColor = SystemColors.Control;
            this.panelTabControl.BorderStyle = BorderStyle.FixedSingle;
            this.panelTabControl.Name = "panelTabControl";
            // 
            // ErrorDetailForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panelTabControl);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorDetailForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.ErrorDetailForm_FormClosing);
            this.Load += new EventHandler(this.ErrorDetailForm_Load);
            this.KeyDown += new KeyEventHandler(this.ErrorDetailForm_KeyDown);
            this.tabControl.ResumeLayout(false);
            this.tabPageTransfer.ResumeLayout(false);
            this.panelTransfer.ResumeLayout(false);
            this.panelConnectorConfiguration.ResumeLayout(false);
            this.panelConnectorConfiguration.PerformLayout();
            ((ISupportInitialize)(this.pictureBoxDocumentsOK)).EndInit();
            ((ISupportInitialize)(this.pictureBoxError)).EndInit();
            ((ISupportInitialize)(this.pbCheck)).EndInit();
            ((ISupportInitialize)(this.pbDocumentErrors)).EndInit();
            this.tabPageProcessingErrors.ResumeLayout(false);
            this.tabPageProcessingErrors.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
