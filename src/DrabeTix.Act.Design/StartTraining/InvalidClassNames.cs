/*
 * Shows an error text in a read-only box and lets the user either close the form or close it after
 * choosing to ignore invalid characters. The caller sets ErrorMessage, shows the form and, once it
 * closes, reads IgnoreInvalidCharacters, which is true only if the ignore button was clicked.
 */
using System;
using System.Windows.Forms;
 using System.ComponentModel;
 using DrabeTix.Act.Design;

namespace DrabeTix.Act.Design.StartTraining
{
	/// <summary>
	/// Dialog that lists invalid class names and lets the user ignore invalid characters.
	/// </summary>
	public class InvalidClassNames : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelExplanation;
		private System.Windows.Forms.TextBox textBoxContent;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonIgnoreInvalidCharacters;
		private System.Windows.Forms.Label labelExplanation2;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Only the ignore button's handler sets this to true, and nothing resets it, so a reused
		/// instance keeps reporting true.
		/// </summary>
		bool ignoreInvalidCharacters = false;

		public InvalidClassNames(bool enableIgnoreIgnoreInvalidCharacters)
		{
			InitializeComponent();

			// When false, the ignore button cannot be clicked, so the form can only be closed with
			// the flag left false.
			buttonIgnoreInvalidCharacters.Enabled = enableIgnoreIgnoreInvalidCharacters;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
                components.Dispose();
            }
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InvalidClassNames));
			this.labelExplanation = new System.Windows.Forms.Label();
			this.textBoxContent = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonIgnoreInvalidCharacters = new System.Windows.Forms.Button();
			this.labelExplanation2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// labelExplanation
			//
			resources.ApplyResources(this.labelExplanation, "labelExplanation");
			this.labelExplanation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelExplanation.Name = "labelExplanation";
			//
			// textBoxContent
			//
			resources.ApplyResources(this.textBoxContent, "textBoxContent");
			this.textBoxContent.Name = "textBoxContent";
			this.textBoxContent.ReadOnly = true;
			//
			// buttonClose
			//
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			//
			// buttonIgnoreInvalidCharacters
			//
			resources.ApplyResources(this.buttonIgnoreInvalidCharacters, "buttonIgnoreInvalidCharacters");
			this.buttonIgnoreInvalidCharacters.Name = "buttonIgnoreInvalidCharacters";
			this.buttonIgnoreInvalidCharacters.Click += new System.EventHandler(this.buttonIgnoreInvalidCharacters_Click);
			//
			// labelExplanation2
			//
			this.labelExplanation2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.labelExplanation2, "labelExplanation2");
			this.labelExplanation2.Name = "labelExplanation2";
			//
			// InvalidClassNames
			//
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelExplanation2);
			this.Controls.Add(this.buttonIgnoreInvalidCharacters);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.textBoxContent);
			this.Controls.Add(this.labelExplanation);
			this.Name = "InvalidClassNames";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		internal bool IgnoreInvalidCharacters {
			get {
				return ignoreInvalidCharacters;
			}
		}
		
		void buttonIgnoreInvalidCharacters_Click(object sender, System.EventArgs e)
		{
			ignoreInvalidCharacters = true;
			Close();
		}

		public string ErrorMessage
		{
			set
			{
				textBoxContent.Text = value;
			}
		}
		
	}
}
