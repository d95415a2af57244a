/*
 * Imports an XML configuration file into a scan processing server and returns an ErrorCode value
 * as the process exit code. Main attaches a trace listener, runs native setup, and takes two named
 * mutexes so that only one copy of the tool and no other configuration tool can run. It also
 * probes two application mutexes to detect the scan applications. It then checks the arguments and
 * passes the path and replace flag to Import, which drives the server object through Init,
 * ImportConfiguration, ErrorMessage and Exit. The static mutex fields are shared with the helper
 * methods and released in Main's finally block.
 */
using System.Diagnostics;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Globalization;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.Settings;

namespace ConfigImporter
{
	class Program
	{
		/// <summary>
		/// Members are numbered from 0 in declaration order, so OK is 0, InvalidParameterCount 1
		/// and so on; inserting a member in the middle would renumber every later exit code.
		/// </summary>
		private enum ErrorCode
		{
			OK = 0,
			InvalidParameterCount,
			InvalidConfigFile,
			InvalidParameter,
			AlreadyRunning,
			ConflictingProcessRunning,
			ObjectCreationError,
			ImportError,
			GenericErrror
		}

		/// <summary>
		/// Static so that the helper methods can return them into these fields while Main's finally
		/// block closes whichever ones were acquired.
		/// </summary>
		private static Mutex applicationRunningMutex;
		private static Mutex configurationDownloadMutex;
		private const string CFG_DOWNLOAD_ACTIVE_SCAN = "NORDAZA_PROFILE_DOWNLOAD_SCAN";
		private const string ESC_APPLICATION_MUTEX = "EnterpriseScanRunning";
		private const string LIVELINKSCAN_APPLICATION_MUTEX = "LivelinkScanRunning";
		
		/// <summary>
		/// Assembly name of the executable, used in messages, in the usage text and in the instance
		/// mutex name.
		/// </summary>
		static readonly string sDescriptiveName = Assembly.GetExecutingAssembly().GetName().Name;

		static int Main(string[] args)
		{
			CCTraceListener traceListener = null;
			try
			{
				traceListener = new CCTraceListener();
				Trace.Listeners.Add(traceListener);

				// Native setup runs first; a failure is logged but does not stop the run.
				DisableBlocking();

				Log(sDescriptiveName + " started", "4.LOGSEV");

				// set language pack for native code
				SetLanguagePack();

				// Every early return below still passes through the finally block, which closes
				// the mutexes acquired so far.
				applicationRunningMutex = CreateInstanceRunningMutex();
				if (applicationRunningMutex == null)
				{
					Console.WriteLine(Resources.ERROR_INSTANCE, sDescriptiveName);
					Log("another instance of " + sDescriptiveName + " is currently running", "2.LOGSEV");
					return (int)ErrorCode.AlreadyRunning;
				}

				configurationDownloadMutex = LockConfigDownloadMutexExclusively();
				if(configurationDownloadMutex == null)
				{
					Console.WriteLine(Resources.ERROR_CONFLICTING_TOOL);
					Log("another configuration management tool is currently running", "2.LOGSEV");
					return (int)ErrorCode.ConflictingProcessRunning;
				}

				if(EnterpriseScanIsRunning())
				{
					Console.WriteLine(Resources.ERROR_CONFLICTING_MAINAPP);
					Log("the scan application is currently running", "2.LOGSEV");
					return (int)ErrorCode.ConflictingProcessRunning;
				}

				int iResult = (int)ErrorCode.OK;

				if(args.Length != 2)
				{
					Console.WriteLine(Resources.ERROR_PARAM_COUNT);
					Console.WriteLine(" " + Resources.USAGE, sDescriptiveName + ".exe \"<full_path_to_xml>\" {true|false}");
					Console.WriteLine(" " + Resources.USAGE_EXAMPLE, sDescriptiveName + ".exe \"E:\\config.xml\" true");

					Log("invalid parameter count: " + args.Length, "2.LOGSEV");

					return (int)ErrorCode.InvalidParameterCount;
				}

				// Environment variables such as %TEMP% are expanded before the existence check, so
				// a quoted path with variables works.
				string configFilePath = Environment.ExpandEnvironmentVariables(args[0]);
				if(!File.Exists(configFilePath))
				{
					Console.WriteLine(Resources.ERROR_FILEPATH, configFilePath);
					Log("invalid file path: " + configFilePath, "2.LOGSEV");
					return (int)ErrorCode.InvalidConfigFile;
				}
				
				FileInfo configFileInfo = new FileInfo(configFilePath);
				// The comparison ignores case, so "E:\config.XML" passes, while a file with no
				// extension is rejected.
				if(!configFileInfo.Extension.Equals(".xml", StringComparison.InvariantCultureIgnoreCase))
				{
					Console.WriteLine(Resources.ERROR_CONFIGFILE, configFilePath);
					Log("invalid configuration file: " + configFilePath, "2.LOGSEV");
					return (int)ErrorCode.InvalidConfigFile;
				}

				bool bReplace = false;
				try
				{
					// Boolean.Parse accepts "true" or "false" in any case, with surrounding
					// whitespace; "1" or "yes" throws and maps to InvalidParameter.
					bReplace = Boolean.Parse(args[1]);
				}
				catch
				{
					Console.WriteLine(Resources.ERROR_PARAM, args[1]);
					Log("invalid parameter: " + args[1], "2.LOGSEV");
					return (int)ErrorCode.InvalidParameter;
				}
				
				// processing
				try
				{
					// Exceptions from the dynamic calls inside Import are caught here, so they
					// produce ImportError rather than the outer generic error code.
					iResult = Import(configFilePath, bReplace);
				}
				catch(Exception e)
				{
					Console.WriteLine(Resources.ERROR_CONTENTS, e.Message);
					Log(e.ToString(), "2.LOGSEV");
					iResult = (int)ErrorCode.ImportError;
				}
				
				Console.WriteLine(Resources.PROCESSING_DONE);
				Log("Processing done.", "4.LOGSEV");

				// wait for other threads to settle down
				Thread.Sleep(3000);

				return iResult;
			}
			catch (Exception e)
			{
				Console.WriteLine(Resources.ERROR_CONTENTS, e.Message);
				Log(e.ToString(), "2.LOGSEV");
				return (int)ErrorCode.GenericErrror;
			}
			finally
			{
				// Written with Trace.WriteLine rather than Log, so termination adds no delay.
				Trace.WriteLine(sDescriptiveName + " terminating", "4.LOGSEV");

				if (applicationRunningMutex != null)
				{
					applicationRunningMutex.Close();
					applicationRunningMutex = null;
				}
				if(configurationDownloadMutex != null)
				{
					configurationDownloadMutex.Close();
					configurationDownloadMutex = null;
				}
				if (traceListener != null)
					Trace.Listeners.Remove(traceListener);
			}
		}

