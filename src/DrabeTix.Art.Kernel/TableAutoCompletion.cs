using System;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;


namespace DrabeTix.Art.Kernel
{
	public partial class TableAutoCompletion : ITableAutoCompletion
	{
		/// <summary>
		/// TableAutoCompletion holds native pointers. Every public call should run CheckDisposed
		/// first.
		/// </summary>
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "TableAutoCompletion", "Some function was called on an already disposed object" );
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
		/// Both pointers are stored as given, with no null check; the native objects must stay
		/// alive while this wrapper is in use.
		/// </summary>
		public unsafe TableAutoCompletion(KernelUnmanaged.ITableAutoCompletion* _pIKernelTableAutoCompletion, IBaseMethods* _kernelBaseMethods)
		{
			pIKernelTableAutoCompletion = _pIKernelTableAutoCompletion;
			kernelBaseMethods = _kernelBaseMethods;
		}

		private unsafe KernelUnmanaged.ITableAutoCompletion* pIKernelTableAutoCompletion;
		private unsafe IBaseMethods* kernelBaseMethods;
	}
}
