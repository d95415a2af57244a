using System;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;


namespace DrabeTix.Art.Kernel
{
	public partial class InvertedIndex : IInvertedIndex
	{
		/// <summary>
		/// InvertedIndex wraps the native index and base-method pointers. CheckDisposed rejects use
		/// after Dispose.
		/// </summary>
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "InvertedIndex", "Some function was called on an already disposed object" );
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
		/// The pointers are stored without a null check or a copy, so the native objects must
		/// outlive this wrapper.
		/// </summary>
		public unsafe InvertedIndex(KernelUnmanaged.IInvertedIndex* _pIKernelInvertedIndex, IBaseMethods* _kernelBaseMethods)
		{
			pIKernelInvertedIndex = _pIKernelInvertedIndex;
			kernelBaseMethods = _kernelBaseMethods;
		}

		#region PublicFunctions
		#endregion	

		private unsafe KernelUnmanaged.IInvertedIndex* pIKernelInvertedIndex;

		private unsafe IBaseMethods* kernelBaseMethods;
	}
}
