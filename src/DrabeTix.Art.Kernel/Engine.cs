using System;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;
using DrabeTix.Art.KernelUnmanaged.XML;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Kernel
{
	public partial class Engine : IDisposable, IEngine
	{
		/// <summary>
		/// This constructor is private; instances come only from the factory methods.
		/// </summary>
		private unsafe Engine( KernelUnmanaged.IEngine* pKernelEngine )
		{
			this.pKernelEngine = pKernelEngine;
		}

		#region Factory
		/// <summary>
		/// Wraps a new native engine from create(). CreateEngineMemtest does the same with
		/// createMemtest().
		/// </summary>
		public static unsafe IEngine CreateEngine()
		{
			return new Engine( create() );
		}

		public static unsafe IEngine CreateEngineMemtest()
		{
			return new Engine( createMemtest() );
		}
		#endregion

		#region IDisposable
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "Engine", "Some function was called on an already disposed object" );
		}

		/// <summary>
		/// Only a direct Dispose call runs SafeDispose. A false disposing argument does nothing
		/// here.
		/// </summary>
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing ) // Generic dispose (not finalize)
			{
				// Make call to managed cleanup, which will call Dispose() on held managed resources.
				SafeDispose();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			// Suppressing finalization keeps a finalizer in a subclass from running cleanup a
			// second time.
			GC.SuppressFinalize( this ); // Use SupressFinalize in case a subclass implements a finalizer.
		}
		#endregion

		private unsafe KernelUnmanaged.IEngine* pKernelEngine;
	}
}
