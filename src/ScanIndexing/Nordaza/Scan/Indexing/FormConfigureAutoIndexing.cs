/*
 * A settings dialog that edits a script text and its list of reference strings, both stored in one
 * config node. The constructor loads the "Script" value and the consecutive ReferencesN values,
 * and the OK handler writes them back after first clearing the node. m_references is the shared
 * list that the constructor fills, the references dialog replaces, compilation passes to the
 * scripting provider, and saving writes out in order. Compilation wraps the edited text in a
 * conditional-compilation header chosen by the virtual GetScriptType, after the virtual SetProxies
 * has registered global objects. Subclasses adjust the script type, proxies, compile and help
 * behaviour by overriding those members.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;


namespace Nordaza.Scan.Indexing {
    /// <summary>
    /// Settings dialog for the script and its references. Subclasses change the script type through
    /// GetScriptType and the objects provided to the script through SetProxies.
    /// </summary>
    public class FormConfigureAutoIndexing: Form {
        private Container components;
        private Button buttonOK;
        private Button buttonCancel;
        private Label label1;
        private TextBox textBoxScript;
        private IConfigNode m_config;
        private Button buttonReferences;
        private Button buttonCompile;
        private Button button2;
        private Button buttonLoad;
        private Button buttonHelp;
        protected Button m_buttonGlobalDepot;

        /// <summary>
        /// Reference strings in saved order; the entry at index i is stored under the key
        /// "References" + i.
        /// </summary>
        private System.Collections.ArrayList m_references;

        /// <summary>
        /// Leaves m_config and m_references unset; only the config constructor loads them.
        /// </summary>
        public FormConfigureAutoIndexing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the script and its references from config so that the OK handler can write them
        /// back to the same node.
        /// </summary>
        public FormConfigureAutoIndexing(IConfigNode config)
        {
            InitializeComponent();
            Icon = Nordaza.Scan.App.Icons.App;
            // Sets the editor's length limit.
            textBoxScript.MaxLength = 524284;
            m_config = config;

            string script = "";
            // A missing "Script" value leaves the editor empty instead of failing the dialog.
            try {
                script = m_config.GetString("Script");
            }
            catch(MissingValueException) {
            }
            textBoxScript.Text = script;

            m_references = new System.Collections.ArrayList();
            // Reading stops at the first missing index, so with References0, References1 and
            // References3 present only the first two are loaded.
            string[] valueNames = m_config.GetValueNames();
            // Uses the same consecutive ReferencesN layout that AutoIndexing.StartBlock reads.
            for(int i = 0; Array.IndexOf(valueNames, "References" + i) >= 0; i ++)
                m_references.Add(m_config.GetString("References" + i));
            WindowsXPControl.SetXPLook(Controls);
            // Puts the caret at the start of the script with no selection.
            textBoxScript.Select(0, 0);
        }
        
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConfigureAutoIndexing));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxScript = new System.Windows.Forms.TextBox();
            this.buttonReferences = new System.Windows.Forms.Button();
            this.buttonCompile = new System.Windows.Forms.Button();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.m_buttonGlobalDepot = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxScript
            // 
            this.textBoxScript.AcceptsReturn = true;
            this.textBoxScript.AcceptsTab = true;
            resources.ApplyResources(this.textBoxScript, "textBoxScript");
            this.textBoxScript.Name = "textBoxScript";
            this.textBoxScript.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxScript_KeyPress);
            // 
            // buttonReferences
            // 
            resources.ApplyResources(this.buttonReferences, "buttonReferences");
            this.buttonReferences.Name = "buttonReferences";
            this.buttonReferences.Click += new System.EventHandler(this.buttonReferences_Click);
            // 
            // buttonCompile
            // 
            resources.ApplyResources(this.buttonCompile, "buttonCompile");
            this.buttonCompile.Name = "buttonCompile";
            this.buttonCompile.Click += new System.EventHandler(this.buttonCompile_Click);
            // 
            // buttonLoad
            // 
            resources.ApplyResources(this.buttonLoad, "buttonLoad");
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // m_buttonGlobalDepot
            // 
            resources.ApplyResources(this.m_buttonGlobalDepot, "m_buttonGlobalDepot");
            this.m_buttonGlobalDepot.Name = "m_buttonGlobalDepot";
            this.m_buttonGlobalDepot.UseVisualStyleBackColor = true;
            this.m_buttonGlobalDepot.Click += new System.EventHandler(this.m_buttonGlobalDepot_Click);
            // 
            // FormConfigureAutoIndexing
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.m_buttonGlobalDepot);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.buttonLoad);
            this.Controls.Add(this.buttonCompile);
            this.Controls.Add(this.buttonReferences);
            this.Controls.Add(this.textBoxScript);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MinimizeBox = false;
            this.Name = "FormConfigureAutoIndexing";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormConfigureAutoIndexing_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Compiles before the node is cleared and rewritten, while the script text and
        /// m_references are still the values being saved.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e) {
            // Compile errors are shown but do not block saving. Because of the button's
            // DialogResult, the dialog closes and saves anyway.
            CompileTextBoxScript(false);
            // Clears the node first so that ReferencesN keys left over from a longer list are
            // removed. Otherwise StartBlock would still load them.
            ConfigNodeOperations.Clear(m_config);
            m_config.SetString("Script", textBoxScript.Text);
            // Keys are numbered from zero in list order: three references become References0,
            // References1 and References2, which matches the constructor's consecutive read.
            int i = 0;
            foreach(string reference in m_references) {
                m_config.SetString("References" + i, reference);
                i++;
            }
        }

        /// <summary>
        /// The same list object is kept and refilled, so other code holding m_references sees the
        /// new entries.
        /// </summary>
        private void buttonReferences_Click(object sender, EventArgs e) {
            FormReferences refs = new FormReferences(m_references);
            // The reference list changes only if the references dialog is confirmed.
            if(refs.ShowDialog(this) == DialogResult.OK) {
                m_references.Clear();
                foreach(string s in refs.References)
                    m_references.Add(s);
            }
        }

        /// <summary>
        /// The proxies have no document attached. They exist only so the script compiles against
        /// the same global names it sees at run time.
        /// </summary>
        protected virtual void SetProxies(IScripting scripting) {
            scripting.AddGlobalItem(new DocumentProxy(), "Document");
            scripting.AddGlobalItem(new AutoFieldList(), "Fields");
            scripting.AddGlobalItem(new AutoAppProxy(), "Application");
        }

        protected virtual void buttonCompile_Click(object sender, EventArgs e) {
            CompileTextBoxScript(true);
        }

        /// <summary>
        /// showOkBox is true only from the Compile button, so saving through OK reports errors but
        /// shows no success message.
        /// </summary>
        private void CompileTextBoxScript(bool showOkBox) {
            // There is nothing to check, and no message is shown.
            if(textBoxScript.Text == "")
                return;

            IScripting script = null;
            try {
                // The scripting instance is built from the current reference list and the script
                // type that the subclass selects.
                script = ScriptingProvider.GetScripting(m_references, "Nordaza.Scan.PreIndexing", GetScriptType());                
                string compileString = textBoxScript.Text;
                // Proxies are registered before compiling so the script's global names resolve at
                // compile time.
                SetProxies(script);

                // Each script type gets its own conditional-compilation header. Any other type is
                // compiled as plain text without a header.
                if (GetScriptType() == ScriptType.Document)
                {
                    // The ADDDOCATTR flag is set to 1 and every other per-type flag to 0, so code
                    // guarded for other script kinds is left out.
                    compileString = @"
 @set @SCRIPT_TYPE_INITPROFILE = 0
 @set @SCRIPT_TYPE_INDEXING = 0
 @set @SCRIPT_TYPE_PROCESSING = 0
 @set @SCRIPT_TYPE_PREARCHIVE = 0
 @set @SCRIPT_TYPE_ADDDOCATTR = 1
 @set @SCRIPT_TYPE_SETDOCATTR = 0
 @set @SCRIPT_TYPE = 1 

 @cc_on 
";
                    // Restarts line numbering so reported errors refer to lines of the edited
                    // text.
                    compileString += "\n@set @position(file = \"Add document attributes script \"; line = 1)\n";
                    compileString += textBoxScript.Text;
                    compileString += "\n@set @position(end)\n";
                }
                else if (GetScriptType() == ScriptType.PreArchive)
                {
                    // Same layout as the Document header, but only SETDOCATTR is 1.
                    compileString = @"
 @set @SCRIPT_TYPE_INITPROFILE = 0
 @set @SCRIPT_TYPE_INDEXING = 0
 @set @SCRIPT_TYPE_PROCESSING = 0
 @set @SCRIPT_TYPE_PREARCHIVE = 0
 @set @SCRIPT_TYPE_ADDDOCATTR = 0
 @set @SCRIPT_TYPE_SETDOCATTR = 1
 @set @SCRIPT_TYPE = 1 

 @cc_on 
";
                    compileString += "\n@set @position(file = \"Document pipeline attributes script \"; line = 1)\n";
                    compileString += textBoxScript.Text;
                    compileString += "\n@set @position(end)\n";
                }
                else if (GetScriptType() == ScriptType.Global)
                {
                    // A global script turns on every SCRIPT_TYPE flag, because it can be called
                    // from any script kind.
                    compileString = @"
 @set @SCRIPT_TYPE_INITPROFILE = 1
 @set @SCRIPT_TYPE_INDEXING = 1
 @set @SCRIPT_TYPE_PROCESSING = 1
 @set @SCRIPT_TYPE_PREARCHIVE = 1
 @set @SCRIPT_TYPE_ADDDOCATTR = 1
 @set @SCRIPT_TYPE_SETDOCATTR = 1
 @set @SCRIPT_TYPE = 1 

 @cc_on 
";
                    compileString += "\n@set @position(file = \"Global script functions \"; line = 1)\n";
                    compileString += textBoxScript.Text;
                    compileString += "\n@set @position(end)\n";
                }

                // A false result reports errors through the scripting object, while an exception
                // goes to the catch block below and shows the full exception text.
                if(!script.Compile(compileString))
                    script.ShowError(this, StringTable.GetString("Compile error"));
                else if(showOkBox)
                    MessageBox.Show(this, StringTable.GetString("No errors."), StringTable.GetString("Compiler message"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch(Exception compileException) {
                // Logs the message and stack trace under the "2.LOGSEV" category before showing
                // the dialog.
                Trace.WriteLine("Compilation Error: " + compileException.Message + "\n" + compileException.StackTrace, "2.LOGSEV");
                MessageBox.Show(this, compileException.ToString(), StringTable.GetString("Compile error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally {
                // Disposed even when compilation throws.
                if(script != null)
                    script.Dispose();
            }
        }

        private void buttonLoad_Click(object sender, EventArgs e) {
            // Appends the loaded script to the existing text instead of replacing it.
            textBoxScript.Text += FormConfigureField.LoadScript(this);
        }

        /// <summary>
        /// Saves the current editor text, including unsaved edits, without changing the config
        /// node.
        /// </summary>
        private void button2_Click(object sender, EventArgs e) {
            FormConfigureField.SaveScript(this, textBoxScript.Text);
        }

        protected virtual void buttonHelp_Click(object sender, EventArgs e) {
            // The F1 handler also calls this method, so an override changes both the button and
            // the F1 help topic.
            HtmlHelpWrapper.Help(this, 193079u);
        }

        private void FormConfigureAutoIndexing_HelpRequested(object sender, HelpEventArgs hlpevent) {
            // F1 opens the same help topic as the Help button. Handled keeps the request from also
            // reaching parent controls.
            buttonHelp_Click(sender, null);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Opens the depot dialog modally with no owner, and its result is not used here.
        /// </summary>
        private void m_buttonGlobalDepot_Click(object sender, EventArgs e) {
            FormConfigureGlobalScriptDepot form = new FormConfigureGlobalScriptDepot();
            form.ShowDialog();
        }

        /// <summary>
        /// Selects the compile header: Document by default. Overrides returning PreArchive or
        /// Global get those headers, and any other value compiles the text without a header.
        /// </summary>
        protected virtual ScriptType GetScriptType()
        {
            return ScriptType.Document;
        }

        private void textBoxScript_KeyPress(object sender, KeyPressEventArgs e) {
            // Ctrl+A arrives in KeyPress as character 1. Here it selects the whole script, and the
            // key is marked as handled.
            if (e.KeyChar.ToString() == "\u0001")
            {            
                textBoxScript.SelectAll();
                e.Handled = true;
            }
        }
    }
}
