/*
 * Lets a user choose the folder that exported capture batches go to, either by a server and
 * profile pair or by a full path, and writes the accepted choice back to the shared config when
 * the dialog closes with OK. Text typed into the combo boxes is parsed into a scratch OccPath and,
 * when valid, swapped in as the valid path, which then drives all three combo boxes. OccConnection
 * keeps one cached connection per root directory; each new connection lists that folder's
 * subdirectories as profiles on a background thread, then notifies every registered receiver, and
 * the form marshals that call back to its UI thread. Paths that reached the Connected state go
 * into a static list shared by every instance of the form, which fills the dropdowns. OccBatch
 * writes a batch XML file in the order BeginBatch, documents with fields and images, then Endbatch
 * (renames to .data) or RevokeBatch (deletes the batch directory).
 */
using Nordaza.Scan.Extension.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Nordaza.Clients.CommonLibrary;


namespace Nordaza.Scan.Extension.Capture
{
	/// <summary>
	/// ExportCaptureConfigForm
	/// </summary>
	public class ExportCaptureConfigForm : Form, INotifyOnThreadEnd
	{
		#region Members
		// Helpfile Id
		private const int HelpId = 199026;

		private ExportCaptureConfigSharedFiles m_Config;

		/// <summary>
		/// Static, so it outlives each dialog and is shared across all of them; KeepUsedPath is the
		/// only place that adds to it, and only for paths whose connection reached Connected.
		/// </summary>
		private static List<string> g_UsedPath = new List<string>();
		private OccConnection m_CurrentConnection;
		/// <summary>
		/// m_ValidPath holds the last accepted path and m_EnteredPath is parse scratch; ChangePath
		/// swaps the two objects, so they alternate roles rather than being copied.
		/// </summary>
		private OccPath m_ValidPath = new OccPath();
		private OccPath m_EnteredPath = new OccPath();
		/// <summary>
		/// SetText assigns Text, which raises TextChanged and calls UpdatePath or ParsePath again;
		/// this counter makes those nested calls return at once.
		/// </summary>
		private int m_RecursionCount;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxServer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBoxProfile;
		private System.Windows.Forms.CheckBox checkBoxOtherPath;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBoxOCCPath;
		private ConnectionStateView connectionStateView;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.CheckBox checkBoxLoosePages;
		private System.Windows.Forms.GroupBox groupBoxSeparator1;

		private delegate void OnThreadEnd();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructors
		/// <summary>
		/// InitializeComponent must run first so the controls exist. Registering as a receiver lets
		/// background connect threads call Notify; FormClosing and Dispose unregister it.
		/// </summary>
		public ExportCaptureConfigForm(ExportCaptureConfigSharedFiles config)
		{
			InitializeComponent();
			m_Config = config;
			ListGoodConnections();
			ListServers();
			OccConnection.AddReceiver(this);
			checkBoxLoosePages.Checked = m_Config.LoosePages;
		}
	#endregion

		#region INotifyOnThreadEnd Implementation
		/// <summary>
		/// Called on the background thread from OccConnection.Connect; Invoke runs
		/// ShowConnectionState on the UI thread and blocks the worker until it finishes. Connect
		/// swallows any exception thrown here.
		/// </summary>
		public void Notify()
		{
			this.Invoke(new OnThreadEnd(ShowConnectionState));
		}
		#endregion

		#region Implementation

		void RealizeEditMode()
		{
			if (checkBoxOtherPath.Checked) {
				comboBoxServer.Enabled = false;
				comboBoxProfile.Enabled = false;
				comboBoxOCCPath.Enabled = true;
			} else {
				comboBoxServer.Enabled = true;
				comboBoxProfile.Enabled = true;
				comboBoxOCCPath.Enabled = false;
			}
		}

		/// <summary>
		/// One OccPath is reused to parse every used path. FillComboBox adds only the servers not
		/// already listed after item 0.
		/// </summary>
		private void ListServers()
		{
			OccPath testPath = new OccPath();
			List<string> allServers = new List<string>();
			foreach (string path in g_UsedPath) {
				testPath.Parse(path);
				allServers.Add(testPath.m_Server);
			}
			FillComboBox(comboBoxServer, allServers);
		}

		/// <summary>
		/// Null until a connection exists; the returned array can also be null while the connect
		/// thread is still running.
		/// </summary>
		private string[] GetProfiles()
		{
			if (m_CurrentConnection == null) {
				return null;
			}
			return m_CurrentConnection.Profiles;
		}

