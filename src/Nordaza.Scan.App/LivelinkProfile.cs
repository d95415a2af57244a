/*
 * Wraps a base profile so that scanning and input stay with the base while export is tied to
 * Livelink. The export ID and the export subprofile UID always resolve to LivelinkExportUID, and
 * assigning ExportID throws. Release and the indexing mask are served by the owning
 * LivelinkProcessing.
 */
using System;

using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.App
{
	public class LivelinkProfile : IProfileInfo
	{
		LivelinkProcessing m_processing;
		IProfileInfo m_base;

		/// <summary>
		/// Shared by this class, LivelinkSubProfile and LivelinkProcessing.GetSubProfileInfo, which
		/// rejects every other export UID.
		/// </summary>
		public const string LivelinkExportUID = "LivelinkExportUID_balkufkflhgfmnxm237";

		public LivelinkProfile(LivelinkProcessing processing, IProfileInfo a_base)
		{
			m_processing = processing;
			m_base = a_base;
		}

		// forwarded

		public bool Rescan
		{
			get { return m_base.Rescan; }
			set { m_base.Rescan = value; }
		}

		public string ProcessingID
		{
			get { return m_base.ProcessingID; }
			set { m_base.ProcessingID = value; }
		}
		
		public string GetSubProfileUID(ESubProfileType eType)
		{
			// Export always resolves to the fixed UID, whatever the base has stored.
			if (eType == ESubProfileType.Export)
			{
				return LivelinkProfile.LivelinkExportUID;
			}
			return m_base.GetSubProfileUID(eType);
		}


		public ConfigureScannerAction ConfigureScanner(IntPtr HWND)
		{
			return m_base.ConfigureScanner(HWND);
		}

		public string InputID
		{
			get { return m_base.InputID; }
			set { m_base.InputID = value; }
		}

		public string UID
		{
			get { return m_base.UID; }
		}

		public void ExecuteInput(IPersistentStock persistentStock, 
			IntPtr HWND, 
			Nordaza.Scan.ScanCore.Operations.IManualOperationCallback operationCallback, 
			ThreadPrio threadPrio)
		{
			m_base.ExecuteInput(persistentStock, HWND, operationCallback, threadPrio);
		}

		// decorated
		public string ExportID
		{
			get { return LivelinkProfile.LivelinkExportUID; }
			// Export cannot be re-targeted, so any assignment throws.
			set { throw new ApplicationException("Cannot assign ExportID in Content Server integration mode"); }
		}

		public string Name
		{
			get { return m_base.Name; }
		}

		public void ExecuteRelease(IDocumentSelection         documentSelection,
								   IIndexingValues            indexingValues,
								   IntPtr                     HWND,
								   Nordaza.Scan.ScanCore.Operations.IManualOperationCallback  operationCallback)
		{
			// Routed to the owning processing object, which runs the Livelink export thread
			// instead of the base's export.
			m_processing.ExecuteRelease(documentSelection, indexingValues, HWND, operationCallback);
		}

		public void SetSubProfileUID(ESubProfileType eType, string UID)
		{
			// Passed to the base even for Export. GetSubProfileUID ignores the base for Export, so
			// such a call does not change what this wrapper reports.
			m_base.SetSubProfileUID(eType, UID);
		}

		// decorated

		public Nordaza.Clients.ConfigManager.IConfigNode IndexingConfiguration
		{
			// Read on every access, so the mask reflects the latest Update.
			get { return m_processing.IndexingConfiguration; }
		}


		// forwarded

		public string ScannerName
		{
			get { return m_base.ScannerName; }
		}

		// decorated

		public string ExporterName
		{
			get { return "Content Server (browser integration)"; }
		}

		// forwarded
		public void ExecuteInputInsert(IPersistentStock persistentStock, IDocument selectedDoc, 
			IntPtr HWND, Nordaza.Scan.ScanCore.Operations.IManualOperationCallback operationCallback, 
			int Index)
		{
			m_base.ExecuteInputInsert(persistentStock, selectedDoc, HWND, operationCallback,Index);
		}

		public void ExecuteSelectedInput(IDocumentSelection documentSelection, IntPtr HWND, 
			Nordaza.Scan.ScanCore.Operations.IManualOperationCallback operationCallback)
		{
			m_base.ExecuteSelectedInput(documentSelection,HWND,operationCallback);
		}

		public void ExecuteDragnDropInput(IPersistentStock persistentStock, IDocument documentSelection, 
			IntPtr HWND, Nordaza.Scan.ScanCore.Operations.IManualOperationCallback operationCallback, ThreadPrio threadPrio, 
			int Index)
		{
			m_base.ExecuteDragnDropInput(persistentStock, documentSelection, HWND, operationCallback, threadPrio, Index);
		}

		public void RestoreInputSubProfile()
		{
			m_base.RestoreInputSubProfile();
		}
	}
}
