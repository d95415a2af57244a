using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;


using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.XImaging;
using Nordaza.Scan.App.Common;
using Nordaza.Scan.App.AppUtils;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.DocumentModel.CommronClass;
using Nordaza.Scan.ScanCore.ProcessingExtension;
using Nordaza.Scan.ProcessingPlatform;

namespace Nordaza.Scan.Indexing
{
	#region App Proxy

	/// <summary>
	/// Application proxy used for testing the global function depot.
	/// </summary>
     [
        ComVisible(true)
	    ,Nordaza.Scan.App.Attributes.ExposeMembers(Nordaza.Scan.App.Attributes.ExposeMembersTarget.AssemblyThatContainsType)
	]
	public class AppProxy : ApplicationProxy
	{
		// document stack count
		int m_DocumentStackCount;
		
		// scripting of doc should be aborted flag
		bool m_skipDocument;
		
		// archiving should be aborted flag
		bool m_stopArchiving;
		
		// stop archiving (no message box)
		bool m_stopArchivingSilent;
		
		// error message
		string m_errorMessage;

		/// <summary>
		/// document selection used for archiving
		/// </summary>
		IDocumentSelection m_SelectedDocuments = null;

        /// <summary>
        /// Null until a caller assigns a selection. The proxy itself never fills it.
        /// </summary>
        public IDocumentSelection ArchivingDocuments
        {
            get { return m_SelectedDocuments; }
            set { m_SelectedDocuments = value; }
        }

		/// <summary>
		/// DocumentStackCount starts at -1 until a caller sets it. The abort flags start cleared,
		/// and ErrorMessage starts empty rather than null.
		/// </summary>
		public AppProxy ()
		{
			m_DocumentStackCount= -1;
			m_SelectedDocuments = null;
			m_skipDocument		= false;
			m_stopArchiving		= false;
			m_stopArchivingSilent = false;
			m_errorMessage		= "";
		}

		#region properties

		/// <summary>
		/// this property is used to store and retrive the document stack count
		/// </summary>
		public int DocumentStackCount 
		{
			get { return m_DocumentStackCount; }
			set { m_DocumentStackCount = value; }
		}
		
		
		/// <summary>
		/// Skip current document
		/// </summary>
		public bool SkipDocument 
		{
			get { return m_skipDocument; }
			set { m_skipDocument = value;}
		}

		/// <summary>
		/// Stop the archiving
		/// </summary>
		public bool StopArchiving 
		{
			get { return m_stopArchiving; }
			set { m_stopArchiving = value; }
		}
		
		/// <summary>
		/// Stop the archiving and tell me nothing
		/// </summary>
		public bool StopArchivingSilent 
		{
			get { return m_stopArchivingSilent;}
			set { m_stopArchivingSilent = value;}
		}

		/// <summary>
		/// Property to get and set the message for initialization error
		/// </summary>
		public string ErrorMessage 
		{
			get { return m_errorMessage; }
			set { m_errorMessage = value;}
		}

		#endregion
	
		#region private functions

		/// <summary>
		/// determines the current UI LCID
		/// </summary>
		private int DetermineLCID() 
		{
			// Any exception while reading the UI culture is swallowed and 0 is returned instead.
			try
			{
				return Thread.CurrentThread.CurrentUICulture.LCID;
			}
			catch
			{
			}

			return 0;
		}

		#endregion

		#region AbstractProxyImplementation

		/// <summary>
		/// Scirpts call this method from a respective interface
		/// at application proxy instance
		/// </summary>
		/// <param name="message"></param>
		/// <returns>Always true</returns>
		public bool StopScanning(string message, bool bShowMessage)
		{
            // Both arguments are ignored and the call always reports true.
            return true;
		}

        #region GBCScripting
        /// <summary>
        /// Every GBC call logs under the "3.LOGSEV" category and shows a modal box naming the call,
        /// so a tested function shows which application call it made. Getters return the
        /// one-element array { "dummy" }.
        /// </summary>
        public string[] GetStaticGroups()
        {
            Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
            MessageBox.Show("GetStaticGroups()", "GFD Dummy Proxy");
            return new string[] { "dummy" };
        }

        /// <summary>
        /// The array is discarded, so a later Get still returns { "dummy" }.
        /// </summary>
        public void SetStaticGroups(string[] sa)
        {
            Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
            MessageBox.Show("SetStaticGroups(...)", "GFD Dummy Proxy");
        }

        public string[] GetStaticFolders()
        {
            Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
            MessageBox.Show("GetStaticFolders()", "GFD Dummy Proxy");
            return new string[] { "dummy" };
        }

        public void SetStaticFolders(string[] sa)
        {
            Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
            MessageBox.Show("SetStaticFolders(...)", "GFD Dummy Proxy");
        }

        public string[] GetStaticBatches()
        {
            Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
            MessageBox.Show("GetStaticBatches()", "GFD Dummy Proxy");
            return new string[] { "dummy" };
        }

        public void SetStaticBatches(string[] sa)
        {
            Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
            MessageBox.Show("SetStaticBatches(...)", "GFD Dummy Proxy");
        }

        #endregion

		#endregion
	}
	#endregion
}
