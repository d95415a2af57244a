/*
 * Captures a trace message with its level, an id, the local time and the writing thread's name.
 * When the thread is unnamed, its hash code is used instead. ToString shows only the message.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Diagnostics;
using DrabeTix.Collections;

namespace DrabeTix.Dispatch.Instrumentation
{
    internal class TraceItem
    {
        public object Message;
        public TraceLevel Level;
        public DateTime Timestamp;
        public int ID;
        public string ThreadName;

        public TraceItem(TraceLevel level, object message, int id)
        {
            this.Message = message;
            this.Level = level;
            this.ID = id;
            this.Timestamp = DateTime.Now;
            this.ThreadName = string.IsNullOrEmpty(Thread.CurrentThread.Name) ? Thread.CurrentThread.GetHashCode().ToString() : Thread.CurrentThread.Name;
        }

        public override string ToString()
        {
            // A null Message makes this throw NullReferenceException.
            return this.Message.ToString();
        }
    }
}