		/// <summary>
		/// Returns OK only when the server is created, ImportConfiguration returns true and
		/// ErrorMessage is null or empty.
		/// </summary>
		private static int Import(string path, bool bReplace)
		{
			Console.WriteLine(Resources.IMPORT_STARTING);
			Log("starting import ...", "4.LOGSEV");

			// wait for other threads to settle down
			Thread.Sleep(1000);

			// create COM object
			dynamic comObj = null;
			try
			{
				// Passing true makes GetTypeFromProgID throw when the ProgID is not registered,
				// which lands in the general catch below and leaves comObj null.
				comObj = Activator.CreateInstance(Type.GetTypeFromProgID("NORDAZA.ScanProcessingScript", true));
			}
			catch (NotImplementedException)
			{
				// No COM activation (Mono): the server is loaded by its name from beside the program.
				Type theType = Type.GetType("Nordaza.Scan.ScanProcessingScript.ScanProcessingScript, Nordaza.Scan.ScanProcessingScript", false);
				// Type.GetType with false returns null when the type cannot be resolved, which the
				// null check below turns into ObjectCreationError.
				comObj = theType == null ? null : Activator.CreateInstance(theType);
			}
			catch (Exception e)
			{
				// wake up
				Console.Beep(300, 500);
				Console.Beep(200, 500);
				Console.WriteLine(Resources.ERROR_CONTENTS, e.Message);
				Log(e.ToString(), "2.LOGSEV");
				comObj = null;
			}
			if (comObj == null)
			{
				Console.WriteLine(Resources.ERROR_COM);
				Log("failed to create COM object", "2.LOGSEV");
				return (int)ErrorCode.ObjectCreationError;
			}

			// perform import
			comObj.Init();
			// Both signals must agree: a true result with ErrorMessage "warning" still returns
			// ImportError, and so does false with an empty message.
			bool bRes = comObj.ImportConfiguration(path, bReplace);
			Console.WriteLine(Resources.IMPORT_RESULT, bRes.ToString());
			Log("import result: " + bRes.ToString(), "6.LOGSEV");

			// check result
			string strInternalStatus = comObj.ErrorMessage;
			Console.WriteLine(Resources.INTERNAL_STATUS, strInternalStatus);
			Log("internal status: " + strInternalStatus, "6.LOGSEV");
			if (!bRes || !String.IsNullOrEmpty(strInternalStatus))
			{
				Console.WriteLine(Resources.ERROR_IMPORT_FAILED);
				Log("import failed", "2.LOGSEV");
				// Exit is called on the failure path as well as the success path.
				comObj.Exit();
				comObj = null;
				return (int)ErrorCode.ImportError;
			}

			// tear down
			comObj.Exit();
			comObj = null;
			Console.WriteLine(Resources.IMPORT_SUCCEEDED);
			Log("import succeeded", "6.LOGSEV");
			return (int)ErrorCode.OK;
		}

