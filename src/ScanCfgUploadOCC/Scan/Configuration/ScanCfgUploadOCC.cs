using System;
using System.Collections.Generic;
using System.Threading;

using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Security;
using System.Diagnostics;

namespace Scan.Configuration
{
	/// <summary>
	/// Configuration Upload Tool on OCC shows configuration from local as well as remote OCC server.
	/// If configuration from server is transferred locally, OCC configuration consists of two parts:
	///		files stored in the INI file directory and files stored in the local configuration directory.
	///	Full local configuration is uploaded 
	/// - not automatically but only on request of the user -
	/// to the remote OCC server.
	/// </summary>
	internal static class ScanCfgUploadOCC
	{
		#region member variables

		/// <summary>
		/// Both are held for the whole run and closed in the finally block, which ends this
		/// process's hold on them.
		/// </summary>
		private static Mutex applicationRunningMutex;
		private static Mutex configurationDownloadMutex;

		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			CCTraceListener traceListener = null;

			try
			{
				// Avoid multiple instances of upload tool running at the same time
				applicationRunningMutex = ScanCfgDownloadOCC.CreateInstanceRunningMutex("ESC_ScanCfgUploadOCC_Running");
				// Null means another instance holds the named mutex. Exit silently, before any UI
				// or tracing.
				if (applicationRunningMutex == null)
				{
					// Another instance is already running, exit application
					return;
				}

				// it makes no sense in running this tool if user doesn't have the required rights
				UserRights userRights = new UserRights();
				// Either check grants access. The result is also passed to the dialog, which
				// checks it again before each server action.
				bool userIsAdmin = userRights.IsUserAdministrator() || userRights.IsUserAdminGroup();

				if (!userIsAdmin)
				{
					MessageBox.Show(Properties.Resources.InsufficientRightsToRunThisTool,
						Properties.Resources.ApplicationEnterpriseScanConfigurationManagement, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return;
				}

				// The listener is attached only after the single-instance and rights checks, so
				// those early exits write no trace entries.
				traceListener = new CCTraceListener();
				Trace.Listeners.Add(traceListener);

				Trace.WriteLine("ScanCfgUploadOCC started");

				ScanCfgDownloadOCC.DisableBlocking();

				// This runs after the listener is attached, so the reason for exiting is logged.
				if (!OCCRegistrySettings.ConfigModeOCC)
				{
					// Configuration Upload Tool is started on a local PC but the config mode is set to local
					Trace.WriteLine("Exiting the application as configuration mode is not set to OCC server mode.", "4.LOGSEV");
					return;
				}

				// try to acquire mutex for the download of the configuration.
				// a lock shall protect the configuration from access or download while
				// it is uploaded.
				configurationDownloadMutex = ScanCfgDownloadOCC.LockConfigDownloadMutexExclusively();
				// Null means a download or upload holds the lock. Exit without a message; the
				// finally block still closes the instance mutex.
				if (configurationDownloadMutex == null)
				{
					// download and upload is running, showing configuration 
					// is interfering with those steps.
					return;
				}

				// Exits silently; both mutexes are still closed in the finally block.
				if (ScanCfgDownloadOCC.EnterpriseScanIsRunning())
				{
					return;
				}

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				Application.Run(new ScanCfgUploadOCCDialog(userIsAdmin));
			}
			catch (Exception ex)
			{
				// Exceptions from startup and from the dialog's message loop end up here and are
				// only logged, with no message shown.
				Trace.WriteLine(ex.Message, "2.LOGSEV");
			}
			finally
			{
				if (applicationRunningMutex != null)
				{
					applicationRunningMutex.Close();
					applicationRunningMutex = null;
				}

				if (configurationDownloadMutex != null)
				{
					configurationDownloadMutex.Close();
					configurationDownloadMutex = null;
				}

				if (traceListener != null)
				{
					Trace.Listeners.Remove(traceListener);
				}
			}
		}
	}
}
