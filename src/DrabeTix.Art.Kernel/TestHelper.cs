using System;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;


namespace DrabeTix.Art.Kernel
{
	public partial class TestHelper : ITestHelper
	{
		/// <summary>
		/// TestHelper wraps native test hooks. Disposed instances throw from CheckDisposed.
		/// </summary>
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "TestHelper", "Some function was called on an already disposed object" );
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
		/// The pointers are kept without a copy, so they must stay valid until this wrapper is
		/// disposed.
		/// </summary>
		public unsafe TestHelper(KernelUnmanaged.ITestHelper* _aIKernelTestHelper, IBaseMethods* _kernelBaseMethods)
		{
			aIKernelTestHelper = _aIKernelTestHelper;
			kernelBaseMethods = _kernelBaseMethods;
		}

		private unsafe KernelUnmanaged.ITestHelper* aIKernelTestHelper;
		private unsafe IBaseMethods* kernelBaseMethods;

	}
}
