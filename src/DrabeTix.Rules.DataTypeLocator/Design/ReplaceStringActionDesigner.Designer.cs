namespace DrabeTix.Rules.DataTypeLocator.Design {
	partial class ReplaceStringActionDesigner {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceStringActionDesigner));
			this.groupBoxReplaceString = new System.Windows.Forms.GroupBox();
			this.textBoxReplaceWith = new System.Windows.Forms.TextBox();
			this.labelReplaceWith = new System.Windows.Forms.Label();
			this.textBoxSearchFor = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxReplaceString.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxReplaceString
			// 
			this.groupBoxReplaceString.Controls.Add(this.textBoxReplaceWith);
			this.groupBoxReplaceString.Controls.Add(this.labelReplaceWith);
			this.groupBoxReplaceString.Controls.Add(this.textBoxSearchFor);
			this.groupBoxReplaceString.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBoxReplaceString, "groupBoxReplaceString");
			this.groupBoxReplaceString.Name = "groupBoxReplaceString";
			this.groupBoxReplaceString.TabStop = false;
			// 
			// textBoxReplaceWith
			// 
			resources.ApplyResources(this.textBoxReplaceWith, "textBoxReplaceWith");
			this.textBoxReplaceWith.Name = "textBoxReplaceWith";
			this.textBoxReplaceWith.TextChanged += new System.EventHandler(this.textBoxReplaceWith_TextChanged);
			// 
			// labelReplaceWith
			// 
			resources.ApplyResources(this.labelReplaceWith, "labelReplaceWith");
			this.labelReplaceWith.Name = "labelReplaceWith";
			// 
			// textBoxSearchFor
			// 
			resources.ApplyResources(this.textBoxSearchFor, "textBoxSearchFor");
			this.textBoxSearchFor.Name = "textBoxSearchFor";
			this.textBoxSearchFor.TextChanged += new System.EventHandler(this.textBoxSearchFor_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ReplaceStringActionDesigner
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxReplaceString);
			this.Name = "ReplaceStringActionDesigner";
			this.groupBoxReplaceString.ResumeLayout(false);
			this.groupBoxReplaceString.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private ReplaceStringAction settings;
		private System.Windows.Forms.GroupBox groupBoxReplaceString;
		private System.Windows.Forms.TextBox textBoxReplaceWith;
		private System.Windows.Forms.Label labelReplaceWith;
		private System.Windows.Forms.TextBox textBoxSearchFor;
		private System.Windows.Forms.Label label1;

	}
}
