/*
 * A named node in the tracer tree that filters messages by level and passes them to its own
 * listeners and, while Additivity holds, to its ancestors' listeners. Setting Name resolves the
 * parent through TraceManager.GetTracer on the dotted prefix, so the tree builds itself as tracers
 * are created. Level is inherited from the parent until set explicitly, which the isLevelNull flag
 * tracks. Every Write* overload funnels into WriteLevel, which builds a TraceMessage stamped with
 * the tracer's name and hands it to Write. Failures while closing listeners go through the static
 * Warning methods to tracing.log under TraceManager.RootPath, guarded against re-entry.
 */
using System;
using System.Security;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	///  Tracing session class to manage the message.
	/// </summary>
	public class Tracer : ITrace
	{
  		private string name;
		/// <summary>
		/// Holds only this tracer's own listeners; inherited output comes through the parent chain
		/// in Write.
		/// </summary>
		private TraceListenerCollection listeners = new TraceListenerCollection();
		/// <summary>
		/// Null for root; set for every other tracer by the Name setter.
		/// </summary>
		private ITrace parent;
		private bool additivity = true;
		private TraceLevel level = TraceLevel.Info;
		/// <summary>
		/// True means the level is inherited. The Level setter clears it and
		/// TraceManager.ResetConfiguration sets it again, which is why it is internal.
		/// </summary>
		internal bool isLevelNull = true;
		/// <summary>
		/// Only root ends the Level inheritance chain; only the two-argument constructor sets this
		/// flag.
		/// </summary>
		private bool isRootTracer;
        /// <summary>
        /// Static and shared by every tracer and thread; it stops Warning from running again while
        /// a warning is being written.
        /// </summary>
        private static bool warningRecursive;
		/// <summary>
		/// The default Trace Level for all Tracers.
		/// </summary>
		public const TraceLevel DefaultLevel = TraceLevel.Info;

		internal Tracer()
		{
		}

		/// <summary>
		/// Any flag other than true throws, so this constructor only ever builds a root.
		/// </summary>
		internal Tracer( TraceLevel level, bool isRoot ) 
		{
			if (!isRoot)
			{
				throw new Exception("Initializing tracer failed, no name specified and not root tracer.");
			}
			isRootTracer = true;
			// Goes through the Level setter, so isLevelNull becomes false for root.
			Level = level;
		}

		internal Tracer( string name ) 
		{
			// Assigns through the property rather than the field, which is what links the parent.
			Name = name;
		}

		#region Properties

		/// <summary>
		/// The name of the tracer for ITrace.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
				// Root keeps no parent.
				if (this == TraceManager.RootTracer)
				{
					return;
				}
				// Example: "a.b.c" has its last dot at 3, so the parent is "a.b", which in turn
				// resolves "a", whose parent is root. A name without dots links straight to root,
				// and a name like ".x" gives an empty prefix, which GetTracer also maps to root.
				int pos = name.LastIndexOf('.');
				if (pos >=0 )
				{
					parent = (Tracer)TraceManager.GetTracer(name.Substring(0, pos));
				}
				else
				{
					parent = TraceManager.RootTracer;
				}
			}
		}

		/// <summary>
		/// Gets or sets the tracer <see cref="TraceLevel"/>.
		/// </summary>
		public TraceLevel Level
		{
			get
			{
				// Walks up recursively to the nearest ancestor with an explicit level, or to root.
				// Example: root at Fine, "a" unset and "a.b" at Error give Error for an unset
				// "a.b.c" and Fine for "a.x".
				if (isLevelNull && !isRootTracer)
				{
					return ((Tracer)parent).Level;
				}
				else
				{
					return level;
				}
			}
			set
			{
				level = value;
				isLevelNull = false;
			}
		}

		/// <summary>
		/// Gets or sets if the tracer shall invoke the TraceListener's of the parent tracer.
		/// </summary>
		public bool Additivity
		{
			get
			{
				return additivity;
			}
			// Additivity only affects forwarding in Write, not Level inheritance.
			set
			{
				additivity = value;
			}
		}

		/// <summary>
		/// Check if Finest is enabled.
		/// </summary>
		public bool IsFinestEnabled
		{
			// A level counts as enabled when the tracer's effective Level is numerically at least
			// that level's value; WriteLevel applies the same test.
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Finest); }
		}
		/// <summary>
		/// Check if Finer is enabled.
		/// </summary>
		public bool IsFinerEnabled
		{
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Finer); }
		}
		/// <summary>
		/// Check if Fine is enabled.
		/// </summary>
		public bool IsFineEnabled
		{
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Fine); }
		}
		/// <summary>
		/// Check if Info is enabled.
		/// </summary>
		public bool IsInfoEnabled
		{
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Info); }
		}
		/// <summary>
		/// Check if Warning is enabled.
		/// </summary>
		public bool IsWarningEnabled
		{
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Warning); }
		}
		/// <summary>
		/// Check if Error is enabled.
		/// </summary>
		public bool IsErrorEnabled
		{
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Error); }
		}
		/// <summary>
		/// Check if Fatal is enabled.
		/// </summary>
		public bool IsFatalEnabled
		{
			get { return Convert.ToInt32(Level) >= Convert.ToInt32(TraceLevel.Fatal); }
		}
		#endregion

		#region ITracer Methods

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Finest.
		/// </summary>
		/// <param name="message">The message to write.</param> <remarks>You need to test if <see cref="IsFinestEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFinest( object message )
		{
			// Every Write* overload passes event id 0 unless one is given, with the exception, if
			// any, as details.
			WriteLevel( TraceLevel.Finest, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Finest.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsFinestEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFinest( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Finest, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Finest.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsFinestEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFinest( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Finest, eventId, message, ex);
		}


		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Finer.
		/// </summary>
		/// <param name="message">The message to write.</param> 
		/// <remarks>You need to test if <see cref="IsFinerEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFiner( object message )
		{
			WriteLevel( TraceLevel.Finer, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Finer.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsFinerEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFiner( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Finer, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Finer.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsFinerEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFiner( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Finer, eventId, message, ex);
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Fine.
		/// </summary>
		/// <param name="message">The message to write.</param> <remarks>You need to test if <see cref="IsFineEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFine( object message )
		{
			WriteLevel( TraceLevel.Fine, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Fine.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsFineEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFine( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Fine, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Fine.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsFineEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFine( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Fine, eventId, message, ex);
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Info.
		/// </summary>
		/// <param name="message">The message to write.</param> <remarks>You need to test if <see cref="IsInfoEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteInfo( object message )
		{
			WriteLevel( TraceLevel.Info, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Info.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsInfoEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteInfo( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Info, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Info.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsInfoEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteInfo( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Info, eventId, message, ex);
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Warning.
		/// </summary>
		/// <param name="message">The message to write.</param> <remarks>You need to test if <see cref="IsWarningEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteWarning( object message )
		{
			WriteLevel( TraceLevel.Warning, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Warning.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsWarningEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteWarning( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Warning, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Warning.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsWarningEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteWarning( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Warning, eventId, message, ex);
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Error.
		/// </summary>
		/// <param name="message">The message to write.</param> <remarks>You need to test if <see cref="IsErrorEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteError( object message )
		{
			WriteLevel( TraceLevel.Error, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Error.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsErrorEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteError( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Error, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Error.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsErrorEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteError( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Error, eventId, message, ex);
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Fatal.
		/// </summary>
		/// <param name="message">The message to write.</param> <remarks>You need to test if <see cref="IsFatalEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFatal( object message )
		{
			WriteLevel( TraceLevel.Fatal, 0, message, null );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Fatal.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <remarks>You need to test if <see cref="IsFatalEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFatal( object message, Exception ex )
		{
			WriteLevel( TraceLevel.Fatal, 0, message, ex );
		}

		/// <summary>
		/// Writes a message with <see cref="TraceLevel"/> Fatal.
		/// </summary>
		/// <param name="message">The message to write.</param>
		/// <param name="ex">The exception.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <remarks>You need to test if <see cref="IsFatalEnabled"/> is true to avoid unnecessary garbage collection.</remarks>
		public void WriteFatal( object message, Exception ex, int eventId )
		{
			WriteLevel(TraceLevel.Fatal, eventId, message, ex);
		}

		#endregion

		/// <summary>
		/// Writes the Messages to the registered TraceListeners.
		/// </summary>
		/// <param name="level">The <see cref="TraceLevel"/> for the message.</param>
		/// <param name="eventId">The resource id for the message.</param>
		/// <param name="message">The message to write.</param>
		/// <param name="details">The details to write.</param>
		internal void WriteLevel(TraceLevel level, int eventId, object message, object details)
		{
			// The test uses this tracer's effective, possibly inherited, Level. Ancestors do not
			// test again when the message is passed up, so their listeners get it even under a
			// stricter ancestor level.
			if (Convert.ToInt32(Level) >= Convert.ToInt32(level))
			{
				TraceMessage tm = null;
				// An exception passed as the message, with no details, becomes its Message text,
				// and the exception itself becomes the details.
				if((message is Exception) && (details==null))
				{
					Exception ex = message as Exception;
					// The cast maps by numeric value, so each TraceLevel becomes the TraceType
					// with the same number; timestamps use local time.
					tm = new TraceMessage((TraceType)level, DateTime.Now, name, eventId, ex.Message, ex);
				}
				else
				{
					tm = new TraceMessage((TraceType)level, DateTime.Now, name, eventId, message, details);
				}
				Write( tm );
			}
		}

		/// <summary>
		/// Returns the list of TraceListeners for this Tracer.
		/// </summary>
		/// <returns>The list of TraceListeners for this Tracer.</returns>
		public TraceListenerCollection Listeners
		{
			get
			{
				// Returns the live collection, so listeners added or removed through it affect
				// Write at once.
				return this.listeners;
			}
		}


		internal void Write( TraceMessage message )
		{
			// The parent writes first, so ancestors' listeners get the message before this
			// tracer's own. The chain continues while each tracer has additivity on and stops at
			// root, whose parent is null. Every listener receives the same message instance.
			if (additivity && (parent !=null))
			{
				((Tracer)parent).Write(message);
			}
			// The lock is held while each listener writes; a listener that throws stops the rest
			// and the exception reaches the caller.
			lock (listeners.SyncRoot)
			{
				foreach (TraceListener t in listeners)
				{
					t.Write(message);
				}
			}
		}


		/// <summary>
		/// Closes all configured TraceListeners.
		/// </summary>
		internal void RemoveAllTraceListeners()
		{
			lock (listeners.SyncRoot)
			{
				// Protected listeners are kept. Example: for [A, B(protected), C], A is removed at
				// 0 and i steps back to 0, B is kept at 0, then C is removed at 1, leaving [B].
				// Without i-- the element shifted into slot i would be skipped.
				for (int i = 0; i < listeners.Count; i++)
				{
					TraceListener t = listeners[i];
					if (!t.Protected)
					{
						try
						{
							// A Close failure is logged and the listener is still removed.
							t.Close();
						}
						catch (Exception e)
						{
							Warning(e.Message, e);
						}
						listeners.RemoveAt(i);
						i--;
					}
				}
			}
		}


		/// <summary>
		/// Writes a message for a given exception to a text file.
		/// </summary>
		/// <param name="message">The message to be output.</param>
		/// <param name="ex">The given exception.</param>
		internal static void Warning(object message, Exception ex)
		{
			// If writing the warning leads back into Warning, the inner call returns at once
			// instead of recursing.
			if (warningRecursive)
			{
				return;
			}
			warningRecursive = true;
			try
			{
				// Opens a new file listener for each call, writes one line to tracing.log under
				// TraceManager.RootPath and closes it straight away.
				FileTraceListener tl = new FileTraceListener(System.IO.Path.Combine(TraceManager.RootPath, "tracing.log"), true);
				tl.WriteLine(new TraceMessage(TraceType.Warning, DateTime.Now, "tracing", message.ToString(), ex.ToString()));
				tl.Close();
			}
			catch
			{
			}
			// Cleared after the try/catch, so warnings work again even after a failed write.
			warningRecursive = false;
		}

		/// <summary>
		/// Writes a message to a text file.
		/// </summary>
		/// <param name="message">The message to be output.</param>
		internal static void Warning(object message)
		{
			if (warningRecursive)
			{
				return;
			}
            warningRecursive = true;
            try
            {
                FileTraceListener tl = new FileTraceListener(System.IO.Path.Combine(TraceManager.RootPath, "tracing.log"), true);
                // No details are given, so the resulting message's Details is null.
                tl.WriteLine(new TraceMessage(TraceType.Warning, DateTime.Now, "tracing", message.ToString(), null));
                tl.Close();
            }
            catch
            {
            }
            warningRecursive = false;
        }
    }
}
