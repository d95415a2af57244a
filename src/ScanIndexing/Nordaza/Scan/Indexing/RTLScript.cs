/*
 * Runs a configured script once per document in a document pipeline, letting it change the
 * document's COMMANDS and index attribute strings and signal skip or stop. DPIndexing is driven in
 * three stages. StartBlock compiles the script and registers Document, Fields and Application
 * proxy objects. Execute is then called for each document: it loads the proxies, runs the script,
 * merges the resulting COMMANDS back into the caller's command string and maps the Application
 * flags to a status code. EndBlock disposes the script. FormConfigureDPIndexing is the
 * configuration dialog and registers the same three globals so scripts resolve the same names
 * there. DPDocumentProxy adds the three string properties the script reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Nordaza.Scan.ScanProcessing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
    [ComVisible(true), Guid("322974CD-CD1B-4322-B008-A57A986EFDA5")]
    public class DPIndexing : IDPIndexing
    {
        #region member variables

        private App.Scripting.IScripting m_scripting = null;
        private DPDocumentProxy m_proxyDocument;
        private AutoFieldList m_proxyFields;
        private AutoAppProxy m_proxyApplication;

        #endregion

        const uint S_OK = 0x00000000;

        /// <summary>
        /// Standard COM E_FAIL, returned when Execute throws.
        /// </summary>
        const uint E_FAIL = 0x80004005;

        const uint E_EXPORT_SKIPDOCUMENT = 0xFFFF8000;
        const uint E_EXPORT_DOCUMENTFAIL = 0xFFFF8001;
        const uint E_EXPORT_FAIL = 0xFFFF8002;
        const uint E_EXPORT_STOP = 0xFFFF8003;
        const uint E_EXPORT_STOP_SCRIPT = 0xFFFF8004;

        #region IDPIndexing Members

        public void Configure(
            IntPtr parent,
            Clients.ConfigManager.IConfigNode config
            )
        {
            new FormConfigureDPIndexing(config).ShowDialog(new Clients.CommonLibrary.HwndAdaptor(parent));
        }

        public bool StartBlock(Clients.ConfigManager.IConfigNode config, int documentCount, IIndexingValues indexingValues, out string errorMessage)
        {
            // Releases any script left from an earlier block before building a new one.
            EndBlock();

            try
            {
                string strScript = "";
                try
                {
                    strScript = config.GetString("Script");
                }
                catch (Clients.ConfigManager.MissingValueException)
                {
                }

                // A missing or empty Script value is a success with no script. m_scripting stays
                // null, so Execute returns S_OK without touching the document.
                if (strScript == "")
                {
                    errorMessage = null;
                    return true;
                }

                // Create scripting
                ArrayList references = new ArrayList();
                string[] aValueNames = config.GetValueNames();
                // Reads References0, References1 and so on, stopping at the first missing index.
                // If only References0 and References2 exist, only References0 is loaded.
                for (int ii = 0; Array.IndexOf(aValueNames, "References" + ii.ToString()) >= 0; ii++)
                {
                    references.Add(config.GetString("References" + ii.ToString()));
                }

                m_scripting = App.Scripting.ScriptingProvider.GetScripting(references, "Nordaza.Scan.PreIndexing", App.Scripting.ScriptType.PIPELINE);

                // now register the object(s) that are globally visible in the script

                m_proxyDocument = new DPDocumentProxy(App.Scripting.ScriptType.PIPELINE);

                m_proxyFields = new AutoFieldList();
                m_proxyApplication = new AutoAppProxy();
                m_proxyApplication.DocumentCount = documentCount;

                // The script sees these objects as the globals Document, Fields and Application.
                // Execute reads their state back after each run.
                m_scripting.AddGlobalItem(m_proxyDocument, "Document");
                m_scripting.AddGlobalItem(m_proxyFields, "Fields");
                m_scripting.AddGlobalItem(m_proxyApplication, "Application");

                // compile script
                string scriptEnvironmentHeader =
@"
 @set @SCRIPT_TYPE_INITPROFILE = 0
 @set @SCRIPT_TYPE_INDEXING = 0
 @set @SCRIPT_TYPE_PROCESSING = 0
 @set @SCRIPT_TYPE_PREARCHIVE = 0
 @set @SCRIPT_TYPE_ADDDOCATTR = 0
 @set @SCRIPT_TYPE_SETDOCATTR = 1
 @set @SCRIPT_TYPE = 1 

 @cc_on 
";
                // The JScript conditional-compilation header defines the script-type flags. The
                // @position directives make compile errors report line numbers relative to the
                // user's script rather than the header.
                strScript = scriptEnvironmentHeader + "\n" +
                    "@set @position(file = \"Set document pipeline attributes script \"; line = 1)\n" +
                    strScript + "\n" +
                    "@set @position(end)\n";

                if (!m_scripting.Compile(strScript))
                {
                    errorMessage = m_scripting.LastError;
                    System.Diagnostics.Trace.WriteLine("Compilation error: " + errorMessage, "2.LOGSEV");
                    // On a compile error the script is dropped so later Execute calls return S_OK
                    // without running anything.
                    m_scripting = null;
                    return false;
                }
                else
                {
                    errorMessage = null;
                    return true;
                }
            }
            catch (System.Exception e)
            {
                errorMessage = e.ToString();
                m_scripting = null;
                return false;
            }
        }

        public void EndBlock()
        {
            if (m_scripting != null)
            {
                m_scripting.Dispose();
            }

            m_scripting = null;
            m_proxyDocument = null;
            m_proxyFields = null;
            m_proxyApplication = null;
        }

        public uint Execute(
            ITransaction transaction,
            IDocument document,
            IIndexingValues indexingValues,
            ref string commands,
            ref string ixattr,
            ref string ixattr_utf8,
            ref string cmdsChanged,
            out string errorMessage)
        {
            // No compiled script: the document passes through with all ref arguments unchanged.
            if (m_scripting == null)
            {
                errorMessage = null;
                return S_OK;
            }

            try
            {
                const string SCAN_PREINDEXING_COMMANDS_START_MARKER = "{0C91D6EF-3DA8-43ad-B3BA-59886B29D30B}";

                // The proxies are reused for every document, so each field must be reset here.
                // Otherwise values or flags set for the previous document would carry over.
                m_proxyFields.IndexingValues = indexingValues;
                m_proxyDocument.SetDocument(transaction, document);

                // COMMANDS is seeded with the marker instead of the real commands. The script
                // appends to it, and afterwards the text after the marker is exactly what the
                // script added.
                m_proxyDocument.COMMANDS = SCAN_PREINDEXING_COMMANDS_START_MARKER; // old command parameters, of which only the new ones to be left in the END of the COMMANDS string
                if (ixattr != null)
                {
                    m_proxyDocument.IXATTR = ixattr;
                }
                else
                {
                    m_proxyDocument.IXATTR = "";
                }
                if (ixattr_utf8 != null)
                {
                    m_proxyDocument.IXATTR_UTF8 = ixattr_utf8;
                }
                else
                {
                    m_proxyDocument.IXATTR_UTF8 = "";
                }

                m_proxyApplication.ErrorMessage = null;
                m_proxyApplication.SkipDocument = false;
                m_proxyApplication.StopArchiving = false;
                m_proxyApplication.StopArchivingSilent = false;

                // The script runs while a StockReadLock on the transaction is held; the lock is
                // released even if the script throws.
                using (new StockReadLock(transaction))
                {
                    m_scripting.Execute();
                }

                ixattr = m_proxyDocument.IXATTR;
                ixattr_utf8 = m_proxyDocument.IXATTR_UTF8;

                // adjust COMMANDS to support previous versions of the DPIndexing module syntax
                
                string scriptCommands = m_proxyDocument.COMMANDS;

                // determine if COMMANDS string was changed and how it has changed (will be marked by a leading start marker)
                if (scriptCommands == SCAN_PREINDEXING_COMMANDS_START_MARKER)
                {
                    // no change, OK
                    m_proxyDocument.COMMANDS = commands;
                    // cmdsChanged reports what happened to the commands. N means unchanged, D
                    // means a DOCTYPE was added and the existing "DOCTYPE TIFF" line removed, A
                    // means appended, and R means the script replaced the whole string.
                    cmdsChanged = "N";
                }
                else if (
                    scriptCommands.Length > SCAN_PREINDEXING_COMMANDS_START_MARKER.Length &&
                    scriptCommands.Substring(0, SCAN_PREINDEXING_COMMANDS_START_MARKER.Length) == SCAN_PREINDEXING_COMMANDS_START_MARKER
                    )
                {
                    // rearrange command sequence for OCR
                    int pos = -1;
                    // find Doctype in OutputFile
                    pos = scriptCommands.IndexOf("DOCTYPE");

                    // if Doc Type is defined in the OutputFile XML we need to remove the docType attribute from the SCANDOCUMENT Tag
                    // and move it to the END of the commands sequence
                    if (pos != -1)
                    {
                        // The line "DOCTYPE TIFF\r\n" is 14 characters long, which is the count
                        // removed. When it is absent, the original commands are kept whole and the
                        // script's text is still appended.
                        pos = commands.IndexOf("DOCTYPE TIFF\r\n");

                        string tmpCommands = pos >= 0 ? commands.Remove(pos, 14) : commands;
                        try
                        {
                            m_proxyDocument.COMMANDS = tmpCommands + scriptCommands.Substring(SCAN_PREINDEXING_COMMANDS_START_MARKER.Length);
                            cmdsChanged = "D";
                        }
                        catch (Exception e)
                        {
                            // If building the merged string throws, the error is only logged.
                            // COMMANDS then still holds the marker-prefixed script text, and
                            // cmdsChanged is left as the caller passed it.
                            System.Diagnostics.Trace.WriteLine(e.Message, "2.LOGSEV");
                        }
                    }
                    else
                    {
                        m_proxyDocument.COMMANDS = commands + scriptCommands.Substring(SCAN_PREINDEXING_COMMANDS_START_MARKER.Length);
                        cmdsChanged = "A";
                    }
                }
                else
                {
                    // COMMANDS has been edited => no further merging
                    cmdsChanged = "R";
                }

                // Returns the merged commands to the caller. In the R case this is the script's
                // own string unchanged.
                commands = m_proxyDocument.COMMANDS;
                // When the script produced any IXATTR or IXATTR_UTF8 text, every indexing field
                // value is removed.
                if (((ixattr != null) && (ixattr.Length != 0)) || ((ixattr_utf8 != null) && (ixattr_utf8.Length != 0)))
                {
                    if (indexingValues != null)
                    {
                        foreach (string fieldID in indexingValues.FieldIDs)
                        {
                            indexingValues.RemoveField(fieldID);
                        }
                    }
                }

                errorMessage = m_proxyApplication.ErrorMessage;

                // The flags are checked in priority order: SkipDocument wins over StopArchiving,
                // which wins over StopArchivingSilent. With none set, the result is S_OK with
                // whatever ErrorMessage the script left.
                if (m_proxyApplication.SkipDocument)
                {
                    return E_EXPORT_SKIPDOCUMENT;
                }
                else if (m_proxyApplication.StopArchiving)
                {
                    return E_EXPORT_DOCUMENTFAIL;
                }
                else if (m_proxyApplication.StopArchivingSilent)
                {
                    return E_EXPORT_STOP_SCRIPT;
                }
                else
                {
                    return S_OK;
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error during script execution.", "2.LOGSEV");
                errorMessage = e.ToString();
                return E_FAIL;
            }
        }
        #endregion
    }

    public class FormConfigureDPIndexing : FormConfigureAutoIndexing
    {
        public FormConfigureDPIndexing(Clients.ConfigManager.IConfigNode config) : base(config)
        {
            this.Icon = App.Icons.App;
            this.Text = Clients.CommonLibrary.StringTable.GetString("Configure Document Pipeline Attributes");
        }

        /// <summary>
        /// Registers fresh proxies under the same three names that StartBlock uses, so scripts
        /// compiled in the dialog resolve the same globals.
        /// </summary>
        protected override void SetProxies(App.Scripting.IScripting scripting)
        {
            scripting.AddGlobalItem(new DPDocumentProxy(App.Scripting.ScriptType.PIPELINE), "Document");
            scripting.AddGlobalItem(new AutoFieldList(), "Fields");
            scripting.AddGlobalItem(new AutoAppProxy(), "Application");
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // m_buttonGlobalDepot
            // 
            this.m_buttonGlobalDepot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ClientSize = new System.Drawing.Size(632, 453);
            this.Name = "FormConfigureDPIndexing";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override App.Scripting.ScriptType GetScriptType()
        {
            return App.Scripting.ScriptType.PIPELINE;
        }

        protected override void buttonHelp_Click(object sender, EventArgs e)
        {
            Clients.CommonLibrary.HtmlHelpWrapper.Help(this, 199022);
        }

    }

    /// <summary>
    /// A plain holder for the three strings exchanged with the script. Each one starts empty and is
    /// read and written by Execute around each run.
    /// </summary>
    public class DPDocumentProxy : DocumentProxy
    {
        private string m_IXATTR = "";
        private string m_IXATTR_UTF8 = "";
        private string m_COMMANDS = "";

        public DPDocumentProxy(App.Scripting.ScriptType st)
            : base()
        {
        }

        public string IXATTR
        {
            get
            {
                return this.m_IXATTR;
            }

            set
            {
                this.m_IXATTR = value;
            }
        }

        public string IXATTR_UTF8
        {
            get
            {
                return this.m_IXATTR_UTF8;
            }

            set
            {
                this.m_IXATTR_UTF8 = value;
            }
        }

        public string COMMANDS
        {
            get
            {
                return this.m_COMMANDS;
            }

            set
            {
                this.m_COMMANDS = value;
            }
        }

    }

}
