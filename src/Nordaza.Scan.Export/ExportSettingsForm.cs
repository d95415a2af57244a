/*
 * Shows a dialog that edits the ExportConfiguration given to the constructor. The constructor tags
 * each format radio with its EOutputFormat, fills a map from localized language names to language
 * identifiers, and loads the configuration into the controls through SetValues. Each radio's
 * CheckedChanged handler enables or disables the option groups for its format. m_ExportConfig is
 * written only in the OK handler, which reads the controls back and stores the two text PDF
 * formats as TIFF output plus OCR fields. The color slider converts between a 0..100 setting and
 * five ticks through ValueToTick and TickToValue.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for ExportSettingsForm.
	/// </summary>
	[ComVisible( false )]
	internal class ExportSettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxOcrOptions;
		private System.Windows.Forms.CheckBox checkBoxUseExtensions;
		private System.Windows.Forms.ComboBox comboBoxLanguages;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TrackBar trackBarColor;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.RadioButton radioPdfImage;
		private System.Windows.Forms.RadioButton radioButtonJPEG2000;
		private System.Windows.Forms.RadioButton radioButtonPDFText;
		private System.Windows.Forms.RadioButton radioButtonTIFF;
		private System.Windows.Forms.RadioButton radioButtonPDFAText;
		private System.Windows.Forms.RadioButton radioButtonTIFFJPEG;
		private System.Windows.Forms.RadioButton radioButtonPDFAImageBased;
		private System.Windows.Forms.GroupBox groupBoxFormat;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonDefault;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.CheckBox checkBoxMultipage;
		private System.Windows.Forms.CheckBox checkBoxTiffCompression;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Set once in the constructor. The TIFF handler and DisableOcrOptions read it, and
		/// buttonOK_Click writes it; Default and the radio handlers leave it unchanged.
		/// </summary>
		private ExportConfiguration m_ExportConfig;
		/// <summary>
		/// When true, the JPEG 2000 and TIFF+JPEG radios are disabled and TIFF is locked to
		/// multipage by its handler.
		/// </summary>
		private bool m_multipageOnly;
		/// <summary>
		/// Key is the localized display name shown in the combo box; value is the language
		/// identifier stored in OcrLanguage. OK looks up by key, and SetValues searches by value.
		/// </summary>
		private Dictionary<string, string> dictLanguages;
		/// <summary>
		/// Combined with 0x20000 in buttonHelp_Click to form the topic number passed to the help
		/// wrapper.
		/// </summary>
		private int m_nHelpID = 50001;


		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern IntPtr LoadLibrary(string str);

		/// <summary>
		/// The order of steps matters. InitializeComponent creates the controls, the tags are set,
		/// and dictLanguages is filled. Only then does SetValues run, because it needs both the
		/// tags and the dictionary.
		/// </summary>
		public ExportSettingsForm(ref ExportConfiguration config, bool multipageOnly)
		{
			InitializeComponent();

			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			this.m_ExportConfig = config;
			this.m_multipageOnly = multipageOnly;

			// In multipage-only mode the two formats that write single images are not selectable.
			if (this.m_multipageOnly)
			{
				this.radioButtonJPEG2000.Enabled = false;
				this.radioButtonTIFFJPEG.Enabled = false;
			}

			// Only the TIFF radio handler enables the LZW option; every other format leaves it off
			// and writes no compression on OK.
			this.checkBoxTiffCompression.Enabled = false;

			// Only the stored OutputFormat is compared here. Text PDF settings are stored as TIFF,
			// so this check alone does not disable the slider for them; the radio handlers that
			// SetValues triggers enable or disable the slider's group.
			this.trackBarColor.Enabled = !(this.m_ExportConfig.OutputFormat == EOutputFormat.OutputFormatPdfText);

			// These tags are the only link between a radio and its format. SetValues and
			// buttonOK_Click map in both directions by unboxing them.
			this.radioButtonTIFFJPEG.Tag = EOutputFormat.OutputFormatTiffAndJpeg;
			this.radioButtonTIFF.Tag = EOutputFormat.OutputFormatTiffOnly;
			this.radioButtonJPEG2000.Tag = EOutputFormat.OutputFormatJpeg2000;
			this.radioPdfImage.Tag = EOutputFormat.OutputFormatPdfImage;
			this.radioButtonPDFAImageBased.Tag = EOutputFormat.OutputFormatPdfAImage;
			this.radioButtonPDFText.Tag = EOutputFormat.OutputFormatPdfText;
			this.radioButtonPDFAText.Tag = EOutputFormat.OutputFormatPdfAText;
			Cursor.Current = Cursors.Default;
			
			// hold language format in a dictionary
			dictLanguages = new Dictionary<string, string>();
			// Must run before SetValues, which translates the stored language identifier back into
			// a display name.
			AddComboBoxItems();

			this.SetValues(this.m_ExportConfig);
		}

		/// <summary>
		/// Pushes a configuration into the controls without touching m_ExportConfig. The
		/// constructor calls it with the caller's configuration, and Default calls it with a fresh
		/// ExportConfiguration. CompressionColor must lie in 0..100 for ValueToTick.
		/// </summary>
		private void SetValues(ExportConfiguration config)
		{
			this.trackBarColor.Value = ValueToTick(this.trackBarColor, config.CompressionColor);
			this.checkBoxMultipage.Checked = config.Multipage;
			// Only LZW checks the box; every other compression style leaves it clear.
			if (config.TiffCompressionStyle == XImaging.EncodeTiff.Compression.TIFF_COMPRESSION_LZW)
			{
				this.checkBoxTiffCompression.Checked = true;
			}
			else
			{
				this.checkBoxTiffCompression.Checked = false;
			}

			RadioButton radio = null;
			// Every RadioButton in groupBoxFormat must carry an EOutputFormat Tag, or the unboxing
			// cast throws. This is why the constructor sets the tags before SetValues. Checking a
			// radio here runs its CheckedChanged handler, which sets the group enables; the OCR
			// options reach m_ExportConfig only on OK.
			foreach (Control c in this.groupBoxFormat.Controls)
			{
				radio = c as RadioButton;

				if (radio != null)
				{
					if (config.OutputFormat == (EOutputFormat)radio.Tag)
					{
						radio.Checked = true;
						break;
					}
				}
			}

			//ocr
			comboBoxLanguages.Text = "";
			// This is a linear reverse lookup by identifier, and the first matching entry wins.
			// For example, a stored "GERMAN" shows the localized German name from the resources.
			foreach(KeyValuePair<string, string> entry in dictLanguages)
			{
				if (entry.Value.Equals(config.OcrLanguage))
				{
					comboBoxLanguages.Text = entry.Key;
					break;
				}
			}
			// If no entry matches, the raw stored identifier is shown as typed text, so it can
			// still be edited and saved back on OK.
			if(comboBoxLanguages.Text.Length == 0)
			{
				comboBoxLanguages.Text = config.OcrLanguage;
			}
			// Only the exact string "on" checks the box; any other value, including null, clears
			// it.
			if(config.OcrLanguageExtension == "on")
				checkBoxUseExtensions.Checked = true;
			else
				checkBoxUseExtensions.Checked = false;

			// Text PDF formats are stored with OutputFormat set to TIFF and the real target in
			// OCROutputFormat. This second pass must run after the first so the text PDF radio
			// replaces the TIFF one. When OCROutputFormat matches no radio, the first pass's
			// choice stands.
			radio = null;
			foreach (Control c in this.groupBoxFormat.Controls)
			{
				radio = c as RadioButton;

				if (radio != null)
				{
					if (config.OCROutputFormat == (EOutputFormat)radio.Tag)
					{
						radio.Checked = true;
						return;
					 }
				}
			}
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

		/// <summary>
		/// Builds dictLanguages from the form's resource strings. The keys are what the user sees
		/// and types, and the values are identifiers written into OcrLanguage.
		/// </summary>
		private void AddComboBoxItems()
		{
			// A missing resource string (null key) or two equal display names make Add throw. The
			// remaining languages are then skipped, and the exception is only traced.
			try
			{
				ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportSettingsForm));
                
				dictLanguages.Add(resources.GetString("comboBoxLanguages.AZERBAIJANI_LATIN"), "AZERBAIJANI_LATIN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.BULGARIAN"), "BULGARIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.CROATIAN"), "CROATIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.CZECH"), "CZECH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.DANISH"), "DANISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.DUTCH"), "DUTCH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.ENGLISH"), "ENGLISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.ESTONIAN"), "ESTONIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.FINNISH"), "FINNISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.FRENCH"), "FRENCH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.GERMAN"), "GERMAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.GREEK"), "GREEK");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.HUNGARIAN"), "HUNGARIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.IRISH"), "IRISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.ITALIAN"), "ITALIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.LITHUANIAN"), "LITHUANIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.LUXEMBOURGISH"), "LUXEMBOURGISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.NORWEGIAN"), "NORWEGIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.POLISH"), "POLISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.PORTUGUESE"), "PORTUGUESE");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.RHAETO_ROMANIC"), "RHAETO_ROMANIC");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.ROMANIAN"), "ROMANIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.RUSSIAN"), "RUSSIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.SLOVAK"), "SLOVAK");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.SLOVENIAN"), "SLOVENIAN");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.SPANISH"), "SPANISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.SWEDISH"), "SWEDISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.TURKISH"), "TURKISH");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.UKRAINIAN"), "UKRAINIAN");

				// Only the entries added so far become list items.
				foreach (KeyValuePair<string, string> entry in dictLanguages)
				{
					comboBoxLanguages.Items.Add(entry.Key);
				}

				// These four are added only after the combo box is filled, so they are not offered
				// in the list. A stored value still shows its display name, and typing that name
				// is still recognised on OK.
				dictLanguages.Add(resources.GetString("comboBoxLanguages.CHINESE_SIMPLIFIED"), "CHINESE_SIMPLIFIED");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.CHINESE_TRADITIONAL"), "CHINESE_TRADITIONAL");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.JAPANESE"), "JAPANESE");
				dictLanguages.Add(resources.GetString("comboBoxLanguages.KOREAN"), "KOREAN");
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message,"2.LOGSEV");
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportSettingsForm));
            this.groupBoxOcrOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxUseExtensions = new System.Windows.Forms.CheckBox();
            this.comboBoxLanguages = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.trackBarColor = new System.Windows.Forms.TrackBar();
            this.radioPdfImage = new System.Windows.Forms.RadioButton();
            this.radioButtonJPEG2000 = new System.Windows.Forms.RadioButton();
            this.radioButtonPDFText = new System.Windows.Forms.RadioButton();
            this.radioButtonTIFF = new System.Windows.Forms.RadioButton();
            this.radioButtonPDFAText = new System.Windows.Forms.RadioButton();
            this.radioButtonTIFFJPEG = new System.Windows.Forms.RadioButton();
            this.radioButtonPDFAImageBased = new System.Windows.Forms.RadioButton();
            this.groupBoxFormat = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxTiffCompression = new System.Windows.Forms.CheckBox();
            this.checkBoxMultipage = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.groupBoxOcrOptions.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarColor)).BeginInit();
            this.groupBoxFormat.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxOcrOptions
            // 
            resources.ApplyResources(this.groupBoxOcrOptions, "groupBoxOcrOptions");
            this.groupBoxOcrOptions.Controls.Add(this.checkBoxUseExtensions);
            this.groupBoxOcrOptions.Controls.Add(this.comboBoxLanguages);
            this.groupBoxOcrOptions.Controls.Add(this.label1);
            this.groupBoxOcrOptions.Name = "groupBoxOcrOptions";
            this.groupBoxOcrOptions.TabStop = false;
            // 
            // checkBoxUseExtensions
            // 
            resources.ApplyResources(this.checkBoxUseExtensions, "checkBoxUseExtensions");
            this.checkBoxUseExtensions.Name = "checkBoxUseExtensions";
            this.checkBoxUseExtensions.UseVisualStyleBackColor = true;
            // 
            // comboBoxLanguages
            // 
            resources.ApplyResources(this.comboBoxLanguages, "comboBoxLanguages");
            this.comboBoxLanguages.FormattingEnabled = true;
            this.comboBoxLanguages.Name = "comboBoxLanguages";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.trackBarColor);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label3
            // 
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Name = "label4";
            // 
            // trackBarColor
            // 
            resources.ApplyResources(this.trackBarColor, "trackBarColor");
            this.trackBarColor.LargeChange = 1;
            this.trackBarColor.Maximum = 4;
            this.trackBarColor.Name = "trackBarColor";
            this.trackBarColor.TickStyle = System.Windows.Forms.TickStyle.Both;
            // 
            // radioPdfImage
            // 
            resources.ApplyResources(this.radioPdfImage, "radioPdfImage");
            this.radioPdfImage.Name = "radioPdfImage";
            this.radioPdfImage.CheckedChanged += new System.EventHandler(this.radioPdfImage_CheckedChanged);
            // 
            // radioButtonJPEG2000
            // 
            resources.ApplyResources(this.radioButtonJPEG2000, "radioButtonJPEG2000");
            this.radioButtonJPEG2000.Name = "radioButtonJPEG2000";
            this.radioButtonJPEG2000.CheckedChanged += new System.EventHandler(this.radioButtonJPEG2000_CheckedChanged);
            // 
            // radioButtonPDFText
            // 
            resources.ApplyResources(this.radioButtonPDFText, "radioButtonPDFText");
            this.radioButtonPDFText.Name = "radioButtonPDFText";
            this.radioButtonPDFText.TabStop = true;
            this.radioButtonPDFText.UseVisualStyleBackColor = true;
            this.radioButtonPDFText.CheckedChanged += new System.EventHandler(this.radioButtonPDFText_CheckedChanged);
            // 
            // radioButtonTIFF
            // 
            resources.ApplyResources(this.radioButtonTIFF, "radioButtonTIFF");
            this.radioButtonTIFF.Name = "radioButtonTIFF";
            this.radioButtonTIFF.CheckedChanged += new System.EventHandler(this.radioButtonTIFF_CheckedChanged);
            // 
            // radioButtonPDFAText
            // 
            resources.ApplyResources(this.radioButtonPDFAText, "radioButtonPDFAText");
            this.radioButtonPDFAText.Name = "radioButtonPDFAText";
            this.radioButtonPDFAText.TabStop = true;
            this.radioButtonPDFAText.UseVisualStyleBackColor = true;
            this.radioButtonPDFAText.CheckedChanged += new System.EventHandler(this.radioButtonPDFAText_CheckedChanged);
            // 
            // radioButtonTIFFJPEG
            // 
            resources.ApplyResources(this.radioButtonTIFFJPEG, "radioButtonTIFFJPEG");
            this.radioButtonTIFFJPEG.Name = "radioButtonTIFFJPEG";
            this.radioButtonTIFFJPEG.CheckedChanged += new System.EventHandler(this.radioButtonTIFFJPEG_CheckedChanged);
            //
            // radioButtonPDFAImageBased
            //
            resources.ApplyResources( this.radioButtonPDFAImageBased, "radioButtonPDFAImageBased" );
            this.radioButtonPDFAImageBased.Name = "radioButtonPDFAImageBased";
            this.radioButtonPDFAImageBased.CheckedChanged += new System.EventHandler( this.radioButtonPDFAImageBased_CheckedChanged );
            // 
            // groupBoxFormat
            // 
            resources.ApplyResources(this.groupBoxFormat, "groupBoxFormat");
            this.groupBoxFormat.Controls.Add(this.groupBoxOcrOptions);
            this.groupBoxFormat.Controls.Add(this.groupBox1);
            this.groupBoxFormat.Controls.Add(this.groupBox2);
            this.groupBoxFormat.Controls.Add(this.radioButtonPDFAImageBased);
            this.groupBoxFormat.Controls.Add(this.radioButtonTIFFJPEG);
            this.groupBoxFormat.Controls.Add(this.radioButtonPDFAText);
            this.groupBoxFormat.Controls.Add(this.radioButtonTIFF);
            this.groupBoxFormat.Controls.Add(this.radioButtonPDFText);
            this.groupBoxFormat.Controls.Add(this.radioButtonJPEG2000);
            this.groupBoxFormat.Controls.Add(this.radioPdfImage);
            this.groupBoxFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxFormat.Name = "groupBoxFormat";
            this.groupBoxFormat.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.checkBoxTiffCompression);
            this.groupBox1.Controls.Add(this.checkBoxMultipage);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxTiffCompression
            // 
            resources.ApplyResources(this.checkBoxTiffCompression, "checkBoxTiffCompression");
            this.checkBoxTiffCompression.Name = "checkBoxTiffCompression";
            // 
            // checkBoxMultipage
            // 
            resources.ApplyResources(this.checkBoxMultipage, "checkBoxMultipage");
            this.checkBoxMultipage.Name = "checkBoxMultipage";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonDefault
            // 
            resources.ApplyResources(this.buttonDefault, "buttonDefault");
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // ExportSettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonDefault);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxFormat);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportSettingsForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ExportSettingsForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ExportSettingsForm_HelpRequested);
            this.groupBoxOcrOptions.ResumeLayout(false);
            this.groupBoxOcrOptions.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarColor)).EndInit();
            this.groupBoxFormat.ResumeLayout(false);
            this.groupBoxFormat.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		/// <summary>
		/// The dialog stays open because this button has no DialogResult, so the user can still
		/// adjust or cancel.
		/// </summary>
		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			// Only the controls are reset; m_ExportConfig changes only when OK is pressed.
			this.SetValues(new ExportConfiguration());
		}

		/// <summary>
		/// buttonOK has DialogResult OK, so the form closes after this handler returns. Every value
		/// is rebuilt from the controls, including those in disabled groups.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// needed for proper transformation into PDF
			// TIFF and JPEG images/PDF Image output may be multipage

			this.m_ExportConfig.Multipage = (radioButtonTIFF.Checked || radioButtonTIFFJPEG.Checked) ? checkBoxMultipage.Checked : true;

			// The stored value is always a multiple of 25, because the five ticks map to 100, 75,
			// 50, 25 and 0.
			this.m_ExportConfig.CompressionColor = TickToValue(trackBarColor);

			if (radioButtonTIFF.Checked)
			{
				this.m_ExportConfig.TiffCompressionStyle = (checkBoxTiffCompression.Checked) ? XImaging.EncodeTiff.Compression.TIFF_COMPRESSION_LZW : XImaging.EncodeTiff.Compression.TIFF_COMPRESSION_NONE;
			}
			else
			{
				this.m_ExportConfig.TiffCompressionStyle = XImaging.EncodeTiff.Compression.TIFF_COMPRESSION_NONE;
			}

			RadioButton radio = null;
			// The first checked radio found decides the format. If none is checked, the existing
			// OutputFormat is kept.
			foreach (Control c in this.groupBoxFormat.Controls)
			{
				radio = c as RadioButton;

				if (radio != null)
				{
					if (radio.Checked)
					{
						this.m_ExportConfig.OutputFormat = (EOutputFormat)radio.Tag;
						break;
					}
				}
			}

//ocr
			if(radioButtonPDFText.Checked || radioButtonPDFAText.Checked)
			{
				// OutputFormat is overwritten to TIFF for both text formats. The real target goes
				// into OCROutputFormat below, matching the layout that SetValues' second pass
				// reads back.
				m_ExportConfig.UseOCROptions = "yes";
				m_ExportConfig.OutputFormat = EOutputFormat.OutputFormatTiffOnly;

				if(checkBoxUseExtensions.Checked)
					m_ExportConfig.OcrLanguageExtension = "on";
				else
					m_ExportConfig.OcrLanguageExtension = "off";

				// The combo text is matched against display names exactly. Any other text is
				// stored trimmed, and an empty entry falls back to the default language of a new
				// ExportConfiguration.
				if(dictLanguages.ContainsKey(comboBoxLanguages.Text))
				{
					// An exact, case-sensitive match on the display name. Typing "german" instead
					// of the resource text falls through to the unlisted branch.
					m_ExportConfig.OcrLanguage = dictLanguages[comboBoxLanguages.Text];
				}
				else
				{
					m_ExportConfig.OcrLanguage = comboBoxLanguages.Text.Trim();
					Trace.WriteLine("OCR option language is set to unlisted value '" + m_ExportConfig.OcrLanguage +"'","4.LOGSEV");
					if(m_ExportConfig.OcrLanguage.Length == 0)
					{
						ExportConfiguration config = new ExportConfiguration();
						m_ExportConfig.OcrLanguage = config.OcrLanguage;
						Trace.WriteLine("OCR option language is not set. Change language to " + m_ExportConfig.OcrLanguage,"3.LOGSEV");
					}
				}

				if ( radioButtonPDFAText.Checked || radioButtonPDFText.Checked )
				{
					// set to true for PDF and PDF-A, otherwise surface is not visible
					m_ExportConfig.OcrTargetSearchable = "on";
				}
				else
				{
					m_ExportConfig.OcrTargetSearchable = "off";
				}

				// This is the only OCR field that distinguishes PDF/A text from plain text PDF.
				if(radioButtonPDFAText.Checked)
					m_ExportConfig.OcrTargetPDFA = "on";
				else
					m_ExportConfig.OcrTargetPDFA = "off";


				// SetValues reads this field to reselect the text PDF radio the next time the
				// dialog opens.
				if(radioButtonPDFText.Checked)
					m_ExportConfig.OCROutputFormat = EOutputFormat.OutputFormatPdfText;
				else if(radioButtonPDFAText.Checked)
					m_ExportConfig.OCROutputFormat = EOutputFormat.OutputFormatPdfAText;
			}
			else
			{
				// Unknown matches no radio tag, so SetValues' second pass leaves the first pass's
				// choice in place for image formats.
				m_ExportConfig.UseOCROptions = "no";
				m_ExportConfig.OCROutputFormat = EOutputFormat.OutputFormatUnknown;
			}
		}

		/// <summary>
		/// Maps a 0..100 setting onto the track bar inversely, so 100 gives the left tick and 0 the
		/// right. With Minimum 0 and Maximum 4, a value of 50 gives 4 - 50*4/100 = 2. The value
		/// must lie within 0..100, or the tick falls outside the bar's range and setting
		/// TrackBar.Value throws.
		/// </summary>
		private int ValueToTick(TrackBar a_cBar, int a_nValue)
		{
			int nColorRange = a_cBar.Maximum - a_cBar.Minimum;
			return (int)(nColorRange - a_nValue*(double)nColorRange/100);
		}

		/// <summary>
		/// Inverse of ValueToTick in steps of 25: tick 1 gives (4 - 1)/4*100 = 75. Values that are
		/// not multiples of 25 do not survive a round trip; 60 becomes tick 1 (1.6 truncated) and
		/// comes back as 75.
		/// </summary>
		private int TickToValue(TrackBar a_cBar)
		{
			return (int)(((double)a_cBar.Maximum - a_cBar.Value)/(a_cBar.Maximum - a_cBar.Minimum)*100);
		}

		/// <summary>
		/// Like the other format handlers, this one also fires when its radio is unchecked but acts
		/// only on check. The newly checked radio's handler sets the enables.
		/// </summary>
		private void radioButtonTIFFJPEG_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButtonTIFFJPEG.Checked)
			{
				this.groupBox2.Enabled = true;
				this.groupBox1.Enabled = this.checkBoxMultipage.Enabled = true;
				DeselectOcrOptions();
			}
		}

		/// <summary>
		/// For TIFF, multipage and LZW compression are both user options, unless multipage-only
		/// mode locks the multipage box.
		/// </summary>
		private void radioButtonTIFF_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButtonTIFF.Checked)
			{
				// In multipage-only mode TIFF is forced to multipage and the user cannot clear it.
				if (this.m_multipageOnly)
				{
					this.checkBoxMultipage.Checked = true;
					this.checkBoxMultipage.Enabled = false;
				}
				else
				{
					this.checkBoxMultipage.Enabled = true;
				}

				this.groupBox2.Enabled = true;
				this.groupBox1.Enabled = true;
				this.checkBoxTiffCompression.Enabled = true;

				// Checks only; an unchecked box is left as SetValues put it.
				if (this.m_ExportConfig.TiffCompressionStyle == XImaging.EncodeTiff.Compression.TIFF_COMPRESSION_LZW)
				{
					this.checkBoxTiffCompression.Checked = true;
				}

				DeselectOcrOptions();
			}
			else
			{
				// On leaving TIFF, the compression box is greyed out. Its checked state is kept,
				// but OK ignores it for other formats.
				this.checkBoxTiffCompression.Enabled = false;
			}
		}

		/// <summary>
		/// JPEG 2000 disables the multipage group; OK then stores Multipage as true because this
		/// format is neither TIFF nor TIFF+JPEG.
		/// </summary>
		private void radioButtonJPEG2000_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButtonJPEG2000.Checked)
			{
				this.groupBox1.Enabled = this.checkBoxMultipage.Enabled = false;
				this.groupBox2.Enabled = true;
				DeselectOcrOptions();
			}
		}

		/// <summary>
		/// Opens the topic numbered 0x20000 combined with m_nHelpID through the shared help
		/// wrapper.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			Nordaza.Clients.CommonLibrary.HtmlHelpWrapper.Help(this, (uint)(0x20000 | m_nHelpID));
			return;
		}

		private void ExportSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// F1 opens the same help topic as the button; Handled stops the request from reaching
			// the parent.
			buttonHelp_Click(sender, hlpevent);
			hlpevent.Handled = true;
		}

		/// <summary>
		/// PDF image output disables the multipage and compression group, since OK forces Multipage
		/// on for it.
		/// </summary>
		private void radioPdfImage_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.radioPdfImage.Checked)
			{
				this.groupBox1.Enabled = false;
				this.groupBox2.Enabled = true;
				DeselectOcrOptions();
			}
		}

		//ocr
		private void DeselectOcrOptions()
		{
			this.groupBoxOcrOptions.Enabled = false;
			this.radioButtonPDFText.Checked = false;
			this.radioButtonPDFAText.Checked = false;
		}

		//ocr
		private void DisableOcrOptions()
		{
			this.groupBoxOcrOptions.Enabled = false;
			this.radioButtonPDFText.Checked = false;
			this.radioButtonPDFAText.Checked = false;
			this.radioButtonPDFText.Enabled = false;
			this.radioButtonPDFAText.Enabled = false;

			// if OCR output format is selected then reset to TIFF multipage
			if (this.m_ExportConfig.OCROutputFormat == EOutputFormat.OutputFormatPdfAText || 
				this.m_ExportConfig.OCROutputFormat == EOutputFormat.OutputFormatPdfText)
			{
				// Checking TIFF runs its handler, which enables the TIFF groups and may lock
				// multipage.
				this.radioButtonTIFF.Checked = true;
				this.checkBoxMultipage.Checked = true;
			}
		}

		private void radioButtonPDFAImageBased_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.radioButtonPDFAImageBased.Checked)
			{
				this.groupBox1.Enabled = false;
				this.groupBox2.Enabled = true;
				DeselectOcrOptions();
			}
		}

		// ocr
		private void radioButtonPDFText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.radioButtonPDFText.Checked)
			{
				this.groupBoxOcrOptions.Enabled = true;

				this.groupBox1.Enabled = false;
				this.groupBox2.Enabled = false;

				checkBoxUseExtensions.Enabled = true;
			}
		}

		/// <summary>
		/// Same enables as the text PDF handler; the two differ only in what OK writes to
		/// OcrTargetPDFA and OCROutputFormat.
		/// </summary>
		private void radioButtonPDFAText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.radioButtonPDFAText.Checked)
			{
				this.groupBoxOcrOptions.Enabled = true;
				this.groupBox1.Enabled = false;
				this.groupBox2.Enabled = false;
				//ocr
				checkBoxUseExtensions.Enabled = true;
			}
		}

		private void ExportSettingsForm_Load(object sender, System.EventArgs e)
		{
			// Load runs after the constructor has applied the configuration, so DisableOCRItems
			// must be set before the form is shown for this to take effect.
			if(DisableOCRItems)
			{
				DisableOcrOptions();
			}
		}

		/// <summary>
		/// Defaults to false, so both text PDF formats stay available unless the caller sets the
		/// property.
		/// </summary>
		private bool disableOCRItems = false;
		public bool DisableOCRItems
		{
			set
			{
				disableOCRItems = value;
			}
			get
			{
				return disableOCRItems;
			}
		}
	}
}
