namespace DrabeTix.Rules.DataTypeLocator.Design {
	partial class LocatePhraseActionDesigner {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocatePhraseActionDesigner));
			this.groupBoxLocatePhrase = new System.Windows.Forms.GroupBox();
			this.checkBoxLocateWords = new System.Windows.Forms.CheckBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.groupBoxLocatePhrase.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLocatePhrase
			// 
			this.groupBoxLocatePhrase.Controls.Add(this.checkBoxLocateWords);
			this.groupBoxLocatePhrase.Controls.Add(this.labelDescription);
			resources.ApplyResources(this.groupBoxLocatePhrase, "groupBoxLocatePhrase");
			this.groupBoxLocatePhrase.Name = "groupBoxLocatePhrase";
			this.groupBoxLocatePhrase.TabStop = false;
			// 
			// checkBoxLocateWords
			// 
			resources.ApplyResources(this.checkBoxLocateWords, "checkBoxLocateWords");
			this.checkBoxLocateWords.Name = "checkBoxLocateWords";
			this.checkBoxLocateWords.UseVisualStyleBackColor = true;
			this.checkBoxLocateWords.CheckedChanged += new System.EventHandler(this.checkBoxLocateWords_CheckedChanged);
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// LocatePhraseActionDesigner
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxLocatePhrase);
			this.Name = "LocatePhraseActionDesigner";
			this.groupBoxLocatePhrase.ResumeLayout(false);
			this.groupBoxLocatePhrase.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private LocatePhraseAction settings;
		private System.Windows.Forms.GroupBox groupBoxLocatePhrase;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.CheckBox checkBoxLocateWords;
	}

}