		/// <summary>
		/// Runs when the profile box gets focus. The typed text is saved and restored around
		/// Items.Clear, then put back as item 0, so profiles start at index 1.
		/// </summary>
		private void ListProfiles()
		{
			string[] profiles = GetProfiles();
			if (profiles != null) {
				string text = comboBoxProfile.Text;
				comboBoxProfile.Items.Clear();
				comboBoxProfile.Text = text;
				RestrainComboBox(comboBoxProfile);
				foreach (string profile in profiles) {
					comboBoxProfile.Items.Add(profile);
				}
			}
		}

		/// <summary>
		/// Overwrites items from index 1 onward in place and appends when there are more profiles
		/// than items, leaving item 0 for the typed text.
		/// </summary>
		private void UpdateProfiles()
		{
			string[] profiles = GetProfiles();
			if (profiles != null) {
				for (int i = 0; i < profiles.Length; i++) {
					int index = 1 + i;
					if (index < comboBoxProfile.Items.Count) {
						comboBoxProfile.Items[index] = profiles[i];
					} else {
						comboBoxProfile.Items.Add(profiles[i]);
					}
				}
			}
		}

		private void ListGoodConnections()
		{
			FillComboBox(comboBoxOCCPath, g_UsedPath);
		}

		/// <summary>
		/// Contains is an ordinal, case-sensitive comparison, so paths differing only in case are
		/// both kept.
		/// </summary>
		private void KeepUsedPath()
		{
			if (m_CurrentConnection == null) {
				return;
			}
			if (m_CurrentConnection.State != OccConnection.EState.Connected) {
				return;
			}
			if (!g_UsedPath.Contains(m_ValidPath.m_Path)) {
				g_UsedPath.Add(m_ValidPath.m_Path);
				ListGoodConnections();
			}
		}

		/// <summary>
		/// Runs on the UI thread, from Notify or ChangePath. If GetConnection returns a different
		/// object, the view is rebound and the lists refreshed; otherwise it only checks whether
		/// the same connection is now Connected. For example, ChangePath first gets a new
		/// connection in Waiting, so KeepUsedPath does nothing; the later Notify finds the same
		/// object Connected and records the path.
		/// </summary>
		private void ShowConnectionState()
		{
			OccConnection currentConnection = OccConnection.GetConnection(m_ValidPath);
			if (m_CurrentConnection != currentConnection) {
				m_CurrentConnection = currentConnection;
				connectionStateView.Connection = m_CurrentConnection;
				KeepUsedPath();
				ListServers();
				UpdateProfiles();
			} else {
				KeepUsedPath();
			}
			connectionStateView.Invalidate();
		}
		/// <summary>
		/// For example, server "Srv" and profile "P" give \\Srv\AlraViaCaptureCenterData\P. A
		/// server ending in ':' is treated as a drive, so "D:" gives
		/// D:\AlraViaCaptureCenterData\P. The shared folder from the valid path is used when it is
		/// not empty.
		/// </summary>
		private string BuildPath()
		{
			string server = comboBoxServer.Text;
			string profile = comboBoxProfile.Text;
			string sharedFile = m_ValidPath.m_SharedFolder;
			if (sharedFile == string.Empty) {
				sharedFile = "AlraViaCaptureCenterData";
			}
			StringBuilder retVal = new StringBuilder();
			if (!server.EndsWith(":")) {
				retVal.Append('\\');
				retVal.Append('\\');
			}
			retVal.Append(server);    // '\\Server' -> OR -> 'D:'
			retVal.Append('\\');
			retVal.Append(sharedFile); // '\\AlraViaCaptureCenterData'
			retVal.Append('\\');
			retVal.Append(profile);    // '\\Profile'
			return retVal.ToString();
		}

