/*
 * A COM-creatable class, registered under its ProgId, implements IExport by forwarding every
 * member to an SC2SAP object in the scan application's process over .NET remoting. Each access
 * goes through RemoteObject, which first ensures the application is running, starting
 * EnterpriseScan.exe beside this assembly if needed, then fetches a proxy at
 * ClientRemoting.GetUrl(). No state is kept between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.SC2SAP
{
	[Guid("51F3EF73-DB09-11CF-8B31-0020AFF270C3")]	
	[ProgId("NORDAZA.ixScan.SC2SAP")]



	[ComVisible(true)]
	public class Sc2SAPProxy : IExport
	{
		public Sc2SAPProxy()
		{
		}

		/// <summary>
		/// Every property read or method call repeats the start check and proxy lookup.
		/// </summary>
		private SC2SAP RemoteObject
		{
			get
			{
				StartApplication();

				String url = ClientRemoting.GetUrl();

				// Activator.GetObject only builds a proxy; the server is contacted when a member
				// is called.
				return (SC2SAP)Activator.GetObject(typeof(SC2SAP), url);
			}
		}


		private void StartApplication()
		{
			// is scanapp running?
			bool created = false;
			// The running application holds this named mutex. If this call created it, or can take
			// it at once, nobody holds it, so the application is not running; ownership is
			// released at once so the application can claim it.
			System.Threading.Mutex mutex = new System.Threading.Mutex(true, "EnterpriseScanRunning", out created);

			if (created || mutex.WaitOne(0, false))
			{
				mutex.ReleaseMutex();

				// CodeBase is a URI, so the directory can come back prefixed with "file:\", which
				// is stripped before the executable path is built.
				string path = System.IO.Path.GetDirectoryName(this.GetType().Assembly.CodeBase);
				if (path.StartsWith(@"file:\"))
				{
					// strip off this prefix
					path = path.Substring(6);
				}
				path = System.IO.Path.Combine(path, "EnterpriseScan.exe");

				System.Diagnostics.Process.Start(path);

				// wait for app to start until time-out
				int timeOut = 1200;
				// Taking the mutex still succeeds until the new process claims it. With 1200 polls
				// 100 ms apart, the wait gives up after about 120 seconds.
				while (mutex.WaitOne(0, false))
				{
					mutex.ReleaseMutex();
					if (timeOut-- == 0)
					{
						throw new ApplicationException("The scan application timed out. Retry the action later.");
					}
					// give some time for the application to finish starting
					System.Threading.Thread.Sleep(100);
				}
			}
		}

		// Method dealing with this COM session's Active Document
		public void SaveActiveDoc(bool bRemove)
		{
			RemoteObject.SaveActiveDoc(bRemove);
		}


		public void SendDoc2DP(string a_ArchiveID, string a_Note)
		{
			RemoteObject.SendDoc2DP(a_ArchiveID, a_Note);
		}

		public String ErrorID
		{
			// Each property read is a separate remote call, returning the value the remote object
			// holds at that moment.
			get{ return RemoteObject.ErrorID; }
		}

		public String DocID
		{
			get{ return RemoteObject.DocID; }
		}

		public String ReturnedBarcode
		{
			get { return RemoteObject.ReturnedBarcode; }
		}

		public String DocFormat
		{
			get{ return RemoteObject.DocFormat; }
		}

		public void SendDoc2DPCfg(String a_ArchiveID, String a_Note, Object a_Config)
		{
			RemoteObject.SendDoc2DPCfg(a_ArchiveID, a_Note, a_Config);			
		}

		// Methods for external thumbnail printing  
		// Method dealing with non-active documents
		public int GetNumberDelPages(int a_DocID)
		{
			return RemoteObject.GetNumberDelPages(a_DocID);			
		}
		public String GetGroupName(int a_DocID)
		{
			return RemoteObject.GetGroupName(a_DocID);
		}

		public void SendDoc2DPEx(String a_ArchiveId, String a_Note, int a_StartFrom, bool a_ReturnIndex, bool a_RemoveDeletedPages)
		{
			RemoteObject.SendDoc2DPEx(a_ArchiveId, a_Note, a_StartFrom, a_ReturnIndex, a_RemoveDeletedPages);
		}

		public void SaveActivePageCfg(bool a_bRemove, Object a_Config)
		{
			RemoteObject.SaveActivePageCfg(a_bRemove, a_Config);			
		}

		public void SaveActivePage(bool a_bRemove)
		{
			RemoteObject.SaveActivePage(a_bRemove);		
		}

		public void SendDoc2Archive(String a_ArchiveID, String a_reserved, String a_URL, String a_note)
		{
			RemoteObject.SendDoc2Archive(a_ArchiveID, a_reserved, a_URL, a_note);
		}

		public String DocPathName
		{
			get{ return RemoteObject.DocPathName; }
		}

		public int GetNumberOfPages(int a_DocID)
		{
			return RemoteObject.GetNumberOfPages(a_DocID);
		}

		public bool CanBeArchived(int a_DocID)
		{
			return RemoteObject.CanBeArchived(a_DocID);
		}

		public String GetFormat(int a_DocID)
		{
			return RemoteObject.GetFormat(a_DocID);
		}

		public String GetBarcode(int a_DocID)
		{
			return RemoteObject.GetBarcode(a_DocID);
		}

		public void SaveActiveDocCfg(bool a_bRemove, Object a_Config)
		{
			RemoteObject.SaveActiveDocCfg(a_bRemove, a_Config);
		}

		public void SendDoc2DPExCfg(String a_ArchiveId, String a_Note, int a_StartFrom, bool a_ReturnIndex, bool a_RemoveDeletedPages, Object a_Config)
		{
			RemoteObject.SendDoc2DPExCfg(a_ArchiveId, a_Note, a_StartFrom, a_ReturnIndex, a_RemoveDeletedPages, a_Config);			
		}

		public void SelectDoc(int a_DocID, int a_PageID)
		{
			RemoteObject.SelectDoc(a_DocID, a_PageID);
		}

	}
}
