/*
 * Builds the scanning application's shared globals: a persistent stock opened at the configured
 * storage path, and a flow-configured processing core built over that stock and the base settings.
 * The constructor reads StoragePath, opens storage, applies the undo settings and only then
 * creates the core. ReloadConfiguration refreshes the core and settings and reapplies the undo
 * settings. ShutdownActions clears the undo buffer and compacts storage unless
 * QA_SkipStorageCleanup is set, and Dispose releases both objects.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using System;
using System.Diagnostics;

namespace Nordaza.Scan.App
{
	public sealed class EnterpriseScanGlobals : AppGlobals, IDisposable
	{
		private PersistentStock m_stock;

		private ProcessingCore m_processingCore;

		public override IPersistentStock PersistentStock => m_stock;

		public override ProcessingCore ProcessingCore => m_processingCore;

		public EnterpriseScanGlobals()
			: base(new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM"), new RegistryConfigNode(RegistryRoot.CurrentUser, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM"), new RegistryConfigNode(RegistryRoot.CurrentUser, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKCU"))
		{
			// If StoragePath is missing or unreadable, the error is only logged and the empty
			// string is passed to OpenDirectory.
			string text = string.Empty;
			try
			{
				text = MachineConfig.GetSubNode("CustomSettings").GetString("StoragePath");
			}
			catch (MissingValueException)
			{
				Trace.WriteLine("CustomSettings StoragePath is not set", "7.LOGSEV");
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "7.LOGSEV");
			}
			m_stock = new PersistentStock();
			try
			{
				// OpenDirectory takes the path by ref, so the failure message logs whatever path
				// it left in text.
				m_stock.OpenDirectory(ref text);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Failed to access storage in path: " + text, "1.LOGSEV");
				Trace.WriteLine(ex, "4.LOGSEV");
				// Rethrowing makes construction itself fail when storage cannot be opened.
				throw;
			}
			IUndoable iUndoable = m_stock;
			if (iUndoable != null)
			{
				iUndoable.Level = GeneralSettings.UndoLevel;
				iUndoable.UndoEnabled = GeneralSettings.UndoEnabled;
			}
			// The flag is only logged here; the compaction it controls runs in ShutdownActions.
			bool @bool = false;
			try
			{
				@bool = MachineConfig.GetSubNode("CustomSettings").GetBool("QA_SkipStorageCleanup");
			}
			catch (Exception)
			{
			}
			if (@bool)
			{
				Trace.WriteLine("Skip storage compaction because of custom regkey", "4.LOGSEV");
			}
			m_processingCore = new ProcessingCoreFlowCfg(StaticGroups, StaticBatches, StaticFolders, IndexSettings, MachineConfig, UserConfig, new IndexingConfigurator(), m_stock, Rights);
		}

		public override void ReloadConfiguration()
		{
			m_processingCore.ReloadConfiguration();
			GeneralSettings.Reset();
			IndexSettings.Reset();
			StaticGroups.Reset();
			StaticBatches.Reset();
			StaticFolders.Reset();
			// Undo settings are reapplied after GeneralSettings.Reset so the stock picks up the
			// reloaded values.
			IUndoable iUndoable = m_stock;
			if (iUndoable != null)
			{
				iUndoable.Level = GeneralSettings.UndoLevel;
				iUndoable.UndoEnabled = GeneralSettings.UndoEnabled;
			}
			ScanningSettings.Reset();
		}

		public override void ShutdownActions()
		{
			Trace.WriteLine("AppEnding - ShutdownActions()", "4.LOGSEV");
			string path = null;
			try
			{
				path = MachineConfig.GetSubNode("CustomSettings").GetString("StoragePath");
			}
			catch (MissingValueException)
			{
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
			}
			// Every error in this block is logged and swallowed, so shutdown continues.
			try
			{
				if (m_stock.UndoManager != null)
				{
					m_stock.UndoManager.ClearUndoBuffer();
				}
				bool result = false;
				try
				{
					// Only a missing value is ignored here; any other read error goes to the outer
					// catch and skips compaction.
					result = MachineConfig.GetSubNode("CustomSettings").GetBool("QA_SkipStorageCleanup");
				}
				catch (MissingValueException)
				{
				}
				if (result)
				{
					Trace.WriteLine("Skip storage compaction because of custom regkey", "4.LOGSEV");
				}
				else
				{
					m_stock.CheckAndCompactStorage(path, false);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
			}
		}

		public void Dispose()
		{
			if (m_stock != null)
			{
				m_stock.Dispose();
				m_stock = null;
			}
			// The core is released and cleared only if it implements IDisposable.
			if (m_processingCore is IDisposable disposable)
			{
				disposable.Dispose();
				m_processingCore = null;
			}
		}
	}
}
