namespace DrabeTix.Rules.DataTypeLocator.Design {
	partial class PredefinedNormSequenceDesigner {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PredefinedNormSequenceDesigner));
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.label = new System.Windows.Forms.Label();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			resources.ApplyResources(this.groupBox, "groupBox");
			this.groupBox.Controls.Add(this.label);
			this.groupBox.Name = "groupBox";
			this.groupBox.TabStop = false;
			// 
			// label
			// 
			resources.ApplyResources(this.label, "label");
			this.label.Name = "label";
			// 
			// PredefinedNormSequenceDesigner
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox);
			this.Name = "PredefinedNormSequenceDesigner";
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private PredefinedNormSequence settings;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label label;
	}
}
