/*
 * A user control for editing one script of a ScriptHost. Setting ScriptHost loads the script's
 * code into the text box and its language into the combo box, and later edits are written straight
 * back to the Script. Each edit sets RequestToCompile. The run button saves the text and picks a
 * host entry point by the script's name, then reports success or the exception message in a
 * message box and sets CompileError. The names button edits the script's namespace list through
 * the Namespace dialog. Every handler uses scriptHost, so it must be set before the user
 * interacts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DrabeTix.Runtime;

namespace DrabeTix.Runtime.ScriptingHost
{
	/// <summary>
	/// Summary description for ScriptingControl.
	/// </summary>
	public class ScriptingControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button buttonName;
		private System.Windows.Forms.Button buttonAusfuehren;
		private System.Windows.Forms.Button buttonOeffnen;
		private System.Windows.Forms.Button buttonSpeichern;
		private System.Windows.Forms.TextBox textMakro;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.ComboBox cmbLanguages;

		private ScriptHost scriptHost;

		private System.ComponentModel.IContainer components;

		public bool CanDebug { get; set;}
		/// <summary>
		/// Set to true on every text edit and cleared only after a run that throws nothing.
		/// </summary>
		public bool RequestToCompile { get; set;}

		public ScriptingControl()
		{
			InitializeComponent();
		}

		public ScriptHost ScriptHost
		{
			set
			{
				scriptHost = value;

				// First turns CRLF into LF so no CRLF is doubled, then turns every LF into the
				// platform newline; "a\r\nb" and "a\nb" both end up as "a", NewLine, "b".
				string code = scriptHost.Script.Code.Replace("\r\n", "\n").Replace("\n", System.Environment.NewLine);

				// When the text differs, this raises TextChanged, which writes the text back into
				// Script.Code and sets RequestToCompile.
				textMakro.Text = code;

				// The combo box holds two items, so only indexes 0 and 1 can be selected; a larger
				// stored language falls back to 0.
				if(scriptHost.Script.Language > 1)
				{
					scriptHost.Script.Language = 0;
				}

				cmbLanguages.SelectedIndex = scriptHost.Script.Language;
			}
			get {return scriptHost;}
		}

		/// <summary>
		/// Reset to false at the start of each run and set to true only when that run throws.
		/// </summary>
		public bool CompileError
		{
			get; private set;
		}

		private void buttonName_Click(object sender, System.EventArgs e)
		{
			DrabeTix.Runtime.ScriptingHost.Namespace namespaces = new DrabeTix.Runtime.ScriptingHost.Namespace();
			namespaces.NamespaceList = scriptHost.Script.Namespaces;

			// Changes from the dialog are kept only on OK; cancelling leaves Namespaces untouched.
			if(namespaces.ShowDialog()==DialogResult.OK)
			{
				scriptHost.Script.Namespaces = namespaces.NamespaceList;
			}
		}

		private void buttonAusfuehren_Click(object sender, System.EventArgs e)
		{
			scriptHost.Script.Code = textMakro.Text;

			CompileError = false;

			try
			{
				// The four validation scripts are matched by their exact Script.Name, which is not
				// the tab caption, and run through their own host entry points with null, zero and
				// false arguments; any other name only goes through Compile(0).
				if(scriptHost.Script.Name == "Validation_DatapoolClosing")
				{
					scriptHost.Execute_DatapoolClosing(null, 0, null, false);
				}
				else if(scriptHost.Script.Name == "Validation_DocumentLoaded")
				{
					scriptHost.Execute_DocumentLoaded(null, null, false);
				}
				else if(scriptHost.Script.Name == "Validation_FieldChanged")
				{
					scriptHost.Execute_FieldChanged(null, null, false);
				}
				else if(scriptHost.Script.Name == "Validation_FieldDeactivated")
				{
                    scriptHost.Execute_FieldDeactivated(null, false, null, false);
				}
				else
				{
                    scriptHost.Compile(0);
				}

				// Reached only when the call above did not throw.
				this.RequestToCompile = false;

				MessageBox.Show("Successfully compiled.", "Scripting");
			}
			catch(System.Exception exp)
			{
				CompileError = true;
				MessageBox.Show(exp.Message, "Scripting");
			}
		}

		private void textMakro_TextChanged(object sender, System.EventArgs e)
		{
			scriptHost.Script.Code = textMakro.Text;
			this.RequestToCompile = true;
		}

		/// <summary>
		/// Keeps Script.Language equal to the selected index, so 0 or 1.
		/// </summary>
		private void cmbLanguages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			scriptHost.Script.Language = cmbLanguages.SelectedIndex;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptingControl));
			this.buttonName = new System.Windows.Forms.Button();
			this.buttonAusfuehren = new System.Windows.Forms.Button();
			this.buttonOeffnen = new System.Windows.Forms.Button();
			this.buttonSpeichern = new System.Windows.Forms.Button();
			this.textMakro = new System.Windows.Forms.TextBox();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.cmbLanguages = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// buttonName
			// 
			resources.ApplyResources(this.buttonName, "buttonName");
			this.buttonName.Name = "buttonName";
			this.buttonName.Click += new System.EventHandler(this.buttonName_Click);
			// 
			// buttonAusfuehren
			// 
			resources.ApplyResources(this.buttonAusfuehren, "buttonAusfuehren");
			this.buttonAusfuehren.Name = "buttonAusfuehren";
			this.buttonAusfuehren.Click += new System.EventHandler(this.buttonAusfuehren_Click);
			// 
			// buttonOeffnen
			// 
			resources.ApplyResources(this.buttonOeffnen, "buttonOeffnen");
			this.buttonOeffnen.Name = "buttonOeffnen";
			// 
			// buttonSpeichern
			// 
			resources.ApplyResources(this.buttonSpeichern, "buttonSpeichern");
			this.buttonSpeichern.Name = "buttonSpeichern";
			// 
			// textMakro
			// 
			this.textMakro.AcceptsReturn = true;
			this.textMakro.AcceptsTab = true;
			resources.ApplyResources(this.textMakro, "textMakro");
			this.textMakro.Name = "textMakro";
			this.textMakro.TextChanged += new System.EventHandler(this.textMakro_TextChanged);
			// 
			// lblLanguage
			// 
			resources.ApplyResources(this.lblLanguage, "lblLanguage");
			this.lblLanguage.Name = "lblLanguage";
			// 
			// cmbLanguages
			// 
			this.cmbLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLanguages.FormattingEnabled = true;
			this.cmbLanguages.Items.AddRange(new object[] {
            resources.GetString("cmbLanguages.Items"),
            resources.GetString("cmbLanguages.Items1")});
			resources.ApplyResources(this.cmbLanguages, "cmbLanguages");
			this.cmbLanguages.Name = "cmbLanguages";
			this.cmbLanguages.SelectedIndexChanged += new System.EventHandler(this.cmbLanguages_SelectedIndexChanged);
			// 
			// ScriptingControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cmbLanguages);
			this.Controls.Add(this.lblLanguage);
			this.Controls.Add(this.buttonName);
			this.Controls.Add(this.buttonAusfuehren);
			this.Controls.Add(this.buttonOeffnen);
			this.Controls.Add(this.buttonSpeichern);
			this.Controls.Add(this.textMakro);
			this.Name = "ScriptingControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
