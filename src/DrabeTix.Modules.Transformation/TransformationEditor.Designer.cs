namespace DrabeTix.Modules.Transformation
{
	partial class TransformationEditor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransformationEditor));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.groupBoxObjects = new System.Windows.Forms.GroupBox();
			this.groupBoxTargetOrientation = new System.Windows.Forms.GroupBox();
			this.radioButtonOriginal = new System.Windows.Forms.RadioButton();
			this.radioButtonVariant = new System.Windows.Forms.RadioButton();
			this.radioButtonUpright = new System.Windows.Forms.RadioButton();
			this.textBoxVariant = new System.Windows.Forms.TextBox();
			this.tabPageWiring = new System.Windows.Forms.TabPage();
			this.argumentsControl = new DrabeTix.Data.Xml.WiringControl();
			this.radioButtonImageAndZones = new System.Windows.Forms.RadioButton();
			this.radioButtonOnlyImage = new System.Windows.Forms.RadioButton();
			this.radioButtonOnlyZones = new System.Windows.Forms.RadioButton();
			this.tabControl.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.groupBoxObjects.SuspendLayout();
			this.groupBoxTargetOrientation.SuspendLayout();
			this.tabPageWiring.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageGeneral);
			this.tabControl.Controls.Add(this.tabPageWiring);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this.groupBoxObjects);
			this.tabPageGeneral.Controls.Add(this.groupBoxTargetOrientation);
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// groupBoxObjects
			// 
			this.groupBoxObjects.Controls.Add(this.radioButtonOnlyZones);
			this.groupBoxObjects.Controls.Add(this.radioButtonOnlyImage);
			this.groupBoxObjects.Controls.Add(this.radioButtonImageAndZones);
			resources.ApplyResources(this.groupBoxObjects, "groupBoxObjects");
			this.groupBoxObjects.Name = "groupBoxObjects";
			this.groupBoxObjects.TabStop = false;
			// 
			// groupBoxTargetOrientation
			// 
			this.groupBoxTargetOrientation.Controls.Add(this.radioButtonOriginal);
			this.groupBoxTargetOrientation.Controls.Add(this.radioButtonVariant);
			this.groupBoxTargetOrientation.Controls.Add(this.radioButtonUpright);
			this.groupBoxTargetOrientation.Controls.Add(this.textBoxVariant);
			resources.ApplyResources(this.groupBoxTargetOrientation, "groupBoxTargetOrientation");
			this.groupBoxTargetOrientation.Name = "groupBoxTargetOrientation";
			this.groupBoxTargetOrientation.TabStop = false;
			// 
			// radioButtonOriginal
			// 
			resources.ApplyResources(this.radioButtonOriginal, "radioButtonOriginal");
			this.radioButtonOriginal.Name = "radioButtonOriginal";
			this.radioButtonOriginal.TabStop = true;
			this.radioButtonOriginal.UseVisualStyleBackColor = true;
			this.radioButtonOriginal.CheckedChanged += new System.EventHandler(this.radioButtonOriginal_CheckedChanged);
			// 
			// radioButtonVariant
			// 
			resources.ApplyResources(this.radioButtonVariant, "radioButtonVariant");
			this.radioButtonVariant.Name = "radioButtonVariant";
			this.radioButtonVariant.TabStop = true;
			this.radioButtonVariant.UseVisualStyleBackColor = true;
			this.radioButtonVariant.CheckedChanged += new System.EventHandler(this.radioButtonVariant_CheckedChanged);
			// 
			// radioButtonUpright
			// 
			resources.ApplyResources(this.radioButtonUpright, "radioButtonUpright");
			this.radioButtonUpright.Name = "radioButtonUpright";
			this.radioButtonUpright.TabStop = true;
			this.radioButtonUpright.UseVisualStyleBackColor = true;
			this.radioButtonUpright.CheckedChanged += new System.EventHandler(this.radioButtonUpright_CheckedChanged);
			// 
			// textBoxVariant
			// 
			resources.ApplyResources(this.textBoxVariant, "textBoxVariant");
			this.textBoxVariant.Name = "textBoxVariant";
			this.textBoxVariant.TextChanged += new System.EventHandler(this.textBoxVariant_TextChanged);
			// 
			// tabPageWiring
			// 
			this.tabPageWiring.Controls.Add(this.argumentsControl);
			resources.ApplyResources(this.tabPageWiring, "tabPageWiring");
			this.tabPageWiring.Name = "tabPageWiring";
			this.tabPageWiring.UseVisualStyleBackColor = true;
			// 
			// argumentsControl
			// 
			resources.ApplyResources(this.argumentsControl, "argumentsControl");
			this.argumentsControl.Name = "argumentsControl";
			// 
			// radioButtonImageAndZones
			// 
			resources.ApplyResources(this.radioButtonImageAndZones, "radioButtonImageAndZones");
			this.radioButtonImageAndZones.Name = "radioButtonImageAndZones";
			this.radioButtonImageAndZones.TabStop = true;
			this.radioButtonImageAndZones.UseVisualStyleBackColor = true;
			this.radioButtonImageAndZones.CheckedChanged += new System.EventHandler(this.radioButtonImageAndZones_CheckedChanged);
			// 
			// radioButtonOnlyImage
			// 
			resources.ApplyResources(this.radioButtonOnlyImage, "radioButtonOnlyImage");
			this.radioButtonOnlyImage.Name = "radioButtonOnlyImage";
			this.radioButtonOnlyImage.TabStop = true;
			this.radioButtonOnlyImage.UseVisualStyleBackColor = true;
			this.radioButtonOnlyImage.CheckedChanged += new System.EventHandler(this.radioButtonOnlyImage_CheckedChanged);
			// 
			// radioButtonOnlyZones
			// 
			resources.ApplyResources(this.radioButtonOnlyZones, "radioButtonOnlyZones");
			this.radioButtonOnlyZones.Name = "radioButtonOnlyZones";
			this.radioButtonOnlyZones.TabStop = true;
			this.radioButtonOnlyZones.UseVisualStyleBackColor = true;
			this.radioButtonOnlyZones.CheckedChanged += new System.EventHandler(this.radioButtonOnlyZones_CheckedChanged);
			// 
			// TransformationEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Name = "TransformationEditor";
			this.Load += new System.EventHandler(this.TransformationEditor_Load);
			this.tabControl.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.groupBoxObjects.ResumeLayout(false);
			this.groupBoxObjects.PerformLayout();
			this.groupBoxTargetOrientation.ResumeLayout(false);
			this.groupBoxTargetOrientation.PerformLayout();
			this.tabPageWiring.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TextBox textBoxVariant;
		private DrabeTix.Data.Xml.WiringControl argumentsControl;
		private System.Windows.Forms.GroupBox groupBoxTargetOrientation;
		private System.Windows.Forms.RadioButton radioButtonVariant;
		private System.Windows.Forms.RadioButton radioButtonUpright;
		private System.Windows.Forms.RadioButton radioButtonOriginal;
		private System.Windows.Forms.GroupBox groupBoxObjects;
		private System.Windows.Forms.RadioButton radioButtonOnlyZones;
		private System.Windows.Forms.RadioButton radioButtonOnlyImage;
		private System.Windows.Forms.RadioButton radioButtonImageAndZones;
		private System.Windows.Forms.TabPage tabPageWiring;
	}
}
