/*
 * Declares the COM contract through which an outside caller saves or sends scanned documents and
 * queries documents by number, then reads the outcome through the read-only string properties.
 * Each Cfg method mirrors a plain one with an added configuration object.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.SC2SAP
{
	/// <summary>
	/// This GUID is the interface ID COM clients bind to, so changing it or reordering members
	/// breaks existing callers.
	/// </summary>
	[ComVisible(true)]
	[Guid("51F3EF75-DB09-11CF-8B31-0020AFF270C3")]
	public interface IExport
	{
		// Properties to return generated data
		String DocPathName
		{
			get;
		}
		
		String ErrorID
		{
			get;
		}

		String DocID
		{
			get;
		}

		String ReturnedBarcode
		{
			get;
		}

		String DocFormat
		{
			get;
		}


		void SendDoc2DP(String a_ArchiveID, String a_Note);
		
		void SaveActiveDoc(bool a_bRemove);

		void SaveActivePage(bool a_bRemove);

		// Methods for external thumbnail printing
		// Method dealing with non-active documents
		String GetGroupName(int a_DocID);

		int GetNumberOfPages(int a_DocID);

		int GetNumberDelPages(int a_DocID);

		String GetFormat(int a_DocID);

		String GetBarcode(int a_DocID);

		bool CanBeArchived(int a_DocID);

		void SendDoc2DPEx(String a_ArchiveId, String a_Note, int a_StartFrom, bool a_ReturnIndex, bool a_RemoveDeletedPages);

		/// <summary>
		/// The configuration is marshalled as a raw IUnknown, so any COM object can be passed; the
		/// proxy forwards it unchanged.
		/// </summary>
		void SendDoc2DPCfg(String a_ArchiveID, String a_Note, [MarshalAs(UnmanagedType.IUnknown)]Object a_Config);

		void SendDoc2DPExCfg(String a_ArchiveId, String a_Note, int a_StartFrom, bool a_ReturnIndex, bool a_RemoveDeletedPages, [MarshalAs(UnmanagedType.IUnknown)]Object a_Config);

		void SaveActiveDocCfg(bool a_bRemove, [MarshalAs(UnmanagedType.IUnknown)]Object a_Config);

		void SaveActivePageCfg(bool a_bRemove, [MarshalAs(UnmanagedType.IUnknown)]Object a_Config);

		void SendDoc2Archive(String a_ArchiveID, String a_reserved, String a_URL, String a_note);

		void SelectDoc(int a_DocNo, int a_PageNo);
	}
}
