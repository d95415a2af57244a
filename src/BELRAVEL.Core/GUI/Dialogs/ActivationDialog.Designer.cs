#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace BELRAVEL.GUI.Dialogs
{
	partial class ActivationDialog
	{
		private Panel panelButtons;
		private Panel panelButtonInside;
		private Button buttonCancel;
		private Button buttonActivate;
		private Panel panelContent;
		private Button buttonPasteActivationKey;
		private Button buttonCopySiteCode;
		private TextBox textBoxActivationKey;
		private TextBox textBoxSiteCode;
		private TextBox textBoxLicenseNumber;
		private Panel panelExplanation;
		private GroupBox groupBoxExplanation;
		private Panel panelExplanationInside;
		private Panel panelText;
		private Panel panelExplanationSymbol;
		private LinkLabel linkLabelFurtherInformations;
		private Label labelSiteCode;
		private Label labelActivationKey;
		private RichTextBox labelDescription;
		private Label labelLicenseNumber;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components = null;
		private PictureBox pictureBoxNotActivated;
		private PictureBox pictureBoxActivated;

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationDialog));
			panelButtons = new System.Windows.Forms.Panel();
			panelButtonInside = new System.Windows.Forms.Panel();
			buttonCancel = new System.Windows.Forms.Button();
			buttonActivate = new System.Windows.Forms.Button();
			panelContent = new System.Windows.Forms.Panel();
			buttonPasteActivationKey = new System.Windows.Forms.Button();
			buttonCopySiteCode = new System.Windows.Forms.Button();
			textBoxActivationKey = new System.Windows.Forms.TextBox();
			textBoxSiteCode = new System.Windows.Forms.TextBox();
			textBoxLicenseNumber = new System.Windows.Forms.TextBox();
			panelExplanation = new System.Windows.Forms.Panel();
			groupBoxExplanation = new System.Windows.Forms.GroupBox();
			panelExplanationInside = new System.Windows.Forms.Panel();
			panelText = new System.Windows.Forms.Panel();
			labelDescription = new System.Windows.Forms.RichTextBox();
			linkLabelFurtherInformations = new System.Windows.Forms.LinkLabel();
			panelExplanationSymbol = new System.Windows.Forms.Panel();
			pictureBoxActivated = new System.Windows.Forms.PictureBox();
			pictureBoxNotActivated = new System.Windows.Forms.PictureBox();
			labelLicenseNumber = new System.Windows.Forms.Label();
			labelSiteCode = new System.Windows.Forms.Label();
			labelActivationKey = new System.Windows.Forms.Label();
			panelButtons.SuspendLayout();
			panelButtonInside.SuspendLayout();
			panelContent.SuspendLayout();
			panelExplanation.SuspendLayout();
			groupBoxExplanation.SuspendLayout();
			panelExplanationInside.SuspendLayout();
			panelText.SuspendLayout();
			panelExplanationSymbol.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBoxActivated)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pictureBoxNotActivated)).BeginInit();
			SuspendLayout();
			// 
			// panelButtons
			// 
			panelButtons.AccessibleDescription = null;
			panelButtons.AccessibleName = null;
			resources.ApplyResources(panelButtons, "panelButtons");
			panelButtons.BackgroundImage = null;
			panelButtons.Controls.Add(panelButtonInside);
			panelButtons.Font = null;
			panelButtons.Name = "panelButtons";
			// 
			// panelButtonInside
			// 
			panelButtonInside.AccessibleDescription = null;
			panelButtonInside.AccessibleName = null;
			resources.ApplyResources(panelButtonInside, "panelButtonInside");
			panelButtonInside.BackgroundImage = null;
			panelButtonInside.Controls.Add(buttonCancel);
			panelButtonInside.Controls.Add(buttonActivate);
			panelButtonInside.Font = null;
			panelButtonInside.Name = "panelButtonInside";
			// 
			// buttonCancel
			// 
			buttonCancel.AccessibleDescription = null;
			buttonCancel.AccessibleName = null;
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.BackgroundImage = null;
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
			// 
			// buttonActivate
			// 
			buttonActivate.AccessibleDescription = null;
			buttonActivate.AccessibleName = null;
			resources.ApplyResources(buttonActivate, "buttonActivate");
			buttonActivate.BackgroundImage = null;
			buttonActivate.Name = "buttonActivate";
			buttonActivate.Click += new System.EventHandler(buttonActivate_Click);
			// 
			// panelContent
			// 
			panelContent.AccessibleDescription = null;
			panelContent.AccessibleName = null;
			resources.ApplyResources(panelContent, "panelContent");
			panelContent.BackgroundImage = null;
			panelContent.Controls.Add(buttonPasteActivationKey);
			panelContent.Controls.Add(buttonCopySiteCode);
			panelContent.Controls.Add(textBoxActivationKey);
			panelContent.Controls.Add(textBoxSiteCode);
			panelContent.Controls.Add(textBoxLicenseNumber);
			panelContent.Controls.Add(panelExplanation);
			panelContent.Controls.Add(labelLicenseNumber);
			panelContent.Controls.Add(labelSiteCode);
			panelContent.Controls.Add(labelActivationKey);
			panelContent.Font = null;
			panelContent.Name = "panelContent";
			// 
			// buttonPasteActivationKey
			// 
			buttonPasteActivationKey.AccessibleDescription = null;
			buttonPasteActivationKey.AccessibleName = null;
			resources.ApplyResources(buttonPasteActivationKey, "buttonPasteActivationKey");
			buttonPasteActivationKey.BackgroundImage = null;
			buttonPasteActivationKey.Name = "buttonPasteActivationKey";
			buttonPasteActivationKey.Click += new System.EventHandler(buttonPasteActivationKey_Click);
			// 
			// buttonCopySiteCode
			// 
			buttonCopySiteCode.AccessibleDescription = null;
			buttonCopySiteCode.AccessibleName = null;
			resources.ApplyResources(buttonCopySiteCode, "buttonCopySiteCode");
			buttonCopySiteCode.BackgroundImage = null;
			buttonCopySiteCode.Name = "buttonCopySiteCode";
			buttonCopySiteCode.Click += new System.EventHandler(buttonCopySiteCode_Click);
			// 
			// textBoxActivationKey
			// 
			textBoxActivationKey.AccessibleDescription = null;
			textBoxActivationKey.AccessibleName = null;
			resources.ApplyResources(textBoxActivationKey, "textBoxActivationKey");
			textBoxActivationKey.BackgroundImage = null;
			textBoxActivationKey.Name = "textBoxActivationKey";
			textBoxActivationKey.TextChanged += new System.EventHandler(textBoxActivationKey_TextChanged);
			// 
			// textBoxSiteCode
			// 
			textBoxSiteCode.AccessibleDescription = null;
			textBoxSiteCode.AccessibleName = null;
			resources.ApplyResources(textBoxSiteCode, "textBoxSiteCode");
			textBoxSiteCode.BackgroundImage = null;
			textBoxSiteCode.Name = "textBoxSiteCode";
			textBoxSiteCode.ReadOnly = true;
			// 
			// textBoxLicenseNumber
			// 
			textBoxLicenseNumber.AccessibleDescription = null;
			textBoxLicenseNumber.AccessibleName = null;
			resources.ApplyResources(textBoxLicenseNumber, "textBoxLicenseNumber");
			textBoxLicenseNumber.BackgroundImage = null;
			textBoxLicenseNumber.Name = "textBoxLicenseNumber";
			textBoxLicenseNumber.ReadOnly = true;
			// 
			// panelExplanation
			// 
			panelExplanation.AccessibleDescription = null;
			panelExplanation.AccessibleName = null;
			resources.ApplyResources(panelExplanation, "panelExplanation");
			panelExplanation.BackgroundImage = null;
			panelExplanation.Controls.Add(groupBoxExplanation);
			panelExplanation.Font = null;
			panelExplanation.Name = "panelExplanation";
			// 
			// groupBoxExplanation
			// 
			groupBoxExplanation.AccessibleDescription = null;
			groupBoxExplanation.AccessibleName = null;
			resources.ApplyResources(groupBoxExplanation, "groupBoxExplanation");
			groupBoxExplanation.BackgroundImage = null;
			groupBoxExplanation.Controls.Add(panelExplanationInside);
			groupBoxExplanation.FlatStyle = FlatStyle.System;
			groupBoxExplanation.Font = null;
			groupBoxExplanation.Name = "groupBoxExplanation";
			groupBoxExplanation.TabStop = false;
			// 
			// panelExplanationInside
			// 
			panelExplanationInside.AccessibleDescription = null;
			panelExplanationInside.AccessibleName = null;
			resources.ApplyResources(panelExplanationInside, "panelExplanationInside");
			panelExplanationInside.BackgroundImage = null;
			panelExplanationInside.Controls.Add(panelText);
			panelExplanationInside.Controls.Add(panelExplanationSymbol);
			panelExplanationInside.Font = null;
			panelExplanationInside.Name = "panelExplanationInside";
			// 
			// panelText
			// 
			panelText.AccessibleDescription = null;
			panelText.AccessibleName = null;
			resources.ApplyResources(panelText, "panelText");
			panelText.BackgroundImage = null;
			panelText.Controls.Add(labelDescription);
			panelText.Controls.Add(linkLabelFurtherInformations);
			panelText.Font = null;
			panelText.Name = "panelText";
			// 
			// labelDescription
			// 
			labelDescription.AccessibleDescription = null;
			labelDescription.AccessibleName = null;
			resources.ApplyResources(labelDescription, "labelDescription");
			labelDescription.BackColor = System.Drawing.SystemColors.Control;
			labelDescription.BackgroundImage = null;
			labelDescription.BorderStyle = BorderStyle.None;
			labelDescription.Name = "labelDescription";
			labelDescription.ReadOnly = true;
			labelDescription.TabStop = false;
			// 
			// linkLabelFurtherInformations
			// 
			linkLabelFurtherInformations.AccessibleDescription = null;
			linkLabelFurtherInformations.AccessibleName = null;
			resources.ApplyResources(linkLabelFurtherInformations, "linkLabelFurtherInformations");
			linkLabelFurtherInformations.FlatStyle = FlatStyle.System;
			linkLabelFurtherInformations.Name = "linkLabelFurtherInformations";
			linkLabelFurtherInformations.TabStop = true;
			linkLabelFurtherInformations.UseCompatibleTextRendering = true;
			linkLabelFurtherInformations.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelFurtherInformations_LinkClicked);
			// 
			// panelExplanationSymbol
			// 
			panelExplanationSymbol.AccessibleDescription = null;
			panelExplanationSymbol.AccessibleName = null;
			resources.ApplyResources(panelExplanationSymbol, "panelExplanationSymbol");
			panelExplanationSymbol.BackgroundImage = null;
			panelExplanationSymbol.Controls.Add(pictureBoxActivated);
			panelExplanationSymbol.Controls.Add(pictureBoxNotActivated);
			panelExplanationSymbol.Font = null;
			panelExplanationSymbol.Name = "panelExplanationSymbol";
			// 
			// pictureBoxActivated
			// 
			pictureBoxActivated.AccessibleDescription = null;
			pictureBoxActivated.AccessibleName = null;
			resources.ApplyResources(pictureBoxActivated, "pictureBoxActivated");
			pictureBoxActivated.BackgroundImage = null;
			pictureBoxActivated.Font = null;
			pictureBoxActivated.ImageLocation = null;
			pictureBoxActivated.Name = "pictureBoxActivated";
			pictureBoxActivated.TabStop = false;
			// 
			// pictureBoxNotActivated
			// 
			pictureBoxNotActivated.AccessibleDescription = null;
			pictureBoxNotActivated.AccessibleName = null;
			resources.ApplyResources(pictureBoxNotActivated, "pictureBoxNotActivated");
			pictureBoxNotActivated.BackgroundImage = null;
			pictureBoxNotActivated.Font = null;
			pictureBoxNotActivated.ImageLocation = null;
			pictureBoxNotActivated.Name = "pictureBoxNotActivated";
			pictureBoxNotActivated.TabStop = false;
			// 
			// labelLicenseNumber
			// 
			labelLicenseNumber.AccessibleDescription = null;
			labelLicenseNumber.AccessibleName = null;
			resources.ApplyResources(labelLicenseNumber, "labelLicenseNumber");
			labelLicenseNumber.FlatStyle = FlatStyle.System;
			labelLicenseNumber.Name = "labelLicenseNumber";
			// 
			// labelSiteCode
			// 
			labelSiteCode.AccessibleDescription = null;
			labelSiteCode.AccessibleName = null;
			resources.ApplyResources(labelSiteCode, "labelSiteCode");
			labelSiteCode.FlatStyle = FlatStyle.System;
			labelSiteCode.Name = "labelSiteCode";
			// 
			// labelActivationKey
			// 
			labelActivationKey.AccessibleDescription = null;
			labelActivationKey.AccessibleName = null;
			resources.ApplyResources(labelActivationKey, "labelActivationKey");
			labelActivationKey.FlatStyle = FlatStyle.System;
			labelActivationKey.Name = "labelActivationKey";
			// 
			// ActivationDialog
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources(this, "$this");
			AcceptButton = buttonActivate;
			BackgroundImage = null;
			CancelButton = buttonCancel;
			Controls.Add(panelContent);
			Controls.Add(panelButtons);
			Font = null;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = null;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ActivationDialog";
			ShowInTaskbar = false;
			panelButtons.ResumeLayout(false);
			panelButtonInside.ResumeLayout(false);
			panelContent.ResumeLayout(false);
			panelContent.PerformLayout();
			panelExplanation.ResumeLayout(false);
			groupBoxExplanation.ResumeLayout(false);
			panelExplanationInside.ResumeLayout(false);
			panelText.ResumeLayout(false);
			panelExplanationSymbol.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(pictureBoxActivated)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pictureBoxNotActivated)).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
