using System;

namespace DrabeTix.Modules.ImageToPdf
{
    partial class PdfParametersControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxEmbedDetectedFonts = new System.Windows.Forms.CheckBox();
            this.comboBoxPdfVersion = new System.Windows.Forms.ComboBox();
            this.labelPdfVersion = new System.Windows.Forms.Label();
            this.groupBoxColorImageSettings = new System.Windows.Forms.GroupBox();
            this.comboBoxImageResolution = new System.Windows.Forms.ComboBox();
            this.labelImageResolution = new System.Windows.Forms.Label();
            this.labelJpegCompression = new System.Windows.Forms.Label();
            this.comboBoxJpegCompression = new System.Windows.Forms.ComboBox();
            this.groupBoxMetadata = new System.Windows.Forms.GroupBox();
            this.textBoxApplication = new System.Windows.Forms.TextBox();
            this.labelApplication = new System.Windows.Forms.Label();
            this.textBoxKeywords = new System.Windows.Forms.TextBox();
            this.labelKeywords = new System.Windows.Forms.Label();
            this.textBoxAuthor = new System.Windows.Forms.TextBox();
            this.labelAuthor = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.groupBoxDisplaySettings = new System.Windows.Forms.GroupBox();
            this.checkBoxUprightImage = new System.Windows.Forms.CheckBox();
            this.comboBoxDisplayPageLayout = new System.Windows.Forms.ComboBox();
            this.labelDisplayPageLayout = new System.Windows.Forms.Label();
            this.labelDisplayZoom = new System.Windows.Forms.Label();
            this.comboBoxDisplayZoom = new System.Windows.Forms.ComboBox();
            this.groupBoxGeneral.SuspendLayout();
            this.groupBoxColorImageSettings.SuspendLayout();
            this.groupBoxMetadata.SuspendLayout();
            this.groupBoxDisplaySettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxGeneral.Controls.Add(this.checkBoxEmbedDetectedFonts);
            this.groupBoxGeneral.Controls.Add(this.comboBoxPdfVersion);
            this.groupBoxGeneral.Controls.Add(this.labelPdfVersion);
            this.groupBoxGeneral.Location = new System.Drawing.Point(3, 3);
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.Size = new System.Drawing.Size(308, 70);
            this.groupBoxGeneral.TabIndex = 1;
            this.groupBoxGeneral.TabStop = false;
            this.groupBoxGeneral.Text = "General";
            // 
            // checkBoxEmbedDetectedFonts
            // 
            this.checkBoxEmbedDetectedFonts.AutoSize = true;
            this.checkBoxEmbedDetectedFonts.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxEmbedDetectedFonts.Location = new System.Drawing.Point(9, 19);
            this.checkBoxEmbedDetectedFonts.Name = "checkBoxEmbedDetectedFonts";
            this.checkBoxEmbedDetectedFonts.Size = new System.Drawing.Size(130, 17);
            this.checkBoxEmbedDetectedFonts.TabIndex = 0;
            this.checkBoxEmbedDetectedFonts.Text = "Embed detected fonts";
            this.checkBoxEmbedDetectedFonts.UseVisualStyleBackColor = true;
            this.checkBoxEmbedDetectedFonts.CheckedChanged += new System.EventHandler(this.checkBoxUseFontDetection_CheckedChanged);
            // 
            // comboBoxPdfVersion
            // 
            this.comboBoxPdfVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPdfVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPdfVersion.FormattingEnabled = true;
            this.comboBoxPdfVersion.Location = new System.Drawing.Point(112, 42);
            this.comboBoxPdfVersion.Name = "comboBoxPdfVersion";
            this.comboBoxPdfVersion.Size = new System.Drawing.Size(189, 21);
            this.comboBoxPdfVersion.TabIndex = 2;
            this.comboBoxPdfVersion.SelectedIndexChanged += new System.EventHandler(this.comboBoxPdfVersion_SelectedIndexChanged);
            // 
            // labelPdfVersion
            // 
            this.labelPdfVersion.AutoSize = true;
            this.labelPdfVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPdfVersion.Location = new System.Drawing.Point(6, 45);
            this.labelPdfVersion.Name = "labelPdfVersion";
            this.labelPdfVersion.Size = new System.Drawing.Size(68, 13);
            this.labelPdfVersion.TabIndex = 1;
            this.labelPdfVersion.Text = "PDF version:";
            // 
            // groupBoxColorImageSettings
            // 
            this.groupBoxColorImageSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxColorImageSettings.Controls.Add(this.comboBoxImageResolution);
            this.groupBoxColorImageSettings.Controls.Add(this.labelImageResolution);
            this.groupBoxColorImageSettings.Controls.Add(this.labelJpegCompression);
            this.groupBoxColorImageSettings.Controls.Add(this.comboBoxJpegCompression);
            this.groupBoxColorImageSettings.Location = new System.Drawing.Point(3, 79);
            this.groupBoxColorImageSettings.Name = "groupBoxColorImageSettings";
            this.groupBoxColorImageSettings.Size = new System.Drawing.Size(308, 78);
            this.groupBoxColorImageSettings.TabIndex = 2;
            this.groupBoxColorImageSettings.TabStop = false;
            this.groupBoxColorImageSettings.Text = "Color image";
            // 
            // comboBoxImageResolution
            // 
            this.comboBoxImageResolution.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxImageResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImageResolution.FormattingEnabled = true;
            this.comboBoxImageResolution.Location = new System.Drawing.Point(112, 50);
            this.comboBoxImageResolution.Name = "comboBoxImageResolution";
            this.comboBoxImageResolution.Size = new System.Drawing.Size(189, 21);
            this.comboBoxImageResolution.TabIndex = 1;
            this.comboBoxImageResolution.SelectedIndexChanged += new System.EventHandler(this.comboBoxImageResolution_SelectedIndexChanged);
            // 
            // labelImageResolution
            // 
            this.labelImageResolution.AutoSize = true;
            this.labelImageResolution.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelImageResolution.Location = new System.Drawing.Point(6, 53);
            this.labelImageResolution.Name = "labelImageResolution";
            this.labelImageResolution.Size = new System.Drawing.Size(87, 13);
            this.labelImageResolution.TabIndex = 10;
            this.labelImageResolution.Text = "Image resolution:";
            // 
            // labelJpegCompression
            // 
            this.labelJpegCompression.AutoSize = true;
            this.labelJpegCompression.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelJpegCompression.Location = new System.Drawing.Point(6, 26);
            this.labelJpegCompression.Name = "labelJpegCompression";
            this.labelJpegCompression.Size = new System.Drawing.Size(99, 13);
            this.labelJpegCompression.TabIndex = 8;
            this.labelJpegCompression.Text = "JPEG compression:";
            // 
            // comboBoxJpegCompression
            // 
            this.comboBoxJpegCompression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxJpegCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxJpegCompression.FormattingEnabled = true;
            this.comboBoxJpegCompression.Location = new System.Drawing.Point(112, 23);
            this.comboBoxJpegCompression.Name = "comboBoxJpegCompression";
            this.comboBoxJpegCompression.Size = new System.Drawing.Size(189, 21);
            this.comboBoxJpegCompression.TabIndex = 0;
            this.comboBoxJpegCompression.SelectedIndexChanged += new System.EventHandler(this.comboBoxJpegCompression_SelectedIndexChanged);
            // 
            // groupBoxMetadata
            // 
            this.groupBoxMetadata.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMetadata.Controls.Add(this.textBoxApplication);
            this.groupBoxMetadata.Controls.Add(this.labelApplication);
            this.groupBoxMetadata.Controls.Add(this.textBoxKeywords);
            this.groupBoxMetadata.Controls.Add(this.labelKeywords);
            this.groupBoxMetadata.Controls.Add(this.textBoxAuthor);
            this.groupBoxMetadata.Controls.Add(this.labelAuthor);
            this.groupBoxMetadata.Controls.Add(this.textBoxTitle);
            this.groupBoxMetadata.Controls.Add(this.labelTitle);
            this.groupBoxMetadata.Controls.Add(this.textBoxSubject);
            this.groupBoxMetadata.Controls.Add(this.labelSubject);
            this.groupBoxMetadata.Location = new System.Drawing.Point(3, 163);
            this.groupBoxMetadata.Name = "groupBoxMetadata";
            this.groupBoxMetadata.Size = new System.Drawing.Size(308, 157);
            this.groupBoxMetadata.TabIndex = 3;
            this.groupBoxMetadata.TabStop = false;
            this.groupBoxMetadata.Text = "Meta data";
            // 
            // textBoxApplication
            // 
            this.textBoxApplication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApplication.Location = new System.Drawing.Point(80, 127);
            this.textBoxApplication.Name = "textBoxApplication";
            this.textBoxApplication.Size = new System.Drawing.Size(221, 20);
            this.textBoxApplication.TabIndex = 4;
            // 
            // labelApplication
            // 
            this.labelApplication.AutoSize = true;
            this.labelApplication.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelApplication.Location = new System.Drawing.Point(6, 130);
            this.labelApplication.Name = "labelApplication";
            this.labelApplication.Size = new System.Drawing.Size(62, 13);
            this.labelApplication.TabIndex = 26;
            this.labelApplication.Text = "Application:";
            // 
            // textBoxKeywords
            // 
            this.textBoxKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxKeywords.Location = new System.Drawing.Point(80, 101);
            this.textBoxKeywords.Name = "textBoxKeywords";
            this.textBoxKeywords.Size = new System.Drawing.Size(221, 20);
            this.textBoxKeywords.TabIndex = 3;
            // 
            // labelKeywords
            // 
            this.labelKeywords.AutoSize = true;
            this.labelKeywords.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelKeywords.Location = new System.Drawing.Point(6, 104);
            this.labelKeywords.Name = "labelKeywords";
            this.labelKeywords.Size = new System.Drawing.Size(56, 13);
            this.labelKeywords.TabIndex = 24;
            this.labelKeywords.Text = "Keywords:";
            // 
            // textBoxAuthor
            // 
            this.textBoxAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAuthor.Location = new System.Drawing.Point(80, 75);
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.Size = new System.Drawing.Size(221, 20);
            this.textBoxAuthor.TabIndex = 2;
            // 
            // labelAuthor
            // 
            this.labelAuthor.AutoSize = true;
            this.labelAuthor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelAuthor.Location = new System.Drawing.Point(6, 78);
            this.labelAuthor.Name = "labelAuthor";
            this.labelAuthor.Size = new System.Drawing.Size(41, 13);
            this.labelAuthor.TabIndex = 22;
            this.labelAuthor.Text = "Author:";
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTitle.Location = new System.Drawing.Point(80, 49);
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.Size = new System.Drawing.Size(221, 20);
            this.textBoxTitle.TabIndex = 1;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTitle.Location = new System.Drawing.Point(6, 52);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(30, 13);
            this.labelTitle.TabIndex = 20;
            this.labelTitle.Text = "Title:";
            // 
            // textBoxSubject
            // 
            this.textBoxSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSubject.Location = new System.Drawing.Point(80, 23);
            this.textBoxSubject.Name = "textBoxSubject";
            this.textBoxSubject.Size = new System.Drawing.Size(221, 20);
            this.textBoxSubject.TabIndex = 0;
            // 
            // labelSubject
            // 
            this.labelSubject.AutoSize = true;
            this.labelSubject.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSubject.Location = new System.Drawing.Point(6, 26);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Size = new System.Drawing.Size(46, 13);
            this.labelSubject.TabIndex = 18;
            this.labelSubject.Text = "Subject:";
            // 
            // groupBoxDisplaySettings
            // 
            this.groupBoxDisplaySettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxUprightImage);
            this.groupBoxDisplaySettings.Controls.Add(this.comboBoxDisplayPageLayout);
            this.groupBoxDisplaySettings.Controls.Add(this.labelDisplayPageLayout);
            this.groupBoxDisplaySettings.Controls.Add(this.labelDisplayZoom);
            this.groupBoxDisplaySettings.Controls.Add(this.comboBoxDisplayZoom);
            this.groupBoxDisplaySettings.Location = new System.Drawing.Point(3, 326);
            this.groupBoxDisplaySettings.Name = "groupBoxDisplaySettings";
            this.groupBoxDisplaySettings.Size = new System.Drawing.Size(308, 97);
            this.groupBoxDisplaySettings.TabIndex = 4;
            this.groupBoxDisplaySettings.TabStop = false;
            this.groupBoxDisplaySettings.Text = "Display";
            // 
            // checkBoxUprightImage
            // 
            this.checkBoxUprightImage.AutoSize = true;
            this.checkBoxUprightImage.Location = new System.Drawing.Point(9, 74);
            this.checkBoxUprightImage.Name = "checkBoxUprightImage";
            this.checkBoxUprightImage.Size = new System.Drawing.Size(126, 17);
            this.checkBoxUprightImage.TabIndex = 15;
            this.checkBoxUprightImage.Text = "Display image upright";
            this.checkBoxUprightImage.UseVisualStyleBackColor = true;
            this.checkBoxUprightImage.CheckedChanged += new System.EventHandler(this.checkBoxUprightImage_CheckedChanged);
            // 
            // comboBoxDisplayPageLayout
            // 
            this.comboBoxDisplayPageLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxDisplayPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplayPageLayout.FormattingEnabled = true;
            this.comboBoxDisplayPageLayout.Location = new System.Drawing.Point(112, 47);
            this.comboBoxDisplayPageLayout.Name = "comboBoxDisplayPageLayout";
            this.comboBoxDisplayPageLayout.Size = new System.Drawing.Size(189, 21);
            this.comboBoxDisplayPageLayout.TabIndex = 1;
            this.comboBoxDisplayPageLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxDisplayPageLayout_SelectedIndexChanged);
            // 
            // labelDisplayPageLayout
            // 
            this.labelDisplayPageLayout.AutoSize = true;
            this.labelDisplayPageLayout.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDisplayPageLayout.Location = new System.Drawing.Point(6, 50);
            this.labelDisplayPageLayout.Name = "labelDisplayPageLayout";
            this.labelDisplayPageLayout.Size = new System.Drawing.Size(66, 13);
            this.labelDisplayPageLayout.TabIndex = 14;
            this.labelDisplayPageLayout.Text = "Page layout:";
            // 
            // labelDisplayZoom
            // 
            this.labelDisplayZoom.AutoSize = true;
            this.labelDisplayZoom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDisplayZoom.Location = new System.Drawing.Point(6, 23);
            this.labelDisplayZoom.Name = "labelDisplayZoom";
            this.labelDisplayZoom.Size = new System.Drawing.Size(37, 13);
            this.labelDisplayZoom.TabIndex = 12;
            this.labelDisplayZoom.Text = "Zoom:";
            // 
            // comboBoxDisplayZoom
            // 
            this.comboBoxDisplayZoom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxDisplayZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplayZoom.FormattingEnabled = true;
            this.comboBoxDisplayZoom.Location = new System.Drawing.Point(112, 20);
            this.comboBoxDisplayZoom.Name = "comboBoxDisplayZoom";
            this.comboBoxDisplayZoom.Size = new System.Drawing.Size(189, 21);
            this.comboBoxDisplayZoom.TabIndex = 0;
            this.comboBoxDisplayZoom.SelectedIndexChanged += new System.EventHandler(this.comboBoxDisplayZoom_SelectedIndexChanged);
            // 
            // PdfParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDisplaySettings);
            this.Controls.Add(this.groupBoxMetadata);
            this.Controls.Add(this.groupBoxColorImageSettings);
            this.Controls.Add(this.groupBoxGeneral);
            this.Name = "PdfParametersControl";
            this.Size = new System.Drawing.Size(314, 430);
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxGeneral.PerformLayout();
            this.groupBoxColorImageSettings.ResumeLayout(false);
            this.groupBoxColorImageSettings.PerformLayout();
            this.groupBoxMetadata.ResumeLayout(false);
            this.groupBoxMetadata.PerformLayout();
            this.groupBoxDisplaySettings.ResumeLayout(false);
            this.groupBoxDisplaySettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxGeneral;
        private System.Windows.Forms.ComboBox comboBoxPdfVersion;
        private System.Windows.Forms.Label labelPdfVersion;
        private System.Windows.Forms.GroupBox groupBoxColorImageSettings;
        private System.Windows.Forms.ComboBox comboBoxImageResolution;
        private System.Windows.Forms.Label labelImageResolution;
        private System.Windows.Forms.Label labelJpegCompression;
        private System.Windows.Forms.ComboBox comboBoxJpegCompression;
        private System.Windows.Forms.GroupBox groupBoxMetadata;
        private System.Windows.Forms.TextBox textBoxApplication;
        private System.Windows.Forms.Label labelApplication;
        private System.Windows.Forms.TextBox textBoxKeywords;
        private System.Windows.Forms.Label labelKeywords;
        private System.Windows.Forms.TextBox textBoxAuthor;
        private System.Windows.Forms.Label labelAuthor;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxSubject;
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.GroupBox groupBoxDisplaySettings;
        private System.Windows.Forms.ComboBox comboBoxDisplayPageLayout;
        private System.Windows.Forms.Label labelDisplayPageLayout;
        private System.Windows.Forms.Label labelDisplayZoom;
        private System.Windows.Forms.ComboBox comboBoxDisplayZoom;
        private System.Windows.Forms.CheckBox checkBoxEmbedDetectedFonts;
        private System.Windows.Forms.CheckBox checkBoxUprightImage;
    }
}
