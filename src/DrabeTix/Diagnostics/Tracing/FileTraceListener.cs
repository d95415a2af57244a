using System;
using System.Diagnostics;
using System.IO;
using System.Timers;

using Microsoft.Win32;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	///		Announces <see cref="TraceMessage">tracing message</see> objects through the 
	///		<see cref="TraceManager"/> to a file.
	/// </summary>
	public class FileTraceListener : TraceListener
	{
		#region member vars
		private bool opened = false;
		/// <summary>
		///		Instance of <code>TextWriterTraceListener</code> bound to output stream.
		/// </summary>
		protected TextWriterTraceListener textWriterTraceListener;
		/// <summary>
		///		Timer executing buffer flush operations.
		/// </summary>
		protected Timer flushTimer;
		/// <summary>
		///		Output file name.
		/// </summary>
		protected string fileName;
		/// <summary>
		///		Append to existing file.
		/// </summary>
		protected bool appendToFile;
		/// <summary>
		///		Flush after each trace message.
		/// </summary>
		protected bool immediateFlush;
		/// <summary>
		///		Write file header.
		/// </summary>
		protected bool writeHeader = true;
		#endregion

		#region construction
		/// <summary>
		///		Initialize a <code>FileTraceListener</code>.
		/// </summary>
		public FileTraceListener()
		{
			this.Name = "file";
		}

		/// <summary>
		///		Initialize a <code>FileTraceListener</code> with the specified
		///		name of the output file.
		/// </summary>
		/// <param name="fileName">Name of the output file.</param>
		public FileTraceListener(string fileName)
		{
			this.Name = "file";
			this.fileName = fileName;
			ActivateOptions();
		}

		/// <summary>
		///		Initialize a <code>FileTraceListener</code> with the specified
		///		name of the output file.
		/// </summary>
		/// <param name="fileName">Name of the output file.</param>
		/// <param name="appendToFile">Append to existing file.</param>
		public FileTraceListener(string fileName, bool appendToFile)
		{
			this.fileName = fileName;
			this.appendToFile = appendToFile;
			ActivateOptions();
		}

		/// <summary>
		///		Initialize a <code>FileTraceListener</code> with a specified  ITraceFormatter 
		///		and the name of the output file.
		/// </summary>
		/// <param name="formatter">ITraceFormatter to be applied.</param>
		/// <param name="fileName">Name of the output file.</param>
		/// <param name="appendToFile">Append to existing file.</param>
		public FileTraceListener(ITraceFormatter formatter, string fileName, bool appendToFile) : this(fileName, appendToFile)
		{
			this.formatter = formatter;
			this.fileName = fileName;
			this.appendToFile = appendToFile;
			ActivateOptions();
		}
		#endregion

		#region properties
		/// <summary>
		///		The output file.
		/// </summary>
		public string File
		{
			get{return fileName;}
			set{fileName = value;}
		}

		/// <summary>
		///		Whether or not to append output to existing file.
		/// </summary>
		public bool AppendToFile
		{
			get{return appendToFile;}
			set{appendToFile = value;}
		}

		/// <summary>
		///		Whether or not to immediate flush the output stream.
		/// </summary>
		public bool ImmediateFlush
		{
			get{return immediateFlush;}
			set{immediateFlush = value;}
		}

		/// <summary>
		///		Write the file header if a new file is created, or in case
		///		of appending, if the file did not exist before.
		/// </summary>
		public bool WriteHeader
		{
			get{return writeHeader;}
			set{writeHeader = value;}
		}
		#endregion

		#region methods
		/// <summary>
		///		Activate the option values set.
		/// </summary>
		/// <remarks>
		///		This method is called after all option values were set.
		/// </remarks>
		public override void ActivateOptions()
		{
			base.ActivateOptions();

			if(fileName==null)
			{
				Tracer.Warning(string.Format("FileTraceListener: File option not set for listener '{0}'.", this.Name));
				return;
			}

			try
			{
				OpenFile(fileName, appendToFile);
			}
			catch(Exception ex)
			{
				Tracer.Warning(string.Format("FileTraceListener: OpenFile '{0}' failed.", fileName), ex);
			}
		}

		/// <summary>
		///		Initializes the writing process to the output file.
		/// </summary>
		/// <param name="fileName">The name of the output file.</param>
		/// <param name="appendToFile">Whether or not append to existing file or simply create a new one.</param>
		protected virtual void OpenFile(string fileName, bool appendToFile)
		{
			lock(this.SyncRoot)
			{
				// Set first, so WriteIntern does not call OpenFile again after a failed open.
				opened = true;
				// Relative names are resolved against TraceManager.RootPath.
				if(!Path.IsPathRooted(fileName))
					fileName = Path.Combine(TraceManager.RootPath, fileName);
				Directory.CreateDirectory(Path.GetDirectoryName(fileName));

				// Checked before the FileStream is made, because Append and Create both create the
				// file and the header rule needs the state from before.
				bool fileExists = System.IO.File.Exists(fileName);

				FileStream fileStream = new FileStream(fileName, appendToFile ? FileMode.Append : FileMode.Create, FileAccess.Write);
				textWriterTraceListener = new TextWriterTraceListener(new StreamWriter(fileStream));
				
				string programFileVersion = "unknown";
				try
				{
					// Reading the main module can throw; the version then stays "unknown".
					programFileVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion;
				}
				catch{}

				// One-shot flush timer: with AutoReset false it fires once, 30000 ms = 30 s after
				// being enabled, and stays stopped until the next write enables it again.
				flushTimer = new Timer(30000);// 30sec timer for flusing
				flushTimer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
				flushTimer.AutoReset = false;

				// The header is written to a new or truncated file, never to an existing file that
				// is being appended to.
				if(!(fileExists && appendToFile) && writeHeader)
				{
					string buf = String.Format
						(
						"Main module file version: {0}\r\n" +
						"Machine name: {1}\r\n" +
						"Current directory: {2}\r\n" +
						"OS version: {3}\r\n" +
						"Is 64bit OS: {4}\r\n" +
						"Is 64bit process: {5}\r\n" +
						"User domain name: {6}\r\n" +
						"User name: {7}\r\n" +
						"CLR version: {8}\r\n" +
						"Processor count: {9}\r\n",
						programFileVersion,
						Environment.MachineName,
						Environment.CurrentDirectory,
						OSVersion,
						Environment.Is64BitOperatingSystem,
						Environment.Is64BitProcess,
						Environment.UserDomainName,
						Environment.UserName,
						Environment.Version,
						Environment.ProcessorCount
						);
					// The lock is re-entrant and opened is already true, so this nested write does
					// not reopen the file.
					WriteIntern(new TraceMessage(TraceType.Fine, DateTime.Now, "DrabeTix.Diagnostics.Tracing", buf, null));
				}
			}
		}

		/// <summary>
		///		Reads the OS version from the registry.
		/// </summary>
		private string OSVersion
		{
			get
			{
				// HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion["CurrentVersion"]
				// HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion["CurrentBuild"]
				try
				{
					// A missing key or value ends in an exception, and the catch reports
					// "unknown".
					using(RegistryKey registry = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", false))
					{
						return string.Format("{0} {1}.{2}", registry.GetValue("ProductName").ToString(),
							registry.GetValue("CurrentVersion").ToString(),
							registry.GetValue("CurrentBuild").ToString());
					}
				}
				catch
				{
					return "unknown";
				}
			}
		}

		/// <summary>
		///		Writes the specified trace message into the output file.
		/// </summary>
		/// <param name="traceMessage">The trace message.</param>
		protected override void WriteIntern(TraceMessage traceMessage)
		{
			lock(this.SyncRoot)
			{
				try
				{
					if(!opened)
						OpenFile(fileName, appendToFile);

					textWriterTraceListener.WriteLine(GetFormattedTraceMessage(traceMessage));
					// Enabling the timer after every write gives a flush at most 30 seconds after
					// the last message.
					flushTimer.Enabled = true;

					base.WriteIntern(traceMessage);

					// Flush takes the same lock again, which a re-entrant lock allows.
					if(immediateFlush)
						Flush();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		///		Closes the file.
		/// </summary>
		public override void OnClose()
		{
			lock(this.SyncRoot)
			{
				// Repeated Close calls do nothing after the first.
				if(closed)
					return;
				// With opened cleared, a later WriteIntern would open the file again.
				opened = false;
				// The handler is detached before the timer is closed, so a pending tick does not
				// flush into the closed writer.
				if(flushTimer != null)
				{
					flushTimer.Elapsed -= new ElapsedEventHandler(Timer_Elapsed);
					flushTimer.Close();
				}
				if(textWriterTraceListener != null)
					textWriterTraceListener.Close();
				base.OnClose();
			}
		}

		/// <summary>
		///		Flush.
		/// </summary>
		public override void Flush()
		{
			try
			{
				lock(this.SyncRoot)
				{
					textWriterTraceListener.Flush();
				}
			}
			catch{}
		}

		/// <summary>
		///		Event handler dealing with <code>flushTimer.Elapsed</code> event.
		/// </summary>
		/// <param name="sender">The raising timer.</param>
		/// <param name="e">The <code>ElapsedEventArgs</code>.</param>
		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Runs on a thread-pool thread; Flush takes SyncRoot before touching the writer.
			Flush();
		}
		#endregion
	}
}
