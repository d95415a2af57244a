/*
 * Routes trace output into the main window's log list box. Write fragments build up until
 * WriteLine completes a line. If the list exists and is visible, the line is added on the UI
 * thread; otherwise it is held in a cache. The next line that reaches a visible list flushes the
 * cache first, which keeps the order, and the view then scrolls so the newest item shows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Renrilio.Torravo.IsisHost
{
    internal class HostWindowListener : TraceListener
    {
        readonly List<string> m_Cache = new List<string>();
        string m_Message;

        public override void Write(string message)
        {
            m_Message += message;
        }

        public override void WriteLine(string message)
        {
            string finalMessage = m_Message;
            finalMessage += message;

            if (LoggerList != null && LoggerList.Visible)
            {
                if (LoggerList.InvokeRequired)
                {
                    LoggerList.Invoke(new System.Action(() => WriteToLoggerList(finalMessage)));
                }
                else
                {
                    WriteToLoggerList(finalMessage);
                }
            }
            else
            {
                m_Cache.Add(finalMessage);
            }
            m_Message = "";
        }

        private ListBox LoggerList
        {
            get
            {
                return Program.MainWindow == null ? null : Program.MainWindow.LoggerList;
            }
        }

        void WriteToLoggerList(string message)
        {
            m_Cache.ForEach(s => LoggerList.Items.Add(s));
            LoggerList.Items.Add(message);
            m_Cache.Clear();

            ScrollToBottom();
        }

        void ScrollToBottom()
        {
            if (LoggerList == null) return;
            // Example: a 200-pixel client height with 16-pixel items gives 12 rows, so with 30
            // items TopIndex becomes max(30-12+1, 0) = 19.
            int itemsInOnePage = LoggerList.ClientSize.Height/LoggerList.ItemHeight;
            LoggerList.TopIndex = Math.Max(LoggerList.Items.Count - itemsInOnePage + 1, 0);
        }
    }
}
