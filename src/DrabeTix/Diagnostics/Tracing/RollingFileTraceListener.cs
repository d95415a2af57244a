using System;
using System.Diagnostics;
using System.IO;

namespace DrabeTix.Diagnostics.Tracing
{
    public class RollingFileTraceListener : FileTraceListener
	{
        #region Data Members

		/// <summary>
		/// file create time
		/// </summary>
		private DateTime fileCreateTime = DateTime.MinValue;
		/// <summary>
		/// format string for the DatePattern option
		/// </summary>
		private string datePattern = "yyyyMMdd-HHmm";
		/// <summary>
		/// keeps the specified log file level only
		/// </summary>
		private TraceLevel keepFileLevel = TraceLevel.Finest;
		/// <summary>
		/// the highest writen Tracelevel
		/// </summary>
		private TraceLevel highestWritenLevel = TraceLevel.Finest;

        /// <summary>
        /// The name string for the origin log file.
        /// </summary>
        protected string originFileName;
        /// <summary>
        /// roolback mode
        /// </summary>
        protected RollingMode rollingStyle = RollingMode.DateAndSize;
		/// <summary>
		/// MaxDateRollBackups number of days of logfiles to be kept at date rolling
		/// </summary>
		protected uint maxDateRollBackups = 10u;
		/// <summary>
		/// maximum size in megabytes of a logfile at size rolling
		/// </summary>
		protected long maxSize = 50;
        #endregion Data Members

        #region Construction and Finalization

        /// <summary>
        /// default constructor
        /// </summary>
        public RollingFileTraceListener ()
		{}

        /// <summary>
        /// Construct a RollingFileTraceListener using the specified parameter.
        /// </summary>
        /// <param name="fileName">Full path for the logfile.</param>
        /// <param name="appendToFile">Append the logfile or create a new one.</param>
		public RollingFileTraceListener (string fileName, bool appendToFile)
		{
			this.fileName = fileName;
			this.appendToFile = appendToFile;
			// The file opens at construction. The default constructor does not open one, so
			// fileName must be set and ActivateOptions called.
			ActivateOptions();
		}

		/// <summary>
		/// Construct a RollingFileTraceListener using the specified parameter.
		/// </summary>
		/// <param name="fileName">Full path for the logfile.</param>
		/// <param name="appendToFile">Append the logfile or create a new one.</param>
		/// <param name="maxDateRollBackups">Max. number of days of logfiles to be kept at date rolling.</param>
		public RollingFileTraceListener (string fileName, bool appendToFile, uint maxDateRollBackups)
		{
			this.fileName = fileName;
			this.appendToFile = appendToFile;
			this.maxDateRollBackups = maxDateRollBackups;
			ActivateOptions();
		}

        public RollingFileTraceListener (ITraceFormatter formatter, string fileName, bool appendToFile)
		{
			this.formatter = formatter;
			this.fileName = fileName;
			this.appendToFile = appendToFile;
			ActivateOptions();
		}

		/// <summary>
		/// Construct a RollingFileTraceListener using the specified parameter.
		/// </summary>
		/// <param name="formatter">The formatter to format the out put message.</param>
		/// <param name="fileName">Full path for the logfile.</param>
		/// <param name="appendToFile">Append the logfile or create a new one.</param>
		/// <param name="maxDateRollBackups">Max. number of days of logfiles to be kept at date rolling.</param>
		public RollingFileTraceListener (ITraceFormatter formatter, string fileName, 
			bool appendToFile, uint maxDateRollBackups)
		{
			this.formatter = formatter;
			this.fileName = fileName;
			this.appendToFile = appendToFile;
			this.maxDateRollBackups = maxDateRollBackups;
			ActivateOptions();
		}
		#endregion Construction and Finalization


		#region Properties

		/// <summary>
		/// RollingStyle  Determines if the listener creates a new file per date, size or both.
		/// Default: DateAndSize.
		/// </summary>
        public RollingMode RollingStyle
        {
            get { return rollingStyle; }
            set { rollingStyle = value; }
        }

		/// <summary>
		/// DatePattern format string for the DatePattern option.
		/// Default: yyyyMMdd-HHmm
		/// </summary>
		public string DatePattern
		{
			get { return datePattern; }
			set { datePattern = value; }
		}

		/// <summary>
		/// Number of days old logfiles are kept before they are removed.
		/// Default: 10
		/// </summary>
		public uint MaxDateRollBackups
		{
			get { return maxDateRollBackups; }
			set { maxDateRollBackups = value; }
		}

		/// <summary>
		/// MaximumFileSize  The maximum size in megabytes that the output file is allowed to reach before a new file is started.
		/// Default: 50MB
		/// </summary>
		public long MaxSize
		{
			get { return maxSize; }
			set { maxSize = value; }
		}

		/// <summary>
		/// KeepFileLevel  keeps the specified log file level only
		/// Default: Finest
		/// </summary>
		public TraceLevel KeepFileLevel
		{
			get { return keepFileLevel; }
			set { keepFileLevel = value; }
		}
		#endregion Properties


		#region Public Methods

		public override void ActivateOptions()
		{
			originFileName = fileName;
			OpenFile(originFileName, DateTime.Now, appendToFile);
		}

		public override void OnClose()
		{
			// The base close runs first so the file is released before File.Delete.
			base.OnClose();
			// The file is deleted only if nothing at or more severe than keepFileLevel was
			// written. Both default to Finest, so by default the file is always kept.
			if (highestWritenLevel > keepFileLevel)
			{
				// this.fileName is the current rolled file, so only the last file is removed, not
				// earlier rolls.
				string fileName = this.fileName;
				try
				{
					if (!Path.IsPathRooted(fileName))
					{
						// Relative paths resolve against TraceManager.RootPath, the same base
						// RemoveOldLogFiles uses.
						fileName = Path.Combine(TraceManager.RootPath, fileName);
					}
					System.IO.File.Delete(fileName);
				}
				catch (Exception exc)
				{
					Tracer.Warning(String.Format("Trying to remove trace file {0} on close due to 'keep file level' failed.", fileName), exc);
				}
			}
		}
		#endregion

