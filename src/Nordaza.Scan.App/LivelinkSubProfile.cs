/*
 * Describes the single fixed export subprofile: always the shared Livelink UID, marked default, of
 * type Export, with a detail window that does nothing.
 */
using System;

using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	public class LivelinkSubProfile : ISubProfileInfo
	{
		public LivelinkSubProfile()
		{
		}

		public string UID
		{
			get { return LivelinkProfile.LivelinkExportUID; }
		}

		public bool Default
		{
			get { return true; }
		}

		public string Name
		{
			get { return "Content Server Browser Integration"; }
		}

		public ESubProfileType Type
		{
			get { return ESubProfileType.Export; }
		}

		public void DetailedWnd()
		{
		}
	}
}
