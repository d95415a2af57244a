/*
 * Runs an endless background loop that, every minute, calls CleanUp on each connector the engine
 * returns, writing fine-level trace messages around each pass and sending errors to both the trace
 * and the event log.
 */
using System;
using System.Threading;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    static class DoneFolderCleaner
    {
        static ITrace trace = TraceManager.GetTracer(typeof(DoneFolderCleaner));

        public static void Start()
        { 
            Thread t = new Thread(new ThreadStart(cleanUp));
            // As a background thread, this never-ending loop does not keep the process from
            // exiting.
            t.IsBackground = true;
            t.Start();
        }
        
        /// <summary>
        /// An exception ends only the current pass; the next pass runs 60 seconds later.
        /// </summary>
        private static void cleanUp()
        {
            while (true)
            {
                try
                {
                    trace.WriteFiner("CleanUp sleeping.");
                    // One pass runs every 60 seconds.
                    Thread.Sleep(60000);
                    trace.WriteFiner("CleanUp running.");
                   
                    // If one connector's CleanUp throws, the connectors after it are skipped until
                    // the next pass.
                    foreach (ConnectorHandle connector in Engine.Instance.GetInstances())
                    {
                        // clean up physical connector dependent resources
                        connector.CleanUp();
                    }
                    trace.WriteFiner("CleanUp done.");
                }
                catch (System.Exception ex)
                {
                    trace.WriteError("Error deleting done files: " + ex.Message, ex);
                    // A failure that repeats on every pass adds one event log entry per minute.
                    EventLogHelper.WriteError("Error deleting done files.", ex);
                }
            }
        }
    }
}
