namespace DrabeTix.Rules.DataTypeLocator.Design {
	partial class LocateRegexActionDesigner {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocateRegexActionDesigner));
			this.groupBoxExpression = new System.Windows.Forms.GroupBox();
			this.labelPattern = new System.Windows.Forms.Label();
			this.textBoxPattern = new System.Windows.Forms.TextBox();
			this.textBoxReplace = new System.Windows.Forms.TextBox();
			this.labelReplace = new System.Windows.Forms.Label();
			this.groupBoxExpression.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxExpression
			// 
			this.groupBoxExpression.Controls.Add(this.labelPattern);
			this.groupBoxExpression.Controls.Add(this.textBoxPattern);
			this.groupBoxExpression.Controls.Add(this.textBoxReplace);
			this.groupBoxExpression.Controls.Add(this.labelReplace);
			resources.ApplyResources(this.groupBoxExpression, "groupBoxExpression");
			this.groupBoxExpression.Name = "groupBoxExpression";
			this.groupBoxExpression.TabStop = false;
			// 
			// labelPattern
			// 
			resources.ApplyResources(this.labelPattern, "labelPattern");
			this.labelPattern.Name = "labelPattern";
			// 
			// textBoxPattern
			// 
			resources.ApplyResources(this.textBoxPattern, "textBoxPattern");
			this.textBoxPattern.MinimumSize = new System.Drawing.Size(4, 20);
			this.textBoxPattern.Name = "textBoxPattern";
			this.textBoxPattern.TextChanged += new System.EventHandler(this.textBoxPattern_TextChanged);
			this.textBoxPattern.Leave += new System.EventHandler(this.textBoxPattern_TextChanged);
			// 
			// textBoxReplace
			// 
			resources.ApplyResources(this.textBoxReplace, "textBoxReplace");
			this.textBoxReplace.MinimumSize = new System.Drawing.Size(4, 20);
			this.textBoxReplace.Name = "textBoxReplace";
			this.textBoxReplace.TextChanged += new System.EventHandler(this.textBoxReplace_TextChanged);
			this.textBoxReplace.Leave += new System.EventHandler(this.textBoxReplace_TextChanged);
			// 
			// labelReplace
			// 
			resources.ApplyResources(this.labelReplace, "labelReplace");
			this.labelReplace.Name = "labelReplace";
			// 
			// LocateRegexActionDesigner
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxExpression);
			this.MinimumSize = new System.Drawing.Size(151, 248);
			this.Name = "LocateRegexActionDesigner";
			this.groupBoxExpression.ResumeLayout(false);
			this.groupBoxExpression.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private LocateRegexAction settings;
		private System.Windows.Forms.GroupBox groupBoxExpression;
		private System.Windows.Forms.Label labelPattern;
		private System.Windows.Forms.TextBox textBoxPattern;
		private System.Windows.Forms.TextBox textBoxReplace;
		private System.Windows.Forms.Label labelReplace;
	}
}