		/// <summary>
		/// A new connection check is started only when the server or shared folder changes; a
		/// change of profile alone just updates the texts. When the entered path is invalid, the
		/// combo boxes are simply reset to the valid path.
		/// </summary>
		private void ChangePath()
		{
			bool newConnection = false;
			if (m_EnteredPath.m_Type != OccPath.EType.Invalid) {
				if (m_ValidPath.m_Server != m_EnteredPath.m_Server) {
					newConnection = true;
				}
				if (m_ValidPath.m_SharedFolder != m_EnteredPath.m_SharedFolder) {
					newConnection = true;
				}
				// The old valid object is reused as the next scratch path after Clear.
				OccPath swap = m_ValidPath;
				m_ValidPath = m_EnteredPath;
				m_EnteredPath = swap;
				m_EnteredPath.Clear();
			}
			// These assignments raise TextChanged, but callers hold the recursion counter, so the
			// handlers return without reparsing.
			SetText(comboBoxServer, m_ValidPath.m_Server);
			SetText(comboBoxProfile, m_ValidPath.m_Profile);
			SetText(comboBoxOCCPath, m_ValidPath.m_Path);
			if (newConnection) {
				ShowConnectionState();
			}
		}

		/// <summary>
		/// Item 0 always mirrors the current text. Changing an item can move the caret, so the
		/// caret is saved and restored.
		/// </summary>
		private void RestrainComboBox(ComboBox comboBox)
		{
			int caret = comboBox.SelectionStart;
			if (comboBox.Items.Count == 0) {
				comboBox.Items.Add(comboBox.Text);
			} else {
				comboBox.Items[0] = comboBox.Text;
			}
			comboBox.SelectionStart = caret;
		}

		/// <summary>
		/// SelectedIndex is set to -1 first so the new text is not tied to a list item. The caret
		/// is clamped to the new length: a caret at 10 with text "Srv" becomes 3.
		/// </summary>
		private void SetText(ComboBox comboBox, string text)
		{
			if (comboBox.Text != text) {
				int caret = comboBox.SelectionStart;
				comboBox.SelectedIndex = -1;
				comboBox.Text = text;
				if (caret > text.Length) {
					caret = text.Length;
				}
				comboBox.SelectionStart = caret;
			}
			RestrainComboBox(comboBox);
		}

		/// <summary>
		/// An empty source list leaves the box untouched. Item 0 is reserved for the typed text and
		/// skipped when collecting existing items into the set; items are only ever appended, never
		/// removed.
		/// </summary>
		private void FillComboBox(ComboBox comboBox, List<string> allItems)
		{
			if (allItems.Count == 0) {
				return;
			}
			var oldItems = new Dictionary<string, string>();
			if (comboBox.Items.Count == 0) {
				comboBox.Items.Add(comboBox.Text);
			} else {
				bool first = true;
				foreach (string oldItem in comboBox.Items) {
					if (first) {
						first = false;
						continue;
					}
					if (!oldItems.ContainsKey(oldItem)) {
						oldItems.Add(oldItem, oldItem);
					}
				}
			}
			foreach (string newItem in allItems) {
				if (!oldItems.ContainsKey(newItem)) {
					comboBox.Items.Add(newItem);
				}
			}
		}

		/// <summary>
		/// Invalid text is reverted at once to validText; valid text goes through ChangePath.
		/// </summary>
		private void ParsePath(ComboBox comboBox, string validText)
		{
			if (m_RecursionCount > 0) {
				return;
			}
			++m_RecursionCount;
			m_EnteredPath.Parse(comboBox.Text);
			if (m_EnteredPath.m_Type == OccPath.EType.Invalid) {
				SetText(comboBox, validText);
			} else {
				ChangePath();
			}
			--m_RecursionCount;
		}

		/// <summary>
		/// Both parts must pass their checks or both are reset to the valid path's parts, so an
		/// invalid edit is undone immediately. Valid parts are joined by BuildPath and parsed as
		/// though the user had typed the full path.
		/// </summary>
		private void UpdatePath()
		{
			if (m_RecursionCount > 0) {
				return;
			}
			++m_RecursionCount;
			string server = comboBoxServer.Text;
			string profile = comboBoxProfile.Text;
			bool readyToGo = OccPath.IsValidServer(server) && OccPath.IsValidProfile(profile);
			if (!readyToGo) {
				SetText(comboBoxServer, m_ValidPath.m_Server);
				SetText(comboBoxProfile, m_ValidPath.m_Profile);
			} else {
				RestrainComboBox(comboBoxServer);
				RestrainComboBox(comboBoxProfile);
				SetText(comboBoxServer, server);
				SetText(comboBoxProfile, profile);
				m_EnteredPath.Parse(BuildPath());
				ChangePath();
			}
			--m_RecursionCount;
		}

		#endregion

