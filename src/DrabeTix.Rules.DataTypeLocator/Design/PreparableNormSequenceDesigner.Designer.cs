namespace DrabeTix.Rules.DataTypeLocator.Design {
	partial class PreparableNormSequenceDesigner {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreparableNormSequenceDesigner));
			this.groupBoxNormModels = new System.Windows.Forms.GroupBox();
			this.checkBoxPrepareInput = new System.Windows.Forms.CheckBox();
			this.groupBoxNormModels.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxNormModels
			// 
			resources.ApplyResources(this.groupBoxNormModels, "groupBoxNormModels");
			this.groupBoxNormModels.Controls.Add(this.checkBoxPrepareInput);
			this.groupBoxNormModels.Name = "groupBoxNormModels";
			this.groupBoxNormModels.TabStop = false;
			// 
			// checkBoxPrepareInput
			// 
			resources.ApplyResources(this.checkBoxPrepareInput, "checkBoxPrepareInput");
			this.checkBoxPrepareInput.Name = "checkBoxPrepareInput";
			this.checkBoxPrepareInput.UseVisualStyleBackColor = true;
			this.checkBoxPrepareInput.CheckedChanged += new System.EventHandler(this.checkBoxPrepareInput_CheckedChanged);
			// 
			// PreparableNormSequenceDesigner
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxNormModels);
			this.Name = "PreparableNormSequenceDesigner";
			this.groupBoxNormModels.ResumeLayout(false);
			this.groupBoxNormModels.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private PreparableNormSequence settings;
		private System.Windows.Forms.GroupBox groupBoxNormModels;
		private System.Windows.Forms.CheckBox checkBoxPrepareInput;
	}
}
