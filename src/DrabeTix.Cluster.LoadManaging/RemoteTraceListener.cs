using System.Runtime.Remoting.Messaging;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Traces back to the client: a message written while a remote call is served goes to the
	/// IRemoteTracingSink that the calling client put into the logical call context.
	/// </summary>
	public class RemoteTraceListener : TraceListener
	{
		protected override void WriteIntern(TraceMessage traceMessage)
		{
			IRemoteTracingSink sink = CallContext.LogicalGetData(typeof(IRemoteTracingSink).FullName) as IRemoteTracingSink;
			if (closed || sink == null)
			{
				return;
			}
			try
			{
				sink.Write(new TraceMessage[] { traceMessage });
			}
			catch
			{
				// A client that cannot be reached gets no trace.
			}
		}
	}
}
