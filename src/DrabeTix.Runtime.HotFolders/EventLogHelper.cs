using System;
using System.Diagnostics;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Writes the engine's errors to the application event log as well as to the trace.
    /// </summary>
    internal static class EventLogHelper
    {
        private const string Source = "DrabeTix.Runtime.HotFolders";

        public static void WriteError(string message, Exception ex)
        {
            try
            {
                EventLog.WriteEntry(Source, message + Environment.NewLine + ex, EventLogEntryType.Error);
            }
            catch
            {
                // the event log is a second channel: a log that cannot be written leaves the trace
            }
        }
    }

    /// <summary>
    /// Thrown when a second hot folder engine is created on the machine.
    /// </summary>
    [Serializable]
    public class OnlyOneInstanceException : HotFolderException
    {
        public OnlyOneInstanceException() : base("Only one hot folder engine may run on this machine.") { }
    }
}
