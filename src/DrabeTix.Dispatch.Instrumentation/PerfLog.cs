using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Data;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Dispatch.Instrumentation
{
    /// <summary>
    /// Performance measurement - logging and statistics
    /// </summary>
    public partial class PerfLog
    {
        /// <summary>
        /// Column names of the statistics table. WriteStatistics reads each row back by these
        /// names.
        /// </summary>
        const string colAvg = "Avg";
        const string colMin = "Min";
        const string colMax = "Max";
        const string colFirst = "1st";
        const string colSum = "Sum";
        const string colCount = "Count";
        const string colTimerName = "Timer";

        /// <summary>
        /// Sync object for PerfLog class for static members
        /// </summary>
        static object sync = new object();

        /// <summary>
        /// These are set once by Init and read by InitFile and the logging methods.
        /// </summary>
        static bool writeDetails;
        static string directoryName;
        static string postfix;
        static bool addTimeStamp;
        static bool addPID;
        static bool writeStatisticsEachHour;

        /// <summary>
        /// Config file path name if perflog is initilized by config file
        /// </summary>
        static string configFilePath;

        /// <summary>
        /// Config file path name if perflog is initilized by config file
        /// </summary>
        public static string ConfigFilePath
        {
            get { return PerfLog.configFilePath; }
        }

        /// <summary>
        /// path and file name 
        /// </summary>
        static string filePath;

        /// <summary>
        /// path and file name 
        /// </summary>
        public static string FilePath
        {
            get { return PerfLog.filePath; }
        }

        /// <summary>
        /// Hashtable with PerfLogEvents, indexed by hashtable keys
        /// </summary>
        static Hashtable events;

        /// <summary>
        /// is true if the perflog is initialized
        /// </summary>
        public static bool IsInitialized
        {
            // Init sets events exactly once under the lock. ResetStatistics only clears it, so
            // once true this stays true.
            get { return (PerfLog.events != null); }
        }

        /// <summary>
        /// Initializes the PerfLog from a config file with the same name as the entry asembly and
        /// with the extension *.perflogconfig. If the config file does not exist a default config
        /// file will be created with the property PerfLogEnabled = false.
        /// PerfLog won't be initialized if PerfLogEnabled is false.
        /// </summary>
        public static void InitByConfigFile()
        {
            // The default has PerfLogEnabled false. A missing or unreadable file therefore leaves
            // PerfLog uninitialized.
            PerfLogConfig perfLogConfig = new PerfLogConfig();
            string exeName = Process.GetCurrentProcess().ProcessName;
            // The name comes from the process name, e.g. process "App" gives "<trace
            // dir>\App.perflogconfig".
            configFilePath = Path.Combine(GetTraceDir(), exeName + ".perflogconfig");

            // try to read existing config file
            if (File.Exists(configFilePath))
            {
                try
                {
                    perfLogConfig = PerfLogConfig.ReadFromXml(configFilePath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("Unable to read perflog configuration file '{0}'. {1}",
                        configFilePath, ex.Message));
                    Trace.WriteLine(ex.ToString());
                    // continue to try to write to config file
                }
            }

            // write a default config file
            if (!File.Exists(configFilePath))
            {
                try
                {
                    perfLogConfig.WriteToXml(configFilePath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("Unable to write perflog configuration file '{0}'. {1}",
                        configFilePath, ex.Message));
                }
            }

            // don't init PerfLog, PerfLog is disabled
            if (!perfLogConfig.PerfLogEnabled)
                return;

            // init PerfLog with config file
            Init(false, null, null, true, true, true);
            // write statistics on app exit
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(TryWriteStatistics);
        }

        /// <summary>
        /// Initialize the watch window without logging of single events
        /// </summary>
        public static void Init()
        {
            Init(false);
        }

        /// <summary>
        /// Initialize the watch window
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        public static void Init(bool writeDetails)
        {
            Init(writeDetails: writeDetails, directoryName: null);
        }

        /// <summary>
        /// Initialize the watch window with a given output file name
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        public static void Init(bool writeDetails, string directoryName)
        {
            Init(writeDetails, directoryName, null);
        }

        /// <summary>
        /// Initialize the watch window with a given output file name
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        /// <param name="postfix">postfix for filepath name</param>
        public static void Init(bool writeDetails, string directoryName, string postfix)
        {
            Init(writeDetails, directoryName, postfix, false);
        }

        /// <summary>
        /// Initialize the watch window with a given output file name
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        public static void Init(bool writeDetails, string directoryName, bool addTimeStamp)
        {
            Init(writeDetails, directoryName, null, addTimeStamp);
        }

        /// <summary>
        /// Initialize the watch window with a given output file name and postfix
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        /// <param name="postfix">postfix for filepath name</param>
        /// <param name="addTimeStamp">add a timestamp for filepath name</param>
        public static void Init(bool writeDetails, string directoryName, string postfix, bool addTimeStamp)
        {
            Init(writeDetails, directoryName, postfix, addTimeStamp, false);
        }

        /// <summary>
        /// Initialize the watch window with a given output file name and postfix
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        /// <param name="postfix">postfix for filepath name</param>
        /// <param name="addTimeStamp">add a timestamp for filepath name</param>
        public static void Init(bool writeDetails, string directoryName, string postfix, bool addTimeStamp, bool addPID)
        {
            Init(writeDetails, directoryName, postfix, addTimeStamp, addPID, false);
        }

        /// <summary>
        /// Initialize the watch window with a given output file name and postfix
        /// </summary>
        /// <param name="writeDetails">write details, if any single event, or just the statistics, if it is closed </param>
        /// <param name="postfix">postfix for filepath name</param>
        /// <param name="addTimeStamp">add a timestamp for filepath name</param>
        /// <param name="writeStatisticsEachHour">new logfile for each hour, with statistics</param>
        public static void Init(bool writeDetails, string directoryName, string postfix, bool addTimeStamp, bool addPID,
            bool writeStatisticsEachHour)
        {
            // A second call throws. The first call's settings hold for the lifetime of the
            // process.
            lock (PerfLog.sync)
                if (PerfLog.events != null)
                    throw new Exception("PerfLog.Init(): double initialization occured, PerfLog can be initialized only once.");
                else
                    PerfLog.events = new Hashtable();

            PerfLog.writeDetails = writeDetails;
            PerfLog.directoryName = directoryName;
            PerfLog.postfix = postfix;
            PerfLog.addTimeStamp = addTimeStamp;
            PerfLog.addPID = addPID;
            PerfLog.writeStatisticsEachHour = writeStatisticsEachHour;
            // A blank directory falls back to "<trace dir>\DfPerfLog". The postfix is appended to
            // the directory name, not the file name, e.g. "_B" gives "...\DfPerfLog_B".
            if (PerfLog.directoryName == null || PerfLog.directoryName.Trim() == string.Empty)
                PerfLog.directoryName = Path.Combine(GetTraceDir(), "DfPerfLog");
            if (PerfLog.postfix != null)
                PerfLog.directoryName += PerfLog.postfix;
            // Hourly files need distinct names, so the timestamp is forced on.
            if (PerfLog.writeStatisticsEachHour)
                PerfLog.addTimeStamp = true;
            // This value is both the start of the statistics period and the timestamp in the file
            // name.
            recentStatisticsTime = DateTime.Now;
            InitFile();
        }

        private static void InitFile()
        {
            // Any file in the directory last written more than a day ago is deleted, whether or
            // not PerfLog created it.
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);
            DeleteOldFiles(directoryName);

            // The sortable "s" format contains colons, which are not allowed in Windows file
            // names. For example, yyyy-MM-ddTHH:mm:ss becomes yyyy-MM-ddTHH-mm-ss.
            string nowStr = recentStatisticsTime.ToString("s").Replace(':', '-');

            // create path
            filePath = Path.Combine(directoryName,
                "PerfLog" + ((addTimeStamp || writeStatisticsEachHour) ? "_" + nowStr : null) 
                + "_" + Process.GetCurrentProcess().ProcessName
                + (addPID ? "_PID" + Process.GetCurrentProcess().Id.ToString() : null)
                + ".txt");
            Trace.WriteLine("PerfLog initialized; file=" + filePath);
            WriteLineInternal("###################### Init PerfLog ######################");
            WriteLineInternal("### File=" + filePath);
        }

        /// <summary>
        /// Remove all statistic objects wit the statistics results
        /// </summary>
        public static void ResetStatistics()
        {
            // Does nothing before Init.
            if (PerfLog.events == null)
                return;

            lock (PerfLog.sync)
                PerfLog.events.Clear();
        }

        /// <summary>
        /// Get the statistic results as a DataTable.
        /// Add/remove columns as you like. Replace/extend PerfLog.GetStatistics() method.
        /// </summary>
        public static DataTable GetStatistics()
        {
            // Returns null before Init. Otherwise returns one row per timer.step name, sorted by
            // name.
            if (PerfLog.events == null)
                return null;

            DataTable dt = new DataTable();
            lock (PerfLog.sync)
            {
                // <Create and sort> hashkey array
                string[] keys = new string[PerfLog.events.Keys.Count];
                int i = 0;
                foreach (object key in PerfLog.events.Keys)
                    keys[i++] = (string)key;
                Array.Sort(keys);
                // </Create and sort> hashkey array

                dt.TableName = string.Format("PerfLog Statistics: {0:yyyy}:{0:MM}:{0:dd} {0:HH}:{0:mm}:{0:ss} to {1:yyyy}:{1:MM}:{1:dd} {1:HH}:{1:mm}:{1:ss}",
                        recentStatisticsTime, DateTime.Now);
                dt.Columns.Add(colAvg, typeof(TimeSpan));
                dt.Columns.Add(colMin, typeof(TimeSpan));
                dt.Columns.Add(colMax, typeof(TimeSpan));
                dt.Columns.Add(colFirst, typeof(TimeSpan));
                dt.Columns.Add(colSum, typeof(TimeSpan));
                dt.Columns.Add(colCount, typeof(int));
                dt.Columns.Add(colTimerName, typeof(string));
                foreach (string key in keys)
                {
                    // get PerflogEvent
                    PerfLog.PerfLogEvent ev = (PerfLog.PerfLogEvent) PerfLog.events[key];
                    // fill datatable with statistics info
                    object[] values = new object[] {ev.AvgTimeSpan, ev.MinTimeSpan, ev.MaxTimeSpan,
                        ev.FirstTimeSpan, ev.SumTimeSpan, ev.Count, key};
                    dt.Rows.Add(values);
                }
            }
            return dt;
        }

        /// <summary>
        /// Used as the ProcessExit handler. Every exception is swallowed.
        /// </summary>
        private static void TryWriteStatistics(object sender, EventArgs e)
        {
            try
            {
                WriteStatistics();
            }
            catch { }
        }

        /// <summary>
        /// Write stetistics to log file
        /// </summary>
        public static void WriteStatistics()
        {
            DataTable dt = GetStatistics();
            if (dt == null)
                return;

            // write headline
            WriteLineInternal("### " + dt.TableName);
            WriteLineInternal(String.Format(" {0,-9} {1,-9} {2,-9} {3,-14} {4}", colAvg, colMin, colMax, colFirst,
                colSum, "Cnt"));

            // write values
            foreach (DataRow row in dt.Rows)
            {
                // Avg, Min, Max and 1st switch to the day format only at one hour or more. Sum
                // always uses the day format.
                WriteLineInternal(" " + ToStringMinutes((TimeSpan)row[colAvg]) +
                                  " " + ToStringMinutes((TimeSpan)row[colMin]) +
                                  " " + ToStringMinutes((TimeSpan)row[colMax]) +
                                  " " + ToStringMinutes((TimeSpan)row[colFirst]) +
                                  " " + ToStringHours((TimeSpan)row[colSum]) +
                                  " " + row[colCount].ToString() +
                                  " " + row[colTimerName].ToString());
            }

            WriteLineInternal("### Statistics done");
        }
    }
}