		#region Form Events
		private void ExportCaptureConfigForm_FormClosed
			(object sender, FormClosedEventArgs e)
		{
			// Only OK saves. The path box is the source because ChangePath keeps it in step even
			// when server and profile were edited.
			if (this.DialogResult == DialogResult.OK) {
				m_Config.ConnectionString = comboBoxOCCPath.Text;
				m_Config.LoosePages = checkBoxLoosePages.Checked;
			}
		}
		private void checkBoxOtherPath_CheckedChanged(object sender, EventArgs e)
		{
			RealizeEditMode();
		}

		private void comboBoxServer_TextChanged(object sender, EventArgs e)
		{
			UpdatePath();
		}

		private void comboBoxProfile_TextChanged(object sender, EventArgs e)
		{
			UpdatePath();
		}

		private void comboBoxOCCPath_TextChanged(object sender, EventArgs e)
		{
			// Item 0 is updated before parsing, so it holds the typed text even if parsing reverts
			// it.
			RestrainComboBox(comboBoxOCCPath);
			ParsePath(comboBoxOCCPath, m_ValidPath.m_Path);
			connectionStateView.Invalidate();
		}

		private void comboBoxProfile_Enter(object sender, EventArgs e)
		{
			ListProfiles();
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog()) {
				// The dialog starts at the MyComputer special folder; on cancel the path text
				// stays unchanged.
				string tomyComputerConstant = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer);
				folderBrowserDialog.SelectedPath = tomyComputerConstant;
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK) {
					comboBoxOCCPath.Text = folderBrowserDialog.SelectedPath;
				}
				connectionStateView.Invalidate();
			}
		}

		private void ExportCaptureConfigForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Stops later connect threads from calling Invoke on a closed form. List.Remove on an
			// absent receiver does nothing, so the repeat in Dispose is harmless.
			OccConnection.RemoveReceiver(this);
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			HtmlHelpWrapper.Help(this, HelpId);
		}

		private void ExportCaptureConfigForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HtmlHelpWrapper.Help(this, HelpId);
			hlpevent.Handled = true;
		}
		#endregion
		private void ExportCaptureConfigForm_Shown(object sender, EventArgs e)
		{
			// Assigning Text raises comboBoxOCCPath_TextChanged, which parses the stored string
			// and, if valid, fills server and profile and starts a connection check.
			comboBoxOCCPath.Text = m_Config.ConnectionString;
			RealizeEditMode();
			connectionStateView.Invalidate();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			// Also unregisters a form that is disposed without going through FormClosing.
			if (disposing) {
				OccConnection.RemoveReceiver(this);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportCaptureConfigForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBoxLoosePages = new System.Windows.Forms.CheckBox();
			this.groupBoxSeparator1 = new System.Windows.Forms.GroupBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.comboBoxOCCPath = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.checkBoxOtherPath = new System.Windows.Forms.CheckBox();
			this.comboBoxProfile = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxServer = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.connectionStateView = new Nordaza.Scan.Extension.Capture.ConnectionStateView();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.UseVisualStyleBackColor = true;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.checkBoxLoosePages);
			this.groupBox1.Controls.Add(this.groupBoxSeparator1);
			this.groupBox1.Controls.Add(this.buttonBrowse);
			this.groupBox1.Controls.Add(this.connectionStateView);
			this.groupBox1.Controls.Add(this.comboBoxOCCPath);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.checkBoxOtherPath);
			this.groupBox1.Controls.Add(this.comboBoxProfile);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.comboBoxServer);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// checkBoxLoosePages
			// 
			resources.ApplyResources(this.checkBoxLoosePages, "checkBoxLoosePages");
			this.checkBoxLoosePages.Name = "checkBoxLoosePages";
			this.checkBoxLoosePages.UseVisualStyleBackColor = true;
			// 
			// groupBoxSeparator1
			// 
			resources.ApplyResources(this.groupBoxSeparator1, "groupBoxSeparator1");
			this.groupBoxSeparator1.Name = "groupBoxSeparator1";
			this.groupBoxSeparator1.TabStop = false;
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseCompatibleTextRendering = true;
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// comboBoxOCCPath
			// 
			resources.ApplyResources(this.comboBoxOCCPath, "comboBoxOCCPath");
			this.comboBoxOCCPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboBoxOCCPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.comboBoxOCCPath.Name = "comboBoxOCCPath";
			this.comboBoxOCCPath.TextChanged += new System.EventHandler(this.comboBoxOCCPath_TextChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// checkBoxOtherPath
			// 
			resources.ApplyResources(this.checkBoxOtherPath, "checkBoxOtherPath");
			this.checkBoxOtherPath.Name = "checkBoxOtherPath";
			this.checkBoxOtherPath.UseVisualStyleBackColor = true;
			this.checkBoxOtherPath.CheckedChanged += new System.EventHandler(this.checkBoxOtherPath_CheckedChanged);
			// 
			// comboBoxProfile
			// 
			this.comboBoxProfile.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxProfile, "comboBoxProfile");
			this.comboBoxProfile.Name = "comboBoxProfile";
			this.comboBoxProfile.TextChanged += new System.EventHandler(this.comboBoxProfile_TextChanged);
			this.comboBoxProfile.Enter += new System.EventHandler(this.comboBoxProfile_Enter);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// comboBoxServer
			// 
			this.comboBoxServer.CausesValidation = false;
			resources.ApplyResources(this.comboBoxServer, "comboBoxServer");
			this.comboBoxServer.Name = "comboBoxServer";
			this.comboBoxServer.TextChanged += new System.EventHandler(this.comboBoxServer_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// connectionStateView
			// 
			resources.ApplyResources(this.connectionStateView, "connectionStateView");
			this.connectionStateView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.connectionStateView.Connection = null;
			this.connectionStateView.MaximumSize = new System.Drawing.Size(56, 56);
			this.connectionStateView.MinimumSize = new System.Drawing.Size(56, 56);
			this.connectionStateView.Name = "connectionStateView";
			this.connectionStateView.TabStop = false;
			// 
			// ExportCaptureConfigForm
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportCaptureConfigForm";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportCaptureConfigForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExportCaptureConfigForm_FormClosed);
			this.Shown += new System.EventHandler(this.ExportCaptureConfigForm_Shown);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ExportCaptureConfigForm_HelpRequested);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Each connection's state starts as Waiting and becomes Connected or Unreachable when Connect
	/// finishes; Unused is returned only by TestConnection for a path with no root directory. State
	/// and profiles are written on the background thread and read by the UI after notification.
	/// </summary>
	internal class OccConnection
	{
		public enum EState
		{
			Unused,
			Waiting,
			Unreachable,
			Connected
		}

		/// <summary>
		/// Keys are the uppercased root directory, so "\\SRV\Data" and "\\srv\data" share one
		/// entry.
		/// </summary>
		static Dictionary<string, OccConnection> g_Connections = new Dictionary<string, OccConnection>();
		string m_RootDirectory;
		string m_Server;
		EState m_State;
		string[] m_Profiles;

		public OccConnection(string server, string rootDirectory)
		{
			m_Server = server;
			m_RootDirectory = rootDirectory;
			m_State = EState.Waiting;
		}

		/// <summary>
		/// Static and shared by every connection, so each finished Connect notifies all receivers,
		/// not just the one that asked.
		/// </summary>
		static List<INotifyOnThreadEnd> m_Receivers =
			new List<INotifyOnThreadEnd>();

		public EState State
		{
			get { return m_State; }
		}

		public string Server
		{
			get { return m_Server; }
		}

		public string RootDirectory
		{
			get { return m_RootDirectory; }
		}

		public string[] Profiles
		{
			get { return m_Profiles; }
		}

		/// <summary>
		/// Each call starts a new thread running Connect; nothing waits for it.
		/// </summary>
		public void Ping()
		{
			m_State = EState.Waiting;
			System.Threading.Thread backgroundThread = new System.Threading.Thread(Connect);
			backgroundThread.Start();
		}

		public static void AddReceiver(INotifyOnThreadEnd receiver)
		{
			m_Receivers.Add(receiver);
		}

		public static void RemoveReceiver(INotifyOnThreadEnd receiver)
		{
			m_Receivers.Remove(receiver);
		}

		/// <summary>
		/// Returns null when the path has no root directory. A new connection is pinged before it
		/// is cached; later calls return the cached one without pinging again.
		/// </summary>
		public static OccConnection GetConnection(OccPath path)
		{
			string rootDirectory = path.GetRootDirectory();
			if (rootDirectory == null) {
				return null;
			}
			string key = rootDirectory.ToUpper();
			if (g_Connections.ContainsKey(key)) {
				return g_Connections[key];
			}
			OccConnection connection = new OccConnection(path.m_Server, rootDirectory);
			connection.Ping();
			g_Connections.Add(key, connection);
			return connection;
		}

		/// <summary>
		/// Can report Waiting if the connect thread has not finished.
		/// </summary>
		public static EState TestConnection(OccPath path)
		{
			OccConnection connection = GetConnection(path);
			if (connection == null) {
				return OccConnection.EState.Unused;
			}
			return connection.m_State;
		}

		public static string[] ListProfiles(OccPath path)
		{
			OccConnection connection = GetConnection(path);
			if (connection == null) {
				return null;
			}
			return connection.m_Profiles;
		}

		/// <summary>
		/// Profile names are the last segment of each subdirectory, so a root holding ...\P1 and
		/// ...\P2 gives ["P1", "P2"]. On any exception the state becomes Unreachable and the
		/// previous profiles stay.
		/// </summary>
		void Connect()
		{
			m_State = EState.Waiting;
			try {
				string[] directories =
					Directory.GetDirectories(m_RootDirectory);
				string[] profiles = new string[directories.Length];
				int i = 0;
				foreach (string directory in directories) {
					profiles[i++] = Path.GetFileName(directory);
				}
				m_Profiles = profiles;
				m_State = EState.Connected;
			} catch (System.Exception) {
				m_State = OccConnection.EState.Unreachable;
			}
			// Iterates over a copy, and each receiver's exceptions are swallowed so one failing
			// receiver cannot stop the others.
			INotifyOnThreadEnd[] receivers = m_Receivers.ToArray();
			foreach (INotifyOnThreadEnd receiver in receivers) {
				try {
					receiver.Notify();
				} catch (System.Exception) {
				}
			}
		}
	}

	/// <summary>
	/// Base for values written as fields. Coordinates are in pixels, and m_PageIndex -1 means the
	/// object has no zone.
	/// </summary>
	internal class OccObject
	{
		public bool m_Error;
		public int m_Left;
		public int m_Top;
		public int m_Right;
		public int m_Bottom;
		public int m_PageIndex = -1;
		public virtual string XmlName {
			get { return null; }
		}

		public virtual bool HasZone {
			get { return m_PageIndex >= 0; }
		}

		public virtual string GetValue()
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Writes m_Index as its value.
	/// </summary>
	internal class OccDocumentIndex : OccObject
	{
		public string m_Index;

		public override string XmlName {
			get { return "_SCAN_INDEX"; }
		}

		public override string GetValue()
		{
			return m_Index;
		}
	}

	/// <summary>
	/// Nothing can be written until BeginBatch opens the writer. Documents go between BeginDocument
	/// and EndDocument, with pages registered through AddPage before fields refer to them by index.
	/// </summary>
	internal class OccBatch : OccBatchName
	{
		private string m_BatchName;
		internal string m_BatchFileName;
		private XmlTextWriter m_XmlTextWriter;
		private List<OccImage> m_Pages = new List<OccImage>();

		public OccBatch(OccPath path) : base (path) { }

		public string BatchName {
			get { return m_BatchName; }
		}

		public string BatchFileName {
			get { return m_BatchFileName; }
		}

		public void WriteAnnotations()
		{
			string noneT = "<none>";

			m_XmlTextWriter.WriteStartElement("annotations");
			{
				m_XmlTextWriter.WriteStartElement("annotation");
				m_XmlTextWriter.WriteAttributeString("key", "ConnectorInstanceName");
				m_XmlTextWriter.WriteString("Scan " + System.Environment.MachineName);
				m_XmlTextWriter.WriteEndElement();
				m_XmlTextWriter.WriteStartElement("annotation");
				m_XmlTextWriter.WriteAttributeString("key", "Details");
				string profile = global::Scan.Configuration.OCCRegistrySettings.CurrentProfile;
				if (string.IsNullOrEmpty(profile)) {
					profile = noneT;
				}
				string batchName = noneT;
				if (!string.IsNullOrEmpty(m_BatchName)) {
					batchName = m_BatchName;
				}
				m_XmlTextWriter.WriteString(string.Format("{0}, {1}", profile, batchName));
				m_XmlTextWriter.WriteEndElement();
			}
			m_XmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// A null batch name is stored as empty. The root element opened here stays open until
		/// Endbatch or RevokeBatch; attribute values are quoted with single quotes.
		/// </summary>
		public void BeginBatch(string batchName)
		{
			m_Pages.Clear();
			m_BatchName = (batchName == null) ? string.Empty : batchName;
			ProvideNewBatchDirectory();
			m_BatchFileName = BuildFileName(null, ".xml");
			m_XmlTextWriter = new XmlTextWriter(m_BatchFileName, Encoding.UTF8);
			m_XmlTextWriter.Formatting = Formatting.Indented;
			m_XmlTextWriter.QuoteChar = '\'';
			m_XmlTextWriter.WriteStartDocument();
			m_XmlTextWriter.WriteStartElement("DrabeTix.Data");
			m_XmlTextWriter.WriteAttributeString("baseType",
				"documentType");
		}

		public void Endbatch()
		{
			Endbatch(true);
		}

		/// <summary>
		/// The writer is closed before the move so the file is no longer held open. With finished
		/// false, RemoveAllTraces is skipped and BatchName and BatchFileName stay readable.
		/// </summary>
		public void Endbatch(bool finished)
		{
			if (m_BatchFileName != null) {
				m_XmlTextWriter.WriteEndElement();
				m_XmlTextWriter.WriteEndDocument();
				m_XmlTextWriter.Close();
				// result could be data, but we write scan and if all pages
				// are here the rename is done at the end but only if we do not 
				// revoke the batch
				string fileName = m_BatchFileName.Replace(".xml", ".data");
				File.Move(m_BatchFileName, fileName);
			}
			if (finished) {
				RemoveAllTraces();
			}
		}

		/// <summary>
		/// Closing the writer first releases the file before the batch directory is deleted.
		/// </summary>
		public void RevokeBatch()
		{
			if (m_BatchFileName != null) {
				m_XmlTextWriter.WriteEndElement();
				m_XmlTextWriter.WriteEndDocument();
				m_XmlTextWriter.Close();
			}
			DeleteBatchDirectory();
			RemoveAllTraces();
		}

		/// <summary>
		/// An empty group becomes "Unknown". The page list restarts, so page indexes passed to
		/// WriteField count from the pages added since this call.
		/// </summary>
		public void BeginDocument(string group)
		{
			if (string.IsNullOrEmpty(group)) {
				group = "Unknown";
			}
			m_Pages.Clear();
			m_XmlTextWriter.WriteStartElement(group);
			m_XmlTextWriter.WriteAttributeString("baseType",
				"documentType");
		}

		/// <summary>
		/// Lists every page added since BeginDocument under one sources element.
		/// </summary>
		public void AddDocumentSources()
		{
			StartElementSources();
			foreach (OccImage image in m_Pages) {
				WriteImage(image);
			}
			m_XmlTextWriter.WriteEndElement(); // Sources
		}

		public void EndDocument()
		{
			m_XmlTextWriter.WriteEndElement(); // Document name
		}

		public void StartElementSources()
		{
			m_XmlTextWriter.WriteStartElement("sources");
		}

		public void WriteStartElement(string name)
		{
			m_XmlTextWriter.WriteStartElement(name);
		}

		public void WriteAttributeString(string name, string value)
		{
			m_XmlTextWriter.WriteAttributeString(name, value);
		}
		public void WriteEndElement()
		{
			m_XmlTextWriter.WriteEndElement();
		}

		public void WriteField(string name, string value, string zone,
			int pageIndex, bool error)
		{
			WriteField(name, value, zone, pageIndex, error, null, null);
		}

		/// <summary>
		/// With a null name no wrapper element is written, so value, zone and sources land in
		/// whatever element is currently open. The class attribute is written only for non-string
		/// data types, and pageIndex must index a page added since BeginDocument.
		/// </summary>
		private void WriteField(string name, string value, string zone,
			int pageIndex, bool error, string dataType, string kind)
		{
			if (name != null) {
				m_XmlTextWriter.WriteStartElement(name);
				m_XmlTextWriter.WriteAttributeString("baseType",
					"fieldType");
				if ((dataType != null) && (dataType !=
					BatchExport.DatapoolTypes.stringType.ToString())) {
					m_XmlTextWriter.WriteAttributeString("class",
						dataType);
				}
				if (kind != null) {
					m_XmlTextWriter.WriteAttributeString(
						"dateTimeKind", kind);
				}
				if (error) {
					m_XmlTextWriter.WriteAttributeString("state",
						"Error");
				}
			}
			if (value != null) {
				m_XmlTextWriter.WriteStartElement("value");
				m_XmlTextWriter.WriteString(value);
				m_XmlTextWriter.WriteEndElement();
			}
			if (zone != null) {
				m_XmlTextWriter.WriteStartElement("zone");
				m_XmlTextWriter.WriteString(zone);
				m_XmlTextWriter.WriteEndElement();
			}
			if (pageIndex >= 0) {
				StartElementSources();
				WriteImage(m_Pages[pageIndex]);
				m_XmlTextWriter.WriteEndElement(); // Sources
			}
			if (name != null) {
				m_XmlTextWriter.WriteEndElement();
			}
		}

		public void WriteField(string name, string value)
		{
			WriteField(name, value, null, -1, false);
		}

		public void WriteField(string name, string value, string dataType, string kind)
		{
			WriteField(name, value, null, -1, false, dataType, kind);
		}

		/// <summary>
		/// qMarker is 1 when the QueryPage bit is set in the page's marker, else 0.
		/// </summary>
		public void WriteImage(OccImage image)
		{
			m_XmlTextWriter.WriteStartElement("image");
			m_XmlTextWriter.WriteAttributeString("name", image.m_Name);
			m_XmlTextWriter.WriteAttributeString("pageNr",
				image.m_PageNumber.ToString());
			m_XmlTextWriter.WriteAttributeString("imageType", image.m_ImageType);
			int marker = 0;
			if ((image.m_Marker & (int)OccFileNameParts.EMarker.QueryPage) != 0) {
				marker = 1;
			}
			m_XmlTextWriter.WriteAttributeString("qMarker", marker.ToString());
			m_XmlTextWriter.WriteAttributeString("href", image.m_HREF);
			m_XmlTextWriter.WriteAttributeString("guid", image.m_GUID);
			m_XmlTextWriter.WriteEndElement();
			image.m_Written = true;
		}

		/// <summary>
		/// Pixels are converted as value × 254 / dpi, which gives tenths of a millimetre. At 300
		/// dpi, left 300 gives 254 and width 600 gives 508; integer division truncates. A zero
		/// resolution throws when the object has a zone.
		/// </summary>
		public void WriteField(OccObject o, int resolutionX, int resolutionY, bool suppressXmlName)
		{
			string value = o.GetValue();
			string zone = null;
			string name = o.XmlName;
			if (suppressXmlName) {
				name = null;
			}
			if (o.HasZone) {
				int left   = o.m_Left   * 254 / resolutionX;
				int top    = o.m_Top    * 254 / resolutionY;
				int width  = (o.m_Right - o.m_Left) * 254 / resolutionX;
				int height = (o.m_Bottom - o.m_Top) * 254 / resolutionY;
				zone = string.Format("{0} {1} {2} {3}", left, top, width, height);
			}
			WriteField(name, value, zone, o.m_PageIndex, o.m_Error);
		}

		/// <summary>
		/// Page numbers are 1-based from the current count. The extension must start with a dot
		/// because Substring(1) drops it, so ".tif" gives image type "tif". Returns the path the
		/// caller should write the image to.
		/// </summary>
		public string AddPage(string extension, int marker)
		{
			OccImage image = new OccImage();
			image.m_PageNumber = 1 + m_Pages.Count;
			image.m_HREF = BuildFileName(null, extension);
			image.m_Name = Path.GetFileNameWithoutExtension(image.m_HREF);
			image.m_GUID = Guid.NewGuid().ToString();
			image.m_ImageType = extension.Substring(1);
			image.m_Marker = marker;
			m_Pages.Add(image);
			return image.m_HREF;
		}

		private void DeleteFile(string fileName)
		{
			try {
				File.Delete(fileName);
			} catch (System.Exception) {
			}
		}

		/// <summary>
		/// Failed deletions are ignored, and the list is always emptied.
		/// </summary>
		private void DeleteFiles(List<string> files)
		{
			foreach (string file in files) {
				DeleteFile(file);
			}
			files.Clear();
		}

		/// <summary>
		/// Only the names are cleared; the writer and page list are left as they are.
		/// </summary>
		public void RemoveAllTraces()
		{
			m_BatchFileName = null;
			m_BatchName = null;
		}
	}

	/// <summary>
	/// Writes m_Name as its value.
	/// </summary>
	internal class OccPatchcode : OccObject
	{
		public string m_Name;

		public override string XmlName {
			get { return "_SCAN_PATCHCODE"; }
		}

		public override string GetValue()
		{
			return m_Name;
		}
	}

}
