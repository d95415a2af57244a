using System;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;
using DrabeTix.Art.KernelUnmanaged.XML;
using DrabeTix.Data.Xml;


namespace DrabeTix.Art.Kernel
{
	public partial class Parameters : IParameters
	{
		/// <summary>
		/// Parameters wraps a native parameter interface. Use after disposal throws
		/// ObjectDisposedException through CheckDisposed.
		/// </summary>
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "Parameters", "Some function was called on an already disposed object" );
		}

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

		/// <summary>
		/// The native pointer is kept as given; the caller keeps it valid for the lifetime of the
		/// wrapper.
		/// </summary>
		public unsafe Parameters( KernelUnmanaged.IParameters* _aIKernelParameters )
		{
			aIKernelParameters = _aIKernelParameters;
		}

		private unsafe KernelUnmanaged.IParameters* aIKernelParameters;
	}
}
