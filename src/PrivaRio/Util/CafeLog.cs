/*
 * Routes application log messages through a static facade to one shared logger. The logger filters
 * each message by level, then writes it to the Windows event log, modal message boxes, a trace
 * file in the temp folder and trace output. It configures itself once from the LoggingParam
 * section when the type is first used, registers an event source if needed and opens the trace
 * file; Init can later change the source and level. Each write path builds the text, appends the
 * calling type and method found by a stack walk, and hands the result to one dispatch method. The
 * trace file and the internal error file are guarded by named mutexes and moved aside with a
 * timestamp suffix once they pass the size limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlraVia.Cafe.Util;
using AlraVia.Cafe;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Resources;
using System.Collections;

namespace AlraVia.Cafe.Util
{
    /// <summary>
    /// Static entry point where every member forwards to the single InternalLog instance, so
    /// settings changed through Init apply to all callers in the process.
    /// </summary>
    public class CafeLog
    {
        /// <summary>
        /// Created during type initialization, so reading the configuration, registering the event
        /// source and opening the trace file all happen on first use of any member.
        /// </summary>
        private static readonly InternalLog internalLog = new InternalLog();
        private CafeLog() { }
        /// <summary>
        /// Format and args follow String.Format; with no args the format text is written literally.
        /// </summary>
        public static void WriteMessage(LogType logType, string format, params object[] args)
        {
            internalLog.WriteMessage(logType, format, args);
        }
        /// <summary>
        /// The text is looked up through Common.GetLocalizedMessage, and msgId is also used as the
        /// event id.
        /// </summary>
        public static void WriteMessage(LogType logType, int msgId, ResourceManager resourceManager, params object[] args)
        {
            internalLog.WriteMessage(logType, msgId, resourceManager, args);
        }
        /// <summary>
        /// Passes the exception message as the user message, so a UserError or UserWarning box
        /// shows just that message.
        /// </summary>
        public static void WriteMessage(LogType logType, Exception ex, bool logStackTrace)
        {
            internalLog.WriteMessage(logType, ex, logStackTrace);
        }
        public static void WriteMessage(LogType logType, Exception ex, string userMessage, bool logStackTrace)
        {
            internalLog.WriteMessage(logType, ex, userMessage, logStackTrace);
        }
        /// <summary>
        /// An empty traceLogFileName leaves the trace file as it is; a non-empty one opens a file
        /// in the temp folder only if none is open yet.
        /// </summary>
        public static void Init(string eventSource, string traceLogFileName, int logLevel)
        {
            internalLog.Init(eventSource, traceLogFileName, logLevel);
        }
        public static bool LogAllExceptions
        {
            get
            {
                return internalLog.LogAllExceptions;
            }
        }

        public static string FilePathName 
        {
            get 
            {
                return internalLog.FilePathName;
            }
        }

        /// <summary>
        /// Lets callers skip building costly message arguments when the level would drop the
        /// message anyway.
        /// </summary>
        public static bool LogIt(LogType logType)
        {
            return internalLog.LogIt(logType);
        }

    }

    /// <summary>
    /// Holds all logger state; its constructor reads the configuration and prepares the targets,
    /// after which the WriteMessage overloads can be called.
    /// </summary>
    class InternalLog
    {
        private const string internalLogFileName = "IXLogInternal.log";
        private const string defaultEventSource = "TCP Document Modeler";
        private const string defaultEventLogName = "AlraVia TCP";
        private const string defaultTraceLogFileName = "IXDocModeler.log";
        private const string applicationEventLog = "Application";
        /// <summary>
        /// Byte limit for both the trace file and the internal file before each is moved aside.
        /// </summary>
        private const long defaultMaxLogFileSize = 5000000L;

        private EventLog eventLog;
        private int logLevel;
        private string internalLogFile;
        /// <summary>
        /// Can be cleared by the configuration or by the four-argument Init; Info and ImpNote never
        /// reach the event log whatever its value.
        /// </summary>
        private bool writeEventLog = true;
        private bool logTraceOutput = true;
        /// <summary>
        /// Null means no trace file is written; it is set once in Init and reused for the life of
        /// the process.
        /// </summary>
        private StreamWriter traceFileStream = null;
        private string traceLogFile = null;
        /// <summary>
        /// Named mutexes are system-wide, so writers in other processes that use the same names are
        /// serialized too.
        /// </summary>
        private Mutex logMutex;
        private Mutex internalMutex;

        private long maxLogFileSize = defaultMaxLogFileSize;
        private bool logAllExceptions = false;

        public InternalLog()
        {
            internalLogFile = Path.Combine(Path.GetTempPath(), internalLogFileName);
            string eventSourceCandidate = defaultEventSource;
            string eventLogNameCandidate = defaultEventLogName;
            string traceLogFileNameCandidate = defaultTraceLogFileName;
            // Default until the configuration says otherwise: LogIt then passes types whose value
            // is at most Error's, plus any above ImpNote's.
            this.logLevel = (int)LogType.Error;
            this.logTraceOutput = true;
            this.maxLogFileSize = defaultMaxLogFileSize;
            // Local flag, separate from the traceLogFile field; it decides whether a trace file
            // name is passed to Init at all.
            bool traceLogFile = false;

            logMutex = new Mutex(false, "IXLogMutex_CC154EE3-0F10-445b-9BD3-E0254060E5A7");
            internalMutex = new Mutex(false, "IXLogInternalMutex_CC154EE3-0F10-445b-9BD3-E0254060E5A7");

            // Read params from config file
            IDictionary loggingSettings;
            try
            {
                // Keys are read in order, so if one conversion throws, the values already read
                // stay and the rest keep their defaults. Where the dictionary returns null for a
                // missing key, strings become null and Convert gives 0 or false, so a missing
                // MaxTraceLogFileSize makes any non-empty file be moved aside.
                loggingSettings = (IDictionary) ConfigurationManager.GetSection("LoggingParam");
                if (loggingSettings != null)
                {
                    eventSourceCandidate = (string)loggingSettings["EventSource"];
                    eventLogNameCandidate = (string)loggingSettings["EventLogName"];
                    logLevel = Convert.ToInt32(loggingSettings["LogLevel"]);
                    traceLogFile = Convert.ToBoolean(loggingSettings["WriteTraceLogFile"]);
                    logTraceOutput = Convert.ToBoolean(loggingSettings["WriteTraceOutput"]);
                    writeEventLog = Convert.ToBoolean(loggingSettings["WriteEventLog"]);
                    traceLogFileNameCandidate = (string)loggingSettings["TraceLogFileName"];
                    maxLogFileSize = Convert.ToInt64(loggingSettings["MaxTraceLogFileSize"]);
                    logAllExceptions = Convert.ToBoolean(loggingSettings["LogAllExceptions"]);
                }
            }
            catch (ConfigurationException ex)
            {
                // The event log is not set up yet at this point, so configuration errors go to the
                // internal file in the temp folder.
                WriteInternalLogMessage(ex.Message);
            }
            catch (Exception)
            {
            }

            bool eventSourceIsValid = true;
            bool eventSourceExists = false;

            try
            {
                // SourceExists can throw, for example without rights to search every event log; in
                // that case no registration is tried.
                eventSourceExists = EventLog.SourceExists(eventSourceCandidate);
            }
            catch (Exception)
            {
                eventSourceIsValid = false;
            }

            if (eventSourceIsValid && !eventSourceExists) // create event source
            {
                try
                {
                    // If registering the source in the configured log fails, the Application log
                    // is tried with the same source name.
                    EventLog.CreateEventSource(eventSourceCandidate, eventLogNameCandidate);
                }
                catch (Exception)
                {
                    eventLogNameCandidate = applicationEventLog;
                    try
                    {
                        EventLog.CreateEventSource(eventSourceCandidate, eventLogNameCandidate);
                    }
                    catch (Exception)
                    {
                        eventSourceIsValid = false;
                    }
                }
            }

            eventLog = new EventLog();
            // Uses whichever log name registration settled on, which is Application after the
            // fallback.
            eventLog.Log = eventLogNameCandidate;

            // An empty file name tells Init not to open a trace file.
            this.Init(eventSourceCandidate, traceLogFile ? traceLogFileNameCandidate : "", this.logLevel);
        }

        /// <summary>
        /// Sets the source and level on every call, but opens the trace file only on the first call
        /// that gets a non-empty name; an open file is kept even if a different name is passed
        /// later.
        /// </summary>
        public void Init(string eventSource, string traceLogFileName, int logLevel)
        {
            eventLog.Source = eventSource;
            if (traceLogFileName != "" && traceFileStream == null)
            {
                try
                {
                    // The name is always placed in the temp folder, and the path is kept for
                    // FilePathName even if opening fails.
                    traceLogFile = Path.Combine(Path.GetTempPath(), traceLogFileName);
                    FileStream traceFileName = OpenFileForAppend(traceLogFile);

                    // Check file size and truncate if necessary                
                    if (traceFileName.Length > maxLogFileSize)
                    {
                        try
                        {
                            traceFileName.Close();
                            MoveLogFile(traceLogFile);
                        }
                        catch (Exception exc)
                        {
                            Trace.WriteLine(exc);
                        }
                        traceFileName = OpenFileForAppend(traceLogFile);
                    }
                    traceFileStream = new StreamWriter(traceFileName);
                    // Each line goes to the file as soon as it is written, so other readers of the
                    // shared file see entries at once.
                    traceFileStream.AutoFlush = true;
                }
                catch (Exception ex1)
                {
                    // Any failure leaves the trace file off while the other targets keep working.
                    traceFileStream = null;
                    WriteInternalLogMessage(ex1.Message);
                }
            }
            // Set last, so the level changes even when the trace file could not be opened.
            this.logLevel = logLevel;
        }

        /// <summary>
        /// Sets the event log switch, then runs the regular Init.
        /// </summary>
        public void Init(string eventSource, string traceLogFileName, int logLevel, bool writeEventLog)
        {
            this.writeEventLog = writeEventLog;
            this.Init(eventSource, traceLogFileName, logLevel);
        }

        /// <summary>
        /// Full path in the temp folder, or null if Init never received a non-empty trace file name
        /// while no file was open.
        /// </summary>
        public string FilePathName
        {
            get
            {
                return traceLogFile;
            }
        }

        public void WriteMessage(LogType logType, string format, params object[] args)
        {
            // Checked first so that filtered messages cost no formatting and no stack walk.
            if (!LogIt(logType))
                return;

            StringBuilder logMessage = new StringBuilder();
            // Formatting only when arguments are present keeps braces in a plain message from
            // raising FormatException.
            if (args != null && args.Length > 0)
            {
                logMessage.AppendFormat(format, args);
            }
            else
            {
                logMessage.Append(format);
            }

            // Text without caller information; WriteToLogTargets shows this in message boxes.
            string userMsg = logMessage.ToString();

            // Frame 0 is this method and frame 1 is the CafeLog wrapper, so frame 2 is the code
            // that called CafeLog; it is appended as " (Type:Method)".
            MethodBase mb = new StackFrame(2).GetMethod();
            if (mb != null)
            {
                logMessage.AppendFormat(" ({0}:{1})", mb.DeclaringType.ToString(), mb.Name.ToString());
            }
            WriteToLogTargets(logMessage.ToString(), userMsg, logType, 0);
        }

        public void WriteMessage(LogType logType, int msgId, ResourceManager resourceManager, params object[] args)
        {
            if (!LogIt(logType))
                return;

            StringBuilder logMessage = new StringBuilder();
            // Lookup failures come back as an error text rather than an exception, so something is
            // always logged.
            logMessage.Append(Common.GetLocalizedMessage(msgId, resourceManager, args));

            string userMsg = logMessage.ToString();

            MethodBase mb = new StackFrame(2).GetMethod();
            if (mb != null)
            {
                logMessage.AppendFormat(" ({0}:{1})", mb.DeclaringType.ToString(), mb.Name.ToString());
            }

            // msgId doubles as the event log id and as the number in the trace line.
            WriteToLogTargets(logMessage.ToString(), userMsg, logType, msgId);
        }

        public void WriteMessage(LogType logType, Exception ex, bool logStackTrace)
        {
            // Uses the exception message as the user message, so it also heads the logged text.
            WriteMessage(logType, ex, ex.Message, logStackTrace);
        }

        public void WriteMessage(LogType logType, Exception ex, string userMessage, bool logStackTrace)
        {
            if (!LogIt(logType))
                return;

            StringBuilder logMessage = new StringBuilder();
            // A non-empty user message becomes its own first line, separated from the exception
            // details by CRLF.
            if (userMessage != null && userMessage != String.Empty)
            {
                logMessage.Append(userMessage);
                logMessage.Append("\r\n");
            }

            // Full ToString details (type, message, stack trace and inner exceptions) are written
            // when logStackTrace is set or logLevel is above Error; otherwise only the message
            // chain and the caller are written.
            if (logStackTrace || logLevel > Convert.ToInt32(LogType.Error))
            {
                logMessage.Append(ex.ToString());
            }
            else
            {
                if (ex.InnerException != null)
                {
                    // Example: message A with inner B, whose inner is C, gives "A [B [C] ]".
                    logMessage.AppendFormat("{0} {1}", ex.Message, CreateMessageFromException(ex.InnerException));
                }
                else
                {
                    logMessage.Append(ex.Message);
                }
                // The short form has no stack trace, so the calling type and method are appended
                // here instead.
                MethodBase mb = new StackFrame(2).GetMethod();
                if (mb != null)
                {
                    logMessage.AppendFormat(" ({0}:{1})", mb.DeclaringType.ToString(), mb.Name.ToString());
                }
            }
            int eventId = 0; // no specific event id available
            // A null or empty userMessage makes any message box show the full text instead.
            WriteToLogTargets(logMessage.ToString(), userMessage, logType, eventId);
        }

        public bool LogAllExceptions { get { return logAllExceptions; } }

        /// <summary>
        /// Targets run in a fixed order: event log, message box, trace file, trace output.
        /// MessageBox.Show is modal and blocks the calling thread, so for UserError and UserWarning
        /// the trace file line is written only after the box is closed.
        /// </summary>
        private void WriteToLogTargets(string message, string userMessage, LogType logType, int msgId)
        {
            // Info and ImpNote go only to the trace file and trace output.
            if (logType != LogType.Info && logType != LogType.ImpNote)
                if (writeEventLog)
                    WriteToEventLog(message, logType, msgId);

            string messageString = message;
            if (userMessage != null && userMessage != String.Empty)
                messageString = userMessage;

            if (logType == LogType.UserError)
            {
                // The event source name serves as the box caption.
                MessageBox.Show(messageString, eventLog.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            if (logType == LogType.UserWarning)
                MessageBox.Show(messageString, eventLog.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            // Null when no trace file was configured or it failed to open.
            if (traceFileStream != null)
            {
                WriteToTraceLog(message, logType, msgId);
            }

            if (logTraceOutput)
            {
                // Trace output gets the full text, including the caller information.
                Trace.WriteLine(message);
            }
        }

        /// <summary>
        /// Maps Error and UserError to Error entries, Warning and UserWarning to Warning entries,
        /// and every other type to Information.
        /// </summary>
        private void WriteToEventLog(string message, LogType logType, int eventId)
        {
            EventLogEntryType entryType;
            switch (logType)
            {
                case LogType.Error :
                case LogType.UserError :
                    entryType = EventLogEntryType.Error;
                    break;
                case LogType.Warning :
                case LogType.UserWarning :
                    entryType = EventLogEntryType.Warning;
                    break;
                default :
                    entryType = EventLogEntryType.Information;
                    break;
            }

            try
            {
                // WriteEntry throws for event ids outside 0 to 65535, so larger message ids land
                // in the internal file. Security exceptions are dropped silently; all other
                // failures are recorded in the internal file.
                eventLog.WriteEntry(message, entryType, eventId);
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (Exception e)
            {
                WriteInternalLogMessage(e.Message);
            }
        }

        /// <summary>
        /// Builds one line such as "ERROR:   &lt;time&gt; [12]: 4711: text", with the managed
        /// thread id in brackets and the message id after it; the prefixes are padded to the same
        /// width.
        /// </summary>
        private void WriteToTraceLog(string message, LogType logType, int msgId)
        {
            StringBuilder logMessage = new StringBuilder();
            switch (logType)
            {
                case LogType.Error:
                case LogType.UserError:
                    logMessage.Append("ERROR:   ");
                    break;
                case LogType.Warning:
                case LogType.UserWarning:
                    logMessage.Append("WARNING: ");
                    break;
                case LogType.ImpNote:
                    logMessage.Append("IMPNOTE: ");
                    break;
                default:
                    logMessage.Append("INFO:    ");
                    break;
            }

            // DateTime.Now.ToString uses the current culture's format, so the time layout follows
            // the machine settings.
            logMessage.Append(DateTime.Now.ToString());
            logMessage.AppendFormat(" [{0}]", Thread.CurrentThread.ManagedThreadId);

            logMessage.Append(": ");
            logMessage.Append(msgId.ToString());
            logMessage.Append(": ");
            logMessage.Append(message);

            // The file is opened with shared write access, so other processes may append to it
            // too; the mutex serializes the writers, and the seek moves past anything they wrote
            // before this line goes out.
            logMutex.WaitOne();
            try
            {
                traceFileStream.BaseStream.Seek(0, SeekOrigin.End);
                traceFileStream.WriteLine(logMessage.ToString());
                traceFileStream.Flush();
            }
            catch (Exception ex)
            {
                WriteInternalLogMessage(ex.Message);
            }
            logMutex.ReleaseMutex();
        }

        /// <summary>
        /// Fallback log for failures of the logger itself; on every call the file is opened, moved
        /// aside if over the size limit, written and closed, all under its own named mutex.
        /// </summary>
        private void WriteInternalLogMessage(string format, params object[] args)
        {
            internalMutex.WaitOne();
            // Appends, creating the file if it is missing.
            StreamWriter internalLogFileName = new StreamWriter(internalLogFile, true);

            // Check file size and truncate if necessary
            if (internalLogFileName.BaseStream.Length > maxLogFileSize)
            {
                try
                {
                    internalLogFileName.Close();
                    MoveLogFile(internalLogFile);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                internalLogFileName = new StreamWriter(internalLogFile, true);
            }

            internalLogFileName.AutoFlush = true;

            StringBuilder internalLogMessage = new StringBuilder(DateTime.Now.ToString());
            internalLogMessage.Append(": ");
            // With no arguments the text is taken as is, so braces in an exception message do not
            // cause a FormatException.
            if (args != null && args.Length > 0)
                internalLogMessage.AppendFormat(format, args);
            else
                internalLogMessage.Append(format);
            internalLogFileName.WriteLine(internalLogMessage.ToString());

            internalLogFileName.Close();
            internalMutex.ReleaseMutex();
        }

        /// <summary>
        /// Recursively wraps each nested message in brackets, innermost last; see the example in
        /// WriteMessage.
        /// </summary>
        private string CreateMessageFromException(Exception ex)
        {
            StringBuilder innerMessage = new StringBuilder();
            if (ex.InnerException != null)
            {
                innerMessage.AppendFormat("[{0} {1} ]", ex.Message, CreateMessageFromException(ex.InnerException));
            }
            else
            {
                innerMessage.AppendFormat("[{0}]", ex.Message);
            }
            return innerMessage.ToString();
        }

        /// <summary>
        /// Drops a message only when its type value is above logLevel and not above ImpNote's, so
        /// types ordered after ImpNote always pass; a logLevel at ImpNote's value or higher lets
        /// everything through.
        /// </summary>
        public bool LogIt(LogType logType)
        {
            if (Convert.ToInt32(logType) > logLevel && Convert.ToInt32(logType) <= Convert.ToInt32(LogType.ImpNote))
                return false;
            else
                return true;
        }

        private FileStream OpenFileForAppend(string filePath)
        {
            // Append mode places the stream at the end and creates a missing file;
            // FileShare.ReadWrite lets other processes keep the same file open for writing at the
            // same time.
            return new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite); 
        }

        /// <summary>
        /// Renames the file by appending the current local time with fields that are not
        /// zero-padded, so 9:05:02.007 ends the name in "-9-5-2-7"; File.Move throws if that name
        /// already exists, and both callers catch it.
        /// </summary>
        private void MoveLogFile(string sourceFilePath)
        {
            DateTime pointTime = DateTime.Now;
            string fileSuffix = pointTime.Year.ToString() + "-" + pointTime.Month.ToString() + "-" + pointTime.Day.ToString() + "-"
                + pointTime.Hour.ToString() + "-" + pointTime.Minute.ToString() + "-" + pointTime.Second.ToString() + "-"
                + pointTime.Millisecond.ToString();

            string destFilePath = sourceFilePath + "-" + fileSuffix;

            File.Move(sourceFilePath, destFilePath);
        }
    }
}
