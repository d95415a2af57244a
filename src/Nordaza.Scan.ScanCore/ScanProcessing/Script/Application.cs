/*
 * Script-facing object that reports the user's UI language and reads or replaces the static group,
 * folder and batch lists held by the settings objects it was given. The language is looked up on
 * first use and cached. Each getter and setter goes straight to its settings object.
 */
using System;
using System.Globalization;
using System.Diagnostics;


using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.ScanCore;

namespace Nordaza.Scan.ScanProcessing.Script
{
	public class Application
	{
		IGroupSettings m_GroupSettings;
		IScanBatchSettings m_BatchSettings;
		IScanFolderSettings m_FolderSettings;

		public Application(
			IGroupSettings aGroupSettings,
			IScanBatchSettings aBatchSettings, 
			IScanFolderSettings aFolderSettings
			)
		{
			// -1 marks the language as not yet determined, and UserLanguage fills it in on first
			// read.
			m_LCID = -1;

			m_GroupSettings = aGroupSettings;
			m_BatchSettings = aBatchSettings;
			m_FolderSettings = aFolderSettings;
		}

		/// <summary>
		/// Leaves all three settings null, so the group, folder and batch accessors have no
		/// settings object to reach.
		/// </summary>
		public Application(
			)
		{
			m_LCID = -1;

			m_GroupSettings = null;
			m_BatchSettings = null;
			m_FolderSettings = null;
		}

		// user language
		private int m_LCID;
		/// <summary>
		/// Only -1 triggers a lookup, so a fallback result of 0 is cached like any real LCID.
		/// </summary>
		public int UserLanguage
		{
			get
			{
				if (m_LCID == -1)
				{
					m_LCID = DetermineLCID();
				}
				return m_LCID;
			}
		}
        
		private int DetermineLCID()
		{
			try
			{
				// Uses the calling thread's UI culture. Any exception falls through to return 0.
				return CultureInfo.CurrentUICulture.LCID;
			}
			catch {}

			return 0;
		}

		public String[] GetStaticGroups()
		{
			// The check only writes a trace, and execution continues to the property access below
			// either way.
			if (m_GroupSettings == null)
			{
				Trace.WriteLine("empty interface for StaticGroups!", "2.LOGSEV");
			}
            return m_GroupSettings.Groups;
		}

		public void SetStaticGroups(String[] sa)
		{
			if (m_GroupSettings == null)
			{
				Trace.WriteLine("empty interface for StaticGroups!", "2.LOGSEV");
			}
            // Setters trace at severity 7 before writing, so changes made by scripts appear in a
            // detailed log.
            Trace.WriteLine("setting StaticGroups through script", "7.LOGSEV");
			// Replaces the whole list with the script's array, passing a null array on as is.
			m_GroupSettings.Groups = sa;
		}

		public String[] GetStaticFolders()
		{
			if (m_FolderSettings == null)
			{
				Trace.WriteLine("empty interface for StaticFolders!", "2.LOGSEV");
			}
			return m_FolderSettings.ScanFolders;
		}

		public void SetStaticFolders(String[] sa)
		{
			if (m_FolderSettings == null)
			{
				Trace.WriteLine("empty interface for StaticFolders!", "2.LOGSEV");
			}
            Trace.WriteLine("setting StaticFolders through script", "7.LOGSEV");
			// Same pattern as the group setter: trace, then replace the entire folder list.
			m_FolderSettings.ScanFolders = sa;
		}

		public String[] GetStaticBatches()
		{
			if (m_BatchSettings == null)
			{
				Trace.WriteLine("empty interface for StaticBatches!", "2.LOGSEV");
			}

            return m_BatchSettings.ScanBatches;
		}

		public void SetStaticBatches(String[] sa)
		{

			if (m_BatchSettings == null)
			{
				Trace.WriteLine("empty interface for StaticBatches!", "2.LOGSEV");
			}
            Trace.WriteLine("setting StaticBatches through script", "7.LOGSEV");
			// Same pattern again for the batch list.
			m_BatchSettings.ScanBatches = sa;
		}
	}
}
