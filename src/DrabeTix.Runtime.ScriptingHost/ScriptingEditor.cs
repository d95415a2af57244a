/*
 * A user control that shows one tab per known script of a ScriptingManager. Setting Manager
 * rebuilds the tabs in a fixed order, one for each of six script names for which GetScript returns
 * a script. Each tab has a display caption and holds a docked ScriptingControl bound to a new
 * ScriptHost that carries that caption. ActivateScript then selects tabs by caption.
 */
using System.Windows.Forms;

namespace DrabeTix.Runtime.ScriptingHost
{
    /// <summary>
    /// Summary description for ScriptingEditor.
    /// </summary>
    public class ScriptingEditor : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.TabControl tabControl1;

        private ScriptingManager manager;

        private System.ComponentModel.Container components;

        public ScriptingEditor()
        {
            InitializeComponent();
        }

        public bool CanDebug { get; set; }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptingEditor));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // ScriptingEditor
            // 
            this.Controls.Add(this.tabControl1);
            this.Name = "ScriptingEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        public void ActivateScript(string name)
        {
            // Compares against the tab caption, e.g. "Data Extraction" and not "Indexing". When
            // several tabs match, the last one wins; with no match, the selection stays as it was.
            foreach (TabPage tabPage in tabControl1.TabPages)
            {
                if (tabPage.Text == name)
                {
                    tabControl1.SelectedTab = tabPage;
                }
            }
        }

        public ScriptingManager Manager
        {
            set
            {
                manager = value;

                // A null manager is stored, but the existing tabs are kept.
                if (value != null)
                {
                    // Clearing first makes setting Manager again replace the tabs rather than add
                    // duplicates.
                    tabControl1.TabPages.Clear();
                    AddScriptingTab(manager.GetScript("preInvoiceLogic"), "Custom Extraction");
                    AddScriptingTab(manager.GetScript("Indexing"), "Data Extraction");
                    AddScriptingTab(manager.GetScript("Validation_DatapoolClosing"), "Validation (Document Closing)");
                    AddScriptingTab(manager.GetScript("Validation_DocumentLoaded"), "Validation (Document Loaded)");
                    AddScriptingTab(manager.GetScript("Validation_FieldChanged"), "Validation (Field Changed)");
                    AddScriptingTab(manager.GetScript("Validation_FieldDeactivated"), "Validation (Field Deactivated)");
                }
            }

            get { return manager; }
        }

        private void AddScriptingTab(Script script)
        {
            if (script == null)
            {
                return;
            }

            AddScriptingTab(script, script.Name);
        }

        private void AddScriptingTab(Script script, string name)
        {
            // A missing script gets no tab, so the later tabs move up and ActivateScript cannot
            // find that caption.
            if (script == null)
            {
                return;
            }

            TabPage scriptingTab = new TabPage(name);

            // Add a Scripting Control to the Tap Page
            ScriptingControl scriptingControl = new ScriptingControl();

            // The host is named with the caption, while the control dispatches on Script.Name.
            scriptingControl.ScriptHost = new ScriptHost(script, name);

            scriptingTab.Controls.Add(scriptingControl);

            scriptingControl.Dock = DockStyle.Fill;

            // Add the Tab Page to the collection
            tabControl1.TabPages.Add(scriptingTab);
        }
    }

}
