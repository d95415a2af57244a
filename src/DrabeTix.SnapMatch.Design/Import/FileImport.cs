/*
 * A user control that edits a FileImportParameters object: the file name through data binding, and
 * the code page, text delimiter and field separator through event handlers that write straight
 * into the object held in fileImportParameters. The FileImportParameters setter loads the object
 * into the controls, and every later user change flows back through the handlers. The encoding
 * list holds CodePageComboBoxItem entries compared by code page. The delimiter list holds enum
 * names that are parsed back on selection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.SnapMatch.Design.Import
{
	/// <summary>
	/// Summary description for FileImport.
	/// </summary>
	public partial class FileImport : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Shared target of every handler; it is assigned only by the FileImportParameters setter.
		/// </summary>
		private FileImportParameters fileImportParameters;

		public FileImport()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Common encodings are added first so they head the list, ahead of the full system
			// list below.
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.Unicode.CodePage));
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.UTF8.CodePage));
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.Default.CodePage));
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.UTF32.CodePage));
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.UTF7.CodePage));
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.ASCII.CodePage));
			comboBoxEncoding.Items.Add(new CodePageComboBoxItem(System.Text.Encoding.BigEndianUnicode.CodePage));

			// Contains relies on CodePageComboBoxItem.Equals, so a code page already added above
			// is skipped rather than listed twice.
			foreach (var encoding in Encoding.GetEncodings()) {
				var item = new CodePageComboBoxItem(encoding.CodePage);
				if (false == comboBoxEncoding.Items.Contains(item))
				{
					comboBoxEncoding.Items.Add(item);
				}
			}

			// Items are the enum names as strings; comboBoxTextDelimiter_SelectedIndexChanged
			// parses the selected name back with Enum.Parse.
			comboBoxTextDelimiter.Items.AddRange(Enum.GetNames(typeof(FileDataReader.TextDelimiters)));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public FileImportParameters FileImportParameters
		{
			get {
				return fileImportParameters;
			}
			set {
				fileImportParameters = value;
				bindingSourceImportParams.DataSource = fileImportParameters;
				// A fresh item selects the existing list entry because Equals and GetHashCode use
				// only the code page.
				comboBoxEncoding.SelectedItem = new CodePageComboBoxItem(fileImportParameters.CodePage);
				comboBoxTextDelimiter.SelectedItem = fileImportParameters.TextDelimiter.ToString();
				// Checking a radio button fires its CheckedChanged, which runs UpdateTextDelimiter
				// and writes the same separator back.
				if (fileImportParameters.Separator == "\t") radioButtonTab.Checked = true;
				else if( fileImportParameters.Separator == ";") radioButtonSemicolon.Checked = true;
				else if( fileImportParameters.Separator == ",") radioButtonComma.Checked = true;
				else if( fileImportParameters.Separator == " ") radioButtonBlank.Checked = true;
				else {
					// The text is set before checking radioButtonOther so that, when Other becomes
					// checked, UpdateTextDelimiter reads this text back. For example, Separator
					// "|" sets the text to "|", and checking Other leaves Separator as "|".
					textBoxSeparatorOther.Text = fileImportParameters.Separator;
					radioButtonOther.Checked = true;
				}
			}
		}

		/// <summary>
		/// Derives Separator only from the current checked states, so the repeated calls from
		/// unchecking and checking buttons end on the same value; the text box is the fallback when
		/// none of the four fixed buttons is checked.
		/// </summary>
		private void UpdateTextDelimiter() {
			if( radioButtonTab.Checked) fileImportParameters.Separator = "\t";
			else if( radioButtonSemicolon.Checked) fileImportParameters.Separator = ";";
			else if( radioButtonComma.Checked) fileImportParameters.Separator = ",";
			else if( radioButtonBlank.Checked) fileImportParameters.Separator = " ";
			else fileImportParameters.Separator = textBoxSeparatorOther.Text;
		}

		private void buttonSelectFile_Click(object sender, System.EventArgs e) {
			// The dialog can change the process working directory, so it is saved here and
			// restored in finally.
			string saveCurrentDirectory = Environment.CurrentDirectory;
			OpenFileDialog d = new OpenFileDialog();
			d.FileName = fileImportParameters.ImportFileName;
			d.Title = "Select Tab delimited file to import with column names in the first line";
			d.Filter = "Text Files (*.txt)|*.txt|All files (*.*)|*.*";
			try {
				if( d.ShowDialog() == DialogResult.OK)
					fileImportParameters.ImportFileName = d.FileName;
			}
			catch( InvalidOperationException ex) {
				TraceManager.GetTracer(GetType()).WriteError("Error in selecting a file.", ex);
				MessageBox.Show( ex.Message, "DrabeTix SnapMatch");
			}
			finally {
				Environment.CurrentDirectory = saveCurrentDirectory;
			}
		}

		private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
		{
			var item = comboBoxEncoding.SelectedItem as CodePageComboBoxItem;
			// The as-cast gives null when nothing is selected, and the code page is then left
			// unchanged.
			if (item != null) {
				fileImportParameters.CodePage = item.CodePage;
			}
		}

		/// <summary>
		/// Wraps a code page number so equality and hashing depend only on that number, while the
		/// displayed text adds the encoding's name.
		/// </summary>
		public class CodePageComboBoxItem
		{
			public CodePageComboBoxItem(int codePage)
			{
				this.codePage = codePage;
			}
			public int CodePage {
				get { return codePage; }
				set { codePage = value; }
			}
			public override bool Equals(object obj)
			{
				if( false == obj is CodePageComboBoxItem) return false;
				return ((CodePageComboBoxItem)obj).CodePage == this.codePage;
			}
			public override int GetHashCode()
			{
				return this.codePage.GetHashCode();
			}
			public override string ToString()
			{
				// Shows the number followed by Encoding.EncodingName, for example 65001 and then
				// the UTF-8 display name.
				return this.codePage.ToString() + " " + Encoding.GetEncoding(this.codePage).EncodingName;
			}
			private int codePage;
		}

		private void comboBoxTextDelimiter_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.fileImportParameters.TextDelimiter = 
				(FileDataReader.TextDelimiters)Enum.Parse(typeof(FileDataReader.TextDelimiters), this.comboBoxTextDelimiter.SelectedItem.ToString());
		}

		private void radioButtonTab_CheckedChanged(object sender, EventArgs e) {
			UpdateTextDelimiter();
		}

		private void radioButtonSemicolon_CheckedChanged(object sender, EventArgs e) {
			UpdateTextDelimiter();
		}

		private void radioButtonComma_CheckedChanged(object sender, EventArgs e) {
			UpdateTextDelimiter();
		}

		private void radioButtonBlank_CheckedChanged(object sender, EventArgs e) {
			UpdateTextDelimiter();
		}

		private void radioButtonOther_CheckedChanged(object sender, EventArgs e) {
			UpdateTextDelimiter();
		}

		private void textBoxSeparatorOther_TextChanged(object sender, EventArgs e) {
			UpdateTextDelimiter();
		}
	}
}
