using System;
using System.Diagnostics;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	///		Trace listener describing a TraceListener targeting the Console output or error stream.
	/// </summary>
	public class ConsoleTraceListener : TraceListener
	{
		/// <summary>
		///		The instance of the wrapped <code>TextWriterTraceListener</code>.
		/// </summary>
		protected TextWriterTraceListener textWriterTraceListener;

		/// <summary>
		///		Whether this ConsoleTraceListener writes to the error stream instead of the output stream.
		/// </summary>
		private bool writeToErrorStream;

		/// <summary>
		///		The output target of the console: CONSOLE_OUT
		/// </summary>
		public const string CONSOLE_OUT = "Console.Out";
		
		/// <summary>
		///		The output target of the console: CONSOLE_ERROR
		/// </summary>
		public const string CONSOLE_ERROR = "Console.Error";

		/// <summary>
		///		Construct a ConsoleTraceListener.
		/// </summary>
		public ConsoleTraceListener() {}

		/// <summary>
		///		Construct a ConsoleTraceListener descriping console output.
		/// </summary>
		/// <param name="target">The output target of the console: CONSOLE_OUT or CONSOLE_ERROR.</param>
		public ConsoleTraceListener(string target)
		{
			if(target==CONSOLE_ERROR)
				writeToErrorStream = true;
		}

		/// <summary>
		///		Constructs a ConsoleTraceListener with the specified <see cref="ITraceFormatter"/>.
		/// </summary>
		/// <param name="formatter">The trace formatter being applied.</param>
		public ConsoleTraceListener(ITraceFormatter formatter)
		{
			this.formatter = formatter;
		}

		/// <summary>
		///		Constructs a ConsoleTraceListener with the specified <see cref="ITraceFormatter"/>.
		/// </summary>
		public ConsoleTraceListener(ITraceFormatter formatter, string target)
		{
			this.formatter = formatter;
			if(target==CONSOLE_ERROR)
				writeToErrorStream = true;
		}

		/// <summary>
		///		The output target of the console. CONSOLE_OUT or CONSOLE_ERROR.
		/// </summary>
		public string Target
		{
			get
			{
				if(!writeToErrorStream)
					return CONSOLE_OUT;
				else
					return CONSOLE_ERROR;
			}
			set
			{
				// Any value other than CONSOLE_ERROR, including null or a differently cased
				// string, selects the output stream.
				writeToErrorStream = value==CONSOLE_ERROR ? true : false;
			}
		}

		/// <summary>
		///		Writes the message to the console.
		/// </summary>
		/// <param name="traceMessage">The trace message to write.</param>
		protected override void WriteIntern(TraceMessage traceMessage)
		{
			// The lock serializes writes, and the closed test drops any message that arrives after
			// the listener was closed.
			lock(this.SyncRoot)
			{
				if(closed)
					return;

				// Any failure is swallowed so that tracing never throws into the code being
				// traced.
				try
				{
					// The wrapper is made on first write, so it binds whichever console stream is
					// selected at that moment; changing Target afterwards does not redirect it.
					if(textWriterTraceListener==null)
						textWriterTraceListener = new TextWriterTraceListener
							(writeToErrorStream ? Console.Error : Console.Out); 
					textWriterTraceListener.WriteLine(GetFormattedTraceMessage(traceMessage));

					// The base call runs only after the line was written and is skipped if writing
					// threw.
					base.WriteIntern(traceMessage);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		///		Closes the output to <code>Console</code>.
		/// </summary>
		public override void OnClose()
		{
			lock(this.SyncRoot)
			{
				if(textWriterTraceListener!=null)
					textWriterTraceListener.Flush();
			}
		}
		
		/// <summary>
		///		Flush.
		/// </summary>
		public override void Flush()
		{
			try
			{
				lock(this.SyncRoot)
				{
					// Before the first write the wrapper is null; the catch turns that into a
					// no-op.
					textWriterTraceListener.Flush();
				}
			}
			catch{}
		}
	}
}
