/*
 * A modal dialog for editing a list of names in one text box. The caller sets NamespaceList, shows
 * the dialog, and reads NamespaceList back only when the result is DialogResult.OK. The OK button
 * and Enter give OK; the cancel button and Escape give Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Runtime.ScriptingHost
{
	public class Namespace : Form
	{
		private System.Windows.Forms.TextBox textBoxNames;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonAbbrechen;

		private System.ComponentModel.Container components;

		public Namespace()
		{
			InitializeComponent();

			// Puts the caret after any text the resources loaded, so typing appends rather than
			// overwrites.
			textBoxNames.SelectionStart = textBoxNames.Text.Length;
			textBoxNames.SelectionLength=0; 
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Namespace));
			this.textBoxNames = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonAbbrechen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxNames
			// 
			this.textBoxNames.AcceptsReturn = true;
			resources.ApplyResources(this.textBoxNames, "textBoxNames");
			this.textBoxNames.Name = "textBoxNames";
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			// 
			// buttonAbbrechen
			// 
			resources.ApplyResources(this.buttonAbbrechen, "buttonAbbrechen");
			this.buttonAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonAbbrechen.Name = "buttonAbbrechen";
			this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
			// 
			// Namespace
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonAbbrechen;
			this.ControlBox = false;
			this.Controls.Add(this.buttonAbbrechen);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxNames);
			this.MinimizeBox = false;
			this.Name = "Namespace";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public string NamespaceList
		{
			set
			{
				// Collapses each doubled CRLF into one newline, e.g. "a\r\n\r\nb" becomes "a",
				// NewLine, "b", so blank lines between names are removed.
				string names = value.Replace("\r\n\r\n", System.Environment.NewLine);

				textBoxNames.Text = names;
				textBoxNames.SelectionStart = value.Length;
				textBoxNames.SelectionLength=0; 
			}

			get
			{
				return textBoxNames.Text;
			}
		}

		private void buttonAbbrechen_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
