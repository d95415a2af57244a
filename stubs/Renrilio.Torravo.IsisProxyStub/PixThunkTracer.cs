// Stand-in for PixThunkTracer of the ISIS proxy stub: the shared tracer of the scanner host. Its
// lines go to System.Diagnostics.Trace, so the listeners that the host's configuration names
// receive them.
using System;
using System.Diagnostics;

namespace Renrilio.Torravo.IsisProxyStub
{
	public class PixThunkTracer
	{
		static readonly PixThunkTracer trace = new PixThunkTracer();

		public static PixThunkTracer Trace
		{
			get { return trace; }
		}

		public void Info(string message)
		{
			System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
		}

		public void Info(string format, params object[] args)
		{
			Info(string.Format(format, args));
		}
	}
}
