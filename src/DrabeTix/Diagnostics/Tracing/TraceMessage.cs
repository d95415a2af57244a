/*
 * Carries one trace record and converts it to and from a single text line. The constructor stamps
 * the computer, application and process id, which the static constructor caches once. It also
 * records the current managed thread id and unpacks a MessageDetails into message and details.
 * ToString writes "timestamp Type: Computer Application PID Category ThreadId EventId
 * [[Message][Details]]" after replacing null header fields with "null". Parse reads that layout
 * back from a StreamReader; it also accepts dates spread over two or three space-separated tokens
 * and messages spanning several lines up to the closing "]]". GetValueOf exposes selected fields
 * by name as strings.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;


namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// The Trace Message needed by Tracer, TraceListener and Trace Format classes.
    /// </summary>
    [Serializable] 
    public class TraceMessage
    {
        /// <summary>
        /// Delegates with event id 0.
        /// </summary>
        public TraceMessage(TraceType traceType, DateTime dateTime, string category, object message, object details) : this (traceType, dateTime, category, 0, message, details)
        {
        }

        public TraceMessage(TraceType traceType, DateTime dateTime, string category, int eventId, object message, object details)
        {

            TraceType = traceType;
            DateTime = dateTime;
            // Computer, Application and PID are read once per process, so every message created in
            // a process shares them.
            Computer = theComputer;
            Application = theApplication;
            PID = thePid;
            EventId = eventId;
            try
            {
                // The thread id defaults to "0"; once reading it has thrown, the static flag makes
                // every later message skip the attempt and keep "0".
                ThreadId = "0";
                if (!threadIdAccessDenied)
                {
                    ThreadId = Thread.CurrentThread.ManagedThreadId.ToString();
                }
            }
            catch
            {
                threadIdAccessDenied = true;
            }
            Category = category;
            // A MessageDetails message replaces the details argument entirely, even a non-null
            // one.
            if (message is MessageDetails)
            {
                MessageDetails theDetails = (MessageDetails)message;
                details = theDetails.Details;
                message = theDetails.Message;
            }
            // Details that are null or render as an empty string become null, so ToString omits
            // the "][" separator for them.
            Message = message == null ? null : message.ToString();
            Details = details == null || details.ToString() == string.Empty ? null : details.ToString();
        }


        /// <summary>
        /// The trace type of the message.
        /// </summary>
        public TraceType TraceType;
        /// <summary>
        /// The time the message was generated.
        /// </summary>
        public DateTime DateTime;
        /// <summary>
        /// The computer running the process.
        /// </summary>
        public string Computer;
        /// <summary>
        /// The name of the application.
        /// </summary>
        public string Application;
        /// <summary>
        /// The Process ID of the application.
        /// </summary>
        public string PID;
        /// <summary>
        /// Shared by all instances and threads; it is set once and never cleared.
        /// </summary>
        private static bool threadIdAccessDenied;

        /// <summary>
        /// The ID of the thread
        /// </summary>
        public string ThreadId;
        /// <summary>
        /// The name of the tracer writing the message. Usually it is the name of the assembly containing the tracer.
        /// </summary>
        public string Category;
        /// <summary>
        /// The trace message.
        /// </summary>
        public string Message;
        /// <summary>
        /// Additional Details text.
        /// </summary>
        public string Details;
        /// <summary>
        /// The EventId to classify the message in events Viewer (if available)
        /// </summary>
        public int EventId;
      
        /// <summary>
        /// Fallback values that remain when a lookup in the static constructor throws.
        /// </summary>
        private static string theApplication = "unknown";
        private static string theComputer = "unknown";
        private static string thePid = "0";
        static TraceMessage()
        {
            // Each lookup has its own try, so one failure, such as MainModule access being denied,
            // does not lose the others.
            try
            {
                TraceMessage.theComputer = System.Environment.MachineName;
            }
            catch
            {
            }
            try
            {
                TraceMessage.thePid = Process.GetCurrentProcess().Id.ToString();
            }
            catch
            {
            }
            try
            {
                // Keeps only the file name without directory or extension; a main module at
                // "C:\x\App.exe" gives "App".
                TraceMessage.theApplication = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns a string containing the Date, Time, Category, ProcessId and the Message.
        /// </summary>
        /// <returns></returns>
        public override string ToString ()
        {
            // ReplaceNulls changes the fields themselves, so after the first ToString call, null
            // header fields hold "null".
            ReplaceNulls();
            // The format pads the year to four digits, the other date and time parts to two and
            // milliseconds to three, so 7 ms prints "007". Message is not replaced, so a null
            // Message prints empty inside the brackets.
            return string.Format("{0,4:000#}-{1,2:0#}-{2,2:0#}T{3,2:0#}:{4,2:0#}:{5,2:0#}.{6,3:00#} {7}: {8} {9} {10} {11} {12} {13} [[{14}{15}]]", 
                DateTime.Year, DateTime.Month, DateTime.Day, DateTime.Hour, DateTime.Minute, DateTime.Second, DateTime.Millisecond, TraceType.ToString(), Computer, Application, PID, Category, ThreadId, EventId, Message, string.IsNullOrEmpty(Details)?string.Empty: "][" + Details);
        }

        private void ReplaceNulls()
        {
            // Only header fields are replaced; Message and Details keep null.
            string nullLabel = "null";
            if (Computer == null)
            {
                Computer = nullLabel;
            }
            if (Application == null)
            {
                Application = nullLabel;
            }
            if (PID == null)
            {
                PID = nullLabel;
            }
            if (ThreadId == null)
            {
                ThreadId = nullLabel;
            }
            if (Category == null)
            {
                Category = nullLabel;
            }
        }

        /// <summary>
        /// Parses a message from a StreamReader.
        /// 
        /// In the case of success, a new TraceMessage object will be filled.
        /// 
        /// If it fails, the method returns null.
        /// </summary>
        /// <param name="streamReader">The set message for the new Message object.</param>
        /// <returns>TraceMessage</returns>
        public static TraceMessage Parse( StreamReader streamReader)
        {
            const NumberStyles styleForParsingInts = NumberStyles.Integer;
            try
            {
                int index = 0;
                // Reaching the end of the stream returns null, which tells callers to stop
                // reading.
                string line = streamReader.ReadLine();
                if (line == null)
                {
                    return null;
                }
                // The whole line starts as the message, with type Info and DateTime.MinValue, so a
                // line not in the expected layout comes back as a plain message instead of null.
                // The constructor also fills Computer, Application and PID with this process's
                // values, and they stay if parsing stops early.
                TraceMessage traceMessage = new TraceMessage(DrabeTix.Diagnostics.Tracing.TraceType.Info, DateTime.MinValue, string.Empty, 0, line, string.Empty);
                // " [[" marks the end of the space-separated header.
                int message = line.IndexOf(" [[");
                if (message < 0)
                {
                    return traceMessage;
                }
                // Split on single spaces; a ToString line yields eight fields: timestamp, "Type:",
                // computer, application, PID, category, thread id and event id.
                string[] fields = line.Substring(0, message).Split(' ');
                if (fields.Length < 6)
                {
                    return traceMessage;
                }
                else
                {
                    try
                    {
                        // Three date layouts are tried. A single token, as ToString writes it,
                        // sets index 1. A token with two '/' is read as date, time and one more
                        // token, setting index 3. Anything else is read as date plus time, setting
                        // index 2. Each minimum field count (7, 9, 8) is the date width plus six,
                        // so the type, computer, application, PID, category and thread id fields
                        // all exist. Parsing uses the current culture.
                        if (DateTime.TryParse(fields[0], out traceMessage.DateTime))
                        {
                            if (fields.Length < 7)
                            {
                                return traceMessage;
                            }
                            index = 1;
                        }
                        else if (fields[0].Split('/').Length == 3)
                        {
                            traceMessage.DateTime = DateTime.Parse(fields[0] + " " + fields[1] + " " + fields[2]);
                            if (fields.Length < 9)
                            {
                                return traceMessage;
                            }
                            index = 3;
                        }
                        else
                        {
                            traceMessage.DateTime = DateTime.Parse(fields[0] + " " + fields[1]);
                            if (fields.Length < 8)
                            {
                                return traceMessage;
                            }
                            index = 2;
                        }
                    }
                    catch (Exception)
                    {
                        // An unparsable date keeps the raw line as the message.
                        return traceMessage;
                    }
                    // The type token must end in ':' with at least one character before it, for
                    // example "Warning:"; otherwise the header is not recognised.
                    if (fields[index].Length < 2 || fields[index][fields[index].Length - 1] != ':')
                    {
                        return traceMessage;
                    }
                    try
                    {
                        // Matching is case-insensitive; an unknown name leaves Info and parsing
                        // continues.
                        traceMessage.TraceType = (TraceType)Enum.Parse(typeof(TraceType), fields[index].Substring(0, fields[index].Length - 1), true);
                    }
                    catch
                    {
                    }
                    // Pre-increment walks the fields positionally from the type token.
                    traceMessage.Computer = fields[++index];
                    traceMessage.Application = fields[++index];
                    traceMessage.PID = fields[++index];
                    traceMessage.Category = fields[++index];
                    // Thread id and event id are read only if present; an event id that does not
                    // parse as an invariant integer becomes 0.
                    if (fields.Length > index + 1)
                    {
                        traceMessage.ThreadId = fields[++index];
                    }
                    if (fields.Length > index + 1)
                    {
                        int.TryParse(fields[++index], styleForParsingInts, CultureInfo.InvariantCulture, out traceMessage.EventId);
                    }
                    // Skips the three characters of " [[" to reach the start of the message.
                    message += 3;
                    line = line.Substring(message, line.Length - message);
                    StringBuilder sb = new StringBuilder();
                    // On the line that holds "]]" only the text before it is kept; otherwise the
                    // whole line is appended and the next one read. A CRLF joins lines only once
                    // something has been collected, so a leading empty line is dropped. End of
                    // stream ends the message without a terminator.
                    while (true)
                    {
                        message = line.IndexOf("]]", StringComparison.Ordinal);
                        if (message >= 0)
                        {
                            sb.Append(line.Substring(0, message));
                            break;
                        }
                        sb.Append(line);
                        line = streamReader.ReadLine();
                        if (line == null)
                        {
                            break;
                        }
                        if (sb.Length > 0)
                        {
                            sb.Append("\r\n");
                        }
                    }
                    traceMessage.Message = sb.ToString();
                    // The first "][" separates message from details, so a message that itself
                    // contains "][" is cut there, and one containing "]]" ends early.
                    message = traceMessage.Message.IndexOf("][");
                    if (message >= 0)
                    {
                        traceMessage.Details = traceMessage.Message.Substring(message + 2, traceMessage.Message.Length - message - 2);
                        traceMessage.Message = traceMessage.Message.Substring(0, message);
                    }
                    return traceMessage;
                }
            }
            catch
            {
            }
            // Any other exception, for example from the reader, also returns null, the same as end
            // of stream.
            return null;
        }

        /// <summary>
        /// Returns the member value given by name.
        /// </summary>
        /// <param name="member">The name of the member to return.</param>
        /// <returns>The member value or an empty string.</returns>
        public string GetValueOf(string member)
        {
            // Unknown names, including "TraceType" and "Details", fall through to an empty string.
            switch (member)
            {
                case "DateTime":
                    // Unlike ToString, this form separates the date parts with dots and omits
                    // milliseconds.
                    return string.Format("{0,4:000#}.{1:0#}.{2:0#}T{3:0#}:{4,2:0#}:{5,2:0#}",
                        DateTime.Year, DateTime.Month, DateTime.Day, DateTime.Hour, DateTime.Minute, DateTime.Second);
                case "Computer":
                    return Computer;
                case "Application":
                    return Application;
                case "PID":
                    return PID;
                case "ThreadId":
                    return ThreadId;
                case "EventId":
                    return EventId.ToString(CultureInfo.InvariantCulture);
                case "Category":
                    return Category;
                case "Message":
                    return Message;
            }
            return "";
        }
    }
}
