/*
 * Times steps of a named stopwatch and feeds each measurement into the shared PerfLog statistics
 * and log file. An instance keeps its start and previous timestamps. Every WriteLine looks up or
 * creates the statistics entry keyed "timer.step" in the static table under the shared lock and
 * adds the time since start. It can also append a detail line. Nothing is recorded until static
 * initialization has set the file path. With hourly statistics on, the first write in a new clock
 * hour dumps and clears the statistics and starts a new file.
 */
using System;
using System.Diagnostics;
using System.IO;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Dispatch.Instrumentation
{
    public partial class PerfLog
    {
        string timerName;
        private DateTime startTime;
        DateTime recentTime;
        int count;

        static DateTime recentStatisticsTime;

        /// <summary>
        /// Constructor with externally stored timers
        /// </summary>
        public PerfLog(string timerName)
        {
            // Null, empty or whitespace-only names become "NoName", so all unnamed timers share
            // statistics entries.
            if (!(timerName != null && timerName.Trim().Length > 0))
                timerName = "NoName";
            this.timerName = timerName;
            // Reset logs a "_new" step, so once PerfLog is initialized, construction records one
            // near-zero sample under "timer._new".
            Reset("_new", null);
        }
        /// <summary>
        /// resets the current time
        /// </summary>
        public void Reset(string stepName, string text)
        {
            // Both timestamps restart so later steps measure from here, and count restarts the
            // per-instance sequence shown in detail lines.
            startTime = recentTime = DateTime.Now;
            count = 0;
            WriteLine(stepName, "RESET" + text);
        }

        /// <summary>
        /// measures the elapsed time of a step without text
        /// </summary>
        public void WriteLine(string stepName)
        {
            WriteLine(stepName, "");
        }

        /// <summary>
        /// measures the elapsed time and ads it to the statistics
        /// </summary>
        public void WriteLine(string stepName, string text)
        {
            if (PerfLog.filePath == null)
                return;

            DateTime now = DateTime.Now;
            string name = timerName + "." + stepName;
            // Statistics receive the time since start, not since the previous step; fromRecent
            // appears only in detail lines. Steps at 2 s and 5 s after reset record 2 s and 5 s,
            // and the second detail line shows a delta of 00:03:000.
            TimeSpan fromStart = now - startTime;
            TimeSpan fromRecent = now - recentTime;

            // Sync ..
            lock (sync)
            {
                // get PerflogEvent
                PerfLogEvent ev = PerfLog.events.ContainsKey(name) ? (PerfLogEvent)PerfLog.events[name] :
                    (PerfLogEvent)(PerfLog.events[name] = new PerfLogEvent(timerName, stepName));
                // increment statistoics data
                ev.Add(fromStart);

                // write single event to log file
                if (writeDetails)
                {
                    WriteLineInternal(now.ToString("dd.MM.yyyy HH:mm:ss:fff") +
                        "  " + ToStringMinutes(fromStart) + "  " + ToStringMinutes(fromRecent)
                        + " " + this.GetHashCode().ToString() + "." + this.count.ToString()
                        + " " + name + ": " + text);
                }
            }

            // These are per-instance fields, so they are updated after the shared lock is
            // released.
            recentTime = now;
            count++;
            CheckAndWriteStatisticsEachHour();
        }

        /// <summary>
        /// Format timespan in min:sec:millisec format
        /// </summary>
        private static string ToStringMinutes(TimeSpan timeSpan)
        {
            // Minutes alone would wrap after an hour, so longer spans use the day-hour form; 1 h 2
            // min 3.004 s gives "0-01:02:03:004".
            if (timeSpan.TotalHours >= 1)
                return ToStringHours(timeSpan);

            string text = String.Format("{0:00}:{1:00}:{2:000}",
                timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            return text;
        }

        /// <summary>
        /// Format timespan in day hour:min:sec:millisec format
        /// </summary>
        private static string ToStringHours(TimeSpan timeSpan)
        {
            string text = String.Format("{0}-{1:00}:{2:00}:{3:00}:{4:000}",
                timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            return text;
        }

        private static void WriteLineInternal(string text)
        {
            if (PerfLog.filePath == null)
                return;
            if (text == null)
                text = "";

            // The file is opened in append mode and closed for every line. Only exceptions from
            // the write itself are caught, so an exception from opening the file reaches the
            // caller.
            using (StreamWriter w = new StreamWriter(filePath, true))
            {
                try
                {
                    w.WriteLine(text);
                }
                catch (Exception ex)
                {
                    // discard exception
                    Trace.WriteLine(String.Format("Unable to write performance log to file '{0}'. {1}",
                        filePath, ex.Message));
                    // print log statement to trace anyway
                    Trace.WriteLine(text);
                    Trace.WriteLine(ex);
                }
            }
        }

        private static void CheckAndWriteStatisticsEachHour()
        {
            // This unlocked check is a cheap early exit; it is repeated under the lock so that
            // only one thread rolls the file over.
            if (!writeStatisticsEachHour || recentStatisticsTime.Hour == DateTime.Now.Hour)
                return;
            lock (sync)
            {
                if (recentStatisticsTime.Hour == DateTime.Now.Hour)
                    return; // another thread has already finished the job
                // The order matters: statistics go to the old file first, then they are cleared,
                // and the new time is set before InitFile builds the new timestamped file name.
                WriteStatistics();
                ResetStatistics();
                recentStatisticsTime = DateTime.Now;
                InitFile();
            }
        }

        private static void DeleteOldFiles(string directoryName)
        {
            string[] fileNames = Directory.GetFiles(directoryName);
            // Any file in the directory last written more than one day ago is deleted, whether or
            // not PerfLog created it.
            TimeSpan minAge = new TimeSpan(1, 0, 0, 0);
            foreach (string fileName in fileNames)
                if (File.GetLastWriteTime(fileName) < DateTime.Now - minAge)
                {
                    try { File.Delete(fileName); }
                    catch { } // ignore deletion errors
                }
        }

        private static string GetTraceDir()
        {
            try { return TraceManager.RootPath; }
            catch (Exception ex) { throw new Exception("Unable to get trace directory name. " + ex.Message, ex); }
        }

    }
}
