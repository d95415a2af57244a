/*
 * Edits a FileWriterSettings object through a tabbed WinForms panel with General, XML, Text,
 * Images, PDF and Wiring tabs. Configure or the Settings setter stores the object, and
 * FillControls pushes each sub-settings part into its tab. The change events that filling raises,
 * and every later user edit, write straight back into that same object, so Save only runs the
 * checks and returns it. The Images tab reads the XML tab's Enabled state, so the XML tab is
 * filled first. The output path and signal file boxes are checked for balanced angle brackets in
 * Validating handlers, and Check or Save run the settings' own DoChecks before the object is
 * handed back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Common;
using DrabeTix.Runtime;


namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// Settings panel for the file writer step. Every control change is written straight into the
	/// current FileWriterSettings, and the tabs are filled back from that object.
	/// </summary>
	public class FileWriterControl : System.Windows.Forms.UserControl, IComponentDesigner2, IComponentDesigner
	{
		/// <summary>
		/// Shared tracer for the class; in this class only ImportXslFile writes to it, when copying
		/// an XSL file fails.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(FileWriterControl));

		/// <summary>
		/// Passed to SetErrorHeader at the start of every Check call.
		/// </summary>
		private const string ERRORHEADER_RDA = "";

		/// <summary>
		/// Object that every change handler writes into. It starts as a default instance so the
		/// constructor can bind the file-name controls to its sub-settings, and Configure or the
		/// Settings setter replaces it later.
		/// </summary>
		private FileWriterSettings settings = new FileWriterSettings();
		/// <summary>
		/// Message of the exception from the last failed Check. It is null until Check is first
		/// called, because nothing else assigns it.
		/// </summary>
		private string errorText;
		/// <summary>
		/// Set only through OccEnvironment, which also copies it into CommonSettings.
		/// chkXsl_CheckedChanged reads this field, while btnXslBrowse_Click reads the copy in the
		/// settings.
		/// </summary>
		private bool occEnvironment;
		/// <summary>
		/// Folder that XSL files are imported into and made relative to. When it is null or empty,
		/// browsing stores full paths and nothing is imported.
		/// </summary>
		private string sitemapPath;
		/// <summary>
		/// Designer container, released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPagePdf;
		private System.Windows.Forms.Panel panel1;
        private FileSpecificationControl ctlPdfFilename;
		private System.Windows.Forms.CheckBox chkWritePdf;
		private System.Windows.Forms.TabPage tabPageImages;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox grpExtractionResult;
		private System.Windows.Forms.CheckBox chkWriteExtraction;
		private System.Windows.Forms.Label lblExtractionExample;
		private System.Windows.Forms.Label lblExtrExample;
        private FileSpecificationControl ctlImageFilename;
		private System.Windows.Forms.CheckBox chkWriteImages;
		private System.Windows.Forms.GroupBox grpFormatImages;
		private System.Windows.Forms.RadioButton rbSingleTiff;
		private System.Windows.Forms.RadioButton rbMultiTiffDocument;
		/// <summary>
		/// Enabled only while XML output is on; chkWriteData_CheckedChanged and
		/// FillImageTabPageControl keep that rule.
		/// </summary>
		private System.Windows.Forms.RadioButton rbImageEmbedded;
		private System.Windows.Forms.TabPage tabPageData;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.GroupBox grpXsl;
		private System.Windows.Forms.CheckBox chkXsl;
		private System.Windows.Forms.TextBox txtXslFile;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnXslBrowse;
		private System.Windows.Forms.CheckBox chkWriteData;
        private FileSpecificationControl ctlDataFilename;
		private System.Windows.Forms.GroupBox grpDataFormat;
		private System.Windows.Forms.RadioButton rbOneFilePerDoc;
		private System.Windows.Forms.RadioButton rbOneFile;
		private System.Windows.Forms.TabPage tabPageCommon;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button btnSignalInputFile;
		private System.Windows.Forms.Label lblSignalSample;
		private System.Windows.Forms.Label lblExample;
		private System.Windows.Forms.TextBox txtSignalFile;
		private System.Windows.Forms.Label lblSignalFileName;
		private System.Windows.Forms.CheckBox chkSignalFile;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lblOutputSample;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button btnInputpath;
		private System.Windows.Forms.Button btnDate;
		private System.Windows.Forms.TextBox txtOutputPath;
		private System.Windows.Forms.Button btnBrowseBasePath;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.RadioButton rbNoOverwrite;
		private System.Windows.Forms.RadioButton rbOverwrite;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.Button btnTime;
		private System.Windows.Forms.TabPage tabPageText;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.CheckBox chkWriteText;
        private FileSpecificationControl ctlTextFilename;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox checkBox2;
        private FileSpecificationControl fileSpecificationControl1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.Label lblFieldSeparator;
		private System.Windows.Forms.ComboBox cbEncloseText;
		private System.Windows.Forms.Label lblEncloseText;
		private System.Windows.Forms.ComboBox cbSeparator;
		private System.Windows.Forms.ComboBox cbFieldNames;
		private System.Windows.Forms.Label lblAddFieldNames;
		private System.Windows.Forms.CheckBox chkIncludeDocTypes;
		private System.Windows.Forms.Label lblFormatPdf;
		/// <summary>
		/// Maps to ImageFileStorageMode.MultiTiff, one file for the whole batch.
		/// </summary>
		private System.Windows.Forms.RadioButton rbMultiTiffBatch;
		private System.Windows.Forms.GroupBox grpTextFormat;
		private System.Windows.Forms.RadioButton rbOneFileDocText;
		private System.Windows.Forms.RadioButton rbOneFileText;
		private System.Windows.Forms.TabPage tabPageWiring;
		/// <summary>
		/// Hosts the Wiring tab. FillWiringTabPageControl hands it the WiringSettings object.
		/// </summary>
		private DrabeTix.Data.Xml.WiringControl argumentsControl;
		/// <summary>
		/// Set to Visible = false in InitializeComponent, but it is still selected when the stored
		/// mode is InputFiles.
		/// </summary>
		private System.Windows.Forms.RadioButton rbInputFiles;
		/// <summary>
		/// Hidden like rbInputFiles, and selected when the stored mode is ZipInputFiles.
		/// </summary>
		private System.Windows.Forms.RadioButton rbZipInputFiles;


		/// <summary>
		/// Unlike Configure, the setter does not call EnableNotify afterwards.
		/// </summary>
		public FileWriterSettings Settings
		{
			get { return settings; }
			set 
			{
				settings = value;
				// Filling the controls fires their change handlers, which write back into the new
				// settings object. For example, a stored Embedded image mode is rewritten to
				// SingleTiff when XML output is disabled.
				FillControls();
			}
		}

		/// <summary>
		/// The setter writes to whatever settings object is current. If Configure or the Settings
		/// setter runs afterwards, the new object keeps its own stored OccEnvironment, while this
		/// field keeps the value set here.
		/// </summary>
		public bool OccEnvironment
		{
			set 
			{ 
				occEnvironment = value; 
				settings.CommonSettings.OccEnvironment = value;
				// In an OCC environment the XSL path cannot be typed. It can only be set through
				// the browse button, which imports the file into the sitemap folder.
				txtXslFile.ReadOnly = occEnvironment;
			}
			get { return (occEnvironment); }
		}

		/// <summary>
		/// Plain storage, read when browsing for and importing XSL files.
		/// </summary>
		public string SitemapPath
		{
			set
			{
				sitemapPath = value;
			}
			get 
			{ 
				return (sitemapPath);
			}
		}

		public FileWriterControl()
		{
			InitializeComponent();

			// The Wiring tab exists in the designer layout and is removed at run time when wiring
			// is switched off system-wide.
			if (!SystemConfiguration.WiringEnabled)
			{
				tabControl.TabPages.Remove(tabPageWiring);
			}

			// These Validating handlers are attached only here. They make Validate, and so
			// IsValid, return false for unbalanced brackets or a missing XSL file.
			txtOutputPath.Validating += new CancelEventHandler(txtOutputPath_Validating);
			txtOutputPath.TextChanged += new EventHandler(txtOutputPath_TextChanged);

			txtSignalFile.Validating += new CancelEventHandler(txtSignalFile_Validating);
			txtSignalFile.TextChanged += new EventHandler(txtSignalFile_TextChanged);

			txtXslFile.Validating += new CancelEventHandler(txtXslFile_Validating);
			txtXslFile.TextChanged+= new EventHandler(txtXslFile_TextChanged);

			ctlDataFilename.FilenameChanged+=new FileSpecificationControl.FilenameChangedEventHandler(ctlDataFilename_FilenameChanged);
			// Each file-name control is bound to the sub-settings of the settings object that
			// exists at construction time.
			ctlDataFilename.Settings = settings.DataSettings;

			ctlTextFilename.FilenameChanged+=new FileSpecificationControl.FilenameChangedEventHandler(ctlTextFilename_FilenameChanged);
			ctlTextFilename.Settings = settings.TextSettings;

			ctlImageFilename.FilenameChanged+=new FileSpecificationControl.FilenameChangedEventHandler(ctlImageFilename_FilenameChanged);
			ctlImageFilename.Settings = settings.ImageSettings;

			ctlPdfFilename.FilenameChanged+=new FileSpecificationControl.FilenameChangedEventHandler(ctlPdfFilename_FilenameChanged);
			ctlPdfFilename.Settings = settings.PdfSettings;

			SetToolTipTexts();
		}

		/// <summary>
		/// Builds one ToolTip for the placeholder buttons. Each text says what the button's
		/// placeholder expands to.
		/// </summary>
		private void SetToolTipTexts()
		{
			ToolTip tt = new ToolTip();
			// Delays are in milliseconds.
			tt.AutoPopDelay = 2000; 
			tt.InitialDelay = 1000; 
			tt.ReshowDelay = 500; 

			tt.SetToolTip(this.btnDate, "Current date in the format YYYYMMDD");	
			tt.SetToolTip(this.btnInputpath, "Input file directory (if applicable)");	
			tt.SetToolTip(this.btnSignalInputFile, "Symbolic name. Usage is up to the integrating program");	
			tt.SetToolTip(this.btnTime, "Current time in the format HHMMSSmmm");	
		}


		#region Check Plugin Settings
		
		/// <summary>
		/// Validate raises Validating for the active control. It returns false when a handler
		/// cancels, for example on unbalanced placeholder brackets.
		/// </summary>
		public bool IsValid()
		{
			return (this.Validate());
		}

		#endregion


		#region IComponentDesigner Implementation

		/// <summary>
		/// The argument is cast directly, so an object of any other type throws
		/// InvalidCastException before any control changes.
		/// </summary>
		public void Configure(object settings, SettingsContext context)
		{
			this.settings = (FileWriterSettings) settings;
			FillControls();
			// EnableNotify runs only after FillControls. Filling the controls raises their change
			// handlers, which write values back into the settings before notification is switched
			// on.
			EnableNotify();
		}

		/// <summary>
		/// Returns the same object Configure received, with every edit already applied by the
		/// change handlers.
		/// </summary>
		public object Save()
		{
			DoChecks();
			return settings;
		}

		/// <summary>
		/// Explicit implementation, so IComponentDesigner.Validate goes to the inherited WinForms
		/// Validate, the same call IsValid makes.
		/// </summary>
		bool IComponentDesigner.Validate()
		{
			return this.Validate();
		}

		/// <summary>
		/// Runs the settings checks with true and reports a failure through ErrorText instead of
		/// throwing. Save runs the same checks with false and lets any exception reach the caller.
		/// </summary>
		public bool Check()
		{
			try
			{
				// Cleared first, so ErrorText only ever describes the most recent failed Check.
				errorText = "";
				settings.SetErrorHeader(ERRORHEADER_RDA);
				settings.DoChecks(true);
				return (true);
			}
			catch (Exception ex)
			{
				// Only the message is kept; the exception itself is dropped, and the caller sees
				// false together with ErrorText.
				errorText = ex.Message;
				return (false);
			}
		}

		/// <summary>
		/// Reads the field as it stands: an empty string after a passing Check, and null before any
		/// Check call.
		/// </summary>
		public string ErrorText
		{
			get {return errorText;}
		}

		#endregion


		#region Implementation

		/// <summary>
		/// Wrapper used only by Save. The false argument is the one difference from the call in
		/// Check.
		/// </summary>
		private void DoChecks()
		{
			settings.DoChecks(false);
		}

		private void FillControls()
		{
			// WinForms raises CheckedChanged and TextChanged only when a value really changes.
			// When a stored value matches what a control already holds, that control's handler
			// does not run, and the enable states of its dependent controls stay as they were.
			FillCommonTabPageControl(settings.CommonSettings);
			FillXMLTabPageControl(settings.DataSettings);
			FillTextTabPageControl(settings.TextSettings);
			// Takes the data settings too, because whether the Embedded image mode is allowed
			// depends on whether XML output is enabled. FillXMLTabPageControl runs just before
			// this call.
			FillImageTabPageControl(settings.DataSettings, settings.ImageSettings, settings.ExtractionSettings);
			FillPdfTabPageControl(settings.PdfSettings);
			FillWiringTabPageControl(settings.WiringSettings);
		}

		/// <summary>
		/// Switches on notification in each of the seven sub-settings objects. Only Configure calls
		/// it.
		/// </summary>
		private void EnableNotify()
		{
			settings.CommonSettings.EnableNotify();
			settings.DataSettings.EnableNotify();
			settings.TextSettings.EnableNotify();
			settings.ImageSettings.EnableNotify();
			settings.ExtractionSettings.EnableNotify();
			settings.PdfSettings.EnableNotify();
			settings.WiringSettings.EnableNotify();
		}

		#region Common Settings tab

		private void FillCommonTabPageControl(SettingsCommon commonSettings)
		{
			// When the text differs, this raises txtOutputPath_TextChanged, which writes the same
			// value back and refreshes the example label.
			txtOutputPath.Text = commonSettings.OutputPath;
			chkSignalFile.Checked = commonSettings.WriteSignalFile;
			txtSignalFile.Text = commonSettings.SignalFilename;
			// Both buttons are set explicitly. Each change raises its own handler, and both
			// handlers store the same flag, so the result does not depend on which fires first.
			rbOverwrite.Checked = commonSettings.OverrideExistingFiles;
			rbNoOverwrite.Checked = !(commonSettings.OverrideExistingFiles);
		}

		private void txtSignalFile_TextChanged(object sender, EventArgs e)
		{
			// Preview only; <NAME> is shown as "MyName", while the settings keep the raw text.
			string sample = txtSignalFile.Text;
			sample = sample.Replace("<NAME>", "MyName");
			// For example, "done_<NAME>.txt" shows as "done_MyName.txt".
			lblSignalSample.Text = sample;
			settings.CommonSettings.SignalFilename = txtSignalFile.Text;
		}

		private void txtSignalFile_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps the focus in the text box until the placeholder brackets balance.
			e.Cancel = !ValidSignalFile();
		}

		/// <summary>
		/// Uses the same bracket rule as the signal file, through ValidOutputPath. A cancel keeps
		/// focus in the path box.
		/// </summary>
		private void txtOutputPath_Validating(object sender, CancelEventArgs e)
		{
			e.Cancel = !ValidOutputPath();
		}

		/// <summary>
		/// The text box, its labels and the &lt;NAME&gt; button are enabled together with the flag.
		/// Unchecking keeps the stored signal file name; it only becomes uneditable.
		/// </summary>
		private void chkSignalFile_CheckedChanged(object sender, EventArgs e)
		{
			txtSignalFile.Enabled = chkSignalFile.Checked;
			lblSignalFileName.Enabled = chkSignalFile.Checked;
			settings.CommonSettings.WriteSignalFile = chkSignalFile.Checked;
			lblExample.Enabled = chkSignalFile.Checked;
			btnSignalInputFile.Enabled = chkSignalFile.Checked;
			lblSignalSample.Enabled = chkSignalFile.Checked;
		}

		/// <summary>
		/// Inserts the button's own caption, so the placeholder text is whatever the designer gave
		/// the button.
		/// </summary>
		private void btnSignalInputFile_Click(object sender, EventArgs e)
		{
			InsertInTextBox(txtSignalFile, btnSignalInputFile.Text);
		}

		/// <summary>
		/// Replaces the current selection with the text, or inserts at the caret when nothing is
		/// selected. The caret is then placed after the inserted text. For example, with "C:\out"
		/// and "out" selected (start 3, length 3), inserting "&lt;DATE&gt;" gives "C:\&lt;DATE&gt;"
		/// with the caret at 9.
		/// </summary>
		private void InsertInTextBox(TextBox txtBox, string text)
		{
			int selStart = txtBox.SelectionStart;

			// A caret at the very end only appends, so the selection length is not used in that
			// case.
			if (selStart == txtBox.Text.Length)
			{
				txtBox.Text = txtBox.Text + text;
			}
			else
			{
				// Keeps the text before the selection, adds the new text, then continues after the
				// selected characters, which drops them.
				string newStr = txtBox.Text.Substring(0, selStart);
				newStr = newStr + text;
				newStr = newStr + txtBox.Text.Substring(selStart + txtBox.SelectionLength);

				txtBox.Text = newStr;
			}

			// The caret position comes from the old start, so it lands right after the inserted
			// text even when a selection was replaced.
			txtBox.SelectionStart = selStart + text.Length;
			txtBox.SelectionLength = 0;
			// Focus goes back to the box after a placeholder button was clicked, so typing can
			// continue there.
			txtBox.Focus();
		}

		/// <summary>
		/// The settings keep the raw text with placeholders. Only the example label shows them
		/// expanded: &lt;DATE&gt; becomes 8 digits (yyyyMMdd) and &lt;TIME&gt; becomes 9 digits
		/// (HHmmssfff).
		/// </summary>
		private void txtOutputPath_TextChanged(object sender, EventArgs e)
		{
			settings.CommonSettings.OutputPath = txtOutputPath.Text;

			string sample = txtOutputPath.Text;
			// One DateTime value feeds both placeholders, so the date and time in the preview come
			// from the same moment.
			DateTime now = DateTime.Now; 

			// For example, "<INPUTDIRECTORY>\<DATE>" previews as "C:\InputDir\" followed by 8 date
			// digits.
			sample = sample.Replace("<INPUTDIRECTORY>", "C:\\InputDir");
			sample = sample.Replace("<DATE>", now.ToString("yyyyMMdd"));
			// Replace matches exactly and is case-sensitive, so "<date>" stays unexpanded in the
			// preview.
			sample = sample.Replace("<TIME>", now.ToString("HHmmssfff"));
			lblOutputSample.Text = sample;
		}

		/// <summary>
		/// Each of the three placeholder buttons inserts its own caption at the caret of the output
		/// path box.
		/// </summary>
		private void btnInputpath_Click(object sender, EventArgs e)
		{
			InsertInTextBox(txtOutputPath, btnInputpath.Text);
		}

		private void btnDate_Click(object sender, EventArgs e)
		{
			InsertInTextBox(txtOutputPath, btnDate.Text);
		}

		private void btnTime_Click(object sender, EventArgs e)
		{
			InsertInTextBox(txtOutputPath, btnTime.Text);
		}

		private void btnBrowseBasePath_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
			folderDlg.Description = "Select the output data folder.";
			folderDlg.ShowNewFolderButton = true;

			// Cancelling the dialog leaves the path and the settings unchanged.
			if (folderDlg.ShowDialog() == DialogResult.OK)
			{
				// Setting Text already raises TextChanged, which stores the path; the next line
				// stores the same value again.
				txtOutputPath.Text = folderDlg.SelectedPath;
				settings.CommonSettings.OutputPath = txtOutputPath.Text;
			}
		}

		/// <summary>
		/// Both overwrite radio buttons write the same flag. Whichever of the pair fires, the
		/// stored value equals rbOverwrite.Checked.
		/// </summary>
		private void rbOverwrite_CheckedChanged(object sender, EventArgs e)
		{
			settings.CommonSettings.OverrideExistingFiles = rbOverwrite.Checked;
		}

		private void rbNoOverwrite_CheckedChanged(object sender, EventArgs e)
		{
			settings.CommonSettings.OverrideExistingFiles = !rbNoOverwrite.Checked;
		}

		/// <summary>
		/// Checks only that the counts of '&lt;' and '&gt;' are equal. For example,
		/// "C:\out\&lt;DATE" fails with a count of 1, while "C:\out\&lt;DATE&gt;" passes with 0. On
		/// failure the text is selected and focus stays in the box.
		/// </summary>
		private bool ValidOutputPath()
		{
			int openBrackets = 0;
			foreach (char c in txtOutputPath.Text)
			{
				// Bracket order is not checked, so ">x<" nets to 0 and passes.
				if (c == '<')
					openBrackets++;
				else if (c == '>')
					openBrackets--;
			}

			if (openBrackets != 0)
			{
				MessageBox.Show("Invalid output path", "File Writer Settings", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				txtOutputPath.Focus();
				txtOutputPath.SelectAll();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same counting as ValidOutputPath, applied to the signal file box. An empty name passes
		/// with a count of 0.
		/// </summary>
		private bool ValidSignalFile()
		{
			int openBrackets = 0;
			foreach (char c in txtSignalFile.Text)
			{
				if (c == '<')
					openBrackets++;
				else if (c == '>')
					openBrackets--;
			}

			if (openBrackets != 0)
			{
				MessageBox.Show("Invalid signal file", "File Writer Settings", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				txtSignalFile.Focus();
				txtSignalFile.SelectAll();
				return false;
			}
			return true;
		}

		#endregion
		#region XML tab

		private void FillXMLTabPageControl(SettingsFileTypeData dataSettings)
		{
			chkWriteData.Checked = dataSettings.Enabled;
			// Any format other than OneFile selects the per-document button.
			if (dataSettings.Format == DataFormat.OneFile)
			{
				rbOneFile.Checked = true;
			}
			else
			{
				rbOneFilePerDoc.Checked = true;
			}

			// When the value changes, chkXsl_CheckedChanged runs and enables or disables the XSL
			// box and browse button to match.
			chkXsl.Checked = dataSettings.ApplyXslTransformation;
			txtXslFile.Text = dataSettings.XslTransformationFile;
			ctlDataFilename.Filename = dataSettings.FileSpecification;
		}

		private void chkWriteData_CheckedChanged(object sender, EventArgs e)
		{
			grpXsl.Enabled = chkWriteData.Checked;
			grpDataFormat.Enabled = chkWriteData.Checked;
			ctlDataFilename.Enabled = chkWriteData.Checked;

			rbImageEmbedded.Enabled = chkWriteData.Checked;
			// Same rule as when filling the Images tab: switching XML off while Embedded is
			// selected moves the image mode to SingleTiff.
			if (!rbImageEmbedded.Enabled && rbImageEmbedded.Checked)
			{
				rbSingleTiff.Checked = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.SingleTiff;
			}

			settings.DataSettings.Enabled = chkWriteData.Checked;
		}

		/// <summary>
		/// Copies the control's file name into the data settings whenever the control reports a
		/// change.
		/// </summary>
		private void ctlDataFilename_FilenameChanged(object source, EventArgs e)
		{
			settings.DataSettings.FileSpecification = ctlDataFilename.Filename;
		}

		/// <summary>
		/// Both format radio buttons route to SetDataOneFile with values that agree, so the order
		/// of their change events does not matter.
		/// </summary>
		private void rbOneFile_CheckedChanged(object sender, EventArgs e)
		{
			SetDataOneFile(rbOneFile.Checked);
		}

		private void rbOneFilePerDoc_CheckedChanged(object sender, EventArgs e)
		{
			SetDataOneFile(!rbOneFilePerDoc.Checked);
		}

		private void SetDataOneFile(bool oneFile)
		{
			if (oneFile)
			{
				settings.DataSettings.Format = DataFormat.OneFile;
			}
			else
			{
				settings.DataSettings.Format = DataFormat.OneFilePerDoc;
			}
		}

		private void chkXsl_CheckedChanged(object sender, EventArgs e)
		{
			// The XSL text box stays disabled in an OCC environment even when the transformation
			// is on. The browse button does not depend on the environment.
			txtXslFile.Enabled = chkXsl.Checked && !occEnvironment;
			btnXslBrowse.Enabled = chkXsl.Checked;
			settings.DataSettings.ApplyXslTransformation = chkXsl.Checked;
		}

		private void btnXslBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			string fileSpec = txtXslFile.Text;
			// GetFileName returns an empty string for an empty box or a path ending in a
			// separator. In that case no initial folder and no file name are preset.
			string name = Path.GetFileName(fileSpec);
			string initialDir = string.Empty;
			// A relative XSL name is resolved against the sitemap path only in an OCC environment
			// with a sitemap path. Otherwise the dialog opens without an initial directory.
			if (!string.IsNullOrEmpty(name))
			{
				if (!Path.IsPathRooted(fileSpec))
				{
					if (settings.CommonSettings.OccEnvironment && !string.IsNullOrEmpty(sitemapPath))
					{
						// For example, sitemap "C:\site" and text "xsl\a.xsl" give
						// "C:\site\xsl\a.xsl", so the dialog opens in "C:\site\xsl".
						fileSpec = Path.Combine(sitemapPath, fileSpec);
						initialDir = Path.GetDirectoryName(fileSpec);
					}
				}
				else
				{
					initialDir = Path.GetDirectoryName(fileSpec);
				}
			}
			if (!string.IsNullOrEmpty(initialDir))
			{
				dlg.InitialDirectory = initialDir;
			}
			if (!string.IsNullOrEmpty(name))
			{
				dlg.FileName = name;
			}
			dlg.Title = "Select a XSL transformation file.";
			dlg.Filter = "XSL files (*.xsl)|*.xsl|All files (*.*)|*.*";

			// Cancelling the dialog changes nothing.
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string chosenFileSpec = dlg.FileName;
				// In an OCC environment with a sitemap path, any chosen file outside that path is
				// first copied into it, so the stored XSL name is always sitemap-relative there.
				// Outside an OCC environment, the full path from the dialog is stored unchanged.
				if (!string.IsNullOrEmpty(chosenFileSpec) && settings.CommonSettings.OccEnvironment && !string.IsNullOrEmpty(sitemapPath))
				{
					// A file already under the sitemap path is used where it is, without copying.
					if (!chosenFileSpec.StartsWith(sitemapPath))
					{
						// Returns the full path of the copy under the sitemap folder, or an empty
						// string when the source is missing or the copy fails.
						chosenFileSpec = ImportXslFile(chosenFileSpec);
					}
					// For example, sitemap "C:\site" and "C:\site\a.xsl" give "a.xsl": the sitemap
					// path and one separator character are removed. An empty result from a failed
					// import skips this step, so the XSL name is stored as empty.
					if (!string.IsNullOrEmpty(chosenFileSpec))
					{
						// Sitemap-relative path; includes name
						chosenFileSpec = chosenFileSpec.Substring(sitemapPath.Length + 1);
					}
				}
				// Setting Text raises txtXslFile_TextChanged, so the line after it stores the same
				// value a second time.
				txtXslFile.Text = chosenFileSpec;
				settings.DataSettings.XslTransformationFile = txtXslFile.Text;
			}
		}

		/// <summary>
		/// Copies an XSL file into the sitemap folder under its own file name and returns the new
		/// full path. It returns an empty string when the source is missing or the copy throws. The
		/// caller treats an empty result as "no file".
		/// </summary>
		private string ImportXslFile(string sourceFile)
		{
			if (!File.Exists(sourceFile))
			{
				MessageBox.Show("File does not exist: " + sourceFile, "Import XSL file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return string.Empty;
			}

			string name = Path.GetFileName(sourceFile);
			// Only the file name is kept, so files with the same name from different folders all
			// map to one target in the sitemap folder.
			string targetPath = Path.Combine(sitemapPath, name);
			if (File.Exists(targetPath))
			{
				DialogResult overWrite = MessageBox.Show("The file will be imported to the profile's directories, overwriting the existing file.\n\nContinue?", "Import XSL file", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				// Declining the overwrite still returns the target path, so the file already in
				// the profile's directories is referenced instead of the chosen one.
				if (overWrite != DialogResult.Yes)
				{
					return targetPath;
				}
			}

			try
			{
				// Overwrite is passed as true because the user has already agreed to replace an
				// existing target, or none exists.
				File.Copy(sourceFile, targetPath, true);
			}
			catch (Exception ex)
			{
				trace.WriteError("Cannot copy file '" + sourceFile + "' to '" + targetPath, ex);
				MessageBox.Show("Cannot import file: " + ex.Message, "Import XSL file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return string.Empty;
			}

			MessageBox.Show("The file was imported to the profile's directories.", "Import XSL file", MessageBoxButtons.OK, MessageBoxIcon.Information);

			return targetPath;
		}

		private void txtXslFile_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// An unchecked transformation or an empty box always passes. The existence check runs
			// only when a file is both required and named.
			if (!chkXsl.Checked || txtXslFile.Text == "")
			{
				e.Cancel = false;
				return;
			}

			// Both failure branches select the text and cancel, so focus stays in the box until
			// the named file exists or the text is emptied.
			try
			{
				if (!File.Exists(txtXslFile.Text))
				{
					MessageBox.Show("XSL file does not exist: " + txtXslFile.Text, "File Writer Settings", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					txtXslFile.Focus();
					txtXslFile.SelectAll();
					e.Cancel = true;
					return;
				}
				e.Cancel = false;
				return;
			}
			catch (Exception)
			{
				MessageBox.Show("Invalid XSL file specification.", "File Writer Settings", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				txtXslFile.Focus();
				txtXslFile.SelectAll();
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Every keystroke is stored; the file is checked for existence only in Validating.
		/// </summary>
		private void txtXslFile_TextChanged(object sender, System.EventArgs e)
		{
			settings.DataSettings.XslTransformationFile = txtXslFile.Text;
		}

		#endregion
		#region Text tab

		private void FillTextTabPageControl(SettingsFileTypeText textSettings)
		{
			chkWriteText.Checked = textSettings.Enabled;
			// The combo-box indices here must match the item order in InitializeComponent and the
			// reverse mapping in the SelectedIndexChanged handlers. An enum value without a case
			// leaves the selection unchanged.
			switch (textSettings.Separator)
			{
				case TextWriterSeparator.Comma:
					cbSeparator.SelectedIndex = 0;
					break;
				case TextWriterSeparator.Semicolon:
					cbSeparator.SelectedIndex = 1;
					break;
				case TextWriterSeparator.Tab:
					cbSeparator.SelectedIndex = 2;
					break;
				case TextWriterSeparator.Pipe:
					cbSeparator.SelectedIndex = 3;
					break;
			}
			switch (textSettings.TextEnclosure)
			{
				case TextWriterStringEnclosure.None:
					cbEncloseText.SelectedIndex = 0;
					break;
				case TextWriterStringEnclosure.DoubleQuote:
					cbEncloseText.SelectedIndex = 1;
					break;
				case TextWriterStringEnclosure.SingleQuote:
					cbEncloseText.SelectedIndex = 2;
					break;
			}
			switch (textSettings.WriteFieldNames)
			{
				case TextWriterFieldNames.None:
					cbFieldNames.SelectedIndex = 0;
					break;
				case TextWriterFieldNames.ColumnHeaders:
					cbFieldNames.SelectedIndex = 1;
					break;
				case TextWriterFieldNames.InFrontOfValues:
					cbFieldNames.SelectedIndex = 2;
					break;
			}
			chkIncludeDocTypes.Checked = textSettings.IncludeDocTypes;
			ctlTextFilename.Filename = textSettings.FileSpecification;
			// Any format other than OneFile selects the per-document button.
			if (textSettings.Format == DataFormat.OneFile)
			{
				rbOneFileText.Checked = true;
			}
			else
			{
				rbOneFileDocText.Checked = true;
			}
		}

		/// <summary>
		/// Each text-format handler writes its value without reading Checked, so it also runs when
		/// its button is cleared. The stored format is whichever handler ran last.
		/// </summary>
		private void rbOneFileText_CheckedChanged(object sender, EventArgs e)
		{
			settings.TextSettings.Format = DataFormat.OneFile;
		}

		private void rbOneFileDocText_CheckedChanged(object sender, EventArgs e)
		{
			settings.TextSettings.Format = DataFormat.OneFilePerDoc;
		}

		/// <summary>
		/// Copies the control's file name into the text settings whenever the control reports a
		/// change.
		/// </summary>
		private void ctlTextFilename_FilenameChanged(object source, System.EventArgs e)
		{
			settings.TextSettings.FileSpecification = ctlTextFilename.Filename;
		}

		/// <summary>
		/// Disables every text-output control, labels included, in step with the Enabled flag. The
		/// combo box selections stay as they are while disabled.
		/// </summary>
		private void chkWriteText_CheckedChanged(object sender, EventArgs e)
		{
			ctlTextFilename.Enabled = chkWriteText.Checked;
			chkIncludeDocTypes.Enabled = chkWriteText.Checked;
			cbEncloseText.Enabled = chkWriteText.Checked;
			cbFieldNames.Enabled = chkWriteText.Checked;
			cbSeparator.Enabled = chkWriteText.Checked;
			grpTextFormat.Enabled = chkWriteText.Checked;

			lblEncloseText.Enabled = chkWriteText.Checked;
			lblAddFieldNames.Enabled = chkWriteText.Checked;
			lblFieldSeparator.Enabled = chkWriteText.Checked;

			settings.TextSettings.Enabled = chkWriteText.Checked;
		}

		private void chkIncludeDocTypes_CheckedChanged(object sender, EventArgs e)
		{
			settings.TextSettings.IncludeDocTypes = chkIncludeDocTypes.Checked;
		}

		private void cbSeparator_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only the four indices added in InitializeComponent are accepted; any other index
			// throws.
			switch (cbSeparator.SelectedIndex)
			{
				case 0:
					settings.TextSettings.Separator = TextWriterSeparator.Comma;
					break;
				case 1:
					settings.TextSettings.Separator = TextWriterSeparator.Semicolon;
					break;
				case 2:
					settings.TextSettings.Separator = TextWriterSeparator.Tab;
					break;
				case 3:
					settings.TextSettings.Separator = TextWriterSeparator.Pipe;
					break;
				default:
					throw (new Exception("Invalid Separator list box item."));
			}
		}

		/// <summary>
		/// Indices 0 to 2 map to None, DoubleQuote and SingleQuote, in the designer's item order.
		/// Any other index, such as -1 after the selection is cleared, throws.
		/// </summary>
		private void cbEncloseText_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch (cbEncloseText.SelectedIndex)
			{
				case 0:
					settings.TextSettings.TextEnclosure = TextWriterStringEnclosure.None;
					break;
				case 1:
					settings.TextSettings.TextEnclosure = TextWriterStringEnclosure.DoubleQuote;
					break;
				case 2:
					settings.TextSettings.TextEnclosure = TextWriterStringEnclosure.SingleQuote;
					break;
				default:
					throw (new Exception("Invalid Enclose Text list box item."));
			}
		}

		private void cbFieldNames_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Indices 0 to 2 map to the enum; any other index throws.
			switch (cbFieldNames.SelectedIndex)
			{
				case 0:
					settings.TextSettings.WriteFieldNames = TextWriterFieldNames.None;
					break;
				case 1:
					settings.TextSettings.WriteFieldNames = TextWriterFieldNames.ColumnHeaders;
					break;
				case 2:
					settings.TextSettings.WriteFieldNames = TextWriterFieldNames.InFrontOfValues;
					break;
				default:
					throw (new Exception("Invalid Write Field Names list box item."));
			}
		}

		#endregion
		#region Images tab

		private void FillImageTabPageControl(SettingsFileTypeData dataSettings, SettingsFileTypeImage imageSettings, SettingsFileTypeExtraction extractionSettings)
		{
			// The check box is set before the radio buttons, so chkWriteImages_CheckedChanged
			// reads the mode still stored in the settings.
			this.chkWriteImages.Checked = imageSettings.Enabled;

			// A mode without a case leaves the radio buttons as they were.
			switch (imageSettings.StorageMode)
			{
				case ImageFileStorageMode.Embedded:
					rbImageEmbedded.Checked = true;
					break;
				case ImageFileStorageMode.SingleTiff:
					rbSingleTiff.Checked = true;
					break;
				case ImageFileStorageMode.MultiTiffDocument:
					rbMultiTiffDocument.Checked = true;
					break;
				case ImageFileStorageMode.MultiTiff:
					rbMultiTiffBatch.Checked = true;
					break;
				// InputFiles and ZipInputFiles select radio buttons that the designer hides.
				case ImageFileStorageMode.InputFiles:
					rbInputFiles.Checked = true;
					break;
				case ImageFileStorageMode.ZipInputFiles:
					rbZipInputFiles.Checked = true;
					break;
			}

			// Embedded images need XML output, so this must run after the storage-mode switch. If
			// data writing is off, a stored Embedded mode is replaced by SingleTiff both in the
			// radio buttons and in the settings.
			rbImageEmbedded.Enabled = dataSettings.Enabled;
			if (!rbImageEmbedded.Enabled && rbImageEmbedded.Checked)
			{
				rbSingleTiff.Checked = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.SingleTiff;
			}

			ctlImageFilename.Filename = imageSettings.FileSpecification;
			// On a change this raises chkWriteExtraction_CheckedChanged. When extraction is on,
			// that handler rebuilds the extraction name from the image name assigned just above.
			chkWriteExtraction.Checked = extractionSettings.Enabled;
			// The extraction group is always hidden when filling, whatever the stored extraction
			// setting is.
			grpExtractionResult.Visible = false;
		}

		private void chkWriteImages_CheckedChanged(object sender, EventArgs e)
		{
			// With images on, the file-name control follows the stored mode: disabled for Embedded
			// and enabled for every other mode.
			if (chkWriteImages.Checked)
			{
				if (settings.ImageSettings.StorageMode == ImageFileStorageMode.Embedded)
					this.ctlImageFilename.Enabled = false;
				else
					this.ctlImageFilename.Enabled = true;

				if (settings.ImageSettings.StorageMode == ImageFileStorageMode.SingleTiff)
					this.grpExtractionResult.Enabled = true;
				else
					this.grpExtractionResult.Enabled = false;
			}
			else
			{
				// Turning images off also clears extraction output, through the extraction check
				// box handler.
				this.ctlImageFilename.Enabled = false;
				this.chkWriteExtraction.Checked = false;
			}

			grpFormatImages.Enabled = chkWriteImages.Checked;
			grpExtractionResult.Enabled = chkWriteImages.Checked;

			settings.ImageSettings.Enabled = chkWriteImages.Checked;
		}

		/// <summary>
		/// Only SingleTiff allows extraction result files. Every other mode disables that group and
		/// clears the extraction check box, which in turn disables extraction in the settings.
		/// </summary>
		private void rbImageEmbedded_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImageEmbedded.Checked)
			{
				this.ctlImageFilename.Enabled = false;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.Embedded;
				// Every image mode sets IncludeImageReferences to true. Nothing in this control
				// sets it back to false.
				settings.DataSettings.IncludeImageReferences = true;
				this.grpExtractionResult.Enabled = false;
				this.chkWriteExtraction.Checked = false;
			}
		}

		private void rbSingleTiff_CheckedChanged(object sender, EventArgs e)
		{
			if (rbSingleTiff.Checked)
			{
				// The file-name control is enabled only while images are written, so choosing a
				// mode with images off leaves it disabled.
				if (chkWriteImages.Checked)
					this.ctlImageFilename.Enabled = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.SingleTiff;
				settings.DataSettings.IncludeImageReferences = true;

				// Extraction output can be chosen for SingleTiff only while images are written.
				this.grpExtractionResult.Enabled = chkWriteImages.Checked;
			}
		}

		private void rbMultiTiffDocument_CheckedChanged(object sender, EventArgs e)
		{
			if (rbMultiTiffDocument.Checked)
			{
				// The same pattern follows in each non-embedded mode handler: enable the file name
				// if images are on, store the mode, then switch off extraction.
				if (chkWriteImages.Checked)
					this.ctlImageFilename.Enabled = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.MultiTiffDocument;
				settings.DataSettings.IncludeImageReferences = true;

				this.grpExtractionResult.Enabled = false;
				this.chkWriteExtraction.Checked = false;
			}
		}

		private void rbMultiTiffBatch_CheckedChanged(object sender, EventArgs e)
		{
			if (rbMultiTiffBatch.Checked)
			{
				if (chkWriteImages.Checked)
					this.ctlImageFilename.Enabled = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.MultiTiff;
				settings.DataSettings.IncludeImageReferences = true;

				this.grpExtractionResult.Enabled = false;
				this.chkWriteExtraction.Checked = false;
			}
		}

		private void rbInputFiles_CheckedChanged(object sender, EventArgs e)
		{
			if (rbInputFiles.Checked)
			{
				if (chkWriteImages.Checked)
					this.ctlImageFilename.Enabled = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.InputFiles;
				settings.DataSettings.IncludeImageReferences = true;

				this.grpExtractionResult.Enabled = false;
				this.chkWriteExtraction.Checked = false;
			}
		}

		private void rbZipInputFiles_CheckedChanged(object sender, EventArgs e)
		{
			if (rbZipInputFiles.Checked)
			{
				if (chkWriteImages.Checked)
					this.ctlImageFilename.Enabled = true;
				settings.ImageSettings.StorageMode = ImageFileStorageMode.ZipInputFiles;
				settings.DataSettings.IncludeImageReferences = true;

				this.grpExtractionResult.Enabled = false;
				this.chkWriteExtraction.Checked = false;
			}
		}

		/// <summary>
		/// The extraction specification is derived from the image specification, so it is
		/// recomputed here whenever extraction output is on.
		/// </summary>
		private void ctlImageFilename_FilenameChanged(object source, System.EventArgs e)
		{
			settings.ImageSettings.FileSpecification = ctlImageFilename.Filename;

			if (this.chkWriteExtraction.Checked)
			{
				AdjustExtractionSample();
				AdjustExtractionFileSpec();
			}
		}

		private void ctlImageFilename_FilenameTextChanged(object source, System.EventArgs e)
		{
			if (this.chkWriteExtraction.Checked)
				AdjustExtractionSample();
		}

		private void chkWriteExtraction_CheckedChanged(object sender, EventArgs e)
		{
			settings.ExtractionSettings.Enabled = chkWriteExtraction.Checked;
			lblExtrExample.Enabled = chkWriteExtraction.Checked;
			lblExtractionExample.Enabled = chkWriteExtraction.Checked;

			// Turning extraction off changes only the Enabled flag. The last computed extraction
			// specification stays in the settings.
			if (this.chkWriteExtraction.Checked)
			{
				AdjustExtractionSample();
				AdjustExtractionFileSpec();
			}
		}

		/// <summary>
		/// Updates only the example label, built from the image control's sample text. The stored
		/// extraction file specification is set by AdjustExtractionFileSpec.
		/// </summary>
		private void AdjustExtractionSample()
		{
			string sample = ctlImageFilename.SampleText;

			// For example, the sample "Batch_0001.tif" has its last dot at index 10, so ".tif" is
			// replaced and the label shows "Batch_0001.xml".
			int dotPos = sample.LastIndexOf(".");
			if (dotPos >= 0)
				sample = sample.Replace(sample.Substring(dotPos), ".xml");
			else
				sample = sample + ".xml";

			lblExtractionExample.Text = sample;
		}

		/// <summary>
		/// The extraction result file name is always the image file specification with its last
		/// extension replaced by ".xml". For example, "&lt;NAME&gt;_&lt;NUMBER&gt;.tif" becomes
		/// "&lt;NAME&gt;_&lt;NUMBER&gt;.xml", and "&lt;NAME&gt;" with no dot becomes
		/// "&lt;NAME&gt;.xml".
		/// </summary>
		private void AdjustExtractionFileSpec()
		{
			string sample = settings.ImageSettings.FileSpecification;

			// Only the last dot counts, so "a.b.tif" becomes "a.b.xml".
			int dotPos = sample.LastIndexOf(".");
			if (dotPos >= 0)
				sample = sample.Substring(0, dotPos) + ".xml";
			else
				sample = sample + ".xml";

			settings.ExtractionSettings.FileSpecification = sample;
		}

		#endregion
		#region PDF tab

		private void FillPdfTabPageControl(SettingsFileTypePdf pdfSettings)
		{
			chkWritePdf.Checked = pdfSettings.Enabled;
			ctlPdfFilename.Filename = pdfSettings.FileSpecification;
		}

		/// <summary>
		/// lblFormatPdf only describes the fixed per-document PDF format, so it is greyed out
		/// together with the rest of the tab.
		/// </summary>
		private void chkWritePdf_CheckedChanged(object sender, EventArgs e)
		{
			ctlPdfFilename.Enabled = chkWritePdf.Checked;
			lblFormatPdf.Enabled = chkWritePdf.Checked;
			settings.PdfSettings.Enabled = chkWritePdf.Checked;
		}

		/// <summary>
		/// Copies the control's file name into the PDF settings whenever the control reports a
		/// change.
		/// </summary>
		private void ctlPdfFilename_FilenameChanged(object source, System.EventArgs e)
		{
			settings.PdfSettings.FileSpecification = ctlPdfFilename.Filename;
		}

		#endregion

		#region Wiring

		/// <summary>
		/// The wiring control receives the sub-settings object itself; no handler in this class
		/// writes wiring values.
		/// </summary>
		private void FillWiringTabPageControl(SettingsFileTypeWiring wiringSettings)
		{
			argumentsControl.Settings = wiringSettings;
		}

		#endregion

		#endregion


		/// <summary>
		/// Disposes designer-created components when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// base.Dispose runs for both values of disposing. When disposing is true, it also
			// disposes the child controls.
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.tabPagePdf = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblFormatPdf = new System.Windows.Forms.Label();
			this.ctlPdfFilename = new DrabeTix.Modules.FileWriter.FileSpecificationControl();
			this.chkWritePdf = new System.Windows.Forms.CheckBox();
			this.tabPageImages = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.grpExtractionResult = new System.Windows.Forms.GroupBox();
			this.chkWriteExtraction = new System.Windows.Forms.CheckBox();
			this.lblExtractionExample = new System.Windows.Forms.Label();
			this.lblExtrExample = new System.Windows.Forms.Label();
			this.ctlImageFilename = new DrabeTix.Modules.FileWriter.FileSpecificationControl();
			this.chkWriteImages = new System.Windows.Forms.CheckBox();
			this.grpFormatImages = new System.Windows.Forms.GroupBox();
			this.rbZipInputFiles = new System.Windows.Forms.RadioButton();
			this.rbInputFiles = new System.Windows.Forms.RadioButton();
			this.rbMultiTiffBatch = new System.Windows.Forms.RadioButton();
			this.rbSingleTiff = new System.Windows.Forms.RadioButton();
			this.rbMultiTiffDocument = new System.Windows.Forms.RadioButton();
			this.rbImageEmbedded = new System.Windows.Forms.RadioButton();
			this.tabPageData = new System.Windows.Forms.TabPage();
			this.panel3 = new System.Windows.Forms.Panel();
			this.grpXsl = new System.Windows.Forms.GroupBox();
			this.chkXsl = new System.Windows.Forms.CheckBox();
			this.txtXslFile = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnXslBrowse = new System.Windows.Forms.Button();
			this.chkWriteData = new System.Windows.Forms.CheckBox();
			this.ctlDataFilename = new DrabeTix.Modules.FileWriter.FileSpecificationControl();
			this.grpDataFormat = new System.Windows.Forms.GroupBox();
			this.rbOneFilePerDoc = new System.Windows.Forms.RadioButton();
			this.rbOneFile = new System.Windows.Forms.RadioButton();
			this.tabPageCommon = new System.Windows.Forms.TabPage();
			this.panel4 = new System.Windows.Forms.Panel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.btnSignalInputFile = new System.Windows.Forms.Button();
			this.lblSignalSample = new System.Windows.Forms.Label();
			this.lblExample = new System.Windows.Forms.Label();
			this.txtSignalFile = new System.Windows.Forms.TextBox();
			this.lblSignalFileName = new System.Windows.Forms.Label();
			this.chkSignalFile = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lblOutputSample = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.btnTime = new System.Windows.Forms.Button();
			this.btnInputpath = new System.Windows.Forms.Button();
			this.btnDate = new System.Windows.Forms.Button();
			this.txtOutputPath = new System.Windows.Forms.TextBox();
			this.btnBrowseBasePath = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.rbNoOverwrite = new System.Windows.Forms.RadioButton();
			this.rbOverwrite = new System.Windows.Forms.RadioButton();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageText = new System.Windows.Forms.TabPage();
			this.panel5 = new System.Windows.Forms.Panel();
			this.grpTextFormat = new System.Windows.Forms.GroupBox();
			this.rbOneFileDocText = new System.Windows.Forms.RadioButton();
			this.rbOneFileText = new System.Windows.Forms.RadioButton();
			this.chkIncludeDocTypes = new System.Windows.Forms.CheckBox();
			this.cbFieldNames = new System.Windows.Forms.ComboBox();
			this.lblAddFieldNames = new System.Windows.Forms.Label();
			this.cbEncloseText = new System.Windows.Forms.ComboBox();
			this.lblEncloseText = new System.Windows.Forms.Label();
			this.cbSeparator = new System.Windows.Forms.ComboBox();
			this.lblFieldSeparator = new System.Windows.Forms.Label();
			this.chkWriteText = new System.Windows.Forms.CheckBox();
			this.ctlTextFilename = new DrabeTix.Modules.FileWriter.FileSpecificationControl();
			this.tabPageWiring = new System.Windows.Forms.TabPage();
			this.argumentsControl = new DrabeTix.Data.Xml.WiringControl();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.fileSpecificationControl1 = new DrabeTix.Modules.FileWriter.FileSpecificationControl();
			this.tabPagePdf.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabPageImages.SuspendLayout();
			this.panel2.SuspendLayout();
			this.grpExtractionResult.SuspendLayout();
			this.grpFormatImages.SuspendLayout();
			this.tabPageData.SuspendLayout();
			this.panel3.SuspendLayout();
			this.grpXsl.SuspendLayout();
			this.grpDataFormat.SuspendLayout();
			this.tabPageCommon.SuspendLayout();
			this.panel4.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageText.SuspendLayout();
			this.panel5.SuspendLayout();
			this.grpTextFormat.SuspendLayout();
			this.tabPageWiring.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPagePdf
			// 
			this.tabPagePdf.Controls.Add(this.panel1);
			this.tabPagePdf.Location = new System.Drawing.Point(4, 22);
			this.tabPagePdf.Name = "tabPagePdf";
			this.tabPagePdf.Size = new System.Drawing.Size(295, 592);
			this.tabPagePdf.TabIndex = 3;
			this.tabPagePdf.Text = "PDF";
			this.tabPagePdf.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.lblFormatPdf);
			this.panel1.Controls.Add(this.ctlPdfFilename);
			this.panel1.Controls.Add(this.chkWritePdf);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(295, 592);
			this.panel1.TabIndex = 6;
			// 
			// lblFormatPdf
			// 
			this.lblFormatPdf.AutoSize = true;
			this.lblFormatPdf.Location = new System.Drawing.Point(1, 39);
			this.lblFormatPdf.Name = "lblFormatPdf";
			this.lblFormatPdf.Size = new System.Drawing.Size(176, 13);
			this.lblFormatPdf.TabIndex = 18;
			this.lblFormatPdf.Text = "Format: One file for each document.";
			// 
			// ctlPdfFilename
			// 
			this.ctlPdfFilename.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ctlPdfFilename.DateEnabled = true;
			this.ctlPdfFilename.DoctypeEnabled = true;
			this.ctlPdfFilename.Enabled = false;
			this.ctlPdfFilename.Filename = "";
			this.ctlPdfFilename.ImagenameEnabled = true;
			this.ctlPdfFilename.Location = new System.Drawing.Point(3, 65);
			this.ctlPdfFilename.Name = "ctlPdfFilename";
			this.ctlPdfFilename.NameEnabled = true;
			this.ctlPdfFilename.NumberEnabled = true;
			this.ctlPdfFilename.Size = new System.Drawing.Size(289, 188);
			this.ctlPdfFilename.TabIndex = 5;
			this.ctlPdfFilename.TimeEnabled = true;
			// 
			// chkWritePdf
			// 
			this.chkWritePdf.AutoSize = true;
			this.chkWritePdf.Location = new System.Drawing.Point(3, 13);
			this.chkWritePdf.Name = "chkWritePdf";
			this.chkWritePdf.Size = new System.Drawing.Size(99, 17);
			this.chkWritePdf.TabIndex = 3;
			this.chkWritePdf.Text = "Write PDF files ";
			this.chkWritePdf.UseVisualStyleBackColor = true;
			this.chkWritePdf.CheckedChanged += new System.EventHandler(this.chkWritePdf_CheckedChanged);
			// 
			// tabPageImages
			// 
			this.tabPageImages.Controls.Add(this.panel2);
			this.tabPageImages.Location = new System.Drawing.Point(4, 22);
			this.tabPageImages.Name = "tabPageImages";
			this.tabPageImages.Size = new System.Drawing.Size(295, 592);
			this.tabPageImages.TabIndex = 2;
			this.tabPageImages.Text = "Images";
			this.tabPageImages.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.AutoScroll = true;
			this.panel2.Controls.Add(this.grpExtractionResult);
			this.panel2.Controls.Add(this.ctlImageFilename);
			this.panel2.Controls.Add(this.chkWriteImages);
			this.panel2.Controls.Add(this.grpFormatImages);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(295, 592);
			this.panel2.TabIndex = 3;
			// 
			// grpExtractionResult
			// 
			this.grpExtractionResult.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.grpExtractionResult.Controls.Add(this.chkWriteExtraction);
			this.grpExtractionResult.Controls.Add(this.lblExtractionExample);
			this.grpExtractionResult.Controls.Add(this.lblExtrExample);
			this.grpExtractionResult.Enabled = false;
			this.grpExtractionResult.Location = new System.Drawing.Point(2, 347);
			this.grpExtractionResult.Name = "grpExtractionResult";
			this.grpExtractionResult.Size = new System.Drawing.Size(289, 85);
			this.grpExtractionResult.TabIndex = 3;
			this.grpExtractionResult.TabStop = false;
			this.grpExtractionResult.Text = "Capture Document Extraction result";
			// 
			// chkWriteExtraction
			// 
			this.chkWriteExtraction.AutoSize = true;
			this.chkWriteExtraction.Location = new System.Drawing.Point(9, 19);
			this.chkWriteExtraction.Name = "chkWriteExtraction";
			this.chkWriteExtraction.Size = new System.Drawing.Size(242, 17);
			this.chkWriteExtraction.TabIndex = 11;
			this.chkWriteExtraction.Text = "Write Capture Document Extraction result files";
			this.chkWriteExtraction.UseVisualStyleBackColor = true;
			this.chkWriteExtraction.CheckedChanged += new System.EventHandler(this.chkWriteExtraction_CheckedChanged);
			// 
			// lblExtractionExample
			// 
			this.lblExtractionExample.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lblExtractionExample.AutoEllipsis = true;
			this.lblExtractionExample.Location = new System.Drawing.Point(6, 52);
			this.lblExtractionExample.Name = "lblExtractionExample";
			this.lblExtractionExample.Size = new System.Drawing.Size(277, 18);
			this.lblExtractionExample.TabIndex = 10;
			// 
			// lblExtrExample
			// 
			this.lblExtrExample.AutoSize = true;
			this.lblExtrExample.Location = new System.Drawing.Point(6, 39);
			this.lblExtrExample.Name = "lblExtrExample";
			this.lblExtrExample.Size = new System.Drawing.Size(50, 13);
			this.lblExtrExample.TabIndex = 1;
			this.lblExtrExample.Text = "Example:";
			// 
			// ctlImageFilename
			// 
			this.ctlImageFilename.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ctlImageFilename.DateEnabled = true;
			this.ctlImageFilename.DoctypeEnabled = true;
			this.ctlImageFilename.Enabled = false;
			this.ctlImageFilename.Filename = "";
			this.ctlImageFilename.ImagenameEnabled = true;
			this.ctlImageFilename.Location = new System.Drawing.Point(2, 161);
			this.ctlImageFilename.Name = "ctlImageFilename";
			this.ctlImageFilename.NameEnabled = true;
			this.ctlImageFilename.NumberEnabled = true;
			this.ctlImageFilename.Size = new System.Drawing.Size(289, 189);
			this.ctlImageFilename.TabIndex = 2;
			this.ctlImageFilename.TimeEnabled = true;
			// 
			// chkWriteImages
			// 
			this.chkWriteImages.AutoSize = true;
			this.chkWriteImages.Location = new System.Drawing.Point(3, 13);
			this.chkWriteImages.Name = "chkWriteImages";
			this.chkWriteImages.Size = new System.Drawing.Size(87, 17);
			this.chkWriteImages.TabIndex = 0;
			this.chkWriteImages.Text = "Write images";
			this.chkWriteImages.UseVisualStyleBackColor = true;
			this.chkWriteImages.CheckedChanged += new System.EventHandler(this.chkWriteImages_CheckedChanged);
			// 
			// grpFormatImages
			// 
			this.grpFormatImages.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.grpFormatImages.Controls.Add(this.rbZipInputFiles);
			this.grpFormatImages.Controls.Add(this.rbInputFiles);
			this.grpFormatImages.Controls.Add(this.rbMultiTiffBatch);
			this.grpFormatImages.Controls.Add(this.rbSingleTiff);
			this.grpFormatImages.Controls.Add(this.rbMultiTiffDocument);
			this.grpFormatImages.Controls.Add(this.rbImageEmbedded);
			this.grpFormatImages.Enabled = false;
			this.grpFormatImages.Location = new System.Drawing.Point(3, 36);
			this.grpFormatImages.Name = "grpFormatImages";
			this.grpFormatImages.Size = new System.Drawing.Size(288, 119);
			this.grpFormatImages.TabIndex = 1;
			this.grpFormatImages.TabStop = false;
			this.grpFormatImages.Text = "Format";
			// 
			// rbZipInputFiles
			// 
			this.rbZipInputFiles.AutoSize = true;
			this.rbZipInputFiles.Location = new System.Drawing.Point(228, 42);
			this.rbZipInputFiles.Name = "rbZipInputFiles";
			this.rbZipInputFiles.Size = new System.Drawing.Size(232, 17);
			this.rbZipInputFiles.TabIndex = 4;
			this.rbZipInputFiles.TabStop = true;
			this.rbZipInputFiles.Text = "Input files: ZIP input files for each document";
			this.rbZipInputFiles.UseVisualStyleBackColor = true;
			this.rbZipInputFiles.Visible = false;
			this.rbZipInputFiles.CheckedChanged += new System.EventHandler(this.rbZipInputFiles_CheckedChanged);
			// 
			// rbInputFiles
			// 
			this.rbInputFiles.AutoSize = true;
			this.rbInputFiles.Location = new System.Drawing.Point(228, 19);
			this.rbInputFiles.Name = "rbInputFiles";
			this.rbInputFiles.Size = new System.Drawing.Size(226, 17);
			this.rbInputFiles.TabIndex = 4;
			this.rbInputFiles.TabStop = true;
			this.rbInputFiles.Text = "Input files: All input files for each document";
			this.rbInputFiles.UseVisualStyleBackColor = true;
			this.rbInputFiles.Visible = false;
			this.rbInputFiles.CheckedChanged += new System.EventHandler(this.rbInputFiles_CheckedChanged);
			// 
			// rbMultiTiffBatch
			// 
			this.rbMultiTiffBatch.AutoSize = true;
			this.rbMultiTiffBatch.Location = new System.Drawing.Point(6, 88);
			this.rbMultiTiffBatch.Name = "rbMultiTiffBatch";
			this.rbMultiTiffBatch.Size = new System.Drawing.Size(208, 17);
			this.rbMultiTiffBatch.TabIndex = 3;
			this.rbMultiTiffBatch.TabStop = true;
			this.rbMultiTiffBatch.Text = "Multi TIFF: One file for the whole batch";
			this.rbMultiTiffBatch.UseVisualStyleBackColor = true;
			this.rbMultiTiffBatch.CheckedChanged += new System.EventHandler(this.rbMultiTiffBatch_CheckedChanged);
			// 
			// rbSingleTiff
			// 
			this.rbSingleTiff.AutoSize = true;
			this.rbSingleTiff.Location = new System.Drawing.Point(6, 42);
			this.rbSingleTiff.Name = "rbSingleTiff";
			this.rbSingleTiff.Size = new System.Drawing.Size(190, 17);
			this.rbSingleTiff.TabIndex = 2;
			this.rbSingleTiff.TabStop = true;
			this.rbSingleTiff.Text = "Single TIFF: One file for each page";
			this.rbSingleTiff.UseVisualStyleBackColor = true;
			this.rbSingleTiff.CheckedChanged += new System.EventHandler(this.rbSingleTiff_CheckedChanged);
			// 
			// rbMultiTiffDocument
			// 
			this.rbMultiTiffDocument.AutoSize = true;
			this.rbMultiTiffDocument.Location = new System.Drawing.Point(6, 65);
			this.rbMultiTiffDocument.Name = "rbMultiTiffDocument";
			this.rbMultiTiffDocument.Size = new System.Drawing.Size(206, 17);
			this.rbMultiTiffDocument.TabIndex = 1;
			this.rbMultiTiffDocument.TabStop = true;
			this.rbMultiTiffDocument.Text = "Multi TIFF: One file for each document";
			this.rbMultiTiffDocument.UseVisualStyleBackColor = true;
			this.rbMultiTiffDocument.CheckedChanged += new System.EventHandler(this.rbMultiTiffDocument_CheckedChanged);
			// 
			// rbImageEmbedded
			// 
			this.rbImageEmbedded.AutoSize = true;
			this.rbImageEmbedded.Location = new System.Drawing.Point(6, 19);
			this.rbImageEmbedded.Name = "rbImageEmbedded";
			this.rbImageEmbedded.Size = new System.Drawing.Size(139, 17);
			this.rbImageEmbedded.TabIndex = 0;
			this.rbImageEmbedded.TabStop = true;
			this.rbImageEmbedded.Text = "Embedded in XML file(s)";
			this.rbImageEmbedded.UseVisualStyleBackColor = true;
			this.rbImageEmbedded.CheckedChanged += new System.EventHandler(this.rbImageEmbedded_CheckedChanged);
			// 
			// tabPageData
			// 
			this.tabPageData.Controls.Add(this.panel3);
			this.tabPageData.Location = new System.Drawing.Point(4, 22);
			this.tabPageData.Name = "tabPageData";
			this.tabPageData.Size = new System.Drawing.Size(295, 592);
			this.tabPageData.TabIndex = 1;
			this.tabPageData.Text = "XML";
			this.tabPageData.UseVisualStyleBackColor = true;
			// 
			// panel3
			// 
			this.panel3.AutoScroll = true;
			this.panel3.Controls.Add(this.grpXsl);
			this.panel3.Controls.Add(this.chkWriteData);
			this.panel3.Controls.Add(this.ctlDataFilename);
			this.panel3.Controls.Add(this.grpDataFormat);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(295, 592);
			this.panel3.TabIndex = 9;
			// 
			// grpXsl
			// 
			this.grpXsl.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.grpXsl.Controls.Add(this.chkXsl);
			this.grpXsl.Controls.Add(this.txtXslFile);
			this.grpXsl.Controls.Add(this.label1);
			this.grpXsl.Controls.Add(this.btnXslBrowse);
			this.grpXsl.Location = new System.Drawing.Point(3, 298);
			this.grpXsl.Name = "grpXsl";
			this.grpXsl.Size = new System.Drawing.Size(286, 75);
			this.grpXsl.TabIndex = 10;
			this.grpXsl.TabStop = false;
			this.grpXsl.Text = "Data Modification";
			// 
			// chkXsl
			// 
			this.chkXsl.AutoSize = true;
			this.chkXsl.Location = new System.Drawing.Point(6, 19);
			this.chkXsl.Name = "chkXsl";
			this.chkXsl.Size = new System.Drawing.Size(159, 17);
			this.chkXsl.TabIndex = 2;
			this.chkXsl.Text = "Apply an XSL transformation";
			this.chkXsl.UseVisualStyleBackColor = true;
			this.chkXsl.CheckedChanged += new System.EventHandler(this.chkXsl_CheckedChanged);
			// 
			// txtXslFile
			// 
			this.txtXslFile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtXslFile.Enabled = false;
			this.txtXslFile.Location = new System.Drawing.Point(52, 42);
			this.txtXslFile.Name = "txtXslFile";
			this.txtXslFile.Size = new System.Drawing.Size(189, 20);
			this.txtXslFile.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 45);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "XSL file:";
			// 
			// btnXslBrowse
			// 
			this.btnXslBrowse.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnXslBrowse.Enabled = false;
			this.btnXslBrowse.Location = new System.Drawing.Point(250, 42);
			this.btnXslBrowse.Name = "btnXslBrowse";
			this.btnXslBrowse.Size = new System.Drawing.Size(24, 20);
			this.btnXslBrowse.TabIndex = 5;
			this.btnXslBrowse.Text = "...";
			this.btnXslBrowse.UseVisualStyleBackColor = true;
			this.btnXslBrowse.Click += new System.EventHandler(this.btnXslBrowse_Click);
			// 
			// chkWriteData
			// 
			this.chkWriteData.AutoSize = true;
			this.chkWriteData.Checked = true;
			this.chkWriteData.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkWriteData.Location = new System.Drawing.Point(3, 13);
			this.chkWriteData.Name = "chkWriteData";
			this.chkWriteData.Size = new System.Drawing.Size(97, 17);
			this.chkWriteData.TabIndex = 9;
			this.chkWriteData.Text = "Write XML files";
			this.chkWriteData.UseVisualStyleBackColor = true;
			this.chkWriteData.CheckedChanged += new System.EventHandler(this.chkWriteData_CheckedChanged);
			// 
			// ctlDataFilename
			// 
			this.ctlDataFilename.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ctlDataFilename.DateEnabled = true;
			this.ctlDataFilename.DoctypeEnabled = true;
			this.ctlDataFilename.Filename = "";
			this.ctlDataFilename.ImagenameEnabled = true;
			this.ctlDataFilename.Location = new System.Drawing.Point(3, 112);
			this.ctlDataFilename.Name = "ctlDataFilename";
			this.ctlDataFilename.NameEnabled = true;
			this.ctlDataFilename.NumberEnabled = true;
			this.ctlDataFilename.Size = new System.Drawing.Size(286, 189);
			this.ctlDataFilename.TabIndex = 8;
			this.ctlDataFilename.TimeEnabled = true;
			// 
			// grpDataFormat
			// 
			this.grpDataFormat.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.grpDataFormat.Controls.Add(this.rbOneFilePerDoc);
			this.grpDataFormat.Controls.Add(this.rbOneFile);
			this.grpDataFormat.Location = new System.Drawing.Point(3, 36);
			this.grpDataFormat.Name = "grpDataFormat";
			this.grpDataFormat.Size = new System.Drawing.Size(286, 70);
			this.grpDataFormat.TabIndex = 1;
			this.grpDataFormat.TabStop = false;
			this.grpDataFormat.Text = "Format";
			// 
			// rbOneFilePerDoc
			// 
			this.rbOneFilePerDoc.AutoSize = true;
			this.rbOneFilePerDoc.Location = new System.Drawing.Point(6, 42);
			this.rbOneFilePerDoc.Name = "rbOneFilePerDoc";
			this.rbOneFilePerDoc.Size = new System.Drawing.Size(153, 17);
			this.rbOneFilePerDoc.TabIndex = 1;
			this.rbOneFilePerDoc.Text = "One file for each document";
			this.rbOneFilePerDoc.UseVisualStyleBackColor = true;
			this.rbOneFilePerDoc.CheckedChanged += new System.EventHandler(this.rbOneFilePerDoc_CheckedChanged);
			// 
			// rbOneFile
			// 
			this.rbOneFile.AutoSize = true;
			this.rbOneFile.Checked = true;
			this.rbOneFile.Location = new System.Drawing.Point(6, 19);
			this.rbOneFile.Name = "rbOneFile";
			this.rbOneFile.Size = new System.Drawing.Size(155, 17);
			this.rbOneFile.TabIndex = 0;
			this.rbOneFile.TabStop = true;
			this.rbOneFile.Text = "One file for the whole batch";
			this.rbOneFile.UseVisualStyleBackColor = true;
			this.rbOneFile.CheckedChanged += new System.EventHandler(this.rbOneFile_CheckedChanged);
			// 
			// tabPageCommon
			// 
			this.tabPageCommon.Controls.Add(this.panel4);
			this.tabPageCommon.Location = new System.Drawing.Point(4, 22);
			this.tabPageCommon.Name = "tabPageCommon";
			this.tabPageCommon.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageCommon.Size = new System.Drawing.Size(295, 592);
			this.tabPageCommon.TabIndex = 0;
			this.tabPageCommon.Text = "General";
			this.tabPageCommon.UseVisualStyleBackColor = true;
			// 
			// panel4
			// 
			this.panel4.AutoScroll = true;
			this.panel4.Controls.Add(this.groupBox4);
			this.panel4.Controls.Add(this.groupBox2);
			this.panel4.Controls.Add(this.groupBox5);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(3, 3);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(289, 586);
			this.panel4.TabIndex = 13;
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox4.Controls.Add(this.btnSignalInputFile);
			this.groupBox4.Controls.Add(this.lblSignalSample);
			this.groupBox4.Controls.Add(this.lblExample);
			this.groupBox4.Controls.Add(this.txtSignalFile);
			this.groupBox4.Controls.Add(this.lblSignalFileName);
			this.groupBox4.Controls.Add(this.chkSignalFile);
			this.groupBox4.Location = new System.Drawing.Point(4, 167);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(282, 155);
			this.groupBox4.TabIndex = 10;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Signal file";
			// 
			// btnSignalInputFile
			// 
			this.btnSignalInputFile.Enabled = false;
			this.btnSignalInputFile.Location = new System.Drawing.Point(24, 85);
			this.btnSignalInputFile.Name = "btnSignalInputFile";
			this.btnSignalInputFile.Size = new System.Drawing.Size(110, 23);
			this.btnSignalInputFile.TabIndex = 12;
			this.btnSignalInputFile.Text = "<NAME>";
			this.btnSignalInputFile.UseVisualStyleBackColor = true;
			this.btnSignalInputFile.Click += new System.EventHandler(this.btnSignalInputFile_Click);
			// 
			// lblSignalSample
			// 
			this.lblSignalSample.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lblSignalSample.AutoEllipsis = true;
			this.lblSignalSample.Enabled = false;
			this.lblSignalSample.Location = new System.Drawing.Point(21, 124);
			this.lblSignalSample.Name = "lblSignalSample";
			this.lblSignalSample.Size = new System.Drawing.Size(256, 18);
			this.lblSignalSample.TabIndex = 11;
			// 
			// lblExample
			// 
			this.lblExample.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.lblExample.AutoSize = true;
			this.lblExample.Enabled = false;
			this.lblExample.Location = new System.Drawing.Point(21, 111);
			this.lblExample.Name = "lblExample";
			this.lblExample.Size = new System.Drawing.Size(50, 13);
			this.lblExample.TabIndex = 10;
			this.lblExample.Text = "Example:";
			// 
			// txtSignalFile
			// 
			this.txtSignalFile.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSignalFile.Enabled = false;
			this.txtSignalFile.Location = new System.Drawing.Point(24, 59);
			this.txtSignalFile.Name = "txtSignalFile";
			this.txtSignalFile.Size = new System.Drawing.Size(252, 20);
			this.txtSignalFile.TabIndex = 8;
			this.txtSignalFile.TextChanged += new System.EventHandler(this.txtSignalFile_TextChanged);
			// 
			// lblSignalFileName
			// 
			this.lblSignalFileName.AutoEllipsis = true;
			this.lblSignalFileName.AutoSize = true;
			this.lblSignalFileName.Enabled = false;
			this.lblSignalFileName.Location = new System.Drawing.Point(21, 43);
			this.lblSignalFileName.Name = "lblSignalFileName";
			this.lblSignalFileName.Size = new System.Drawing.Size(84, 13);
			this.lblSignalFileName.TabIndex = 9;
			this.lblSignalFileName.Text = "Signal file name:";
			// 
			// chkSignalFile
			// 
			this.chkSignalFile.AutoSize = true;
			this.chkSignalFile.Location = new System.Drawing.Point(6, 19);
			this.chkSignalFile.Name = "chkSignalFile";
			this.chkSignalFile.Size = new System.Drawing.Size(106, 17);
			this.chkSignalFile.TabIndex = 7;
			this.chkSignalFile.Text = "Write a signal file";
			this.chkSignalFile.UseVisualStyleBackColor = true;
			this.chkSignalFile.CheckedChanged += new System.EventHandler(this.chkSignalFile_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.lblOutputSample);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.tableLayoutPanel1);
			this.groupBox2.Controls.Add(this.txtOutputPath);
			this.groupBox2.Controls.Add(this.btnBrowseBasePath);
			this.groupBox2.Location = new System.Drawing.Point(4, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(282, 153);
			this.groupBox2.TabIndex = 12;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Base output directory";
			// 
			// lblOutputSample
			// 
			this.lblOutputSample.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lblOutputSample.AutoEllipsis = true;
			this.lblOutputSample.Location = new System.Drawing.Point(6, 121);
			this.lblOutputSample.Name = "lblOutputSample";
			this.lblOutputSample.Size = new System.Drawing.Size(270, 18);
			this.lblOutputSample.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 108);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(50, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Example:";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.btnTime, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.btnInputpath, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.btnDate, 1, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(9, 45);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(270, 57);
			this.tableLayoutPanel1.TabIndex = 7;
			// 
			// btnTime
			// 
			this.btnTime.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTime.Location = new System.Drawing.Point(3, 31);
			this.btnTime.Name = "btnTime";
			this.btnTime.Size = new System.Drawing.Size(129, 23);
			this.btnTime.TabIndex = 8;
			this.btnTime.Text = "<TIME>";
			this.btnTime.UseVisualStyleBackColor = true;
			this.btnTime.Click += new System.EventHandler(this.btnTime_Click);
			// 
			// btnInputpath
			// 
			this.btnInputpath.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnInputpath.Location = new System.Drawing.Point(3, 3);
			this.btnInputpath.Name = "btnInputpath";
			this.btnInputpath.Size = new System.Drawing.Size(129, 22);
			this.btnInputpath.TabIndex = 7;
			this.btnInputpath.Text = "<INPUTDIRECTORY>";
			this.btnInputpath.UseVisualStyleBackColor = true;
			this.btnInputpath.Click += new System.EventHandler(this.btnInputpath_Click);
			// 
			// btnDate
			// 
			this.btnDate.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDate.Location = new System.Drawing.Point(138, 3);
			this.btnDate.Name = "btnDate";
			this.btnDate.Size = new System.Drawing.Size(129, 22);
			this.btnDate.TabIndex = 6;
			this.btnDate.Text = "<DATE>";
			this.btnDate.UseVisualStyleBackColor = true;
			this.btnDate.Click += new System.EventHandler(this.btnDate_Click);
			// 
			// txtOutputPath
			// 
			this.txtOutputPath.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtOutputPath.Location = new System.Drawing.Point(9, 19);
			this.txtOutputPath.Name = "txtOutputPath";
			this.txtOutputPath.Size = new System.Drawing.Size(237, 20);
			this.txtOutputPath.TabIndex = 1;
			this.txtOutputPath.TextChanged += new System.EventHandler(this.txtOutputPath_TextChanged);
			// 
			// btnBrowseBasePath
			// 
			this.btnBrowseBasePath.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowseBasePath.Location = new System.Drawing.Point(252, 19);
			this.btnBrowseBasePath.Name = "btnBrowseBasePath";
			this.btnBrowseBasePath.Size = new System.Drawing.Size(24, 20);
			this.btnBrowseBasePath.TabIndex = 6;
			this.btnBrowseBasePath.Text = "...";
			this.btnBrowseBasePath.UseVisualStyleBackColor = true;
			this.btnBrowseBasePath.Click += new System.EventHandler(this.btnBrowseBasePath_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox5.Controls.Add(this.rbNoOverwrite);
			this.groupBox5.Controls.Add(this.rbOverwrite);
			this.groupBox5.Location = new System.Drawing.Point(4, 328);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(282, 69);
			this.groupBox5.TabIndex = 11;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Overwrite behaviour";
			// 
			// rbNoOverwrite
			// 
			this.rbNoOverwrite.AutoSize = true;
			this.rbNoOverwrite.Location = new System.Drawing.Point(6, 42);
			this.rbNoOverwrite.Name = "rbNoOverwrite";
			this.rbNoOverwrite.Size = new System.Drawing.Size(103, 17);
			this.rbNoOverwrite.TabIndex = 1;
			this.rbNoOverwrite.Text = "Do not overwrite";
			this.rbNoOverwrite.UseVisualStyleBackColor = true;
			this.rbNoOverwrite.CheckedChanged += new System.EventHandler(this.rbNoOverwrite_CheckedChanged);
			// 
			// rbOverwrite
			// 
			this.rbOverwrite.AutoSize = true;
			this.rbOverwrite.Checked = true;
			this.rbOverwrite.Location = new System.Drawing.Point(6, 19);
			this.rbOverwrite.Name = "rbOverwrite";
			this.rbOverwrite.Size = new System.Drawing.Size(129, 17);
			this.rbOverwrite.TabIndex = 0;
			this.rbOverwrite.TabStop = true;
			this.rbOverwrite.Text = "Overwrite existing files";
			this.rbOverwrite.UseVisualStyleBackColor = true;
			this.rbOverwrite.CheckedChanged += new System.EventHandler(this.rbOverwrite_CheckedChanged);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageCommon);
			this.tabControl.Controls.Add(this.tabPageData);
			this.tabControl.Controls.Add(this.tabPageText);
			this.tabControl.Controls.Add(this.tabPageImages);
			this.tabControl.Controls.Add(this.tabPagePdf);
			this.tabControl.Controls.Add(this.tabPageWiring);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(303, 618);
			this.tabControl.TabIndex = 0;
			// 
			// tabPageText
			// 
			this.tabPageText.Controls.Add(this.panel5);
			this.tabPageText.Location = new System.Drawing.Point(4, 22);
			this.tabPageText.Name = "tabPageText";
			this.tabPageText.Size = new System.Drawing.Size(295, 592);
			this.tabPageText.TabIndex = 4;
			this.tabPageText.Text = "Text";
			this.tabPageText.UseVisualStyleBackColor = true;
			// 
			// panel5
			// 
			this.panel5.AutoScroll = true;
			this.panel5.Controls.Add(this.grpTextFormat);
			this.panel5.Controls.Add(this.chkIncludeDocTypes);
			this.panel5.Controls.Add(this.cbFieldNames);
			this.panel5.Controls.Add(this.lblAddFieldNames);
			this.panel5.Controls.Add(this.cbEncloseText);
			this.panel5.Controls.Add(this.lblEncloseText);
			this.panel5.Controls.Add(this.cbSeparator);
			this.panel5.Controls.Add(this.lblFieldSeparator);
			this.panel5.Controls.Add(this.chkWriteText);
			this.panel5.Controls.Add(this.ctlTextFilename);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(295, 592);
			this.panel5.TabIndex = 9;
			// 
			// grpTextFormat
			// 
			this.grpTextFormat.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.grpTextFormat.Controls.Add(this.rbOneFileDocText);
			this.grpTextFormat.Controls.Add(this.rbOneFileText);
			this.grpTextFormat.Location = new System.Drawing.Point(3, 36);
			this.grpTextFormat.Name = "grpTextFormat";
			this.grpTextFormat.Size = new System.Drawing.Size(286, 70);
			this.grpTextFormat.TabIndex = 17;
			this.grpTextFormat.TabStop = false;
			this.grpTextFormat.Text = "Format";
			// 
			// rbOneFileDocText
			// 
			this.rbOneFileDocText.AutoSize = true;
			this.rbOneFileDocText.Location = new System.Drawing.Point(6, 42);
			this.rbOneFileDocText.Name = "rbOneFileDocText";
			this.rbOneFileDocText.Size = new System.Drawing.Size(153, 17);
			this.rbOneFileDocText.TabIndex = 1;
			this.rbOneFileDocText.Text = "One file for each document";
			this.rbOneFileDocText.UseVisualStyleBackColor = true;
			this.rbOneFileDocText.CheckedChanged += new System.EventHandler(this.rbOneFileDocText_CheckedChanged);
			// 
			// rbOneFileText
			// 
			this.rbOneFileText.AutoSize = true;
			this.rbOneFileText.Checked = true;
			this.rbOneFileText.Location = new System.Drawing.Point(6, 19);
			this.rbOneFileText.Name = "rbOneFileText";
			this.rbOneFileText.Size = new System.Drawing.Size(155, 17);
			this.rbOneFileText.TabIndex = 0;
			this.rbOneFileText.TabStop = true;
			this.rbOneFileText.Text = "One file for the whole batch";
			this.rbOneFileText.UseVisualStyleBackColor = true;
			this.rbOneFileText.CheckedChanged += new System.EventHandler(this.rbOneFileText_CheckedChanged);
			// 
			// chkIncludeDocTypes
			// 
			this.chkIncludeDocTypes.AutoSize = true;
			this.chkIncludeDocTypes.Location = new System.Drawing.Point(3, 397);
			this.chkIncludeDocTypes.Name = "chkIncludeDocTypes";
			this.chkIncludeDocTypes.Size = new System.Drawing.Size(188, 17);
			this.chkIncludeDocTypes.TabIndex = 16;
			this.chkIncludeDocTypes.Text = "Add document type as first column";
			this.chkIncludeDocTypes.UseVisualStyleBackColor = true;
			this.chkIncludeDocTypes.CheckedChanged += new System.EventHandler(this.chkIncludeDocTypes_CheckedChanged);
			// 
			// cbFieldNames
			// 
			this.cbFieldNames.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cbFieldNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFieldNames.FormattingEnabled = true;
			this.cbFieldNames.Items.AddRange(new object[] {
            "no",
            "as column headers",
            "in front of each value"});
			this.cbFieldNames.Location = new System.Drawing.Point(94, 360);
			this.cbFieldNames.Name = "cbFieldNames";
			this.cbFieldNames.Size = new System.Drawing.Size(195, 21);
			this.cbFieldNames.TabIndex = 15;
			this.cbFieldNames.SelectedIndexChanged += new System.EventHandler(this.cbFieldNames_SelectedIndexChanged);
			// 
			// lblAddFieldNames
			// 
			this.lblAddFieldNames.AutoSize = true;
			this.lblAddFieldNames.Location = new System.Drawing.Point(0, 363);
			this.lblAddFieldNames.Name = "lblAddFieldNames";
			this.lblAddFieldNames.Size = new System.Drawing.Size(85, 13);
			this.lblAddFieldNames.TabIndex = 14;
			this.lblAddFieldNames.Text = "Add field names:";
			// 
			// cbEncloseText
			// 
			this.cbEncloseText.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cbEncloseText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbEncloseText.FormattingEnabled = true;
			this.cbEncloseText.Items.AddRange(new object[] {
            "no",
            "with quotation marks (\")",
            "with single quotation marks (\')"});
			this.cbEncloseText.Location = new System.Drawing.Point(94, 333);
			this.cbEncloseText.Name = "cbEncloseText";
			this.cbEncloseText.Size = new System.Drawing.Size(195, 21);
			this.cbEncloseText.TabIndex = 13;
			this.cbEncloseText.SelectedIndexChanged += new System.EventHandler(this.cbEncloseText_SelectedIndexChanged);
			// 
			// lblEncloseText
			// 
			this.lblEncloseText.AutoSize = true;
			this.lblEncloseText.Location = new System.Drawing.Point(0, 336);
			this.lblEncloseText.Name = "lblEncloseText";
			this.lblEncloseText.Size = new System.Drawing.Size(71, 13);
			this.lblEncloseText.TabIndex = 12;
			this.lblEncloseText.Text = "Enclose text: ";
			// 
			// cbSeparator
			// 
			this.cbSeparator.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSeparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSeparator.FormattingEnabled = true;
			this.cbSeparator.Items.AddRange(new object[] {
            "Comma (,)",
            "Semicolon (;)",
            "TAB",
            "Pipe (|)"});
			this.cbSeparator.Location = new System.Drawing.Point(94, 306);
			this.cbSeparator.Name = "cbSeparator";
			this.cbSeparator.Size = new System.Drawing.Size(195, 21);
			this.cbSeparator.TabIndex = 11;
			this.cbSeparator.SelectedIndexChanged += new System.EventHandler(this.cbSeparator_SelectedIndexChanged);
			// 
			// lblFieldSeparator
			// 
			this.lblFieldSeparator.AutoSize = true;
			this.lblFieldSeparator.Location = new System.Drawing.Point(0, 309);
			this.lblFieldSeparator.Name = "lblFieldSeparator";
			this.lblFieldSeparator.Size = new System.Drawing.Size(79, 13);
			this.lblFieldSeparator.TabIndex = 10;
			this.lblFieldSeparator.Text = "Field separator:";
			// 
			// chkWriteText
			// 
			this.chkWriteText.AutoSize = true;
			this.chkWriteText.Checked = true;
			this.chkWriteText.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkWriteText.Location = new System.Drawing.Point(3, 13);
			this.chkWriteText.Name = "chkWriteText";
			this.chkWriteText.Size = new System.Drawing.Size(92, 17);
			this.chkWriteText.TabIndex = 9;
			this.chkWriteText.Text = "Write text files";
			this.chkWriteText.UseVisualStyleBackColor = true;
			this.chkWriteText.CheckedChanged += new System.EventHandler(this.chkWriteText_CheckedChanged);
			// 
			// ctlTextFilename
			// 
			this.ctlTextFilename.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ctlTextFilename.DateEnabled = true;
			this.ctlTextFilename.DoctypeEnabled = true;
			this.ctlTextFilename.Filename = "";
			this.ctlTextFilename.ImagenameEnabled = true;
			this.ctlTextFilename.Location = new System.Drawing.Point(3, 112);
			this.ctlTextFilename.Name = "ctlTextFilename";
			this.ctlTextFilename.NameEnabled = true;
			this.ctlTextFilename.NumberEnabled = true;
			this.ctlTextFilename.Size = new System.Drawing.Size(286, 189);
			this.ctlTextFilename.TabIndex = 8;
			this.ctlTextFilename.TimeEnabled = true;
			// 
			// tabPageWiring
			// 
			this.tabPageWiring.Controls.Add(this.argumentsControl);
			this.tabPageWiring.Location = new System.Drawing.Point(4, 22);
			this.tabPageWiring.Name = "tabPageWiring";
			this.tabPageWiring.Size = new System.Drawing.Size(295, 592);
			this.tabPageWiring.TabIndex = 5;
			this.tabPageWiring.Text = "Wiring";
			this.tabPageWiring.UseVisualStyleBackColor = true;
			// 
			// argumentsControl
			// 
			this.argumentsControl.AutoScroll = true;
			this.argumentsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.argumentsControl.Location = new System.Drawing.Point(0, 0);
			this.argumentsControl.Name = "argumentsControl";
			this.argumentsControl.Size = new System.Drawing.Size(295, 592);
			this.argumentsControl.TabIndex = 0;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Location = new System.Drawing.Point(3, 298);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(286, 75);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Data Modification";
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(6, 19);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(159, 17);
			this.checkBox1.TabIndex = 2;
			this.checkBox1.Text = "Apply an XSL transformation";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Enabled = false;
			this.textBox1.Location = new System.Drawing.Point(52, 42);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(189, 20);
			this.textBox1.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(5, 45);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(46, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "XSL file:";
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Enabled = false;
			this.button1.Location = new System.Drawing.Point(250, 42);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(24, 20);
			this.button1.TabIndex = 5;
			this.button1.Text = "...";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// checkBox2
			// 
			this.checkBox2.AutoSize = true;
			this.checkBox2.Checked = true;
			this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox2.Location = new System.Drawing.Point(3, 13);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(75, 17);
			this.checkBox2.TabIndex = 9;
			this.checkBox2.Text = "Write data";
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.radioButton1);
			this.groupBox3.Controls.Add(this.radioButton2);
			this.groupBox3.Location = new System.Drawing.Point(3, 36);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(286, 70);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Format";
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new System.Drawing.Point(6, 42);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(151, 17);
			this.radioButton1.TabIndex = 1;
			this.radioButton1.Text = "one file for each document";
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Checked = true;
			this.radioButton2.Location = new System.Drawing.Point(6, 19);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(59, 17);
			this.radioButton2.TabIndex = 0;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "one file";
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// fileSpecificationControl1
			// 
			this.fileSpecificationControl1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.fileSpecificationControl1.DateEnabled = true;
			this.fileSpecificationControl1.DoctypeEnabled = true;
			this.fileSpecificationControl1.Filename = "";
			this.fileSpecificationControl1.ImagenameEnabled = true;
			this.fileSpecificationControl1.Location = new System.Drawing.Point(3, 112);
			this.fileSpecificationControl1.Name = "fileSpecificationControl1";
			this.fileSpecificationControl1.NameEnabled = true;
			this.fileSpecificationControl1.NumberEnabled = true;
			this.fileSpecificationControl1.Size = new System.Drawing.Size(286, 189);
			this.fileSpecificationControl1.TabIndex = 8;
			this.fileSpecificationControl1.TimeEnabled = true;
			// 
			// FileWriterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Name = "FileWriterControl";
			this.Size = new System.Drawing.Size(303, 618);
			this.tabPagePdf.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabPageImages.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.grpExtractionResult.ResumeLayout(false);
			this.grpExtractionResult.PerformLayout();
			this.grpFormatImages.ResumeLayout(false);
			this.grpFormatImages.PerformLayout();
			this.tabPageData.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.grpXsl.ResumeLayout(false);
			this.grpXsl.PerformLayout();
			this.grpDataFormat.ResumeLayout(false);
			this.grpDataFormat.PerformLayout();
			this.tabPageCommon.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tabPageText.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.grpTextFormat.ResumeLayout(false);
			this.grpTextFormat.PerformLayout();
			this.tabPageWiring.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
