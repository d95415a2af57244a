/*
 * Edits an export configuration object through a dialog. The constructor copies the config's four
 * values into the controls and builds one shared placeholder menu. Both Insert buttons pop up that
 * menu, and its click handler uses the menu's SourceControl to pick which text box gets the
 * placeholder. OK checks the document name and subfolder for forbidden characters, warns about a
 * missing base folder, and only then writes the values back and closes with DialogResult.OK.
 * Cancel closes without touching the config.
 */
using Nordaza.Clients.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace Nordaza.Scan.ExportFileSystem
{
    public partial class ExportFileSystemConfigForm : Form
	{
		private ContextMenu contextMenuFields;
		/// <summary>
		/// The caller's config object, edited in place. Only SaveAndCloseDialog writes the dialog's
		/// values into it.
		/// </summary>
		private IExportFileSystemConfig m_ExportFileSystemConfig = null;

		public ExportFileSystemConfigForm(IExportFileSystemConfig exportFileSystem_Config, string[] atrributeIDs)
        {
            InitializeComponent();

			m_ExportFileSystemConfig = exportFileSystem_Config;

			tbBaseFolder.Text = m_ExportFileSystemConfig.BaseFolder;
			tbSubFolder.Text = m_ExportFileSystemConfig.DynamicSubFolder;
			tbDocName.Text = m_ExportFileSystemConfig.DocumentName;
			chbOverwriteFiles.Checked = m_ExportFileSystemConfig.OverWriteExistingFiles;

			FillContextMenu();
			FillContextMenuWithAttributes(atrributeIDs);

			// OK starts disabled when the document name is blank; tbDocName_TextChanged keeps it
			// in sync afterwards.
			btnOK.Enabled = !string.IsNullOrWhiteSpace(tbDocName.Text);
		}

		private void FillContextMenu()
		{	
			contextMenuFields = new ContextMenu();
			contextMenuFields.MenuItems.Add("<INDEX>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<GROUP>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<BARCODE>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<PATCHCODE>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<ENDORSER>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<USER>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<COMPUTER>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<GUID>", new System.EventHandler(contextMenuFields_Click));
			// The separator splits the per-document fields from the batch and folder fields.
			contextMenuFields.MenuItems.Add("-");
			contextMenuFields.MenuItems.Add("<BATCH>", new System.EventHandler(contextMenuFields_Click));
			contextMenuFields.MenuItems.Add("<FOLDER>", new System.EventHandler(contextMenuFields_Click));
		}

		private void FillContextMenuWithAttributes(string[] atrributeIDs)
		{
			// The separator and attribute items are added only when there is at least one ID, and
			// each ID is wrapped in angle brackets like the built-in fields.
			if (atrributeIDs != null && atrributeIDs.Length > 0)
			{
				contextMenuFields.MenuItems.Add("-");
				foreach (string IDsel in atrributeIDs)
				{
					contextMenuFields.MenuItems.Add("<" + IDsel + ">", new System.EventHandler(contextMenuFields_Click));
				}
			}
		}

		private void contextMenuFields_Click(object sender, System.EventArgs e)
		{
			int selTreePos;
			MenuItem menu = sender as MenuItem;
			if (menu != null)
			{
				// SourceControl is the button that showed the menu, so only the box next to that
				// button is edited.
				if (contextMenuFields.SourceControl == this.btnSubFolderInsert)
				{
					// insert syd-List.Item in tbSubFolder
					selTreePos = tbSubFolder.SelectionStart;
					// The caret is saved first because assigning Text resets it. Example: with
					// text "ab" and the caret at 1, inserting "<GUID>" gives "a<GUID>b" with the
					// caret at 1 + 6 = 7, just after the placeholder.
					tbSubFolder.Text = tbSubFolder.Text.Insert(tbSubFolder.SelectionStart, menu.Text);
					tbSubFolder.SelectionStart = selTreePos + menu.Text.Length;
				}
				if (contextMenuFields.SourceControl == this.btnDocNameInsert)
				{
					// insert syd-List.Item in tbDocName
					selTreePos = tbDocName.SelectionStart;
					tbDocName.Text = tbDocName.Text.Insert(tbDocName.SelectionStart, menu.Text);
					tbDocName.SelectionStart = selTreePos + menu.Text.Length;
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (CheckForInvalidCharacters(tbDocName.Text))
			{
				MessageBox.Show(StringTable.GetString("Msg_Invalid_DocNameWithInvalidChar"), this.Text
					, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			if (CheckForInvalidCharacters(tbSubFolder.Text))
			{
				MessageBox.Show(StringTable.GetString("Msg_Invalid_DynamicSubFolderWithInvalidChar"), this.Text
					, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// An empty or missing base folder does not block saving; answering Yes saves it as
			// typed.
			if (string.IsNullOrWhiteSpace(tbBaseFolder.Text) || !System.IO.Directory.Exists(tbBaseFolder.Text))
			{
				if (MessageBox.Show(StringTable.GetString("Msg_Valid_InvalidBaseFolder_Continue"), this.Text
					, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					SaveAndCloseDialog();
				}
			}
			else
			{
				SaveAndCloseDialog();
			}
		}

		/// <summary>
		/// Returns true when invalid characters are found. Empty or whitespace-only text, or an
		/// exception during matching, leaves the result false.
		/// </summary>
		private bool CheckForInvalidCharacters(string text)
		{
			bool validationResult = false;
			if (!string.IsNullOrWhiteSpace(text))
			{
				// check if text contains any invalid character
				try
				{
					// get rid of placeholders first
					// removing non-greedy doesn't really work here, so we just do it manually
					Regex rx = new Regex("<.*?>(?=(<)|([^>])|($))", RegexOptions.Compiled | RegexOptions.IgnoreCase);
					// The lazy match ends at the first '>' that is followed by '<', by a non-'>'
					// character or by the end. For "<INDEX>_<USER>" it matches "<INDEX>" and
					// "<USER>", leaving "_".
					MatchCollection matches = rx.Matches(text);
					
					string textWithoutPlaceHolders = string.Empty;
					int start = 0;
					if (matches.Count > 0)
					{
						// get remaining text after placeholders
						foreach (Match match in matches)
						{
							// Keeps only the text between matches, so the angle brackets of
							// well-formed placeholders are not counted.
							if (match.Index > start)
							{
								textWithoutPlaceHolders += text.Substring(start, match.Index - start);
							}
							start = match.Index + match.Length;
						}

						if (start < text.Length)
						{
							textWithoutPlaceHolders += text.Substring(start);
						}
					}
					else
					{
						// no matches, use whole string
						textWithoutPlaceHolders = text;
					}

					// A leftover '<' or '>', such as the one in "a<b" with no closing bracket, is
					// still flagged here along with the other forbidden characters.
					validationResult = "\\/:*?\"<>|".ToCharArray().Any(x => textWithoutPlaceHolders.Contains(x));
				}
				catch
				{ }
			}

			return validationResult;
		}

		/// <summary>
		/// Setting DialogResult to OK tells the caller that the config was updated.
		/// </summary>
		private void SaveAndCloseDialog()
		{
			// save base folder
			m_ExportFileSystemConfig.BaseFolder = tbBaseFolder.Text;

			// save dynamic subfolder
			m_ExportFileSystemConfig.DynamicSubFolder = tbSubFolder.Text;

			// save document name
			m_ExportFileSystemConfig.DocumentName = tbDocName.Text;

			// save overwrite existing files
			m_ExportFileSystemConfig.OverWriteExistingFiles = chbOverwriteFiles.Checked;

			// close form
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			// Open the help topic
			HtmlHelpWrapper.Help(this, 131072u);
		}

		private void btnAdvanced_Click(object sender, System.EventArgs e)
		{
			// Opens a further configuration dialog owned by this form's window handle.
			m_ExportFileSystemConfig.FSConfig.ConfigureExportWithParent(this.Handle, true);
		}

		private void btnBaseFolderBrowse_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = "Select Base Folder";

			if (dlg.ShowDialog(this) == DialogResult.OK) {
				tbBaseFolder.Text = dlg.SelectedPath;
			}
		}

		private void btnSubFolderInsert_Click(object sender, EventArgs e)
		{
			// Showing the menu from this button makes it the SourceControl that
			// contextMenuFields_Click checks. The menu opens at the button's top-right corner.
			contextMenuFields.Show(btnSubFolderInsert, new System.Drawing.Point(btnSubFolderInsert.Width, 0));
		}

		private void btnDocNameInsert_Click(object sender, EventArgs e)
		{
			contextMenuFields.Show(btnDocNameInsert, new System.Drawing.Point(btnDocNameInsert.Width, 0));
		}

		private void tbDocName_TextChanged(object sender, EventArgs e)
		{
			var tb = sender as TextBox;
			if (tb != null)
			{
				btnOK.Enabled = !string.IsNullOrWhiteSpace(tb.Text);
			}
		}
	}
}
