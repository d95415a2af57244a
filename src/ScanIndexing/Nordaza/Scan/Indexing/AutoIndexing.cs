/*
 * Runs a user-configured document script once per document during a block of documents. StartBlock
 * reads the script and its numbered references from config. It compiles the script with Document,
 * Fields and Application proxy objects as globals and keeps the compiled scripting object.
 * EndBlock disposes that object and drops the proxies. Execute, called between the two, points the
 * proxies at the current document and its indexing values, runs the script under a write lock, and
 * turns flags the script set on the Application proxy into an HRESULT-style status.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Indexing {
	[ComVisible(true), Guid("4B29F653-9C38-47e0-AAB1-3BCD82F418FD")]
	public class AutoIndexing: IAutoIndexing
	{
        private const uint S_OK =  0;
        private const uint E_FAIL = 0x80004005;
        private const uint E_EXPORT_SKIPDOCUMENT = 0xFFFF8000;
        private const uint E_EXPORT_DOCUMENTFAIL = 0xFFFF8001;
        private const uint E_EXPORT_FAIL = 0xFFFF8002;
        private const uint E_EXPORT_STOP = 0xFFFF8003;
        private const uint E_EXPORT_STOP_SCRIPT = 0xFFFF8004;

        /// <summary>
        /// Non-null only after a successful compile and before the next EndBlock. Execute treats
        /// null as "no script" and returns S_OK.
        /// </summary>
        private IScripting m_scripting = null;
        private DocumentProxy m_proxyDocument;
        private AutoFieldList m_proxyFields;
        private AutoAppProxy m_proxyApplication;

        public AutoIndexing()
		{
		}

        public void Configure(IntPtr parent, IConfigNode config)
        {
            FormConfigureAutoIndexing dlg = new FormConfigureAutoIndexing(config);
            dlg.ShowDialog(new HwndAdaptor(parent));
        }
    
        public bool StartBlock(IConfigNode config, int documentCount, IIndexingValues indexingValues, out string errorMessage)
        {
            // Disposes any script left over from an earlier block, so calling StartBlock again
            // without EndBlock does not keep the old one.
            EndBlock();

            try {
                string script = "";
                // A missing Script value is treated the same as an empty script.
                try {
                    script = config.GetString("Script");
                }
                catch(MissingValueException) {
                }
                // With no script, the block still starts successfully and m_scripting stays null,
                // so each Execute does nothing.
                if(script == "") {
                    errorMessage = null;
                    return true;
                }
                System.Collections.ArrayList references = new System.Collections.ArrayList();
                string[] valueNames = config.GetValueNames();
                // Reads References0, References1, and so on, stopping at the first missing index.
                // For example, References0, References1 and References3 load only the first two.
                for(int i = 0; Array.IndexOf(valueNames, "References" + i) >= 0; i ++)
                    references.Add(config.GetString("References" + i));

                m_scripting = ScriptingProvider.GetScripting(references, "Nordaza.Scan.PreIndexing", ScriptType.Document);
                m_proxyDocument = new DocumentProxy();
                // Created without indexing values; Execute assigns them for each document.
                m_proxyFields = new AutoFieldList();
                m_proxyApplication = new AutoAppProxy();
                m_proxyApplication.DocumentCount = documentCount;
                m_scripting.AddGlobalItem(m_proxyDocument, "Document");
                m_scripting.AddGlobalItem(m_proxyFields, "Fields");
                m_scripting.AddGlobalItem(m_proxyApplication, "Application");

                // Conditional-compilation prelude that sets the add-document-attributes flag, so
                // the user script can test these variables.
                string scriptCompilation = @"
 @set @SCRIPT_TYPE_INITPROFILE = 0
 @set @SCRIPT_TYPE_INDEXING = 0
 @set @SCRIPT_TYPE_PROCESSING = 0
 @set @SCRIPT_TYPE_PREARCHIVE = 0
 @set @SCRIPT_TYPE_ADDDOCATTR = 1
 @set @SCRIPT_TYPE_SETDOCATTR = 0
 @set @SCRIPT_TYPE = 1 

 @cc_on 
";
                scriptCompilation += "\n@set @position(file = \"Add document attributes script \"; line = 1)\n";
                scriptCompilation += script;
                scriptCompilation += "\n@set @position(end)\n";

                // On a compile failure, m_scripting is cleared so that later Execute calls do
                // nothing, and the compiler message goes to the caller and the trace log.
                if(!m_scripting.Compile(scriptCompilation)) {
                    errorMessage = m_scripting.LastError;
                    Trace.WriteLine("Compilation error: " + errorMessage, "2.LOGSEV");
                    m_scripting = null;
                    return false;
                }
                errorMessage = null;
                return true;
            }
            catch(Exception e) {
                errorMessage = e.ToString();
                m_scripting = null;
                return false;
			}
        }

        public void EndBlock()
        {
            if(m_scripting != null)
                m_scripting.Dispose();
            m_scripting = null;
            m_proxyDocument = null;
            m_proxyFields = null;
            m_proxyApplication = null;
        }

        public uint Execute(ITransaction transaction, IDocument document, IIndexingValues indexingValues, out string errorMessage)
        {
            if(m_scripting == null) {
                errorMessage = null;
                return S_OK;
            }

            try {            
                // The same proxies serve every document in the block, so they are repointed and
                // the Application flags reset here. Otherwise a flag the script set for the
                // previous document would carry over.
                m_proxyFields.IndexingValues = indexingValues;
                m_proxyDocument.SetDocument(transaction, document);
                m_proxyApplication.ErrorMessage = null;
                m_proxyApplication.SkipDocument = false;
                m_proxyApplication.StopArchiving = false;
                m_proxyApplication.StopArchivingSilent = false;
                // The script runs while holding the transaction's write lock, which is released
                // before the flags are read.
                using(new StockWriteLock(transaction)) {
                    m_scripting.Execute();
                }

                errorMessage = m_proxyApplication.ErrorMessage;
                // Flags are checked in a fixed priority. If the script sets both SkipDocument and
                // StopArchiving, the result is E_EXPORT_SKIPDOCUMENT. Any of these early returns
                // skips the flush below, so buffered document changes are not written.
                if(m_proxyApplication.SkipDocument)
                    return E_EXPORT_SKIPDOCUMENT;
                if(m_proxyApplication.StopArchiving)
                    return E_EXPORT_DOCUMENTFAIL;
                if(m_proxyApplication.StopArchivingSilent)
                    return E_EXPORT_STOP_SCRIPT;

                // Flush only if not silently stop script and no 
                // skip document flag is set
                // other case: simply do not flush
                if (m_proxyDocument.TestDirty()) {
                    // Buffered changes are written under a second, separate lock, and only when
                    // the proxy reports them dirty.
                    using (new StockWriteLock(transaction)) {
                        m_proxyDocument.FlushBuffer();
                    }
                }

                return S_OK;
            }
            catch(Exception e) {
                // Exceptions from running the script or flushing become E_FAIL, and the exception
                // text replaces any message the script set on Application.
                Trace.WriteLine("Error during script execution.", "2.LOGSEV");
                errorMessage = e.ToString();
                return E_FAIL;
            }
        }
    }
}
