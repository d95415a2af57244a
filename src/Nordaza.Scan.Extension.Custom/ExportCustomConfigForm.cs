/*
 * Provides the dialog for editing a list of key/value commands, each row flagged as plain or
 * Base64, and for keeping named command sets as .txt files in a shared library folder. The library
 * combo box drives loading: changing its selection goes through Select_COMMANDS, which first
 * closes the current set through Close_COMMANDS (offering to save unsaved edits) and then fills
 * the list view from the passed configuration or from a library file. Cell edits happen in a
 * floating ListEditor placed over the clicked sub-item and are written back to the row when it
 * hides. On OK, FlushCommands copies the rows into m_Commands and the static Base64 key set, and
 * the result is written back into the configuration object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Extension.Custom {

	public partial class ExportCustomConfigForm : Form {

		#region Definitions

		/// <summary>
		/// Topic number passed to HtmlHelpWrapper by both the Help button and the form's
		/// HelpRequested event.
		/// </summary>
		private const int HelpId = 199026;

		/// <summary>
		/// Values double as indices into imageList1: 0 refresh, 1 unchecked, 2 checked.
		/// </summary>
		private enum EState {
			Convertible = 0,
			Unchecked = 1,
			Checked = 2
		}

		/// <summary>
		/// Indices into a row's SubItems; index 0 is the row's own text, which holds "64" when the
		/// value is Base64. Void means no cell is being edited.
		/// </summary>
		private enum EColumns {
			Base64 = 0,
			Key = 1,
			Value = 2,
			Void = -1
		}

		#endregion Definitions

		#region Data members

		private ExportCustomConfig m_Config;

		/// <summary>
		/// Combo box index of the command set now shown, or -1 when none is selected or the list
		/// was cleared.
		/// </summary>
		private int m_LibItemIndex = -1;
		/// <summary>
		/// Empty when the shown set is not bound to a file (the current configuration or a new
		/// set); saving then goes through Save As.
		/// </summary>
		private string m_COMMANDS_FileName = string.Empty;
		private CommandList m_Commands = new CommandList();
		private string m_Directory = null;

		private EColumns m_EditColumn = EColumns.Void;

		private ListEditor m_Editor;
		private ListViewItem m_EditItem;
		private ListViewItem.ListViewSubItem m_EditSubItem;

		private bool m_IsDirty;

		#endregion Data members

		#region Form

		/// <summary>
		/// OpenCommandsLibrary only sets m_Directory, so it can run before the controls exist. The
		/// Base64 keys are registered before the library is listed, because listing selects entry
		/// 0, which raises SelectedIndexChanged and loads the first set.
		/// </summary>
		public ExportCustomConfigForm(ExportCustomConfig config) {
			m_Config = config;
			OpenCommandsLibrary();
			InitializeComponent();
			ShowQueueName();
			SetBase64Keys();
			List_COMMANDS_Library(null);
		}

		/// <summary>
		/// With a null configuration the combo box has no "&lt;current configuration&gt;" entry, so
		/// index 0 is the first library file.
		/// </summary>
		public static void Test() {
			CommandList.SetBase64Keys("LLUSERNAME LLSERVER LLDOCUMENTNAME");
			using (ExportCustomConfigForm dialog = new ExportCustomConfigForm(null)) {
				dialog.ShowDialog();
			}
		}

		#endregion Form

		#region Appearance

		/// <summary>
		/// Falls back to the id itself when the resource is missing or empty, so a message box
		/// never shows blank text.
		/// </summary>
		public string GetString(string id) {
			string msg = global::Nordaza.Scan.Extension.Custom.Properties.Resources.ResourceManager.GetString(id, global::Nordaza.Scan.Extension.Custom.Properties.Resources.Culture);
			if (string.IsNullOrEmpty(msg)) {
				msg = id;
			}
			return msg;
		}

		public bool Ask(string askID) {
			string msg = GetString(askID);
			return MessageBox.Show(this, msg, this.Text, MessageBoxButtons.YesNo) == DialogResult.Yes;
		}

		/// <summary>
		/// Cancel is reported by throwing, so a caller such as Close_COMMANDS can abandon its whole
		/// operation in one catch.
		/// </summary>
		public bool AskCancel(string askID) {
			string msg = GetString(askID);
			switch (MessageBox.Show(this, msg, this.Text, MessageBoxButtons.YesNoCancel)) {
			case DialogResult.Yes:
				return true;
			case DialogResult.No:
				return false;
			default:
				throw new Exception("Ask canceled");
			}
		}

		public void Tell(string messageID) {
			string msg = GetString(messageID);
			if (string.IsNullOrEmpty(msg)) {
				msg = messageID;
			}
			MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK);
		}

		#endregion Appearance

		#region Activation

		/// <summary>
		/// Walks up from the common application data path until a folder named after the company is
		/// found, then uses its "Enterprise Scan" subfolder. For example ...\Company\Product\Ver
		/// gives ...\Company\Enterprise Scan\COMMANDS_Library. If an exception is thrown, the
		/// library sits under the application data path itself.
		/// </summary>
		private void OpenCommandsLibrary() {
			m_Directory = Application.CommonAppDataPath;
			try {
				while (true) {
					string name = Path.GetFileName(m_Directory);
					if (name == Application.CompanyName) {
						break;
					}
					m_Directory = Path.GetDirectoryName(m_Directory);
				}
				m_Directory = Path.Combine(m_Directory, "Enterprise Scan");
			}
			catch (Exception) {
				m_Directory = Application.CommonAppDataPath;
			}
			m_Directory = Path.Combine(m_Directory, "COMMANDS_Library");
		}

		private string BuildFileName(string name) {
			return Path.Combine(m_Directory, name + ".txt");
		}

		#endregion Activation

		#region Queue name

		private void ShowQueueName(string queueName) {
			textBoxQueueName.Text = queueName;
		}

		private void ShowQueueName() {
			if (m_Config != null) {
				ShowQueueName(m_Config.QueueName);
			}
		}

		#endregion Queue Name

		#region Tool strip

		private void SetBase64Keys() {
			if (m_Config != null) {
				CommandList.SetBase64Keys(m_Config.Base64Keys);
			}
		}

		/// <summary>
		/// An unmatched name gives index -1, which clears the combo box selection.
		/// </summary>
		private void SelectFromLibrary(string libItemName) {
			int libItemIndex = -1;
			for (int i = 0; i < comboBoxLibrary.Items.Count; ++i) {
				if (comboBoxLibrary.Items[i].ToString() == libItemName) {
					libItemIndex = i;
					break;
				}
			}
			comboBoxLibrary.SelectedIndex = libItemIndex;
		}

		/// <summary>
		/// Lists library files sorted by full path, which orders them by name because they all
		/// share one folder. Passing null selects the first entry; otherwise the named entry is
		/// selected. Either way SelectedIndexChanged may load that set.
		/// </summary>
		private void List_COMMANDS_Library(string select) {
			comboBoxLibrary.Items.Clear();
			if (m_Config != null) {
				comboBoxLibrary.Items.Add("<current configuration>");
			}
			if (!Directory.Exists(m_Directory)) {
				Directory.CreateDirectory(m_Directory);
			}
			string[] fileNames = Directory.GetFiles(m_Directory, "*.txt");
			List<string> names = new List<string>();
			foreach (string fileName in fileNames) {
				names.Add(fileName);
			}
			names.Sort();
			foreach (string fileName in names) {
				string name = Path.GetFileNameWithoutExtension(fileName);
				comboBoxLibrary.Items.Add(name);
			}
			if (select == null) {
				if (comboBoxLibrary.Items.Count > 0) {
					comboBoxLibrary.SelectedIndex = 0;
				}
			}
			else {
				SelectFromLibrary(select);
			}
		}

		/// <summary>
		/// A file inside the library is opened by selecting its combo entry, so it follows the
		/// normal library path. A file elsewhere is loaded directly, and its path is shown in
		/// labelFileName.
		/// </summary>
		private void Open_COMMANDS(string fileName) {
			if (Close_COMMANDS()) {
				if (IsInLibrary(fileName)) {
					SelectFromLibrary(Path.GetFileNameWithoutExtension(fileName));
				}
				else {
					Set_COMMANDS_FileName(fileName);
					LoadFile(m_COMMANDS_FileName);
					comboBoxLibrary.Text = string.Empty;
				}
				UpdateButtonDelete();
			}
		}

		private bool Open_COMMANDS() {
			if (openFileDialog1.ShowDialog(this) == DialogResult.OK) {
				Open_COMMANDS(openFileDialog1.FileName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false, leaving the list untouched, when the user cancels the prompt or when
		/// saving leaves the set dirty. That happens when Save As is cancelled or SaveFile catches
		/// an error. Answering No discards the edits.
		/// </summary>
		private bool Close_COMMANDS() {
			if (m_IsDirty) {
				try {
					if (AskCancel("AskSave")) {
						Save_COMMANDS();
						if (m_IsDirty) {
							return false;
						}
					}
					else {
						m_IsDirty = false;
					}
				}
				catch (Exception) {
					return false;
				}
			}
			Clear();
			m_LibItemIndex = -1;
			Set_COMMANDS_FileName(string.Empty);
			UpdateButtonDelete();
			return true;
		}

		private void Save_COMMANDS() {
			if (m_COMMANDS_FileName == string.Empty) {
				Save_COMMANDS_As();
			} else {
				SaveFile(m_COMMANDS_FileName);
			}
		}

		/// <summary>
		/// When the dialog is cancelled the library is still relisted, reselecting whatever name
		/// the combo box shows.
		/// </summary>
		private bool Save_COMMANDS_As() {
			saveFileDialog1.InitialDirectory = m_Directory;
			if (saveFileDialog1.ShowDialog(this) == DialogResult.OK) {
				SaveFile(saveFileDialog1.FileName);
				List_COMMANDS_Library(Path.GetFileNameWithoutExtension(saveFileDialog1.FileName));
				return true;
			}
			List_COMMANDS_Library(comboBoxLibrary.Text);
			return false;
		}

		/// <summary>
		/// Relisting with null moves the selection to the first entry, which loads that set in
		/// place of the deleted one.
		/// </summary>
		private void Delete_COMMANDS() {
			if (!Ask("AskDelete_COMMANDS")) {
				return;
			}
			if (m_COMMANDS_FileName != string.Empty) {
				try {
					File.Delete(m_COMMANDS_FileName);
				}
				catch {
					Tell("TellCannotDelete");
				}
			}
			List_COMMANDS_Library(null);
		}

		/// <summary>
		/// ClearDirty runs only after ToFile succeeds. A failed write leaves m_IsDirty set, which
		/// is how Close_COMMANDS detects that the save did not happen.
		/// </summary>
		private void SaveFile(string fileName) {
			try {
				FlushCommands();
				m_Commands.ToFile(fileName);
				ClearDirty();
				Set_COMMANDS_FileName(fileName);
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}
		}

		private void LoadFile(string fileName) {
			try {
				m_Commands.FromFile(fileName);
				ShowCommands();
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}
		}

		private string GetSelected_COMMANDS_Name() {
			object libItemObject = comboBoxLibrary.SelectedItem;
			if (libItemObject == null) {
				return string.Empty;
			}
			return libItemObject.ToString();
		}

		/// <summary>
		/// The early return for an unchanged index keeps the Enter handler from reloading and
		/// discarding the set that is already shown.
		/// </summary>
		private void Select_COMMANDS(int libItemIndex, string libItemName) {
			if (libItemName == string.Empty) {
				libItemIndex = -1;
			}
			if (m_LibItemIndex == libItemIndex) {
				return;
			}
			// Close_COMMANDS returns false when the save prompt or the save was cancelled, or the
			// save failed; the combo box is then put back on the previous entry so the list view
			// and the selection stay in step.
			if (!Close_COMMANDS()) {
				comboBoxLibrary.SelectedIndex = m_LibItemIndex;
				return;
			}
			m_LibItemIndex = libItemIndex;
			comboBoxLibrary.Text = libItemName;
			if (m_LibItemIndex < 0) {
				Set_COMMANDS_FileName(string.Empty);
				return;
			}
			// Entry 0 is the passed configuration only when one exists; any other entry maps to a
			// file, e.g. "Invoices" to m_Directory\Invoices.txt.
			if (m_LibItemIndex == 0 && m_Config != null) {
				Set_COMMANDS_FileName(string.Empty);
				m_Commands.SetCommands(m_Config.Commands);
				ShowCommands();
			} else {
				Set_COMMANDS_FileName(BuildFileName(libItemName));
				LoadFile(m_COMMANDS_FileName);
			}
		}

		/// <summary>
		/// Deleting is allowed only for a library file entry while the combo box has focus, never
		/// for the current configuration or an empty selection.
		/// </summary>
		private void UpdateButtonDelete() {
			if (!comboBoxLibrary.Focused) {
				buttonDelete.Enabled = false;
				return;
			}
			if (comboBoxLibrary.Text == string.Empty) {
				buttonDelete.Enabled = false;
				return;
			}
			if (m_LibItemIndex == 0 && m_Config != null) {
				buttonDelete.Enabled = false;
				return;
			}
			if (m_LibItemIndex < 0) {
				buttonDelete.Enabled = false;
				return;
			}
			buttonDelete.Enabled = true;
		}

		private void ClearDirty() {
			buttonSave.Enabled = false;
			m_IsDirty = false;
		}

		/// <summary>
		/// The Save button is enabled only for a set bound to a file; an unbound set is saved
		/// through Save As.
		/// </summary>
		private void SetDirty() {
			if (m_COMMANDS_FileName != string.Empty) {
				buttonSave.Enabled = true;
			}
			m_IsDirty = true;
		}

		#endregion Tool strip

		#region List view

		private void Clear() {
			HideEditor(false);
			listView1.Items.Clear();
			ClearDirty();
		}

		private bool IsConvertible(ListViewItem item) {
			return item.ImageIndex == (int)EState.Convertible;
		}

		private bool GetBase64(ListViewItem item) {
			return item.Text == "64";
		}

		private void ShowBase64(ListViewItem item, bool base64) {
			if (base64) {
				item.ImageIndex = (int)EState.Checked;
				item.Text = "64";
			}
			else {
				item.ImageIndex = (int)EState.Unchecked;
				item.Text = string.Empty;
			}
		}

		private void ShowItemKey(ListViewItem item, string key) {
			item.SubItems[(int)EColumns.Key].Text = key;
		}

		/// <summary>
		/// A row already flagged Base64 keeps its flag; otherwise the value decides between the
		/// convertible icon and the unchecked box.
		/// </summary>
		private void ShowItemValue(ListViewItem item, string value) {
			item.SubItems[(int)EColumns.Value].Text = value;
			if (GetBase64(item)) {
				ShowBase64(item, true);
			}
			else {
				if (CommandListItem.IsConvertible(value)) {
					item.ImageIndex = (int)EState.Convertible;
				}
				else {
					ShowBase64(item, false);
				}
			}
		}

		/// <summary>
		/// A flagged row has its value encoded and the flag cleared; an unflagged row is decoded
		/// and flagged. If decoding throws, the text is restored and nothing is marked dirty.
		/// Either way the icon returns to the convertible image while the "64" text marker records
		/// the state.
		/// </summary>
		private void ApplyConversion(ListViewItem item) {
			string value = item.SubItems[(int)EColumns.Value].Text;
			if (GetBase64(item)) {
				item.SubItems[(int)EColumns.Value].Text = CommandListItem.Encode64(value);
				ShowBase64(item, false);
				SetDirty();
			}
			else {
				try {
					item.SubItems[(int)EColumns.Value].Text = CommandListItem.Decode64(value);
					ShowBase64(item, true);
					SetDirty();
				}
				catch (Exception) {
					item.SubItems[(int)EColumns.Value].Text = value;
					ShowBase64(item, false);
				}
			}
			item.ImageIndex = (int)EState.Convertible;
		}

		/// <summary>
		/// Turning the flag off is refused when the value is not ASCII, so such values stay in
		/// Base64.
		/// </summary>
		private void ToggleCheckBox(ListViewItem item) {
			bool base64 = GetBase64(item);
            string value = item.SubItems[(int)EColumns.Value].Text;
            if (base64 && !CommandListItem.IsASCII(value)) {
				Tell("TellForceBase64");
			} else {
				ShowBase64(item, !GetBase64(item));
				SetDirty();
			}
		}

		/// <summary>
		/// The first pass updates the static Base64 key set from every row's flag, and the second
		/// rebuilds m_Commands. Rows with an empty key are skipped in both passes.
		/// </summary>
		private void FlushCommands() {
			foreach (ListViewItem item in listView1.Items) {
				string key = item.SubItems[(int)EColumns.Key].Text;
				if (key == string.Empty) {
					continue;
				}
				if (GetBase64(item)) {
					CommandList.AddBase64Key(key);
				} else {
					CommandList.RemoveBase64Key(key);
				}
			}
			m_Commands.ClearCommands();
			foreach (ListViewItem item in listView1.Items) {
				string key = item.SubItems[(int)EColumns.Key].Text;
				if (key == string.Empty) {
					continue;
				}
				string value = item.SubItems[(int)EColumns.Value].Text;
				CommandListItem cmd = m_Commands.AddCommand(key, value);
				cmd.Base64 = GetBase64(item);
			}
		}

		/// <summary>
		/// Compares only the containing folder, ignoring case. A path with no folder, or an invalid
		/// one, makes this throw, and the method then reports false.
		/// </summary>
		private bool IsInLibrary(string fileName) {
			try {
				string dir = Path.GetDirectoryName(fileName);
				return dir.Equals(m_Directory, StringComparison.CurrentCultureIgnoreCase);
			}
			catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// The label is shown only for files outside the library, placed just right of label2.
		/// </summary>
		private void Set_COMMANDS_FileName(string fileName) {
			m_COMMANDS_FileName = fileName;
			if (m_COMMANDS_FileName == string.Empty) {
				labelFileName.Text = string.Empty;
				labelFileName.Visible = false;
			} else {
				if (IsInLibrary(m_COMMANDS_FileName)) {
					labelFileName.Text = string.Empty;
					labelFileName.Visible = false;
				} else {
					labelFileName.Text = m_COMMANDS_FileName;
					labelFileName.Left = label2.Right;
					labelFileName.Visible = true;
				}
			}
		}

		/// <summary>
		/// Two extra sub-items are added so indices Key and Value exist before they are written.
		/// </summary>
		private ListViewItem ShowCommand(CommandListItem data) {
			ListViewItem item = listView1.Items.Add(string.Empty);
			item.SubItems.Add(new ListViewItem.ListViewSubItem());
			item.SubItems.Add(new ListViewItem.ListViewSubItem());
			item.SubItems[(int)EColumns.Key].Text = data.Key;
			item.SubItems[(int)EColumns.Value].Text = data.Value;
			item.Tag = data;
			ShowBase64(item, data.Base64);
			if (data.Convertible) {
				item.ImageIndex = (int)EState.Convertible;
			}
			return item;
		}

		private void ShowCommands() {
			Clear();
			List<CommandListItem> items = m_Commands.GetSortedItems();
			foreach(CommandListItem data in items) {
				ShowCommand(data);
			}
		}

		#endregion List view

		#region Editor

		/// <summary>
		/// Enter and Escape are taken off the form's accept and cancel buttons while editing, so
		/// they reach the editor instead of closing the dialog; HideEditor restores both. The
		/// editor's character set follows the column and the row's Base64 flag.
		/// </summary>
		internal void ShowEditor() {
			if (m_Editor == null) {
				m_Editor = new ListEditor();
			}
			AcceptButton = null;
			CancelButton = null;
			if (m_EditSubItem == m_EditItem.SubItems[(int)EColumns.Key]) {
				m_EditColumn = EColumns.Key;
				m_Editor.CharSet = ListEditor.ECharSet.NAME;
			} else if (m_EditSubItem == m_EditItem.SubItems[(int)EColumns.Value]) {
				m_EditColumn = EColumns.Value;
				if (GetBase64(m_EditItem)) {
					m_Editor.CharSet = ListEditor.ECharSet.UTF16;
				}
				else {
					m_Editor.CharSet = ListEditor.ECharSet.ASCII;
				}
			}
			// Sub-item bounds are relative to the list view, so they are passed through screen
			// coordinates into form coordinates.
			Rectangle bounds = m_EditSubItem.Bounds;
			bounds = listView1.RectangleToScreen(bounds);
			m_Editor.Bounds = this.RectangleToClient(bounds);
			m_Editor.Text = m_EditSubItem.Text;
			this.Controls.Add(m_Editor);
			m_Editor.BringToFront();
			m_Editor.Show();
			m_Editor.Focus();
		}

		internal ListViewItem CreateItem() {
			CommandListItem cmd = new CommandListItem();
			ListViewItem item = ShowCommand(cmd);
			return item;
		}

		/// <summary>
		/// Appends a blank row and keeps it only if the click point falls on it, i.e. a click just
		/// under the last row. Otherwise the row is removed and null is returned.
		/// </summary>
		internal ListViewItem CreateItem(int x, int y) {
			ListViewItem tmpItem = CreateItem();
			ListViewItem item = listView1.GetItemAt(x, y);
			if (item == tmpItem) {
				tmpItem.EnsureVisible();
				return tmpItem;
			} else {
				listView1.Items.Remove(tmpItem);
				return null;
			}
		}

		/// <summary>
		/// Pending edits are committed before asking. After removal the row now at the same index
		/// is selected; SelectItem ignores an index past the end.
		/// </summary>
		internal void DeleteItem(ListViewItem item) {
			if (item == null) {
				return;
			}
			HideEditor(false);
			if (Ask("AskDeleteCommand")) {
				if (item == m_EditItem) {
					m_EditItem = null;
					m_EditSubItem = null;
					m_EditColumn = EColumns.Void;
				}
				SetDirty();
				int index = item.Index;
				listView1.Items.Remove(item);
				SelectItem(index);
			}
		}

		internal void DeleteSelectedItem() {
			if (listView1.SelectedItems.Count > 0) {
				DeleteItem(listView1.SelectedItems[0]);
			}
		}

		internal void ShowContextMenu(int x, int y) {
			if (listView1.SelectedItems.Count > 0) {
				contextMenu.Show(listView1, new Point(x, y));
			}
		}

		/// <summary>
		/// In column 0 only a click within the icon width from the row's left edge acts, either
		/// converting the value or toggling the Base64 flag; other clicks there do nothing.
		/// </summary>
		internal void ShowEditor(int x, int y) {
			m_EditItem = listView1.GetItemAt(x, y);
			if (m_EditItem == null) {
				m_EditItem = CreateItem(x, y);
				if (m_EditItem == null) {
					return;
				}
				m_EditItem.EnsureVisible();
			}
			m_EditSubItem = m_EditItem.GetSubItemAt(x, y);
			if (m_EditSubItem == null) {
				m_EditItem = null;
				m_EditColumn = EColumns.Void;
				return;
			}
			if (m_EditSubItem == m_EditItem.SubItems[(int)EColumns.Base64]) {
				int base64X = m_EditItem.Position.X;
				if (x < base64X) {
					return;
				}
				if (x > base64X + imageList1.ImageSize.Width) {
					return;
				}
				m_EditColumn = EColumns.Base64;
				if (IsConvertible(m_EditItem)) {
					ApplyConversion(m_EditItem);
				}
				else {
					ToggleCheckBox(m_EditItem);
				}
				return;
			}
			ShowEditor();
		}

		/// <summary>
		/// Commits the trimmed editor text only when it differs from the cell, so opening and
		/// leaving a cell unchanged does not mark the set dirty.
		/// </summary>
		internal void HideEditor(bool cancel) {
			if (m_Editor == null) {
				return;
			}
			if (m_EditItem == null) {
				return;
			}
			if (!cancel) {
				string value = m_Editor.Text.Trim();
				if (m_EditSubItem.Text != value) {
					SetDirty();
					switch (m_EditColumn) {
					case EColumns.Key:
						ShowItemKey(m_EditItem, value);
						break;
					case EColumns.Value:
						ShowItemValue(m_EditItem, value);
						break;
					}
				}
			}
			m_EditItem = null;
			m_EditSubItem = null;
			m_EditColumn = EColumns.Void;
			m_Editor.Hide();
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		/// <summary>
		/// Keeps the same column while moving to another row, committing the current cell first.
		/// </summary>
		internal bool MoveEditor(int itemIndex) {
			if (itemIndex < 0) {
				return false;
			}
			if (itemIndex >= listView1.Items.Count) {
				return false;
			}
			int subItemIndex = m_EditItem.SubItems.IndexOf(m_EditSubItem);
			if (subItemIndex < 0) {
				return false;
			}
			ListViewItem item = listView1.Items[itemIndex];
			HideEditor(false);
			m_EditItem = item;
			m_EditSubItem = m_EditItem.SubItems[subItemIndex];
			m_EditItem.EnsureVisible();
			ShowEditor();
			return true;
		}

		internal bool MoveUp() {
			if (m_EditItem == null) {
				return false;
			}
			return MoveEditor(m_EditItem.Index - 1);
		}

		/// <summary>
		/// At the last row the first move fails, so a blank row is appended and the move is tried
		/// again.
		/// </summary>
		internal bool MoveDown() {
			if (m_EditItem == null) {
				return false;
			}
			if (MoveEditor(m_EditItem.Index + 1)) {
				return true;
			}
			CreateItem();
			return MoveEditor(m_EditItem.Index + 1);
		}

		internal void SelectItem(int index) {
			try {
				ListViewItem item = listView1.Items[index];
				item.Selected = true;
				item.EnsureVisible();
			}
			catch {
			}
		}

		/// <summary>
		/// Only an OK close writes back; the queue name, Base64 keys and serialized commands are
		/// copied into the configuration.
		/// </summary>
		private void ExportCaptureConfigForm_FormClosed(object sender, FormClosedEventArgs e) {
			if (this.DialogResult == DialogResult.OK) {
				FlushCommands();
				if (m_Config != null) {
					m_Config.QueueName = textBoxQueueName.Text;
					m_Config.Base64Keys = CommandList.GetBase64Keys();
					m_Config.Commands = m_Commands.ToString();
				}
			}
		}

		private void ExportCaptureConfigForm_FormClosing(object sender, FormClosingEventArgs e) {
		}

		private void ExportCaptureConfigForm_Shown(object sender, EventArgs e) {
		}

		private void buttonAdvanced_Click(object sender, EventArgs e) {
			if (m_Config != null) {
				m_Config.ExportConfig.ConfigureExportWithParent(this.Handle, false);
			}
		}

		private void buttonHelp_Click(object sender, EventArgs e) {
			HtmlHelpWrapper.Help(this, HelpId);
		}

		private void ExportCaptureConfigForm_HelpRequested(object sender, HelpEventArgs hlpevent) {
			HtmlHelpWrapper.Help(this, HelpId);
			hlpevent.Handled = true;
		}

		private void listView1_MouseUp(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				ShowEditor(e.X, e.Y);
			}
			else if (e.Button == MouseButtons.Right) {
				ShowContextMenu(e.X, e.Y);
			}
		}

		private void listView1_SelectedIndexChanged(object sender, EventArgs e) {
			HideEditor(false);
			UpdateButtonDelete();
		}

		/// <summary>
		/// The drop is accepted only for exactly one existing file.
		/// </summary>
		private void listView1_DragEnter(object sender, DragEventArgs e) {
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
				string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
				if (files.Length != 1) {
					return;
				}
				if (!File.Exists(files[0])) {
					return;
				}
				e.Effect = DragDropEffects.All;
			}
		}

		private void listView1_DragDrop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null && files.Length > 0) {
				Open_COMMANDS(files[0]);
			} else {
				Trace.WriteLine("ExportCustomConfigForm.OnDragDrop_NullReferenceError: files variable is null.", "2.LOGSEV");
			}
		}

		private void ExportCustomConfigForm_KeyDown(object sender, KeyEventArgs e) {
			if (m_Editor != null) {
				return;
			}
			switch (e.KeyCode) {
			case Keys.Delete:
				DeleteSelectedItem();
				break;
			case Keys.Home:
				SelectItem(0);
				break;
			case Keys.End:
				SelectItem(listView1.Items.Count - 1);
				break;
			}
		}

		/// <summary>
		/// Enter and Escape key presses are marked handled here.
		/// </summary>
		private void ExportCustomConfigForm_KeyPress(object sender, KeyPressEventArgs e) {
			switch (e.KeyChar) {
			case '\r':
				e.Handled = true;
				break;
			case (char)(27):
				e.Handled = true;
				break;
			}
		}

		private void comboBoxLibrary_SelectedIndexChanged(object sender, EventArgs e) {
			Select_COMMANDS(comboBoxLibrary.SelectedIndex, GetSelected_COMMANDS_Name());
			UpdateButtonDelete();
		}

		private void comboBoxLibrary_Enter(object sender, EventArgs e) {
			comboBoxLibrary.SelectionLength = 0;
			Select_COMMANDS(comboBoxLibrary.SelectedIndex, GetSelected_COMMANDS_Name());
			UpdateButtonDelete();
		}

		private void comboBoxLibrary_Leave(object sender, EventArgs e) {
			UpdateButtonDelete();
		}

		private void comboBoxLibrary_KeyDown(object sender, KeyEventArgs e) {
			comboBoxLibrary.SelectionLength = 0;
		}

		/// <summary>
		/// Marking every key press handled keeps typed text out of the combo box, so the shown set
		/// changes only through selection.
		/// </summary>
		private void comboBoxLibrary_KeyPress(object sender, KeyPressEventArgs e) {
			comboBoxLibrary.SelectionLength = 0;
			e.Handled = true;
		}
        #endregion Editor
        /// <summary>
        /// Closes the current set after offering to save, leaving an empty unbound list.
        /// </summary>
        private void buttonNew_Click(object sender, EventArgs e) {
            HideEditor(false);
            Close_COMMANDS();
        }

        private void buttonOpen_Click(object sender, EventArgs e) {
            HideEditor(false);
            Open_COMMANDS();
        }

        private void buttonSave_Click(object sender, EventArgs e) {
            HideEditor(false);
            Save_COMMANDS();
        }

        private void buttonSaveAs_Click(object sender, EventArgs e) {
            HideEditor(false);
            Save_COMMANDS_As();
        }

        private void buttonDeleteCommand_Click(object sender, EventArgs e) {
            Delete_COMMANDS();
        }

        private void menuDeleteCommand_Click(object sender, EventArgs e) {
            DeleteSelectedItem();
        }

	}

}
