/*
 * Writes the selected documents as image files into a shared temporary folder and hands every file
 * found there to an ISendFiles sender, which by default opens a mail message with the files
 * attached. SendCommand.Process first refuses to start while a named mutex exists, then empties
 * the folder, lets the base class save the documents through the Filename generator, and passes
 * the folder's files to the sender. SendFilesByMAPI either calls MAPISendMail in this process or
 * starts MAPIUtil.exe through a registered scheduled task. It takes the second path only for an
 * administrator on an NT version 6 or later system whose default mail client is installed and
 * running in the current session.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using SimpleMAPI;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;
using Nordaza.Scan.ScanCore.TSHelper;
using Nordaza.Scan.Security;
using Microsoft.Win32;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
    /// Summary description for SendMailCommand.
	/// </summary>
	public class SendCommand : ExportCommand
	{
		/// <summary>
		/// This code only opens the mutex and never creates it; whether it exists decides if a send
		/// may start.
		/// </summary>
		private const string mapiUtilMutexName = "ESC_MapiUtilIsRunning";
		/// <summary>
		/// Static, so every SendCommand in the process uses the same folder, which Process empties
		/// before each send.
		/// </summary>
		private static string m_folder = Path.Combine(Path.GetTempPath(), "SendMail");
		private IExportConfig m_config;
		private ISendFiles m_sendInterface;

		/// <summary>
		/// Uses a MAPI sender with IntPtr.Zero as the parent window handle.
		/// </summary>
		public SendCommand(IExportConfig config, IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress)
			: this(config, documentSelection, abortEventRaiser, progress, new SendFilesByMAPI(IntPtr.Zero))
		{
		}

		/// <summary>
		/// Lets the caller supply any ISendFiles; the folder and the false flag go to the base
		/// export configuration unchanged.
		/// </summary>
		public SendCommand(IExportConfig config, IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress, ISendFiles sendInterface)
			: base(new ExportCommandConfig(config, m_folder, false), documentSelection, abortEventRaiser, progress)
		{
			m_config = config;
			m_sendInterface = sendInterface;
		}

    public SendCommand(IExportConfig config, IDocumentSelection documentSelection, IManualOperationCallback callback, IntPtr parent)
      : base(new ExportCommandConfig(config, m_folder, false), documentSelection, callback, parent)
    {
      this.m_config = config;
      // The parent handle reaches MAPISendMail as its UI parameter, so the mail dialog is tied to
      // that window.
      this.m_sendInterface = (ISendFiles) new SendFilesByMAPI(parent);
    }

		/// <summary>
		/// Always returns the unchanged selection. The two abort exceptions are logged and
		/// swallowed, and any other exception is logged with its stack trace and rethrown.
		/// </summary>
		public override IDocumentSelection Process()
		{
			Mutex mapiUtilMutex = null;
			try
			{
				Trace.WriteLine("SendCommand Process called", "6.LOGSEV");

				try
				{
					// OpenExisting throws WaitHandleCannotBeOpenedException when no mutex of that
					// name exists, which is the normal case that lets sending go ahead.
					mapiUtilMutex = Mutex.OpenExisting(SendCommand.mapiUtilMutexName);
				}
				catch(WaitHandleCannotBeOpenedException)
				{
					mapiUtilMutex = null;
				}
				catch(Exception ex)
				{
					// Any other failure to open the mutex is logged and treated as if no mail were
					// pending.
					Trace.WriteLine(string.Format("Error checking mutex {0}. Exception: {1}", mapiUtilMutexName, ex.Message), "2.LOGSEV");
					mapiUtilMutex = null;
				}
				if(mapiUtilMutex != null)
				{
					// Closes only this handle; the mutex stays with whoever created it.
					mapiUtilMutex.Close();
					Trace.WriteLine("MAPIUtil is already running. Finish pending mail before sending another mail!", "4.LOGSEV");
					NativeMethods.MessageBox(IntPtr.Zero, StringTable.GetString("SendMailAlreadyInProgress"), Caption.EnterpriseScan, 0x51040);
					// Signals completion even though nothing was sent, so the caller's operation
					// still ends.
					Callback.Finished(DocumentSelection);
					return DocumentSelection;
				}
				// Clean the Temp directory
				if (Directory.Exists(m_folder))
				{
					// Only files directly in the folder are deleted. This matters because the
					// sender later attaches every file in the folder, so leftovers from an earlier
					// send would be attached again.
					string[] filenames = Directory.GetFiles(m_folder); 
					foreach (string filename in filenames)
						File.Delete(filename);
				}
				Directory.CreateDirectory(m_folder);
				try
				{
					// The base class writes the documents into m_folder, naming them through the
					// Filename property below.
					SaveDocument();
					// The file list comes from the folder itself, not from what SaveDocument
					// reports writing.
					m_sendInterface.Send(Directory.GetFiles(m_folder));
				}
				catch(OperationAbortedException oaex)
				{
					Trace.WriteLine(oaex.Message, "2.LOGSEV");
					return DocumentSelection;
				}
				catch(CommandAbortedException caex)
				{
					Trace.WriteLine(caex.Message, "2.LOGSEV");
					return DocumentSelection;
				}
				finally
				{
					// Runs after a successful send and after either abort, but not when the folder
					// cleanup above throws.
					Callback.Finished(DocumentSelection);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message, "2.LOGSEV");
				Trace.WriteLine(ex.StackTrace, "2.LOGSEV");
				throw;
			}

			return DocumentSelection;
		}

		/// <summary>
		/// Builds a new generator on each read, choosing the multipage variant when ImageExport
		/// reports multipage support. With DocumentNumber 0, ItemNumber2 becomes 1, and an
		/// extension of "tif" becomes ".tif".
		/// </summary>
		protected override IFilenameGenerator Filename
		{
			get
			{
				IFilenameGenerator filenameGen;
				if(ImageExport.IsMultipageAvailable)
				{
					filenameGen = new GeneratorSendDocMP();
				}
				else
				{
					filenameGen = new GeneratorSendDoc();
				}
				filenameGen.Directory = m_folder;
				filenameGen.ItemNumber = 1;
				filenameGen.ItemNumber2 = DocumentNumber+1;
				filenameGen.Extension = "." + ImageExport.FileExtension;
				return filenameGen;
			}
		}
	}

	public class SendFilesByMAPI : ISendFiles
	{
		private IntPtr m_parent;

		public SendFilesByMAPI(IntPtr parent)
		{
			m_parent = parent;
		}

		#region ISendFiles Members

		/// <summary>
		/// Exceptions inside either send path are logged rather than thrown.
		/// </summary>
		public void Send(string[] filenames)
		{
			Trace.WriteLine("BEGIN", "6.LOGSEV");

			if(requireTaskScheduler()) SendMailUsingMAPIUtil(filenames);
			else SendMail(filenames);

			Trace.WriteLine("END", "6.LOGSEV");
		}

		#endregion

		/// <summary>
		/// Builds one MapiFileDesc per file, with nPosition set to its index. The note text gets
		/// one space per file, so with three files it is "   " and positions 0 to 2 each fall on a
		/// character of the text, as MAPI expects for attachment positions.
		/// </summary>
		private void SendMail(string[] filenames)
		{
			Trace.WriteLine("BEGIN", "6.LOGSEV");

			try
			{
				// set message structure
				SimpleMAPI.SimpleMAPI.MapiMessage _Message = new SimpleMAPI.SimpleMAPI.MapiMessage();


				// declare default variables
				int MError = 0;
				_Message.nFileCount = 0;

				// set message structure
				ArrayList Attachments = new ArrayList();
				int iAttach = 0;
				foreach (string filename in filenames)
				{
					//	Sets Attachments and its properties
					SimpleMAPI.SimpleMAPI.MapiFileDesc _Attach = new SimpleMAPI.SimpleMAPI.MapiFileDesc();
					_Attach.nPosition = iAttach;
					_Attach.szPathName = filename;
					Attachments.Add(_Attach);			// add as an attachment
					_Message.szNoteText = _Message.szNoteText + " ";
					iAttach++;
				}

				_Message.nFileCount = iAttach;						// set total attachment file count
				// The array is sized to the file count, and CopyTo fills it in the order the files
				// were given.
				_Message.lpFiles = new SimpleMAPI.SimpleMAPI.MapiFileDesc[_Message.nFileCount];
				Attachments.CopyTo(_Message.lpFiles);

				// MAPI_LOGON_UI value is set to show Mailer itself
				MError = SimpleMAPI.SimpleMAPI.MAPISendMail(0, m_parent.ToInt32(), _Message, 9, 0);

				// A nonzero MAPI result is only logged through GetMsgfromID and is not reported to
				// the caller.
				Trace.WriteLine(GetMsgfromID(MError), "6.LOGSEV");
			}

			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message, "2.LOGSEV");
			}

			Trace.WriteLine("END", "6.LOGSEV");
		}

		/// <summary>
		/// Looks for MAPIUtil.exe beside the running executable and, if it is missing, logs this
		/// and returns without sending. The task receives only the directory of the first file. An
		/// empty array makes filenames[0] throw, and the catch below logs it.
		/// </summary>
		private void SendMailUsingMAPIUtil(string[] filenames)
		{
      Trace.WriteLine("BEGIN", "6.LOGSEV");

			try
			{
				string utilName = Path.GetDirectoryName(Application.ExecutablePath) + "\\MAPIUtil.exe";
				if (!File.Exists(utilName))
				{
					Trace.WriteLine("MAPIUtil exe does not exists", "3.LOGSEV");
					return;
				}
				 
				// Call the task scheduler -- it uses the MapiUtil.exe
				const string taskName = "MAPIUtil";
				// Get the scan image directory name
				string tempDir = Path.GetDirectoryName(filenames[0]);
				TaskShedulerHelper taskShedulerHelper = new TaskShedulerHelper();
				taskShedulerHelper.RunRegisteredTask(taskName, utilName, tempDir);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message, "2.LOGSEV");
			}

			Trace.WriteLine("END", "6.LOGSEV");
		}

		/// <summary>
		/// Maps MAPI return codes to their names; 7, negative codes and anything above 26 give
		/// "MAPI_E_UNKNOWN".
		/// </summary>
		private string GetMsgfromID(int id)
		{
			switch (id)
			{
				case 0:
					return "SUCCESS_SUCCESS";

				case 1:
					return "MAPI_USER_ABORT";

				case 2:
					return "MAPI_E_FAILURE";

				case 3:
					return "MAPI_E_LOGIN_FAILURE";

				case 4:
					return "MAPI_E_DISK_FULL";

				case 5:
					return "MAPI_E_INSUFFICIENT_MEMORY";

				case 6:
					return "MAPI_E_BLK_TOO_SMALL";

				case 8:
					return "MAPI_E_TOO_MANY_SESSIONS";

				case 9:
					return "MAPI_E_TOO_MANY_FILES";

				case 10:
					return "MAPI_E_TOO_MANY_RECIPIENTS";

				case 11:
					return "MAPI_E_ATTACHMENT_NOT_FOUND";

				case 12:
					return "MAPI_E_ATTACHMENT_OPEN_FAILURE";

				case 13:
					return "MAPI_E_ATTACHMENT_WRITE_FAILURE";

				case 14:
					return "MAPI_E_UNKNOWN_RECIPIENT";

				case 15:
					return "MAPI_E_BAD_RECIPTYPE";

				case 16:
					return "MAPI_E_NO_MESSAGES";

				case 17:
					return "MAPI_E_INVALID_MESSAGE";

				case 18:
					return "MAPI_E_TEXT_TOO_LARGE";

				case 19:
					return "MAPI_E_INVALID_SESSION";

				case 20:
					return "MAPI_E_TYPE_NOT_SUPPORTED";

				case 21:
					return "MAPI_E_AMBIGUOUS_RECIPIENT";

				case 22:
					return "MAPI_E_MESSAGE_IN_USE";

				case 23:
					return "MAPI_E_NETWORK_FAILURE";

				case 24:
					return "MAPI_E_INVALID_EDITFIELDS";

				case 25:
					return "MAPI_E_INVALID_RECIPS";

				case 26:
					return "MAPI_E_NOT_SUPPORTED";

				default:
					return "MAPI_E_UNKNOWN";
			}
		}

	  private bool requireTaskScheduler()
	  {
		  // The && chain short-circuits: for a non-administrator, the registry and process checks
		  // never run.
		  return (isAdmin() && isVistaOrGreater() && isMailClientRunning());
	  }

	  private bool isAdmin()
	  {
		  UserRights userRights = new UserRights();
		  return userRights.IsUserAdministrator(false);
	  }

	  private bool isVistaOrGreater()
	  {
		  OperatingSystem vOS = System.Environment.OSVersion;
		  // Accepts only Win32NT with a major version of 6 or more, so 5.x returns false.
		  if (vOS.Platform == PlatformID.Win32NT && vOS.Version.Major >= 6)
		  {
			  Trace.WriteLine("Vista or greater", "6.LOGSEV");
			  return true;
		  }

		  return false;
	  }

	  /// <summary>
	  /// Reads the default value of Software\Clients\Mail from HKCU and falls back to HKLM only
	  /// when the HKCU key is absent, not when its value is empty. The client counts as installed
	  /// only if HKLM has a subkey of that name. It then looks for a matching process in this
	  /// session whose product name contains both required words. The first two process checks run
	  /// only when the client name contains their keyword, while the third runs for any installed
	  /// client.
	  /// </summary>
	  private bool isMailClientRunning() 
	  {
		  bool clientInstalled = false;
		  string defMailClient = "";
          

		  try
		  {
             RegistryKey mailKey = Registry.CurrentUser.OpenSubKey("Software\\Clients\\Mail");

			  if (mailKey != null)
			  {
				  string tmp = (string) mailKey.GetValue("");
				  if (!string.IsNullOrEmpty(tmp))
					  defMailClient = tmp;
			  }
			  else
			  {
				  mailKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Clients\\Mail");

				  if (mailKey != null)
				  {
					  string tmp = (string) mailKey.GetValue("");
					  if (!string.IsNullOrEmpty(tmp))
						  defMailClient = tmp;
				  }
			  }

			  if (string.IsNullOrEmpty(defMailClient))
			  {
				  Trace.WriteLine("no default mail client set", "3.LOGSEV");
			  }
			  else
			  {
				  // Check if the default mail client is installed
				  RegistryKey mailClient = Registry.LocalMachine.OpenSubKey("Software\\Clients\\Mail\\" + defMailClient);
				  if (mailClient != null)
				  {
					  clientInstalled = true;
				  }
				  else
				  {
					  Trace.WriteLine("the default mail client is not installed", "3.LOGSEV");
					  return false;
				  }
			  }
		  }
		  catch (Exception ex)
		  {
			  Trace.WriteLine("error reading default mail client from HKCU", "2.LOGSEV");
			  Trace.WriteLine(ex.ToString(), "2.LOGSEV");
		  }

		  if (clientInstalled)
		  {
			  // Only processes in the user session count
			  int mySession = Process.GetCurrentProcess().SessionId;

			  // Outlook 
			  if (defMailClient.IndexOf("outlook", StringComparison.InvariantCultureIgnoreCase) >= 0)
			  {
				  try
				  {
					  Process[] procs = Process.GetProcessesByName("Outlook");
					  foreach (Process p in procs)
					  {
                          if (p.SessionId == mySession)
                          {
                              try
                              {
                                  // Reading MainModule can throw, for example when access is
                                  // denied; the inner catch logs this and moves on to the next
                                  // process.
                                  ProcessModule pm = p.MainModule;
                                  FileVersionInfo fv = pm.FileVersionInfo;
                                  if ((fv.ProductName.IndexOf("Microsoft", StringComparison.InvariantCultureIgnoreCase) >= 0) &&
                                  (fv.ProductName.IndexOf("Outlook", StringComparison.InvariantCultureIgnoreCase) >= 0))
                                  {
                                      Trace.WriteLine("Outlook is running: " + pm.FileName, "6.LOGSEV");
                                      return true;
                                  }
                              }
                              catch (Exception ex)
                              {
                                  Trace.WriteLine(ex.Message, "6.LOGSEV");
                              }
                          }
					  }
				  }
				  catch (Exception ex)
				  {
					  Trace.WriteLine(ex.Message, "6.LOGSEV");
				  }
			  }

			  // Lotus Notes
			  if (defMailClient.IndexOf("notes", StringComparison.InvariantCultureIgnoreCase) >= 0)
			  {
				  try
				  {
					  Process[] procs = Process.GetProcessesByName("nlnotes");
					  foreach (Process p in procs)
					  {
                          if (p.SessionId == mySession)
                          {
                              try
                              {
                                  ProcessModule pm = p.MainModule;
                                  FileVersionInfo fv = pm.FileVersionInfo;
                                  if ((fv.ProductName.IndexOf("IBM", StringComparison.InvariantCultureIgnoreCase) >= 0) &&
                                  (fv.ProductName.IndexOf("Notes", StringComparison.InvariantCultureIgnoreCase) >= 0))
                                  {
                                      Trace.WriteLine("Notes is running: " + pm.FileName, "6.LOGSEV");
                                      return true;
                                  }
                              }
                              catch (Exception ex)
                              {
                                  Trace.WriteLine(ex.Message, "6.LOGSEV");
                              }
                          }
					  }
				  }
				  catch (Exception ex)
				  {
					  Trace.WriteLine(ex.Message, "6.LOGSEV");
				  }
			  }

			  try
			  {
				  // This check runs whatever the default client's name is.
				  Process[] procs = Process.GetProcessesByName("notes2");
				  foreach (Process p in procs)
				  {
                      if (p.SessionId == mySession)
                      {
                          try
                          {
                              ProcessModule pm = p.MainModule;
                              FileVersionInfo fv = pm.FileVersionInfo;
                              if ((fv.ProductName.IndexOf("IBM", StringComparison.InvariantCultureIgnoreCase) >= 0) &&
                              (fv.ProductName.IndexOf("Notes", StringComparison.InvariantCultureIgnoreCase) >= 0))
                              {
                                  Trace.WriteLine("Notes is running: " + pm.FileName, "6.LOGSEV");
                                  return true;
                              }
                          }
                          catch (Exception ex)
                          {
                              Trace.WriteLine(ex.Message, "6.LOGSEV");
                          }
                      }
				  }
			  }
			  catch (Exception ex)
			  {
				  Trace.WriteLine(ex.Message, "6.LOGSEV");
			  }
		  }
		
		  // Also reached when the registry read threw before clientInstalled was set.
		  return false;
	 }
 }
}
