/*
 * Runs a user-written processing script against each scanned page and turns what the script sets
 * into separation, marker and stop results for the caller. StartBlock reads the script and its
 * numbered references from the configuration, compiles it once with four proxy objects registered
 * as globals, and keeps the compiled script in a field until EndBlock disposes it. Execute then
 * wraps each page's attributes in fresh proxies, registers them under the same four names, runs
 * the script and reads the results back out of the proxies. Configure only opens an editing dialog
 * that is given the same four globals.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	/// <summary>
	/// Example script:
	/// 
	///	@var x : ApplicationProxy = Application;
	///	@set @DEBUG = 1
	/// @set @LOGSEV = 1
	/// 
	///	if (x.Scanning) then
	///	{
	///		if (PageAttributes.GetSoftwareImprinterText() != "")
	///		{
	///			BookMark = true
	///		}
	///		else 
	///		{
	///			Quality = true			
	///		}
	///	} else
	///	{
	///		BookMark = true
	///	}
	/// 
	/// </summary>
	[ComVisible(true)]
	[Guid("C93E8C81-A2F4-4f12-9793-773DB8ABED5C")]
	public class ProcessingExtension : IProcessingExtension
	{
		/// <summary>
		/// Global names under which the proxies are exposed to the script; Configure, StartBlock
		/// and Execute all register against these same four names.
		/// </summary>
		const string PageAttrId = "PageAttributes";
		const string DocAttrId = "DocAttributes";
		const string SeparationId = "Separation";
		const string ApplicationId = "Application";

		/// <summary>
		/// Compiled script for the current block, or null when no script is configured, compilation
		/// failed or the block has ended; Execute does nothing while it is null.
		/// </summary>
		IScripting m_scripting;
		const string m_RootNamespace = "Nordaza.Scan.ProcessingExtension";

		/// <summary>
		/// Standard COM HRESULT values returned by Execute.
		/// </summary>
		const uint S_OK  = 0;
		const uint E_FAIL= 0x80004005;

        public ProcessingExtension()
        {
        }


		/// <summary>
		/// Nothing is compiled or kept here; the dialog receives the configuration node and proxies
		/// built over an empty PageAttributes rather than a real page, and is shown modally with
		/// the native parent handle as owner.
		/// </summary>
		public void Configure(IntPtr parent, IConfigNode config)
		{
			ConfigureScriptingDlg dlg = new ConfigureScriptingDlg(config);
			dlg.RootNamespace = m_RootNamespace;
			PageAttrProxy pageAttrs = new PageAttrProxy(new PageAttributes());
			SeparationProxy sep = new SeparationProxy();
			ApplicationProxy app = new ApplicationProxy();
			DocAttrProxy docAttrs = new DocAttrProxy();
			dlg.AddGlobalItem(PageAttrId, new PageAttrProxy(new PageAttributes()));
			dlg.AddGlobalItem(SeparationId, new SeparationProxy());
			dlg.AddGlobalItem(ApplicationId, new ApplicationProxy());
			dlg.AddGlobalItem(DocAttrId, new DocAttrProxy());
			dlg.ShowDialog(new Operations.WindowWrapper(parent));
		}



		/// <summary>
		/// Disposes any script left from an earlier block first, so calling StartBlock twice
		/// without EndBlock does not keep the first script alive.
		/// </summary>
		public bool StartBlock(IConfigNode config, out string errorMessage)
		{
			EndBlock();

			try
			{
				string sScript = "";

				// A missing Script value is treated the same as an empty script.
				try
				{
					sScript = config.GetString("Script");
				}
				catch(MissingValueException) {}


				Trace.WriteLine("StartBlock. Script=\n" + sScript, "6.LOGSEV");

				// No script means success with m_scripting left null, so every later Execute
				// returns S_OK with default results.
				if (sScript == "")
				{
					errorMessage = null;
					return true;
				}
			
				//generate references
				ArrayList references = new ArrayList();
				string[] names = config.GetValueNames();

				// References are read as consecutive names References0, References1 and so on,
				// stopping at the first gap; with References0, References1 and References3
				// present, only the first two are used.
				for (int i=0; System.Array.IndexOf(names, "References"+i.ToString()) >= 0; i++)
				{
					references.Add(config.GetString("References"+i.ToString()));
				}

				Trace.WriteLine("StartBlock. References=" + references, "6.LOGSEV");


				m_scripting = ScriptingProvider.GetScripting(references, m_RootNamespace, ScriptType.Processing);

				// These proxies wrap an empty PageAttributes and let the script compile against
				// its globals; Execute registers proxies over the real page under the same names
				// before each run.
				PageAttrProxy  pageAttrs = new PageAttrProxy(new PageAttributes());
				SeparationProxy sep = new SeparationProxy(); 
				ApplicationProxy app = new ApplicationProxy();
				DocAttrProxy    docAttrs = new DocAttrProxy(); 


				m_scripting.AddGlobalItem(pageAttrs  ,PageAttrId);
				m_scripting.AddGlobalItem(sep        ,SeparationId);
				m_scripting.AddGlobalItem(app        ,ApplicationId);
				m_scripting.AddGlobalItem(docAttrs   ,DocAttrId);


				//compile part
				string sCode =	"\r\n @set @SCRIPT_TYPE_INITPROFILE = 0\r\n"
					+ " @set @SCRIPT_TYPE_INDEXING = 0\r\n"
					+ " @set @SCRIPT_TYPE_PROCESSING = 1\r\n"
					+ " @set @SCRIPT_TYPE_PREARCHIVE = 0\r\n"
					+ " @set @SCRIPT_TYPE_ADDDOCATTR = 0\r\n"
					+ " @set @SCRIPT_TYPE_SETDOCATTR = 0\r\n"
					+ " @set @SCRIPT_TYPE = 1 \r\n\r\n"
					+ " @cc_on \r\n";
				// The header sets conditional-compilation flags marking this as a processing
				// script (@SCRIPT_TYPE = 1); the @position directives make compiler errors count
				// lines from 1 within the user script, under the name "Processing script", instead
				// of counting the header lines.
				sCode += "\n@set @position(file = \"Processing script \"; line = 1)\n" + sScript + "\n@set @position(end)\n";
			
				// On a compile error the message goes back through errorMessage and m_scripting is
				// cleared, so later Execute calls succeed without running anything.
				if (!m_scripting.Compile(sCode))
				{
					errorMessage = m_scripting.LastError;
					m_scripting = null;
					Trace.WriteLine("Compilation error: " + errorMessage, "2.LOGSEV");
					return false;
				}

				//save it only if compiled no errors
				errorMessage = null;
				m_scripting.SetCompile(false);
				return true;

			}
			catch (Exception ex)
			{
				Trace.WriteLine("ERROR: " + ex, "2.LOGSEV");
				errorMessage = ex.ToString();
			
				// Besides returning the error, an exception here is shown to the user in a stop
				// message box owned by the process's main window.
				MessageBox.Show(Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle),errorMessage, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan + " - ProcessingExtension", MessageBoxButtons.OK, MessageBoxIcon.Stop);

				m_scripting = null;
				return false;
			}
		}


		/// <summary>
		/// May be called when no script is held; the field is cleared either way, so Execute
		/// afterwards returns S_OK with default results.
		/// </summary>
		public void EndBlock()
		{
			if(m_scripting!=null)
			{
				 ((IDisposable)m_scripting).Dispose();
			}

			m_scripting = null;
		}

		/// <summary>
		/// Every out parameter gets a default before anything else so each return path leaves them
		/// set; without a compiled script the caller gets an empty SeparationAction and all flags
		/// false.
		/// </summary>
		public uint Execute(IConfigNode config, IPageAttributes pageAttrs, IDocumentAttributes docAttrs, out ISeparationAction separationAction, out string errorMessage, out bool BookMark, out bool QualityMarker, out bool MarkerforDelete, out bool StopScanning)
		{
			errorMessage = null;
			separationAction = new SeparationAction();

			BookMark = false;
			QualityMarker = false;
			MarkerforDelete = false;
			StopScanning = false;
			
			// haven't compiled code - success
			if (m_scripting == null)
				return S_OK;

			try
			{
				// New proxies are built for each page around the caller's page and document
				// attributes, so separation flags and the stop flag start false on every page and
				// never carry over from the previous one.
				PageAttrProxy  pageProxy = new PageAttrProxy(pageAttrs);
				SeparationProxy sep = new SeparationProxy(pageAttrs); 
				DocAttrProxy    docAttr = new DocAttrProxy(docAttrs); 
				ApplicationProxy app = new ApplicationProxy(pageAttrs);

				m_scripting.AddGlobalItem(pageProxy ,PageAttrId);
				m_scripting.AddGlobalItem(sep       ,SeparationId);
				m_scripting.AddGlobalItem(app       ,ApplicationId);
				m_scripting.AddGlobalItem(docAttr   ,DocAttrId);

				m_scripting.Execute();
			
				// Results are read after the script has run: separation data comes from the
				// SeparationProxy, while the three marker flags are read back from the page
				// attributes themselves, so a delete marker set either through PageAttributes or
				// by Separate with MarkPageForDelete shows up. If the script never supplied
				// document properties, DocumentProperties yields an empty object and the four name
				// strings are null.
				separationAction = new SeparationAction(sep.SeparationRequried(), sep.DeletePageRequried, sep.MarkForDeleteRequried, sep.DocumentProperties.Index, sep.DocumentProperties.Group, sep.DocumentProperties.Batch, sep.DocumentProperties.Folder, sep.Update);
				BookMark = pageProxy.GetMarkerBookMark();
				QualityMarker = pageProxy.GetMarkerQuality();
				MarkerforDelete = pageProxy.GetMarkerDelete();
				// Reports the ApplicationProxy.Scanning flag, which becomes true when the script
				// calls StopScanning on the Application global.
				StopScanning = app.Scanning;
			}
			catch (Exception ex)
			{
				// A script runtime error is logged and returned as E_FAIL with the exception text;
				// the remaining results keep the defaults set above.
				Trace.WriteLine("ERROR: " + ex, "2.LOGSEV");
				errorMessage = ex.ToString();
				return E_FAIL;
			}

			return S_OK;
		}
	}
	
	/// <summary>
	/// Exposed to scripts as Application; holds a single stop flag that Execute reads after the
	/// script runs.
	/// </summary>
	public class ApplicationProxy
	{
		/// <summary>
		/// Gets the active window state.
		/// </summary>
		/// <returns>the active window state</returns>
		[DllImport("user32.dll", EntryPoint="GetForegroundWindow")]
		static extern IntPtr GetForegroundWindow();
		public bool m_bStopScanning = false;

		public ApplicationProxy(IPageAttributes pageAttrs)
		{
		}

		public ApplicationProxy()
		{
		}

		/// <summary>
		/// True means scanning should stop; StopScanning sets it and Execute copies it into its
		/// StopScanning output.
		/// </summary>
		public bool Scanning
		{
			set
			{
				m_bStopScanning = value;
			}
			get
			{
				return m_bStopScanning;
			}
		}


		/// <summary>
		/// When bShowMessage is true the message box is owned by the current foreground window, or
		/// shown without an owner when there is none; the stop flag is then set and true returned.
		/// An exception is logged and returns false, leaving the flag unchanged if it was raised
		/// before the assignment.
		/// </summary>
		public bool StopScanning (string message, bool bShowMessage)
		{
			try
			{
				IntPtr intPtr = GetForegroundWindow();
				if(bShowMessage)
				{
					if(intPtr.ToInt32()!=0)
					{
						MessageBox.Show(new Nordaza.Scan.ScanCore.Operations.WindowWrapper(intPtr), message , "Enterprise Scan:Scanning Extension", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
                        MessageBox.Show(message , "Enterprise Scan:Scanning Extension", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}		
				Trace.WriteLine("The scanning process will be stopped initiated from Scanning Extension"   ,"6.LOGSEV");
				Scanning = true;
				return true;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message ,"3.LOGSEV");
				return false;
			}
		}
	}

	/// <summary>
	/// COM-visible holder for the selected batch, group and folder names; each getter returns what
	/// the matching Add method last stored, or an empty string if nothing was stored.
	/// </summary>
	[ComVisible(true)]
	[Guid("9c82ed10-f46d-4c34-9a0a-07a219dc7ce3")]
	public class DocumentAttributes : IDocumentAttributes
	{
		#region IDocumentAttributes Members

		void IDocumentAttributes.AddSelectedBatchName(string batchName)
		{
			_batchName = batchName;
		}

		string IDocumentAttributes.GetSelectedBatchName()
		{
			return _batchName;
		}

		void IDocumentAttributes.AddSelectedGroupName(string groupName)
		{
			_groupName = groupName;
		}

		string IDocumentAttributes.GetSelectedGroupName()
		{
			return _groupName;
		}

		void IDocumentAttributes.AddSelectedFolderName(string folderName)
		{
			_folderName = folderName;
		}

		string IDocumentAttributes.GetSelectedFolderName()
		{
			return _folderName;
		}

		#endregion


		public DocumentAttributes()
		{
		}

		private IntPtr documentAttrContainer = IntPtr.Zero;
		private string _batchName = string.Empty;
		private string _groupName = string.Empty;
		private string _folderName = string.Empty;
	}


	/// <summary>
	/// Target document names a script fills in, for example from
	/// SeparationProxy.CreateDocumentProperties, and passes to Separate or
	/// UpdateDocumentProperties; unset properties stay null.
	/// </summary>
	public class DocumentPropertyProxy
	{
		private string m_Index;
		private string m_Group;
		private string m_Batch;
		private string m_Folder;

		#region Index property

		public string Index
		{
			get { return m_Index; }
			set { m_Index = value; }
		}

		#endregion

		#region Group property

		public string Group
		{
			get { return m_Group; }
			set { m_Group = value; }
		}

		#endregion

		#region Batch property

		public string Batch
		{
			get { return m_Batch; }
			set { m_Batch = value; }
		}

		#endregion

		#region Folder property

		public string Folder
		{
			get { return m_Folder; }
			set { m_Folder = value; }
		}

		#endregion
	}


	/// <summary>
	/// Exposed to scripts as Separation; records what the script asked for on the current page so
	/// Execute can copy it into a SeparationAction after the run.
	/// </summary>
	public class SeparationProxy
	{
		/// <summary>
		/// MarkPageForDelete takes the value 2 from its position after DeletePage = 1. Flags are
		/// compared for equality, not tested as bits, so a combined value 3 matches neither case.
		/// </summary>
		public enum Flags
		{
			None = 0,
			DeletePage = 1,
			MarkPageForDelete,
		};

		private bool m_Separate;
		private bool m_update;
		private bool m_DeletePage;
		private bool m_MarkForDelete;

		DocumentPropertyProxy m_DocProperties;

		IPageAttributes m_pageAttrs;


		#region Ctors
		public SeparationProxy()
		{
			m_pageAttrs = null;
		}

		/// <summary>
		/// Execute uses this constructor with the real page so MarkPageForDelete can also set the
		/// page's delete marker; with the parameterless constructor that step is skipped.
		/// </summary>
		public SeparationProxy(IPageAttributes pageAttrs)
		{
			m_pageAttrs = pageAttrs;
		}
		#endregion

	
		public void Separate(DocumentPropertyProxy doc)
		{
			Separate(doc, Flags.None);
		}

		/// <summary>
		/// Sets both the separate and update flags and replaces any document properties given
		/// earlier. The delete and mark flags only ever turn on during a proxy's life, so
		/// Separate(doc, DeletePage) followed by Separate(doc) still reports DeletePageRequried as
		/// true.
		/// </summary>
		public void Separate(DocumentPropertyProxy doc, Flags flags)
		{
			m_Separate = true;
			m_update = true;
			m_DocProperties = doc;
			if (flags == Flags.DeletePage)
				m_DeletePage = true;
			if (flags == Flags.MarkPageForDelete)
			{
				m_MarkForDelete = true;
				// set Page Attribute MarkForDelete
				if (m_pageAttrs != null)
				{
					m_pageAttrs.SetMarkerDelete(true);
				}
			}

		}

	
		public bool SeparationRequried()
		{
			return m_Separate;
		}

		public bool DeletePageRequried
		{
			get { return m_DeletePage; }
		}

        public bool MarkForDeleteRequried
        {
            get { return m_MarkForDelete; }
        }

        public bool Update
        {
            get { return m_update; }
        }
        
        public DocumentPropertyProxy CreateDocumentProperties()
		{
			return new DocumentPropertyProxy();
		}


		/// <summary>
		/// Requests a document property update without a separation; because it clears the separate
		/// flag, calling it after Separate cancels that separation while Update stays true.
		/// </summary>
		public void UpdateDocumentProperties(DocumentPropertyProxy doc)
		{
			m_Separate = false;
			m_update = true;
			m_DocProperties = doc;
		}

		/// <summary>
		/// Never returns null: with no earlier Separate or UpdateDocumentProperties call a new
		/// empty object comes back, and it is not stored, so each read returns a different
		/// instance.
		/// </summary>
		public DocumentPropertyProxy DocumentProperties
		{
			get
			{
				if (m_DocProperties != null)
					return m_DocProperties;

				return new DocumentPropertyProxy();
			}
		}
	}


	/// <summary>
	/// Exposed to scripts as PageAttributes; every method forwards directly to the wrapped
	/// IPageAttributes, so marker changes made here are what Execute reads back afterwards.
	/// </summary>
	public class PageAttrProxy
	{
		private IPageAttributes		m_pageAttrs;

		public PageAttrProxy (IPageAttributes pageAttrs)
		{
			m_pageAttrs = pageAttrs;
		}
		public string GetPatchcode()
		{
			return m_pageAttrs.GetPatchcode();
		}

		public int GetPatchcodeCount()
		{
			return m_pageAttrs.GetPatchcodeCount();
		}

		public string GetBarcode(int index)
		{
			return m_pageAttrs.GetBarcode(index);
		}

		public string GetBarcodeType(int index)
		{
			return m_pageAttrs.GetBarcodeType(index);
		}

		public int GetRecognizedBarcodeCount()
		{
			return m_pageAttrs.GetRecognizedBarcodeCount();
		}
	
		public bool GetBarcodeChecksumOk(int index)
		{
			return m_pageAttrs.GetBarcodeChecksumOk(index);
		}

		public string Get2DBarcode(int index)
		{
			return m_pageAttrs.Get2DBarcode(index);
		}

		public bool Get2DBarcodeChecksumOk(int index)
		{
			return m_pageAttrs.Get2DBarcodeChecksumOk(index);
		}

		public object GetAttribute(string attrName)
		{
			return m_pageAttrs.GetAttribute(attrName);
		
		}

		public void SetAttribute(string attrName, object value)
		{
			m_pageAttrs.SetAttribute(attrName,value);
		}

		public string GetOcrText()
		{
			return m_pageAttrs.GetOcrText();
		}

		public void SetOcrText(string text)
		{
			m_pageAttrs.SetOcrText(text);
		}

		public bool GetMarkerBookMark()
		{
			return m_pageAttrs.GetMarkerBookMark();
		}
		
		public void SetMarkerBookMark(bool val)
		{
			m_pageAttrs.SetMarkerBookMark(val);
		}

		public bool GetMarkerQuality()
		{
			return m_pageAttrs.GetMarkerQuality();
		}

		public void SetMarkerQuality(bool val)
		{
			m_pageAttrs.SetMarkerQuality(val);
		}

		public bool GetMarkerDelete()
		{
			return m_pageAttrs.GetMarkerDelete();
		}

		public void SetMarkerDelete(bool val)
		{
			m_pageAttrs.SetMarkerDelete(val);
		}

		public int GetScanPageId()
		{
			return m_pageAttrs.GetScanPageId();
		}

		public int GetPageSide()
		{
			return m_pageAttrs.GetPageSide();
		}  

		public string GetFilename()
		{
			return m_pageAttrs.GetFilename();
		}

		public MemoryStream GetAreaSetImage(string areaset)
		{
			return m_pageAttrs.GetAreaSetImage(areaset);
		}
		
		public bool IsBlankPage()
		{
			return m_pageAttrs.IsBlankPage();
		}

		public string GetSoftwareImprinterText()
		{
			return m_pageAttrs.GetSoftwareImprinterText();
		}

		public void SetSoftwareImprinterText(string text)
		{
			m_pageAttrs.SetSoftwareImprinterText(text);
		}
		public long GetScanPageNumber()
		{
			return m_pageAttrs.GetScanPageNumber();
		}
	}
}
