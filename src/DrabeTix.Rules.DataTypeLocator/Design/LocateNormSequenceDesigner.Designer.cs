namespace DrabeTix.Rules.DataTypeLocator.Design {
	partial class LocateNormSequenceDesigner {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocateNormSequenceDesigner));
			this.checkBoxPrepareInput = new System.Windows.Forms.CheckBox();
			this.groupBoxNormModels = new System.Windows.Forms.GroupBox();
			this.groupBoxNormModels.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxPrepareInput
			// 
			resources.ApplyResources(this.checkBoxPrepareInput, "checkBoxPrepareInput");
			this.checkBoxPrepareInput.Name = "checkBoxPrepareInput";
			this.checkBoxPrepareInput.UseVisualStyleBackColor = true;
			this.checkBoxPrepareInput.CheckedChanged += new System.EventHandler(this.checkBoxPrepareInput_CheckedChanged);
			// 
			// groupBoxNormModels
			// 
			resources.ApplyResources(this.groupBoxNormModels, "groupBoxNormModels");
			this.groupBoxNormModels.Controls.Add(this.checkBoxPrepareInput);
			this.groupBoxNormModels.Name = "groupBoxNormModels";
			this.groupBoxNormModels.TabStop = false;
			// 
			// LocateNormSequenceDesigner
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxNormModels);
			this.Name = "LocateNormSequenceDesigner";
			this.groupBoxNormModels.ResumeLayout(false);
			this.groupBoxNormModels.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private LocateNormSequence settings;
		private System.Windows.Forms.CheckBox checkBoxPrepareInput;
		private System.Windows.Forms.GroupBox groupBoxNormModels;
	}
}