        #region Protected Methods

		protected override void WriteIntern(TraceMessage traceMessage)
		{
			lock(SyncRoot)
			{
				if(closed)
					return;

				try
				{
					DateTime now = DateTime.Now;
					long fileSize = 0;
					// If the writer is not a StreamWriter, the size stays 0 and no size roll
					// happens.
					StreamWriter writer = textWriterTraceListener != null ? textWriterTraceListener.Writer as StreamWriter : null;
					if (writer != null)
					{
						fileSize = writer.BaseStream.Length;
					}
					switch (rollingStyle)
					{
						case RollingMode.Date:
							// A null listener means the last open failed, so Date modes retry the
							// open on every write.
							if (textWriterTraceListener == null || fileCreateTime.Date != now.Date)
								OpenFile(originFileName, now, false);
							break;
						case RollingMode.Size:
							// maxSize is in megabytes: 50 becomes 52,428,800 bytes. The length is
							// read before this write, so a file can pass the limit by one message.
							if (fileSize > maxSize * 1048576)
								OpenFile(originFileName, now, false);
							break;
						case RollingMode.DateAndSize:
							if (textWriterTraceListener == null || fileCreateTime.Date != now.Date)
								OpenFile(originFileName, now, false);
							else if (fileSize > maxSize * 1048576)
								OpenFile(originFileName, now, false);
							break;
					}
					//已经建立新文件，调用基类方法输出
					base.WriteIntern(traceMessage);
					// highestWritenLevel keeps the smallest numeric TraceType seen, so a smaller
					// value counts as more severe here.
					if((int)highestWritenLevel > (int)traceMessage.TraceType)
						highestWritenLevel = (TraceLevel)traceMessage.TraceType;
					//强制刷新缓冲区
					if(traceMessage.TraceType == TraceType.Fatal||
						traceMessage.TraceType == TraceType.Error)
						base.Flush();
				}
				catch
				{
				}
			}
		}

		protected void OpenFile(string fileName, DateTime now, bool appendToFile)
		{
			lock(SyncRoot)
			{
				// This is set before the open attempt, so the date check uses the roll time even
				// if the open fails.
				fileCreateTime = now;

				// Old files are purged on every roll, before the current file is closed.
				RemoveOldLogFiles();
				if (textWriterTraceListener != null)
				{
					try
					{
						// Close errors are ignored so a new file can still be opened.
						textWriterTraceListener.Close();
					}
					catch {}
				}
				textWriterTraceListener = null;

				try
				{
					// The name is always built from originFileName, so rolled names never stack.
					// this.fileName changes only when the open succeeds.
					fileName = BuildFileName(fileName);
					base.OpenFile(fileName, appendToFile);
					this.fileName = fileName;
				}
				catch (Exception exc)
				{
					Tracer.Warning(String.Format("RollingFileTraceListener: OpenFile '{0}' failed.", fileName), exc);
				}
			}
		}
		#endregion

        #region Private Methods

		/// <summary>
		/// remove old logfiles
		/// </summary>
		private void RemoveOldLogFiles()
		{
			try
			{
				string directory = Path.GetDirectoryName(originFileName);
				if(!Path.IsPathRooted(originFileName))
				{
					directory = Path.Combine(TraceManager.RootPath, directory);
				}
				// For core.log the mask is core.*.log, which matches the names BuildFileName
				// produces.
				string searchMask = String.Format("{0}.*{1}", 
					Path.GetFileNameWithoutExtension(originFileName), Path.GetExtension(originFileName));
				string[] oldLogFileNames = Directory.GetFiles(directory, searchMask);

				foreach(string oldLogFileName in oldLogFileNames)
				{
					try
					{
						// A file goes once it has been unwritten for maxDateRollBackups days. A
						// value of 0 matches every file last written before now.
						if(System.IO.File.GetLastWriteTime(oldLogFileName) < DateTime.Now - TimeSpan.FromDays(maxDateRollBackups))
							System.IO.File.Delete(oldLogFileName);
					}
					catch{}
				}
			}
			catch {}
		}

		/// <summary>
		/// insert machine name, date and time and process id to the filename after the base name.
		/// e:\log\core.log => e:\log\core.pcname.2008-03-15T15-08-45.123.4711.log
		/// </summary>
		/// <param name="originFileName"></param>
		/// <returns></returns>
		private string BuildFileName(string originFileName)
		{
			string machineName = System.Environment.MachineName;
            DateTime now = DateTime.Now;
			// Dashes replace colons because colons are not allowed in Windows file names. Fields
			// are zero-padded to four, two and three digits.
			string time = String.Format("{0,4:000#}-{1:0#}-{2:0#}T{3:0#}-{4,2:0#}-{5,2:0#}.{6,3:00#}", 
                now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
			string dirName = Path.GetDirectoryName(originFileName);
			// GetDirectoryName can return null for a root path, and Path.Combine throws on null.
			if(dirName == null)
				dirName = string.Empty;
			string fileName = String.Format("{0}.{1}.{2}.{3}{4}", 
				Path.GetFileNameWithoutExtension(originFileName), machineName, time, 
				System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), Path.GetExtension(originFileName));
			return Path.Combine(dirName, fileName);
		}
		#endregion
	}
}
