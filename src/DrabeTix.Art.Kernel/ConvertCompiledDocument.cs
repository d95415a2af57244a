using System;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;


namespace DrabeTix.Art.Kernel
{
	public partial class ConvertCompiledDocument : IConvertCompiledDocument
	{
		/// <summary>
		/// This wrapper keeps a raw native pointer. CheckDisposed guards calls once SafeDispose has
		/// run.
		/// </summary>
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "ConvertCompiledDocument", "Some function was called on an already disposed object" );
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
		/// The pointer is stored as it is, with no copy or ownership transfer shown here; the
		/// native object must stay alive while this wrapper is used.
		/// </summary>
		public unsafe ConvertCompiledDocument(KernelUnmanaged.IConvertCompiledDocument* _aIKernelConvertCompiledDocument)
		{
			aIKernelConvertCompiledDocument = _aIKernelConvertCompiledDocument;
		}

		private unsafe KernelUnmanaged.IConvertCompiledDocument* aIKernelConvertCompiledDocument;
	}
}
