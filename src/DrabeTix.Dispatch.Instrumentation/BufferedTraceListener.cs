/*
 * Keeps the most recent trace writes in memory instead of sending them anywhere. Every Write and
 * WriteLine overload funnels into one private method. That method wraps the payload, category and
 * a newline flag in a timestamped entry and appends it under a lock. It then drops the oldest
 * entry once the count exceeds the capacity. ToString takes the same lock and concatenates the
 * entries in arrival order, so the buffer is read only by formatting it as a whole.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace DrabeTix.Dispatch.Instrumentation
{
    /// <summary>
    /// An entry of the trace ring buffer
    /// </summary>
    public class BufferedTraceItem
    {
        /// <summary>
        /// Set to local time when the entry is constructed, so it records when the write arrived,
        /// not when the buffer is formatted.
        /// </summary>
        public DateTime time;
        public object Object;
        public string Category;
        public bool UseNewLine;

        public BufferedTraceItem(object obj, string category, bool useNewLine)
        {
            this.time = DateTime.Now;
            this.Object = obj;
            this.Category = category;
            this.UseNewLine = useNewLine;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The newline goes before the entry rather than after it, so a WriteLine entry starts
            // on a fresh line while consecutive Write entries run together; e.g. Write("a") then
            // WriteLine("b") yields "<time> a\n<time> b".
            if (UseNewLine)
                sb.Append("\n");
            sb.Append(time.ToString()).Append(" ");
            if (Category != null)
                sb.Append(Category).Append(": ");
            if (Object != null)
                sb.Append(Object.ToString());
            return sb.ToString();
        }
    }

    /// <summary>
    /// A TraceListener that implements a ring buffer
    /// </summary>
    public class BufferedTraceListener : TraceListener
    {
        List<BufferedTraceItem> traceBuffer = new List<BufferedTraceItem>();
        object sync_traceBuffer = new object();
        /// <summary>
        /// Capacity used by the parameterless constructor: at most 20 entries are kept.
        /// </summary>
        int bufferSize = 20;

        public BufferedTraceListener()
        {
        }

        /// <summary>
        /// The value is not checked; with 0 or a negative size each write adds one entry and
        /// immediately removes it, so the buffer stays empty.
        /// </summary>
        public BufferedTraceListener(int bufferSize)
        {
            this.bufferSize = bufferSize;
        }

        #region Implementation of abstract TraceListener methods
        public override void Write(object obj)
        {
            WriteToBuffer(obj, null, false);
        }

        public override void Write(object obj, string category)
        {
            WriteToBuffer(obj, category, false);
        }

        public override void Write(string text)
        {
            WriteToBuffer(text, null, false);
        }

        public override void Write(string text, string category)
        {
            WriteToBuffer(text, category, false);
        }

        public override void WriteLine(object obj)
        {
            WriteToBuffer(obj, null, true);
        }

        public override void WriteLine(object obj, string category)
        {
            WriteToBuffer(obj, category, true);
        }

        public override void WriteLine(string text)
        {
            WriteToBuffer(text, null, true);
        }

        public override void WriteLine(string text, string category)
        {
            WriteToBuffer(text, category, true);
        }
        #endregion Implementation of abstract TraceListener methods

        #region Private methods
        private void WriteToBuffer(object obj, string category, bool useNewLine)
        {
            lock (sync_traceBuffer)
            {
                traceBuffer.Add(new BufferedTraceItem(obj, category, useNewLine));
                // Exactly one entry is added per call, so removing a single entry from the front
                // keeps Count at most bufferSize; with size 20 the 21st write evicts the first.
                if (traceBuffer.Count > bufferSize)
                {
                    // remove one entry
                    traceBuffer.RemoveAt(0);
                }
            }
        }
        #endregion Private methods

        #region Instance control methods
        public override string ToString()
        {
            // Holding the same lock as WriteToBuffer stops a concurrent write from changing the
            // list during enumeration, which would make the foreach throw.
            lock (sync_traceBuffer) 
            {
                StringBuilder sb = new StringBuilder();
                foreach (BufferedTraceItem item in traceBuffer)
                {
                    if (item != null)
                        sb.Append(item.ToString());
                }
                return sb.ToString();
            }
        }

        #endregion Instance control methods
    }
}
