/*
 * Routes Error and Fatal trace messages, and Warning messages when the listener's threshold is
 * exactly Warning, to the Windows event log. FilterMessage picks one of four event sources from
 * the message's category, text or application, and PrepareMessage builds the entry body from the
 * header fields. CreateEventLogSource registers all four sources under one custom log as a setup
 * step so entries land in that log. Every failure while writing is swallowed.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Writes  messages to the Windows event log.
	/// </summary>
	public class WindowsEventLogTraceListener : TraceListener
	{
		/// <summary>
		/// These are the only source names FilterMessage returns, and all of them belong under the
		/// log named in sLog.
		/// </summary>
		static string[] eventLogSources = {"CaptureCenter", "CaptureCenter: CustomCode", "CaptureCenter: Licensing", "CaptureCenter: Server"};
        static string sLog = "AlraVia Capture Center";

		/// <summary>
		/// Standard ctor.
		/// </summary>
		public WindowsEventLogTraceListener()
		{
		}

		/// <summary>
		/// Used to create the eventlog
		/// </summary>
		public static void CreateEventLogSource()
		{
			// Only missing sources are created, so the call can be repeated; creating a source
			// normally needs administrative rights.
			foreach(var eventSource in eventLogSources)
			{
				// Check if event source name already exists
				if (!EventLog.SourceExists(eventSource))
				{
					EventLog.CreateEventSource(eventSource, sLog);     
				}
			}
		}

		/// <summary>
		/// Writes a trace message if it passes the level test.
		/// </summary>
		/// <param name="traceMessage">The message to be written.</param>
		protected override void WriteIntern( TraceMessage traceMessage )
		{
			// SyncRoot and threshold come from the TraceListener base class.
			lock(SyncRoot)
			{
				try
				{
					// Warnings are written only when threshold equals Warning exactly; at any
					// other threshold only Error and Fatal entries are written.
					if (threshold==TraceLevel.Warning && traceMessage.TraceType==TraceType.Warning)
					{
						EventLog.WriteEntry(FilterMessage(traceMessage), PrepareMessage(traceMessage), EventLogEntryType.Warning, traceMessage.EventId);
					}
					if (traceMessage.TraceType==TraceType.Error || traceMessage.TraceType==TraceType.Fatal)
					{
						// A message has one type, so at most one entry is written. The event id
						// passes straight through, and EventLog.WriteEntry rejects ids outside 0
						// to 65535, which the catch then drops.
						EventLog.WriteEntry(FilterMessage(traceMessage), PrepareMessage(traceMessage), EventLogEntryType.Error, traceMessage.EventId);
					}
				}
				catch
				{
					// Every failure is swallowed here, so event-log problems never reach the
					// tracer that wrote the message.
					;
				}
			}
		}


		private static string FilterMessage(TraceMessage traceMessage)
		{
			// Checks run in order: category prefix, exact category, message prefix, then
			// application name, and the first match wins. Anything else falls through to the
			// general source. A null Category or Message throws here, and WriteIntern drops that
			// entry.
			if (traceMessage.Category.StartsWith("Scripting::"))
			{
				return "CaptureCenter: CustomCode";
			}
			else if (traceMessage.Category == "DrabeTix.Modules.Licensing.LicenseCounterTransformer")
			{
				return "CaptureCenter: Licensing";
			}
			else if (traceMessage.Message.StartsWith("Missing or invalid license"))
			{
				return "CaptureCenter: Licensing";
			}
			// Compared exactly and case-sensitively against Application, the main module's file
			// name without extension.
			string[] serverApplications = new string[] { "DrabeTixClusterNode", "DrabeTixLoadManager", "DrabeTixRuntimeDispatchAdapterAsync", "DrabeTixFlowCleanUpService", "DrabeTixFlowSchedulerService" };
			foreach (var app in serverApplications)
			{
				if (traceMessage.Application == app)
				{
					return "CaptureCenter: Server";
				}
			}
			return "CaptureCenter";
		}

		private static string PrepareMessage(TraceMessage traceMessage)
		{
			StringBuilder sb = new StringBuilder();
			// One "Label: value" line per field. ThreadId and EventId are left out of the body
			// because the event id goes into the entry's own field.
			sb.Append("Computer: " + traceMessage.Computer + Environment.NewLine);
			sb.Append("ProcessId: " + traceMessage.PID + Environment.NewLine);
			sb.Append("Application: " + traceMessage.Application + Environment.NewLine);
			sb.Append("Category: " + traceMessage.Category + Environment.NewLine);
			sb.Append("Message: " + traceMessage.Message + Environment.NewLine);

			// Details follow a blank line and only when non-empty.
			if (!String.IsNullOrEmpty(traceMessage.Details))
			{
				sb.Append(Environment.NewLine + "Details: " + traceMessage.Details);
			}
			
			return sb.ToString();
		}
	}
}
