/*
 * Wraps a processing core object behind the ProcessingCore base type, and each public method
 * forwards straight to it. The constructor first creates the core through COM ProgID activation.
 * If that fails, it loads the type by its assembly-qualified name. It then initializes the core
 * with the settings and configuration passed in and registers this wrapper as the core's
 * profile-changed sink. The core's callback is re-raised as this class's ProfileChanged event.
 * Dispose releases the core only when it is a COM object.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Wrapper around the COM processing core
	/// </summary>
	[ComVisible(false)]
	public sealed class ProcessingCoreFlowCfg : ProcessingCore, IProcessingEvents, IDisposable
	{
		/// <summary>
		/// Holds the core that every member delegates to. It is assigned once, in the constructor.
		/// </summary>
		private IProcessingCore m_IProcessingCore = null;

		public ProcessingCoreFlowCfg(
			IGroupSettings groupSettings, 
			IScanBatchSettings batchSettings, 
			IScanFolderSettings folderSettings, 
			IIndexBehaviorSettings indexSettings,
			IConfigNode nodeMachine,
			IConfigNode nodeUser,
			IIndexingConfigurator configurator,
			IPersistentStock persistentStock, 
			IUserRights userRights
			)
		{
			// Declared outside the try so the fallback below can test whether activation produced
			// an object.
			Type theType = null;
            object theObj = null;
			try
			{
				// GetTypeFromProgID returns null when no class is registered under this ProgID.
				// CreateInstance then throws, which lands in the catch blocks below.
				theType = Type.GetTypeFromProgID("ScanProcessingCOM.ProcessingCore");
				theObj = Activator.CreateInstance(theType);
			}
			catch(System.Runtime.InteropServices.COMException comex)
			{
				// Activation failures are only logged. Control falls through to the fallback with
				// theObj still null.
				Trace.WriteLine(comex, "3.LOGSEV");
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex, "3.LOGSEV");
			}
			if (theObj == null)
			{
				// No COM activation (Mono): the core is loaded by its name from beside the program.
				theType = Type.GetType("ScanProcessingCOM.ProcessingCore, ScanProcessingCOM", false);
				// With throwOnError false, Type.GetType yields null when the assembly or type is
				// absent, so this line leaves theObj null instead of throwing.
				theObj = theType == null ? null : Activator.CreateInstance(theType);
			}
			// This is a direct cast, so an object that does not implement IProcessingCore throws
			// InvalidCastException out of the constructor.
			m_IProcessingCore = (IProcessingCore) theObj;

			try
			{
				// Runs once, before the event handler is registered. It hands the core all four
				// settings interfaces, both configuration nodes, the configurator, the stock and
				// the user rights.
				m_IProcessingCore.Initialize(groupSettings, batchSettings, folderSettings, indexSettings, nodeMachine, nodeUser, 
					configurator, persistentStock, userRights);
			}
			catch (System.Runtime.InteropServices.COMException comex)
			{
				Trace.WriteLine(comex, "2.LOGSEV");
				// A COMException during initialization is reported to the user as a possibly
				// corrupt profile. Construction still continues to the handler registration.
				MessageBox.Show("Failed to initialize.\nProfile might be corrupt.", "Error Loading", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			catch (Exception ex)
			{
				// Other exceptions are only logged, with no message box, and construction also
				// continues.
				Trace.WriteLine(ex, "2.LOGSEV");
			}
			// Registers this object through its IProcessingEvents implementation so the core can
			// call ProfileChanged back.
			m_IProcessingCore.SetProfileChangedEventHandler(this);
		}

		#region IDisposable Members

		/// <summary>
		/// This is an explicit implementation, so Dispose is reachable only through an IDisposable
		/// reference.
		/// </summary>
		void IDisposable.Dispose()
		{
            // IsComObject is false for the managed fallback type, so only a runtime callable
            // wrapper gets its reference count released here.
            if (Marshal.IsComObject(m_IProcessingCore))
            Marshal.ReleaseComObject(m_IProcessingCore);                // no use of "using(){}", as dtor of ProcesingCore is not deterministic (COM!)
		}

		#endregion  IDisposable Members

		#region IProcessingEvents Members

		/// <summary>
		/// The core calls this when the profile changes. It re-raises the change to subscribers
		/// with this wrapper as sender and does nothing when none are attached.
		/// </summary>
		void IProcessingEvents.ProfileChanged()
		{
			if (ProfileChanged != null)
			{
				ProfileChanged(this);
			}
		}

		#endregion

		/// <summary>
		/// Like every member below, this passes arguments unchanged to the core and lets the core's
		/// exceptions propagate to the caller.
		/// </summary>
		public ISubProfileInfo[] GetSubProfileInfos(ESubProfileType eType)
		{
			return m_IProcessingCore.GetSubProfileInfos(eType);
		}

		public ISubProfileInfo GetSubProfileInfo(ESubProfileType eType, string UID)
		{
			return m_IProcessingCore.GetSubProfileInfo(eType, UID);
		}

		public IProfileInfo[] GetProfileInfos()
		{
			return m_IProcessingCore.GetProfileInfos();
		}

		public IProfileInfo GetProfileInfo(string UID)
		{
			return m_IProcessingCore.GetProfileInfo(UID);
		}

		public IManualOperation[] GetManualOperations()
		{
			return m_IProcessingCore.GetManualOperations();
		}

		public IManualOperation GetManualOperation(string UID)
		{
			return m_IProcessingCore.GetManualOperation(UID);
		}

		public string SelectedProfile
		{
			get {return m_IProcessingCore.SelectedProfile;}
			set {m_IProcessingCore.SelectedProfile = value;}
		}

		public bool ManageProfiles(IntPtr HWND)
		{
			return m_IProcessingCore.ManageProfiles(HWND);
		}

		public bool ConfigureProfile(IntPtr HWND)
		{
			return m_IProcessingCore.ConfigureProfile(HWND);
		}

		public bool ConfigureSubProfile(ESubProfileType eType, IntPtr HWND)
		{
			return m_IProcessingCore.ConfigureSubProfile(eType, HWND);
		}

		public void ReloadConfiguration()
		{
			m_IProcessingCore.ReloadConfiguration();
		}

		/// <summary>
		/// Raised only from IProcessingEvents.ProfileChanged.
		/// </summary>
		public event ProfileChangedEventHandler ProfileChanged;

		/// <summary>
		/// The page count travels as IntPtr to match the core's signature.
		/// </summary>
		public void AddPageArchivedToStats(IntPtr NoOfPages)
		{
			m_IProcessingCore.AddPageArchivedToStats(NoOfPages);
		}

		public void AddArchivedKBToStats(IntPtr AmountOfKB)
		{
			m_IProcessingCore.AddArchivedKBToStats(AmountOfKB);
		}

		public int ArcLogShowDialog(IntPtr HWND)
		{
			return m_IProcessingCore.ArcLogShowDialog(HWND);
		}

		public int ArcLogPing()
		{
			return m_IProcessingCore.ArcLogPing();
		}

		public int ArcLogAddDoc(string sTimeStamp, int iPages, string sIndex, string sGroup, string sBatch, string sFolder, string sUser, string sMachine, string sType, string sTarget)
		{
			return m_IProcessingCore.ArcLogAddDoc(sTimeStamp, iPages, sIndex, sGroup, sBatch, sFolder, sUser, sMachine, sType, sTarget);
		}

	}	// class ProcessingCoreFlowCfg
}	// namespace Nordaza.Scan.ScanProcessing
