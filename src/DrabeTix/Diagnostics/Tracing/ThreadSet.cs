using System.Collections.Generic;
using System.Threading;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Runs each work item on a thread of its own and holds the threads still running.
	/// </summary>
	public class ThreadSet
	{
		private List<Thread> threads = new List<Thread>();

		public void InsertUserWorkItem(WaitCallback callback)
		{
			InsertUserWorkItem(callback, null);
		}

		public void InsertUserWorkItem(WaitCallback callback, object state)
		{
			Thread thread = null;
			thread = new Thread(delegate()
			{
				try
				{
					callback(state);
				}
				catch (System.Exception e)
				{
					TraceManager.RootTracer.WriteError(e.Message, e);
				}
				finally
				{
					lock (threads) threads.Remove(thread);
				}
			});
			thread.IsBackground = true;
			lock (threads) threads.Add(thread);
			thread.Start();
		}
	}
}
