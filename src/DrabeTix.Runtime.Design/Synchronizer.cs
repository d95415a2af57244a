using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Runs the delegates handed to BeginInvoke one after another on its own background thread,
	/// so the runtime plug-in's runs leave the user interface free. Dispose ends the thread once
	/// the queued work is done.
	/// </summary>
	public class Synchronizer : IDisposable
	{
		private readonly Queue<KeyValuePair<Delegate, object[]>> work = new Queue<KeyValuePair<Delegate, object[]>>();
		private Thread thread;
		private bool disposed;

		public void BeginInvoke(Delegate method, object[] args)
		{
			lock (work)
			{
				if (disposed)
				{
					throw new ObjectDisposedException("Synchronizer");
				}
				work.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
				if (thread == null)
				{
					thread = new Thread(Run);
					thread.IsBackground = true;
					thread.Start();
				}
				Monitor.Pulse(work);
			}
		}

		private void Run()
		{
			while (true)
			{
				KeyValuePair<Delegate, object[]> item;
				lock (work)
				{
					while (work.Count == 0 && !disposed)
					{
						Monitor.Wait(work);
					}
					if (work.Count == 0)
					{
						return;
					}
					item = work.Dequeue();
				}
				item.Key.DynamicInvoke(item.Value);
			}
		}

		public void Dispose()
		{
			lock (work)
			{
				disposed = true;
				Monitor.Pulse(work);
			}
		}
	}
}
