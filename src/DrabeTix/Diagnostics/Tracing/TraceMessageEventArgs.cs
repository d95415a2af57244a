/*
 * Wraps one TraceMessage as event data; the constructor stores the given reference as it is, null
 * included.
 */
using System;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Event Args for <see cref="TraceListener.Logging"/> event. 
	/// </summary>
    [Serializable]
	public class TraceMessageEventArgs : EventArgs
	{
		/// <summary>
		/// The trace message.
		/// </summary>
		public TraceMessage TraceMessage;

		/// <summary>
		/// Construct a new instance.
		/// </summary>
		/// <param name="traceMessage"></param>
		public TraceMessageEventArgs(TraceMessage traceMessage)
		{
			TraceMessage = traceMessage;
		}	
	}
}
