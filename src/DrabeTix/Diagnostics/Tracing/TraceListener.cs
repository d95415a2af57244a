/*
 * Turns every Write and WriteLine call into a TraceMessage, drops messages whose type ranks above
 * Threshold, and raises the TraceMessage event for the rest. By default delivery happens on the
 * calling thread. Setting QueueMessages to true starts a background thread that drains a shared
 * queue. Setting it back to false enqueues a null sentinel and joins that thread. Close stops the
 * writer first, then runs Flush and OnClose under SyncRoot before marking the listener closed.
 */
using System;
using System.Security.Permissions;
using System.Threading;

namespace DrabeTix.Diagnostics.Tracing
{
	public class TraceListener : System.Diagnostics.TraceListener, IOptionHandler
	{
		protected ITraceFormatter formatter;
		protected bool closed;
		protected bool _protected = false;
		protected System.Threading.Thread writerThread = null;

		/// <summary>
		/// The finalizer closes the listener unless Close already ran, which also stops a running
		/// writer thread.
		/// </summary>
		~TraceListener()
		{
			if (!closed)
			{
				this.Close();
			}
		}

		public virtual ITraceFormatter Formatter
		{
			get
			{
				return formatter;
			}
			set
			{
				formatter = value;
			}
		}

		public virtual void ActivateOptions()
		{
		}

		public object SyncRoot
		{
			get
			{
				// The listener itself is the lock object, so outside code locking the instance
				// contends with event dispatch and Close.
				return this;
			}
		}

		public bool Protected
		{
			get
			{
				return this._protected;
			}
			set
			{
				this._protected = value;
			}
		}

		public event EventHandler TraceMessage;

		protected void OnTraceMessage(TraceMessageEventArgs eventArgs)
		{
			lock (SyncRoot)
			{
				if (TraceMessage != null)
				{
					TraceMessage = DrabeTix.Collections.SafeDelegate.Invoke(TraceMessage, null, eventArgs) as EventHandler;
				}
			}
		}

		protected TraceLevel threshold = TraceLevel.Finest;
		/// <summary>
		/// Write callers and the writer thread share this queue; its SyncRoot guards every access
		/// and is the monitor for Wait and Pulse.
		/// </summary>
		protected System.Collections.Queue messageQueue = new System.Collections.Queue();

		public bool QueueMessages
		{
			get
			{
				return (writerThread != null);
			}
			set
			{
				if (value)
				{
					if (writerThread == null)
					{
						System.Threading.ThreadStart writerStart = new ThreadStart(WriterThreadMethod);
						writerThread = new Thread(writerStart);
						writerThread.Name = "Tracing";
						writerThread.IsBackground = true;
						writerThread.Start();
					}
				}
				else
				{
					if (writerThread != null)
					{
						// The null entry is the stop sentinel: the writer handles every message
						// ahead of it and then exits, so Join returns only after those are
						// delivered.
						lock (messageQueue.SyncRoot)
						{ // flush queue and stop thread
							messageQueue.Enqueue(null);
							System.Threading.Monitor.Pulse(messageQueue.SyncRoot);
						}
						writerThread.Join();
						writerThread = null;
					}
				}
			}
		}
			
		public override void Write(object o)
		{
			WriteLine(o);
		}
		public override void Write(object o, string category)
		{
			WriteLine(o, category);
		}
		public override void Write(string message)
		{
			WriteLine(message);
		}
		public override void Write(string message, string category)
		{
			WriteLine(message, category);
		}
		public override void WriteLine(object o)
		{
			TraceMessage traceMessage = o as TraceMessage;
			if (traceMessage == null)
			{
				traceMessage = new TraceMessage(TraceType.Info, System.DateTime.Now, null, o.ToString(), null);
			}
			this.Write(traceMessage);
		}
		public override void WriteLine(object o, string category)
		{
			TraceMessage traceMessage = o as TraceMessage;
			if (traceMessage == null)
			{
				traceMessage = new TraceMessage(TraceType.Info, System.DateTime.Now, category, o.ToString(), null);
			}
			this.Write(traceMessage);
		}
		public override void WriteLine(string message)
		{
			TraceMessage traceMessage = new TraceMessage(TraceType.Info, System.DateTime.Now, null, message, null);
			this.Write(traceMessage);
		}
		public override void WriteLine(string message, string category)
		{
			TraceMessage traceMessage = new TraceMessage(TraceType.Info, System.DateTime.Now, category, message, null);
			this.Write(traceMessage);
		}

		public void Write(TraceMessage traceMessage)
		{
			// Levels compare as integers, so a message passes only when its type's value is at
			// most the threshold's; with Threshold at 3, type 2 passes and type 4 is dropped.
			if (Convert.ToInt32(Threshold) < Convert.ToInt32(traceMessage.TraceType))
			{
				return;
			}
			if (writerThread != null)
			{
				lock (messageQueue.SyncRoot)
				{ // put in queue for writer thread
					// Producers wait while more than 100 messages are queued, rechecking each
					// second because the writer never pulses after dequeuing.
					while (messageQueue.Count > 100)
					{ // block when underrun
						System.Threading.Monitor.Wait(messageQueue.SyncRoot, System.TimeSpan.FromSeconds(1.0));
					}
					messageQueue.Enqueue(traceMessage);
					System.Threading.Monitor.Pulse(messageQueue.SyncRoot);
				}
			}
			else
			{ // sync write
				WriteIntern(traceMessage);
			}
		}

		protected virtual void WriteIntern(TraceMessage traceMessage)
		{
			// Messages arriving after Close are dropped without notice.
			if (closed)
			{
				return;
			}
			lock (SyncRoot)
			{
				OnTraceMessage(new TraceMessageEventArgs(traceMessage));
			}
		}

		protected string GetFormattedTraceMessage(TraceMessage traceMessage)
		{
			if (formatter != null)
			{
				return formatter.Format(traceMessage);
			}
			else
			{
				return traceMessage.ToString();
			}
		}

		public override void Close()
		{
			try
			{
				// Stopping the writer first drains the queue before Flush and OnClose; failures
				// are swallowed so closing still completes.
				if (!closed)
				{
					this.QueueMessages = false; // flush queue and stop thread
				}
			}
			catch
			{
			}
			lock (SyncRoot)
			{
				try
				{
					if (!closed)
					{
						Flush();
						OnClose();
					}
				}
				catch 
				{
				}
				// closed is set even if Flush or OnClose threw, so a later Close or the finalizer
				// does no further work.
				this.closed = true;
			}
		}

		public virtual void OnClose()
		{
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps a remoted instance alive indefinitely.
			return null;
		}

		protected virtual string InitializeData
		{
			get
			{
				return null;
			}
		}


		private void WriterThreadMethod()
		{
			while (true)
			{
				TraceMessage message = null;
				lock (messageQueue.SyncRoot)
				{
					// Waits only when the queue is empty, relying on a Pulse from Write or from
					// turning QueueMessages off; this thread is the only consumer.
					if (messageQueue.Count <= 0)
					{
						System.Threading.Monitor.Wait(messageQueue.SyncRoot);
					}
					message = messageQueue.Dequeue() as TraceMessage;
					if (message == null)
					{
						break;
					}
				}
				// WriteIntern runs outside the queue lock, so producers can keep enqueuing while
				// subscribers handle a message.
				this.WriteIntern(message);
			}
		}

		public TraceLevel Threshold
		{
			get { return this.threshold; }
			set { this.threshold = value; }
		}

	}
}
