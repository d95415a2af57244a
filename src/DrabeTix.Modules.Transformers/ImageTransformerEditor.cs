/*
 * A Windows Forms editor for the image transformer's settings. Configure first runs
 * MigrateOldSettings on the given object, keeps it in a field and copies its values into the
 * controls. From then on each change handler writes straight into that same object, so there is no
 * separate working copy. Save sets a standard imaging file name for non-custom modes and hands
 * back the edited instance. MigrateOldSettings turns a stored profile file name into an imaging
 * mode and passes the country list through the OCR configuration's Migrate. The Wiring tab is
 * dropped when wiring is disabled in the system configuration.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Runtime;
using System.Drawing;
using DrabeTix.Modules.Engines.Info;
using DrabeTix.Splitter;
using System.ComponentModel;
using RsoApi;

namespace DrabeTix.Modules.Transformers
{
	/// <summary>
	/// A host reaches this editor through Configure, Save and Validate.
	/// </summary>
	public class ImageTransformerEditor : System.Windows.Forms.UserControl, DrabeTix.Runtime.IComponentDesigner
	{
		/// <summary>
		/// The single settings instance shared by Configure, every change handler, argumentsControl
		/// and Save; it stays null until Configure runs.
		/// </summary>
		private ImageTransformerSettings settings;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton rbBinary;
		private System.Windows.Forms.RadioButton rbNothing;
		private System.Windows.Forms.RadioButton rbCustom;
		private System.Windows.Forms.CheckBox cbBackupImage;
		private System.Windows.Forms.CheckBox cbCreateUprightImage;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtCustomRspFile;
		private System.Windows.Forms.Label lblCustom;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPageWiring;
		/// <summary>
		/// Receives, in Configure, the same settings object that the General tab's controls write
		/// into.
		/// </summary>
		private DrabeTix.Data.Xml.WiringControl argumentsControl;
		private System.Windows.Forms.Label labelStopSplit;
		private System.Windows.Forms.NumericUpDown stopSplitPageNo;
		private System.Windows.Forms.CheckBox cbOnErrorUseSurrogateImage;
		private System.Windows.Forms.CheckBox cbIsUprightImage;
        private MultiLanguageSelectionControl multiLanguageSelectionControl1;
		private System.Windows.Forms.Label labelCountry;
		private System.Windows.Forms.Label labelSplitLastPages;
		private System.Windows.Forms.NumericUpDown splitLastPages;
        private System.Windows.Forms.Label labelLastPages2;

		public ImageTransformerEditor()
		{
			InitializeComponent();

			// Removing the page only detaches it from the tab strip; the page and its controls
			// stay alive as fields.
			if (!SystemConfiguration.WiringEnabled)
			{
				tabControl1.TabPages.Remove(tabPageWiring);
			}
		}

		#region IComponentEditor Members

		/// <summary>
		/// Save returns the settings field set here, so Configure has to run before Save and before
		/// any control is changed by the user.
		/// </summary>
		public void Configure(object settingsObj, SettingsContext context)
		{
			// Settings must be assigned before any control is set, because setting a control
			// raises its change handler, which writes into settings.
			settings = MigrateOldSettings((ImageTransformerSettings)settingsObj);

            multiLanguageSelectionControl1.AllLanguages = new System.Collections.Generic.List<Language>(LanguageKnowledge.Instance.GetSupportedLanguages());

			// An empty country list gets the default language before binding, so the selector
			// always starts with at least one language.
			if (settings.Countries.Count == 0)
				settings.Countries.Add(RsoApi.LanguageKnowledge.Instance.GetDefaultLanguage());

			multiLanguageSelectionControl1.SelectedLanguages = settings.Countries;

			cbBackupImage.Checked               = settings.BackupImageBeforeSplit;
			cbCreateUprightImage.Checked        = settings.CreateUprightImage;
			cbIsUprightImage.Checked            = settings.IsUprightImage;
			// NumericUpDown throws if the value lies outside 0 to 9999, so the stored page limits
			// must stay in that range.
			stopSplitPageNo.Value               = settings.StopSplitPage;
			splitLastPages.Value                = settings.SplitLastPages;
			cbOnErrorUseSurrogateImage.Checked  = settings.OnErrorUseSurrogateImage;
			
			// Each case sets all three radio buttons, the Select button and the text box for the
			// stored mode; only the custom case shows IppFile. A mode outside these three leaves
			// the controls unchanged.
			switch (settings.IppMode)
			{
				case ImagingMode.IPP_NO:
					rbBinary.Checked = false;
					rbCustom.Checked = false;
					rbNothing.Checked = true;
					btnSelect.Enabled = false;
					txtCustomRspFile.Text = String.Empty;
					break;
                case ImagingMode.IPP_BIN:
					rbBinary.Checked = true;
					rbCustom.Checked = false;
					rbNothing.Checked = false;
					btnSelect.Enabled = false;
					txtCustomRspFile.Text = String.Empty;
					break;
                case ImagingMode.IPP_CUSTOM:
					rbBinary.Checked = false;
					rbCustom.Checked = true;
					rbNothing.Checked = false;
					btnSelect.Enabled = true;
					txtCustomRspFile.Text = settings.IppFile;
					break;
			}

			// Assigned even when the Wiring tab was removed in the constructor.
			argumentsControl.Settings = settings;
		}

		/// <summary>
		/// Migrates in place and returns the same instance. An IppFile equal to the standard
		/// project name marks settings as already migrated, so the block is skipped.
		/// </summary>
		public static ImageTransformerSettings MigrateOldSettings(ImageTransformerSettings actSettings)
		{
			// For example, IppFile "UprightBinImage.rsp" becomes IPP_BIN and is then replaced by
			// the standard name, while "profile.rsp" becomes IPP_CUSTOM and keeps its name, so
			// Configure later shows it in the custom text box.
			if (actSettings.IppFile != SplitterHelper.StdRecoStarProjectName)
			{
				switch(actSettings.IppFile)
				{
					case "LoadBinaryImageOperator.rsp":
					case "UprightBinImage.rsp":
						actSettings.IppMode = ImagingMode.IPP_BIN;
						break;
					case "imgNoImaging.rsp":
						actSettings.IppMode = ImagingMode.IPP_NO;
						break;
					default:
						// Any other non-empty file name is taken as a custom profile; an empty
						// name means no imaging.
						if (actSettings.IppFile.Length > 0)
						{
							actSettings.IppMode = ImagingMode.IPP_CUSTOM;
						}
						else
						{
							actSettings.IppMode = ImagingMode.IPP_NO;
						}
						break;
				}
				// Non-custom modes get the standard project name, so a later call skips the
				// mapping and the call is idempotent.
				if (actSettings.IppMode != ImagingMode.IPP_CUSTOM)
				{
					actSettings.IppFile = SplitterHelper.StdRecoStarProjectName;
				}
			}

			// The using block disposes the OCR configuration object once the country list has been
			// migrated.
			using (OcrEngineConfigurationRecostar ocrConfig = new OcrEngineConfigurationRecostar())
			{
				System.Collections.Generic.List<Language> newCountries = ocrConfig.Migrate(actSettings.Countries);
				// Reference comparison: Countries is replaced only when Migrate returns a
				// different list instance.
				if (actSettings.Countries != newCountries)
				{
					actSettings.Countries = ocrConfig.Migrate(actSettings.Countries);
				}
			}

			return actSettings;
		}

		/// <summary>
		/// Returns the same instance the handlers have edited live; a mode other than custom
		/// gets the standard project name, as MigrateOldSettings gives it, so that the custom
		/// path left from an earlier choice does not bring the custom mode back on load.
		/// </summary>
		public object Save()
		{
			if (settings.IppMode != ImagingMode.IPP_CUSTOM)
			{
				settings.IppFile = SplitterHelper.StdRecoStarProjectName;
			}
			return settings;
		}

		#endregion

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			// RestoreDirectory puts the process's current directory back after the dialog closes,
			// so browsing here does not move it.
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.RestoreDirectory = true;
			
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				txtCustomRspFile.Text = ofd.FileName;
				// On cancel, IppFile keeps its previous value.
				settings.IppFile = txtCustomRspFile.Text;
			}
		}

		private void rbBinary_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.IppMode = ImagingMode.IPP_BIN;
			btnSelect.Enabled = false;
			// Only the text box is cleared; IppFile is left as it was.
			txtCustomRspFile.Text = String.Empty;
		}

		private void rbNothing_CheckedChanged(object sender, System.EventArgs e)
		{
			// As in the binary case, IppFile is not touched here; Save later replaces a leftover
			// custom path with the standard project name.
			settings.IppMode = ImagingMode.IPP_NO;
			btnSelect.Enabled = false;
			txtCustomRspFile.Text = String.Empty;
		}

		private void rbCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.IppMode = ImagingMode.IPP_CUSTOM;
			// The previous path stays in IppFile until the settings are saved in another mode, so
			// switching back to custom before that keeps it.
			btnSelect.Enabled = true;
		}

		private void cbBackupImage_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each check box mirrors its Checked state straight into the matching settings flag,
			// so nothing needs collecting at Save time.
			settings.BackupImageBeforeSplit = cbBackupImage.Checked;
		}

		private void cbCreateUprightImage_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.CreateUprightImage = cbCreateUprightImage.Checked;
		}

		private void cbIsUprightImage_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.IsUprightImage = cbIsUprightImage.Checked;
		}

		private void cbOnErrorUseSurrogateImage_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.OnErrorUseSurrogateImage = cbOnErrorUseSurrogateImage.Checked;
		}

		/// <summary>
		/// Lets outside code switch to no image processing; going through the radio button keeps
		/// the control and IppMode in step.
		/// </summary>
		public void noIPP()
		{
			// Raises rbNothing_CheckedChanged, which sets NoImaging mode.
			rbNothing.Checked = true;
		}

		private void stopSplitPageNo_ValueChanged(object sender, System.EventArgs e)
		{
			// The control's range ends at 9999, so the cast from decimal to int cannot overflow.
			settings.StopSplitPage = (int)stopSplitPageNo.Value;
		}

		private void splitLastPages_ValueChanged(object sender, System.EventArgs e)
		{
			settings.SplitLastPages = (int)splitLastPages.Value;
		}

		private void multiLanguageSelectionControl1_SelectionChanged(object sender, LanguagesEventArgs e)
		{
			// Replaces the list with the one carried by the event.
			settings.Countries = e.Languages;
		}

		/// <summary>
		/// The designer container is disposed only on an explicit Dispose, not during finalization;
		/// the base call then handles the control's own disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer Code

		/// <summary>
		/// Builds the control tree and attaches the change handlers. It sets no Checked or Value,
		/// so no handler fires here while settings is still null. The 9999 maximum on both page
		/// fields is the limit that the values loaded in Configure must stay within.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbBinary = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtCustomRspFile = new System.Windows.Forms.TextBox();
			this.lblCustom = new System.Windows.Forms.Label();
			this.btnSelect = new System.Windows.Forms.Button();
			this.rbCustom = new System.Windows.Forms.RadioButton();
			this.rbNothing = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.labelLastPages2 = new System.Windows.Forms.Label();
			this.splitLastPages = new System.Windows.Forms.NumericUpDown();
			this.labelSplitLastPages = new System.Windows.Forms.Label();
            this.multiLanguageSelectionControl1 = new RsoApi.MultiLanguageSelectionControl();
			this.labelCountry = new System.Windows.Forms.Label();
			this.cbIsUprightImage = new System.Windows.Forms.CheckBox();
			this.cbOnErrorUseSurrogateImage = new System.Windows.Forms.CheckBox();
			this.stopSplitPageNo = new System.Windows.Forms.NumericUpDown();
			this.labelStopSplit = new System.Windows.Forms.Label();
			this.cbCreateUprightImage = new System.Windows.Forms.CheckBox();
			this.cbBackupImage = new System.Windows.Forms.CheckBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.tabPageWiring = new System.Windows.Forms.TabPage();
			this.argumentsControl = new DrabeTix.Data.Xml.WiringControl();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitLastPages)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stopSplitPageNo)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageWiring.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbBinary
			// 
			this.rbBinary.AutoSize = true;
			this.rbBinary.Location = new System.Drawing.Point(20, 19);
			this.rbBinary.Name = "rbBinary";
			this.rbBinary.Size = new System.Drawing.Size(105, 17);
			this.rbBinary.TabIndex = 1;
			this.rbBinary.TabStop = true;
			this.rbBinary.Text = "Convert to binary";
			this.rbBinary.UseVisualStyleBackColor = true;
			this.rbBinary.CheckedChanged += new System.EventHandler(this.rbBinary_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox1.Controls.Add(this.txtCustomRspFile);
			this.groupBox1.Controls.Add(this.lblCustom);
			this.groupBox1.Controls.Add(this.btnSelect);
			this.groupBox1.Controls.Add(this.rbCustom);
			this.groupBox1.Controls.Add(this.rbNothing);
			this.groupBox1.Controls.Add(this.rbBinary);
			this.groupBox1.Location = new System.Drawing.Point(5, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(253, 116);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Image processing mode";
			// 
			// txtCustomRspFile
			// 
			this.txtCustomRspFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCustomRspFile.Location = new System.Drawing.Point(95, 84);
			this.txtCustomRspFile.Name = "txtCustomRspFile";
			this.txtCustomRspFile.ReadOnly = true;
			this.txtCustomRspFile.Size = new System.Drawing.Size(118, 20);
			this.txtCustomRspFile.TabIndex = 6;
			// 
			// lblCustom
			// 
			this.lblCustom.AutoSize = true;
			this.lblCustom.Location = new System.Drawing.Point(95, 96);
			this.lblCustom.Name = "lblCustom";
			this.lblCustom.Size = new System.Drawing.Size(0, 13);
			this.lblCustom.TabIndex = 5;
			// 
			// btnSelect
			// 
			this.btnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelect.Location = new System.Drawing.Point(219, 82);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(25, 23);
			this.btnSelect.TabIndex = 4;
			this.btnSelect.Text = "...";
			this.btnSelect.UseVisualStyleBackColor = true;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// rbCustom
			// 
			this.rbCustom.AutoSize = true;
			this.rbCustom.Location = new System.Drawing.Point(20, 85);
			this.rbCustom.Name = "rbCustom";
			this.rbCustom.Size = new System.Drawing.Size(69, 17);
			this.rbCustom.TabIndex = 3;
			this.rbCustom.TabStop = true;
			this.rbCustom.Text = "Custom...";
			this.rbCustom.UseVisualStyleBackColor = true;
			this.rbCustom.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
			// 
			// rbNothing
			// 
			this.rbNothing.AutoSize = true;
			this.rbNothing.Location = new System.Drawing.Point(20, 53);
			this.rbNothing.Name = "rbNothing";
			this.rbNothing.Size = new System.Drawing.Size(124, 17);
			this.rbNothing.TabIndex = 2;
			this.rbNothing.TabStop = true;
			this.rbNothing.Text = "No image processing";
			this.rbNothing.UseVisualStyleBackColor = true;
			this.rbNothing.CheckedChanged += new System.EventHandler(this.rbNothing_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox2.Controls.Add(this.labelLastPages2);
			this.groupBox2.Controls.Add(this.splitLastPages);
			this.groupBox2.Controls.Add(this.labelSplitLastPages);
			this.groupBox2.Controls.Add(this.multiLanguageSelectionControl1);
			this.groupBox2.Controls.Add(this.labelCountry);
			this.groupBox2.Controls.Add(this.cbIsUprightImage);
			this.groupBox2.Controls.Add(this.cbOnErrorUseSurrogateImage);
			this.groupBox2.Controls.Add(this.stopSplitPageNo);
			this.groupBox2.Controls.Add(this.labelStopSplit);
			this.groupBox2.Controls.Add(this.cbCreateUprightImage);
			this.groupBox2.Controls.Add(this.cbBackupImage);
			this.groupBox2.Location = new System.Drawing.Point(5, 128);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(253, 224);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Advanced splitting options";
			// 
			// labelLastPages2
			// 
			this.labelLastPages2.AutoSize = true;
			this.labelLastPages2.Location = new System.Drawing.Point(153, 192);
			this.labelLastPages2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelLastPages2.Name = "labelLastPages2";
			this.labelLastPages2.Size = new System.Drawing.Size(36, 13);
			this.labelLastPages2.TabIndex = 11;
			this.labelLastPages2.Text = "pages";
			// 
			// splitLastPages
			// 
			this.splitLastPages.Location = new System.Drawing.Point(90, 190);
			this.splitLastPages.Margin = new System.Windows.Forms.Padding(2);
			this.splitLastPages.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.splitLastPages.MinimumSize = new System.Drawing.Size(53, 0);
			this.splitLastPages.Name = "splitLastPages";
			this.splitLastPages.Size = new System.Drawing.Size(53, 20);
			this.splitLastPages.TabIndex = 10;
			this.splitLastPages.ValueChanged += new System.EventHandler(this.splitLastPages_ValueChanged);
			// 
			// labelSplitLastPages
			// 
			this.labelSplitLastPages.AutoSize = true;
			this.labelSplitLastPages.Location = new System.Drawing.Point(17, 192);
			this.labelSplitLastPages.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelSplitLastPages.Name = "labelSplitLastPages";
			this.labelSplitLastPages.Size = new System.Drawing.Size(46, 13);
			this.labelSplitLastPages.TabIndex = 9;
			this.labelSplitLastPages.Text = "&Split last";
			// 
			// multiLanguageSelectionControl1
			// 
			this.multiLanguageSelectionControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.multiLanguageSelectionControl1.Location = new System.Drawing.Point(95, 49);
			this.multiLanguageSelectionControl1.Name = "multiLanguageSelectionControl1";
			this.multiLanguageSelectionControl1.SelectedLanguages = null;
			this.multiLanguageSelectionControl1.Size = new System.Drawing.Size(149, 25);
			this.multiLanguageSelectionControl1.TabIndex = 3;
			this.multiLanguageSelectionControl1.SelectionChanged += new System.EventHandler<RsoApi.LanguagesEventArgs>(this.multiLanguageSelectionControl1_SelectionChanged);
			// 
			// labelCountry
			// 
			this.labelCountry.AutoSize = true;
			this.labelCountry.Location = new System.Drawing.Point(17, 52);
			this.labelCountry.Name = "labelCountry";
			this.labelCountry.Size = new System.Drawing.Size(54, 13);
			this.labelCountry.TabIndex = 2;
			this.labelCountry.Text = "Countries:";
			// 
			// cbIsUprightImage
			// 
			this.cbIsUprightImage.AutoSize = true;
			this.cbIsUprightImage.Location = new System.Drawing.Point(20, 92);
			this.cbIsUprightImage.Name = "cbIsUprightImage";
			this.cbIsUprightImage.Size = new System.Drawing.Size(129, 17);
			this.cbIsUprightImage.TabIndex = 8;
			this.cbIsUprightImage.Text = "Input image is upright ";
			this.cbIsUprightImage.UseVisualStyleBackColor = true;
			this.cbIsUprightImage.CheckedChanged += new System.EventHandler(this.cbIsUprightImage_CheckedChanged);
			// 
			// cbOnErrorUseSurrogateImage
			// 
			this.cbOnErrorUseSurrogateImage.AutoSize = true;
			this.cbOnErrorUseSurrogateImage.Location = new System.Drawing.Point(20, 138);
			this.cbOnErrorUseSurrogateImage.Name = "cbOnErrorUseSurrogateImage";
			this.cbOnErrorUseSurrogateImage.Size = new System.Drawing.Size(169, 17);
			this.cbOnErrorUseSurrogateImage.TabIndex = 7;
			this.cbOnErrorUseSurrogateImage.Text = "Use surrogate on splitting error";
			this.cbOnErrorUseSurrogateImage.UseVisualStyleBackColor = true;
			this.cbOnErrorUseSurrogateImage.CheckedChanged += new System.EventHandler(this.cbOnErrorUseSurrogateImage_CheckedChanged);
			// 
			// stopSplitPageNo
			// 
			this.stopSplitPageNo.Location = new System.Drawing.Point(191, 165);
			this.stopSplitPageNo.Margin = new System.Windows.Forms.Padding(2);
			this.stopSplitPageNo.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.stopSplitPageNo.MinimumSize = new System.Drawing.Size(53, 0);
			this.stopSplitPageNo.Name = "stopSplitPageNo";
			this.stopSplitPageNo.Size = new System.Drawing.Size(53, 20);
			this.stopSplitPageNo.TabIndex = 6;
			this.stopSplitPageNo.ValueChanged += new System.EventHandler(this.stopSplitPageNo_ValueChanged);
			// 
			// labelStopSplit
			// 
			this.labelStopSplit.AutoSize = true;
			this.labelStopSplit.Location = new System.Drawing.Point(17, 167);
			this.labelStopSplit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelStopSplit.Name = "labelStopSplit";
			this.labelStopSplit.Size = new System.Drawing.Size(156, 13);
			this.labelStopSplit.TabIndex = 5;
			this.labelStopSplit.Text = "&Stop splitting after page number";
			// 
			// cbCreateUprightImage
			// 
			this.cbCreateUprightImage.AutoSize = true;
			this.cbCreateUprightImage.Location = new System.Drawing.Point(20, 19);
			this.cbCreateUprightImage.Name = "cbCreateUprightImage";
			this.cbCreateUprightImage.Size = new System.Drawing.Size(123, 17);
			this.cbCreateUprightImage.TabIndex = 4;
			this.cbCreateUprightImage.Text = "Create upright image";
			this.cbCreateUprightImage.UseVisualStyleBackColor = true;
			this.cbCreateUprightImage.CheckedChanged += new System.EventHandler(this.cbCreateUprightImage_CheckedChanged);
			// 
			// cbBackupImage
			// 
			this.cbBackupImage.AutoSize = true;
			this.cbBackupImage.Location = new System.Drawing.Point(20, 115);
			this.cbBackupImage.Name = "cbBackupImage";
			this.cbBackupImage.Size = new System.Drawing.Size(165, 17);
			this.cbBackupImage.TabIndex = 1;
			this.cbBackupImage.Text = "Backup image before splitting";
			this.cbBackupImage.UseVisualStyleBackColor = true;
			this.cbBackupImage.CheckedChanged += new System.EventHandler(this.cbBackupImage_CheckedChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageGeneral);
			this.tabControl1.Controls.Add(this.tabPageWiring);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Margin = new System.Windows.Forms.Padding(2);
			this.tabControl1.MinimumSize = new System.Drawing.Size(269, 338);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(269, 384);
			this.tabControl1.TabIndex = 2;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this.groupBox2);
			this.tabPageGeneral.Controls.Add(this.groupBox1);
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabPageGeneral.Margin = new System.Windows.Forms.Padding(2);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Padding = new System.Windows.Forms.Padding(2);
			this.tabPageGeneral.Size = new System.Drawing.Size(261, 358);
			this.tabPageGeneral.TabIndex = 0;
			this.tabPageGeneral.Text = "General";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// tabPageWiring
			// 
			this.tabPageWiring.Controls.Add(this.argumentsControl);
			this.tabPageWiring.Location = new System.Drawing.Point(4, 22);
			this.tabPageWiring.Margin = new System.Windows.Forms.Padding(2);
			this.tabPageWiring.Name = "tabPageWiring";
			this.tabPageWiring.Padding = new System.Windows.Forms.Padding(2);
			this.tabPageWiring.Size = new System.Drawing.Size(261, 358);
			this.tabPageWiring.TabIndex = 1;
			this.tabPageWiring.Text = "Wiring";
			this.tabPageWiring.UseVisualStyleBackColor = true;
			// 
			// argumentsControl
			// 
			this.argumentsControl.AutoScroll = true;
			this.argumentsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.argumentsControl.Location = new System.Drawing.Point(2, 2);
			this.argumentsControl.Name = "argumentsControl";
			this.argumentsControl.Size = new System.Drawing.Size(257, 354);
			this.argumentsControl.TabIndex = 0;
			// 
			// ImageTransformerEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.tabControl1);
			this.Name = "ImageTransformerEditor";
			this.Size = new System.Drawing.Size(269, 384);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitLastPages)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stopSplitPageNo)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageWiring.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region IComponentDesigner Members

		/// <summary>
		/// Forwards to the inherited ContainerControl.Validate, which raises validation for the
		/// control losing focus and returns false if a Validating handler cancels it.
		/// </summary>
		bool IComponentDesigner.Validate()
		{
			return Validate();
		}

		#endregion
	}
}
