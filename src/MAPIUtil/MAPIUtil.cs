using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Nordaza.Clients.CommonLibrary;

namespace MAPIUtil
{
	/// <summary>
	/// Hidden form that exists only to give the mail dialog a parent window. It closes itself as
	/// soon as it has loaded.
	/// </summary>
	public class MAPIUtil : System.Windows.Forms.Form
	{
		private string[] paths;

		private const string mapiUtilMutexName = "ESC_MapiUtilIsRunning";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		
		public MAPIUtil(string[] args)
		{
			//
			// Required for Windows Form Designer support
			//
			paths = args;
			InitializeComponent();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{	
			Mutex mutex = null;
			bool createdNew = false;
			// hide the form
			Visible = false;
		
			try
			{
				//Mit dem CCTraceListener kann man die 
				//Trace.WriteLine Aufrufe mit Usernamen und Zeistempel ergänzen:
				Nordaza.Clients.CommonLibrary.CCTraceListener	l = new Nordaza.Clients.CommonLibrary.CCTraceListener();
				Trace.Listeners.Add(l);

				//mit einem Mutex stellen wir sicher, dass wir die Task
				//nur einmal starten
				//create a named system mutex so that multiple instances can access it
				mutex = new Mutex(true,mapiUtilMutexName,out createdNew);
				// Another running copy only produces an error log entry. This copy still goes on
				// to send.
				if (!createdNew)
				{
					Trace.WriteLine("Error creating mutex " + mapiUtilMutexName,"2.LOGSEV");
				}

				// Only the first argument is used as the folder. With no arguments nothing is
				// sent.
				if ((paths != null) && (paths.Length != 0))
				{
					SendMail(paths[0]);
				}

				Trace.WriteLine("detaching from logging","7.LOGSEV");
				Trace.Listeners.Remove(l);
			}
			finally 
			{
				// Closing in finally ends the hidden form even when something above throws.
				Close();

				// make sure we free the mutex
				if (mutex != null)
				{
					// Only the creator owns the mutex. ReleaseMutex on a mutex that is not owned
					// throws.
					if (createdNew)
					{
						mutex.ReleaseMutex();
					}
					mutex.Close();
				}
			}
		}

		
		public void SendMail(string folderPath)
		{		
			Trace.WriteLine("BEGIN","6.LOGSEV");

			int result=0;
			try
			{
				SimpleMAPI.SimpleMAPI.MapiMessage msg = new SimpleMAPI.SimpleMAPI.MapiMessage();

				int fileCount = 0;
				msg.nFileCount = 0;

                ArrayList tmpFiles = new ArrayList();
                // Only files directly in the folder are attached, not those in subfolders. A
                // missing folder throws and ends up in the catch below. An empty folder gives a
                // zero-length attachment array.
                foreach (string file in Directory.GetFiles(folderPath))
                {
                    SimpleMAPI.SimpleMAPI.MapiFileDesc tmp_file = new SimpleMAPI.SimpleMAPI.MapiFileDesc();
                    tmp_file.nPosition = fileCount;
                    tmp_file.szPathName = file;
                    tmpFiles.Add(tmp_file);
                    // Each attachment's nPosition must point at a character inside the note text,
                    // so the body gets one space per file. For example, three files give a body of
                    // three spaces and positions 0, 1 and 2.
                    msg.szNoteText = msg.szNoteText + " ";
                    fileCount++;
                }             

				msg.nFileCount = fileCount;
				msg.lpFiles = new SimpleMAPI.SimpleMAPI.MapiFileDesc[msg.nFileCount];
				tmpFiles.CopyTo(msg.lpFiles);

				// The form's window handle is passed so the mail dialog has an owner window. The
				// return code is logged by its name.
				result = SimpleMAPI.SimpleMAPI.MAPISendMail(0,this.Handle.ToInt32(),msg,9,0);
				Trace.WriteLine(GetMsgfromID(result),"6.LOGSEV");
			}
			catch (Exception ex)
			{
				Trace.WriteLine(GetMsgfromID(result),"2.LOGSEV");
				Trace.WriteLine(ex.Message,"2.LOGSEV");
			}

			Trace.WriteLine("END","6.LOGSEV");
		}

		

		/// <summary>
		/// Code 7 and any code not listed map to MAPI_E_UNKNOWN.
		/// </summary>
		private string GetMsgfromID(int id)
		{
			switch (id)
			{
				case 0: //SUCCESS_SUCCESS 
					return "SUCCESS_SUCCESS";
				case 1: //MAPI_USER_ABORT
					return "MAPI_USER_ABORT";
				case 2: //MAPI_E_FAILURE 
					return "MAPI_E_FAILURE";
				case 3: //MAPI_E_LOGIN_FAILURE 
					return "MAPI_E_LOGIN_FAILURE";
				case 4: //MAPI_E_DISK_FULL 
					return "MAPI_E_DISK_FULL";
				case 5: //MAPI_E_INSUFFICIENT_MEMORY 
					return "MAPI_E_INSUFFICIENT_MEMORY";
				case 6: //MAPI_E_BLK_TOO_SMALL 
					return "MAPI_E_BLK_TOO_SMALL";
				case 8: //MAPI_E_TOO_MANY_SESSIONS 
					return "MAPI_E_TOO_MANY_SESSIONS";
				case 9: //MAPI_E_TOO_MANY_FILES 
					return "MAPI_E_TOO_MANY_FILES";
				case 10: //MAPI_E_TOO_MANY_RECIPIENTS 
					return "MAPI_E_TOO_MANY_RECIPIENTS";
				case 11: //MAPI_E_ATTACHMENT_NOT_FOUND 
					return "MAPI_E_ATTACHMENT_NOT_FOUND";
				case 12: //MAPI_E_ATTACHMENT_OPEN_FAILURE 
					return "MAPI_E_ATTACHMENT_OPEN_FAILURE";
				case 13: //MAPI_E_ATTACHMENT_WRITE_FAILURE 
					return "MAPI_E_ATTACHMENT_WRITE_FAILURE";
				case 14: //MAPI_E_UNKNOWN_RECIPIENT 
					return "MAPI_E_UNKNOWN_RECIPIENT";
				case 15: //MAPI_E_BAD_RECIPTYPE 
					return "MAPI_E_BAD_RECIPTYPE";
				case 16: //MAPI_E_NO_MESSAGES 
					return "MAPI_E_NO_MESSAGES";
				case 17: //MAPI_E_INVALID_MESSAGE 
					return "MAPI_E_INVALID_MESSAGE";
				case 18: //MAPI_E_TEXT_TOO_LARGE 
					return "MAPI_E_TEXT_TOO_LARGE";
				case 19: //MAPI_E_INVALID_SESSION 
					return "MAPI_E_INVALID_SESSION";
				case 20: //MAPI_E_TYPE_NOT_SUPPORTED 
					return "MAPI_E_TYPE_NOT_SUPPORTED";
				case 21: //MAPI_E_AMBIGUOUS_RECIPIENT 
					return "MAPI_E_AMBIGUOUS_RECIPIENT";
				case 22: //MAPI_E_MESSAGE_IN_USE 
					return "MAPI_E_MESSAGE_IN_USE";
				case 23: //MAPI_E_NETWORK_FAILURE 
					return "MAPI_E_NETWORK_FAILURE";
				case 24: //MAPI_E_INVALID_EDITFIELDS 
					return "MAPI_E_INVALID_EDITFIELDS";
				case 25: //MAPI_E_INVALID_RECIPS 
					return "MAPI_E_INVALID_RECIPS";
				case 26: //MAPI_E_NOT_SUPPORTED 
					return "MAPI_E_NOT_SUPPORTED";
				default:
					return "MAPI_E_UNKNOWN";
			}
		}


		private void Form1_Shown(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.Text = "MAPIUtil";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Shown += new System.EventHandler(this.Form1_Shown);
			this.ResumeLayout(false);

		}
		#endregion
	}

	static class Program
	{
		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MAPIUtil(args));
		}
	}
}
