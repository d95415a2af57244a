// Stand-in for the native COM processing core of the scan application (ProgID
// "ScanProcessingCOM.ProcessingCore"). It keeps the profiles in the machine configuration
// ("Profiles", one sub-node per profile with Name, InputID, ProcessingID, ExportID; a profile
// "Default" is written when there is none) and the selected profile in the user configuration.
// The profile editors, the scanner drivers and the archive connections of the native core are not
// rebuilt: configuring answers "not changed", input and release end at once with nothing done.
using System;
using System.Collections.Generic;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Security;

namespace ScanProcessingCOM
{
	public class ProcessingCore : IProcessingCore
	{
		internal const string NullUID = "(NULL)";
		private IConfigNode m_profiles;
		private IConfigNode m_user;
		private IProcessingEvents m_events;
		private long m_pagesArchived;
		private long m_kbArchived;

		public void Initialize(IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings, IIndexBehaviorSettings indexSettings, IConfigNode nodeMachine, IConfigNode nodeUser, IIndexingConfigurator configurator, IPersistentStock persistentStock, IUserRights userRights)
		{
			m_profiles = nodeMachine.GetSubNode("Profiles");
			m_user = nodeUser;
			if (m_profiles.GetSubNodeNames().Length == 0)
			{
				IConfigNode node = m_profiles.GetSubNode("Default");
				node.SetString("Name", "Default");
				node.SetString("InputID", NullUID);
				node.SetString("ProcessingID", NullUID);
				node.SetString("ExportID", NullUID);
			}
		}

		public void SetProfileChangedEventHandler(IProcessingEvents profileChangedEvent)
		{
			m_events = profileChangedEvent;
		}

		public IProfileInfo[] GetProfileInfos()
		{
			List<IProfileInfo> profiles = new List<IProfileInfo>();
			foreach (string uid in m_profiles.GetSubNodeNames())
				profiles.Add(new ProfileInfo(uid, m_profiles.GetSubNode(uid)));
			return profiles.ToArray();
		}

		public IProfileInfo GetProfileInfo(string UID)
		{
			return Array.IndexOf(m_profiles.GetSubNodeNames(), UID) < 0 ? null : new ProfileInfo(UID, m_profiles.GetSubNode(UID));
		}

		public ISubProfileInfo[] GetSubProfileInfos(ESubProfileType eType)
		{
			return new ISubProfileInfo[0];
		}

		public ISubProfileInfo GetSubProfileInfo(ESubProfileType eType, string UID)
		{
			return null;
		}

		public IManualOperation[] GetManualOperations()
		{
			return new IManualOperation[0];
		}

		public IManualOperation GetManualOperation(string UID)
		{
			return null;
		}

		/// <summary>The selected profile (the first one while none is selected); setting it tells the application.</summary>
		public string SelectedProfile
		{
			get
			{
				try
				{
					string uid = m_user.GetString("SelectedProfile");
					if (Array.IndexOf(m_profiles.GetSubNodeNames(), uid) >= 0)
						return uid;
				}
				catch (MissingValueException)
				{
				}
				return m_profiles.GetSubNodeNames()[0];
			}
			set
			{
				m_user.SetString("SelectedProfile", value);
				if (m_events != null)
					m_events.ProfileChanged();
			}
		}

		public bool ManageProfiles(IntPtr HWND) { return false; }

		public bool ConfigureProfile(IntPtr HWND) { return false; }

		public bool ConfigureSubProfile(ESubProfileType eType, IntPtr HWND) { return false; }

		public void ReloadConfiguration() { }

		public void AddPageArchivedToStats(IntPtr NoOfPages) { m_pagesArchived += NoOfPages.ToInt64(); }

		public void AddArchivedKBToStats(IntPtr AmountOfKB) { m_kbArchived += AmountOfKB.ToInt64(); }

		public int ArcLogShowDialog(IntPtr HWND) { return 0; }

		public int ArcLogPing() { return 0; }

		public int ArcLogAddDoc(string sTimeStamp, int iPages, string sIndex, string sGroup, string sBatch, string sFolder, string sUser, string sMachine, string sType, string sTarget) { return 0; }
	}

	/// <summary>One profile as its configuration node holds it.</summary>
	internal class ProfileInfo : IProfileInfo
	{
		private readonly string m_uid;
		private readonly IConfigNode m_node;

		public ProfileInfo(string uid, IConfigNode node)
		{
			m_uid = uid;
			m_node = node;
		}

		private string Get(string name)
		{
			try
			{
				return m_node.GetString(name);
			}
			catch (MissingValueException)
			{
				return ProcessingCore.NullUID;
			}
		}

		public string UID { get { return m_uid; } }
		public string Name { get { string name = Get("Name"); return name == ProcessingCore.NullUID ? m_uid : name; } }
		public string InputID { get { return Get("InputID"); } set { m_node.SetString("InputID", value); } }
		public string ProcessingID { get { return Get("ProcessingID"); } set { m_node.SetString("ProcessingID", value); } }
		public string ExportID { get { return Get("ExportID"); } set { m_node.SetString("ExportID", value); } }

		public string GetSubProfileUID(ESubProfileType eType)
		{
			switch (eType)
			{
				case ESubProfileType.INPUT: return InputID;
				case ESubProfileType.PROCESSING: return ProcessingID;
				case ESubProfileType.ARCHIVING: return ExportID;
				default: return ProcessingCore.NullUID;
			}
		}

		public void SetSubProfileUID(ESubProfileType eType, string UID)
		{
			switch (eType)
			{
				case ESubProfileType.INPUT: InputID = UID; break;
				case ESubProfileType.PROCESSING: ProcessingID = UID; break;
				case ESubProfileType.ARCHIVING: ExportID = UID; break;
			}
		}

		public bool Rescan { get; set; }

		public IConfigNode IndexingConfiguration { get { return m_node.GetSubNode("Indexing"); } }

		public string ScannerName { get { return string.Empty; } }

		public string ExporterName { get { return string.Empty; } }

		public ConfigureScannerAction ConfigureScanner(IntPtr HWND) { return ConfigureScannerAction.ActionCancel; }

		// No scanner driver and no archive connection: each run ends at once with nothing done.
		public void ExecuteInput(IPersistentStock persistentStock, IntPtr HWND, IManualOperationCallback operationCallback, ThreadPrio threadPrio) { operationCallback.Finished(null); }
		public void ExecuteRelease(IDocumentSelection documentSelection, IIndexingValues indexingValues, IntPtr HWND, IManualOperationCallback operationCallback) { operationCallback.Finished(documentSelection); }
		public void ExecuteInputInsert(IPersistentStock persistentStock, IDocument selectedDoc, IntPtr HWND, IManualOperationCallback operationCallback, int Index) { operationCallback.Finished(null); }
		public void ExecuteSelectedInput(IDocumentSelection documentSelection, IntPtr HWND, IManualOperationCallback operationCallback) { operationCallback.Finished(documentSelection); }
		public void ExecuteDragnDropInput(IPersistentStock persistentStock, IDocument documentSelection, IntPtr HWND, IManualOperationCallback operationCallback, ThreadPrio threadPrio, int Index) { operationCallback.Finished(null); }
		public void RestoreInputSubProfile() { }
	}
}
