/*
 * Forwards trace messages from native code to a managed callback. Each instance wraps an unmanaged
 * tracing pointer and takes an integer hint from a static counter. The static
 * CallManagedTraceCallback finds the instance by hint in a shared synchronized table and invokes
 * its callback.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;

namespace DrabeTix.Art.Kernel
{
	public partial class Tracing : ITracing
	{
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "Tracing", "Some function was called on an already disposed object" );
		}

		static Hashtable hashtable = new Hashtable();
		static Hashtable synchronizedHashtable = Hashtable.Synchronized( hashtable );

		//
		// Destructor and dispose functionality
		//
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				// Make call to managed cleanup, which will call Dispose() on held managed resources.
				SafeDispose();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this ); // Use SupressFinalize in case a subclass
			// of this type implements a finalizer.
		}

		public unsafe Tracing(KernelUnmanaged.ITracing* _aIKernelTracing)
		{
			aIKernelTracing = _aIKernelTracing;
			traceCallback = null;

			// The hint is the counter's value before the increment, so the first instance gets 0
			// and the second gets 1.
			currentHint = hintCounter;
			++hintCounter;
		}

		// Called from native code
		public static unsafe void CallManagedTraceCallback(int hint, int level, char* message, char* source, int line, char* method, char* category)
		{
			// The hint must already map to a Tracing in the shared table, or an
			// ArgumentOutOfRangeException is thrown.
			Tracing tracing = synchronizedHashtable[hint] as Tracing;
			if( tracing == null ) {
				var sb = new System.Text.StringBuilder("hintHint '");
				sb.Append(hint);
				sb.Append(" 'does not map to an engine");
				throw new System.ArgumentOutOfRangeException(sb.ToString());
			}
			// With no callback set, the message is dropped quietly; the native strings are only
			// read into managed strings when a callback exists.
			if( tracing.traceCallback != null ) {
				tracing.traceCallback(level, new string(message), new string(source), line, new string(method), new string(category));
			}
		}


		private unsafe KernelUnmanaged.ITracing* aIKernelTracing;
		private TraceCallback traceCallback;

		private int currentHint;

		static int hintCounter = 0;
	}
}
