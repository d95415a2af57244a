/*
 * Declares a non-COM-visible counterpart of IProcessingCore with the same lookup,
 * selected-profile, configuration and archive members. It has no Initialize, and a ProfileChanged
 * event replaces SetProfileChangedEventHandler.
 */
using Nordaza.Scan.ScanCore;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisibleAttribute(false)]
	public interface ProcessingCore
	{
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
		/// Handlers receive only the sender, as typed by ProfileChangedEventHandler.
		/// </summary>
		event ProfileChangedEventHandler ProfileChanged;

		void AddPageArchivedToStats(IntPtr NoOfPages);

		void AddArchivedKBToStats(IntPtr AmountOfKB);

		int ArcLogShowDialog(IntPtr HWND);

		int ArcLogPing();

		int ArcLogAddDoc(string sTimeStamp, int iPages, string sIndex, string sGroup, string sBatch, string sFolder, string sUser, string sMachine, string sType, string sTarget);
	}
}
