/*
 * Adapts the core tracing interface to a trace obtained from TraceManager and filters messages by
 * level. A message is written only when its level is at most TraceLevel, which defaults to 1. The
 * overloads with details append them directly to the message with no separator, and Write maps to
 * WriteFine.
 */
using DrabeTix.Act.Core;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Engine
{
	public class Tracer : global::DrabeTix.Act.Core.ITracing
	{
		private ITrace trace;

		private int traceLevel = 1;

		public Tracer(string type)
		{
			trace = TraceManager.GetTracer(GetType());
		}

		public int TraceLevel
		{
			get { return traceLevel; }
			set { traceLevel = value; }
		}

		public void Write(int traceLevel, string message, string details)
		{
			// Example: with TraceLevel 1, a level-1 message is written and a level-2 message is
			// dropped; lowering TraceLevel to 0 keeps only levels 0 and below.
			if (traceLevel <= this.traceLevel)
				trace.WriteFine(message + details);
		}

		public void WriteWarning(int traceLevel, string message, string details)
		{
			if (traceLevel <= this.traceLevel)
				trace.WriteWarning(message + details);
		}

		public void WriteError(int traceLevel, string message, string details)
		{
			if (traceLevel <= this.traceLevel)
				trace.WriteError(message + details);
		}

		public void Write(int traceLevel, string message)
		{
			if (traceLevel <= this.traceLevel)
				trace.WriteFine(message);
		}

		public void WriteWarning(int traceLevel, string message)
		{
			if (traceLevel <= this.traceLevel)
				trace.WriteWarning(message);
		}

		public void WriteError(int traceLevel, string message)
		{
			if (traceLevel <= this.traceLevel)
				trace.WriteError(message);
		}
	}

}
