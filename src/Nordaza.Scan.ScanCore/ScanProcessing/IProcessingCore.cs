/*
 * Defines a COM-visible entry point. Initialize receives the group, batch, folder and index
 * settings, the machine and user config nodes, the indexing configurator, the persistent stock and
 * the user rights. The core then lists and looks up profiles, subprofiles by ESubProfileType and
 * manual operations by UID. It also holds the selected profile, opens configuration windows by
 * handle, and records archive statistics and archive-log entries.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.Security;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("6F2DE724-8BEA-473D-89F3-ADB93CB24524")]
	public interface IProcessingCore
	{
		void Initialize(IGroupSettings groupSettings, IScanBatchSettings batchSettings, IScanFolderSettings folderSettings, IIndexBehaviorSettings indexSettings, IConfigNode nodeMachine, IConfigNode nodeUser, IIndexingConfigurator configurator, IPersistentStock persistentStock, IUserRights userRights);

		ISubProfileInfo[] GetSubProfileInfos(ESubProfileType eType);

		ISubProfileInfo GetSubProfileInfo(ESubProfileType eType, string UID);

		IProfileInfo[] GetProfileInfos();

		IProfileInfo GetProfileInfo(string UID);

		IManualOperation[] GetManualOperations();

		IManualOperation GetManualOperation(string UID);

		string SelectedProfile { get; set; }

		bool ManageProfiles(IntPtr HWND);

		bool ConfigureProfile(IntPtr HWND);

		bool ConfigureSubProfile(ESubProfileType eType, IntPtr HWND);

		void ReloadConfiguration();

		/// <summary>
		/// ProcessingCore, which is not COM-visible, declares a .NET ProfileChanged event for the
		/// same purpose that this IProcessingEvents callback serves here.
		/// </summary>
		void SetProfileChangedEventHandler(IProcessingEvents profileChangedEvent);

		/// <summary>
		/// Page counts and kilobyte amounts arrive as IntPtr values rather than as ints.
		/// </summary>
		void AddPageArchivedToStats(IntPtr NoOfPages);

		void AddArchivedKBToStats(IntPtr AmountOfKB);

		int ArcLogShowDialog(IntPtr HWND);

		int ArcLogPing();

		/// <summary>
		/// Every log field is passed as a string except the page count.
		/// </summary>
		int ArcLogAddDoc(string sTimeStamp, int iPages, string sIndex, string sGroup, string sBatch, string sFolder, string sUser, string sMachine, string sType, string sTarget);
	}
}
