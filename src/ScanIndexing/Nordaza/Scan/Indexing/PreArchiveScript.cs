/*
 * COM-visible pre-archive hook that compiles a configured script once per block and runs it for
 * each document. StartBlock disposes any earlier script through EndBlock, reads the script and its
 * numbered references from the config, compiles it behind a prefix of conditional-compilation
 * flags and keeps the counts and document selection. Execute then gives the script fresh
 * Application and Document objects and turns the flags the script set into a status code; EndBlock
 * disposes the compiled script. Configure opens the editing dialog and stores the config node in a
 * static field that Execute reads.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Nordaza.Scan.Script;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for PreArchiveScript.
	/// </summary>
	[Guid("FAC2A549-B933-4e9c-8EBA-4028D4168169"), ComVisible(true)]
	public class PreArchiveScript : IPreArchiveScript
	{
		private AutoAppProxy	AppProxy;
		private DocumentProxy	DocProxy;
		private string			ApplicationID = "Application";
		private string			DocumentID = "Document";
		private IScripting		m_scripting = null;
		private const string	m_RootNamespace = "Nordaza.Scan.Script";
		private int				m_documentCount = -1;
		private int				m_documentStackCount = -1;
		/// <summary>
		/// Static, so the node stored by Configure is seen by every instance.
		/// </summary>
		public static IConfigNode	m_config;
		private IDocumentSelection	m_selectedDocuments = null;

		public PreArchiveScript()
		{
		}

		public void Configure(IntPtr parent, IConfigNode config) 
		{
			ConfigureScriptDlg	cfgDlg = new ConfigureScriptDlg(config, "PreArchiveScript");

			cfgDlg.RootNamespace = PreArchiveScript.m_RootNamespace;

			m_config = config;

			// The dialog gets empty Application and Document objects with no document bound, so
			// the script can be edited without live data.
			cfgDlg.AddGlobalItem(ApplicationID, new AutoAppProxy());
			cfgDlg.AddGlobalItem(DocumentID, new DocumentProxy());
			cfgDlg.ShowDialog(new HwndAdaptor(parent));
		}

		private const uint S_OK 				= 0;
		private const uint E_FAIL 				= 0x80004005;
		private const uint E_EXPORT_SKIPDOCUMENT= 0xFFFF8000;
		private const uint E_EXPORT_DOCUMENTFAIL= 0xFFFF8001;
		private const uint E_EXPORT_FAIL		= 0xFFFF8002;
		private const uint E_EXPORT_STOP		= 0xFFFF8003;
		private const uint E_EXPORT_STOP_SCRIPT	= 0xFFFF8004;

		public uint Execute(IConfigNode config, ITransaction transaction, IDocument document, out string errorMessage)
		{
			errorMessage = null;

			string	lastException = null; 
			bool	skipDocument = false;
			bool	stopArchiveFailedDoc = false;
			bool	stopArchiveSilent = false;

			config = m_config;
			// Without a compiled script, because StartBlock found none or failed, every document
			// passes with S_OK.
			if (m_scripting == null)
				return S_OK;	// configuration failed or not configured
    
			try
			{
		
                // A new AutoAppProxy for each document, refilled with the counts and selection
                // that StartBlock saved.
                AppProxy = new AutoAppProxy();
				AppProxy.DocumentCount = m_documentCount;
				AppProxy.DocumentStackCount = m_documentStackCount;
				AppProxy.ArchivingDocuments = m_selectedDocuments;
				m_scripting.AddGlobalItem(AppProxy, ApplicationID);

                DocProxy = new DocumentProxy(transaction,document);
				m_scripting.AddGlobalItem(DocProxy, DocumentID);

				// Execute the script
				using (StockWriteLock writeLock = new StockWriteLock(transaction))
				{
					// The whole script runs inside one StockWriteLock on the transaction.
					m_scripting.Execute();
				}


				stopArchiveFailedDoc = this.AppProxy.StopArchiving;
				skipDocument		 = this.AppProxy.SkipDocument;
				stopArchiveSilent	 = this.AppProxy.StopArchivingSilent;
				lastException = this.AppProxy.ErrorMessage;
				errorMessage = lastException;

				// The order sets precedence: StopArchiving beats SkipDocument, which beats
				// StopArchivingSilent; e.g. a script that sets both skip and silent stop gets
				// E_EXPORT_SKIPDOCUMENT.
				if (stopArchiveFailedDoc)
					return E_EXPORT_DOCUMENTFAIL;
				if (skipDocument)
					return E_EXPORT_SKIPDOCUMENT;
				if (stopArchiveSilent)
					return E_EXPORT_STOP_SCRIPT;

				return S_OK;
			}
			catch(Exception e)
			{
				Trace.WriteLine("ERROR: " + e,LogSubSys.ERROR);
				errorMessage = e.ToString();
				// Any exception from setting up or running the script gives E_FAIL, with the
				// exception's full text as the error message.
				return E_FAIL;
			}
        }

		public bool StartBlock(IConfigNode config, int documentCount, int documentStackCount, IDocumentSelection stock, out string errorMessage)
		{
			// Disposes a script left from an earlier block before a new one is compiled.
			EndBlock();

			try
			{
				string	script = "";
				try
				{
					// A missing PreArchiveScript value counts as an empty script.
					script = config.GetString("PreArchiveScript");
				}
				catch (MissingValueException)
				{
				}
				Trace.WriteLine("StartBlock. PreArchiveScript=\n" + script, LogSubSys.SCRIPT);
				// An empty script succeeds and leaves m_scripting null, since EndBlock cleared it,
				// so Execute then returns S_OK for every document.
				if (script == "")
				{
					errorMessage = null;
					return true;
				}

				System.Collections.ArrayList	references = new System.Collections.ArrayList();
				string[]						valueNames = config.GetValueNames();
				// References are read as References0, References1 and so on, stopping at the first
				// missing index, so References0 and References2 without References1 loads only
				// References0.
				for (int i = 0; Array.IndexOf(valueNames, "References" + i) >= 0; i++)
					references.Add(config.GetString("References" + i));
				Trace.WriteLine("StartBlock. References=" + references,LogSubSys.SCRIPT);

				m_scripting = (IScripting)ScriptingProvider.GetScripting(references, m_RootNamespace, ScriptType.PREARCHIVE);

				AppProxy = new AutoAppProxy();
                DocProxy = new DocumentProxy();

				AppProxy.DocumentCount = documentCount;
				AppProxy.DocumentStackCount = documentStackCount;
				AppProxy.ArchivingDocuments = stock;
				m_documentCount = documentCount;
				m_documentStackCount = documentStackCount;
				m_selectedDocuments = stock;

				m_scripting.AddGlobalItem(AppProxy, ApplicationID);
				m_scripting.AddGlobalItem(DocProxy, DocumentID);

				// Conditional-compilation flags that mark this as the pre-archive script type;
				// @cc_on makes them available to the script.
				string	prefix = "\r\n" +
					" @set @SCRIPT_TYPE_INTPROFILE = 0\r\n" +
					" @set @SCRIPT_TYPE_INDEXING = 0\r\n" +
					" @set @SCRIPT_TYPE_PROCESSING = 0\r\n" +
					" @set @SCRIPT_TYPE_PREARCHIVE = 1\r\n" +
					" @set @SCRIPT_TYPE_ADDDOCATTR = 0\r\n" +
					" @set @SCRIPT_TYPE_SETDOCATTR = 0\r\n" +
					" @set @SCRIPT_TYPE = 1 \r\n" +
					"\r\n" +
					" @cc_on \r\n";

				string	fullScript = prefix;

				fullScript += "\n@set @position(file = \"Prearchive script \"; line = 1)\n";
				fullScript += script;
				fullScript += "\n@set @position(end)\n";
		
				if (!m_scripting.Compile(fullScript))
				{
					errorMessage = m_scripting.LastError;
					Trace.WriteLine("Compilation error: " + errorMessage, LogSubSys.ERROR);
					// After a compile error the script is dropped, so Execute passes every
					// document with S_OK.
					m_scripting = null;
					return false;
				}

				errorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("ERROR: " + ex, LogSubSys.ERROR);
				errorMessage = ex.ToString();
				// Unexpected errors are also shown in a message box owned by the process's main
				// window, as well as being returned.
				MessageBox.Show(Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle),
					errorMessage, Caption.EnterpriseScan + " - PreArchiveScript", MessageBoxButtons.OK, MessageBoxIcon.Error);
				m_scripting = null;
				return false;
			}
		}
		public void EndBlock()
		{
			if (m_scripting != null)
				m_scripting.Dispose();
			// Can be called repeatedly; a second call finds m_scripting null and does nothing.
			m_scripting = null;
		}
	}
}