		/// <summary>
		/// Writes to the trace listeners with the level as category; levels "1.LOGSEV" and
		/// "2.LOGSEV", compared case-insensitively, block the calling thread for 4 seconds, so each
		/// error log delays exit.
		/// </summary>
		public static void Log(string sLog, string sLogLevel)
		{
			Trace.WriteLine(sLog, sLogLevel);

			// prevent fast termination and try to flush buffers
			if (sLogLevel.Equals("2.LOGSEV", StringComparison.InvariantCultureIgnoreCase) ||
				sLogLevel.Equals("1.LOGSEV", StringComparison.InvariantCultureIgnoreCase))
			{
				Thread.Sleep(4000);
			}
		}

		/// <summary>
		/// Requests initial ownership of "ESC_&lt;assembly name&gt;_Running"; when the name already
		/// exists the handle is closed and null is returned, which Main reports as AlreadyRunning.
		/// </summary>
		public static Mutex CreateInstanceRunningMutex()
		{
			Mutex mutex = null;
			String mutexName = "ESC_" + sDescriptiveName + "_Running";

			bool mutexIsNew;
			mutex = new Mutex(true, mutexName, out mutexIsNew);
			if (!mutexIsNew)
			{
				mutex.Close();
				return null;
			}
			else
			{
				return mutex;
			}
		}

		/// <summary>
		/// Uses the same pattern as the instance mutex, but a constructor exception is caught and
		/// logged, and whatever mutex exists at that point is returned, which is null if the
		/// constructor threw.
		/// </summary>
		public static Mutex LockConfigDownloadMutexExclusively()
		{
			Mutex mutex = null;
			try //store mutex
			{
				bool bFirst;
				mutex = new Mutex(true, CFG_DOWNLOAD_ACTIVE_SCAN, out bFirst);
				if(!bFirst) //creation failed, mutex already running?
				{
					mutex.Close();
					return null;
				}
				Trace.WriteLine(sDescriptiveName + " initialized with download mutex", "4.LOGSEV");
			}
			catch(Exception e)
			{
				Console.WriteLine(Resources.ERROR_CONTENTS, e.Message);
				Log(e.ToString(), "2.LOGSEV");
			}
			return mutex;
		}

		public static void DisableBlocking()
		{
			// A zero result is treated as failure and is only logged; the argument is passed
			// through unchanged.
			int iRes = NativeMethods.DisableBlocking(13091964);
			if (iRes == 0)
			{
				Console.WriteLine("ERROR: disable mutex blocking failed");
				Log("disable mutex blocking failed", "2.LOGSEV");
			}
		}
		
		/// <summary>
		/// Returns true as soon as either application mutex name already exists; an exception is
		/// logged and yields false, and both handles are closed in finally so the probe keeps
		/// neither name.
		/// </summary>
		public static bool EnterpriseScanIsRunning()
		{
			Mutex mutexESC = null;
			Mutex mutexLLS = null;
			try
			{
				bool createdNew;
				mutexESC = new Mutex(true, ESC_APPLICATION_MUTEX, out createdNew);
				if (!createdNew)
				{
					Log("Conflicting application EnterpriseScan is currently running!", "4.LOGSEV");
					return true;
				}
				// Mono keeps a closed named mutex while its owner thread holds it; released here, the
				// scan processing server can take the name in this process.
				mutexESC.ReleaseMutex();

				// Checked only when the first name was free.
				mutexLLS = new Mutex(true, LIVELINKSCAN_APPLICATION_MUTEX, out createdNew);
				if (!createdNew)
				{
					Log("Conflicting application LivelinkScan is currently running!", "4.LOGSEV");
					return true;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(Resources.ERROR_CONTENTS, e.Message);
				Log("failed to check application mutex: " + e.ToString(), "2.LOGSEV");
			}
			finally
			{
				if (mutexESC != null)
					mutexESC.Close();
				if (mutexLLS != null)
					mutexLLS.Close();
			}
			return false;
		}

		public static void SetLanguagePack()
		{
			CultureInfo cCustomized = null;
			// ver.ToString(3) below prints Major.Minor.Build, such as "4.2.1", which are the same
			// three parts passed to the native call.
			Version ver = Assembly.GetExecutingAssembly().GetName().Version;
			try
			{
				NativeMethods.SetProductVersion(ver.Major, ver.Minor, ver.Build);
			}
			catch
			{
				Trace.WriteLine("Failed to set the language version " + ver.ToString(3), "2.LOGSEV");
			}

			// The UI culture is applied whether or not the native version call succeeded.
			cCustomized = ClientCulture.CultureInfo;

			Log("Setting UI culture to: " + cCustomized.LCID, "4.LOGSEV");

			// apply
			System.Threading.Thread.CurrentThread.CurrentUICulture = cCustomized;
		}
	}

	/// <summary>
	/// DisableBlocking uses the default Winapi calling convention, while SetProductVersion is
	/// declared Cdecl; the signatures must match the native exports.
	/// </summary>
	internal static class NativeMethods
	{
		[DllImport("IXConfig_Scan.dll", EntryPoint = "DisableBlocking")]
		public static extern int DisableBlocking(Int32 nMagicId);
		[DllImport("ClientLang_Scan.dll", EntryPoint = "SetProductVersion", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetProductVersion(int major, int minor, int revision);
	}
}
