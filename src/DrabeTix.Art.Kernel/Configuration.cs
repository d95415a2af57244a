using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Kernel
{
	public partial class Configuration : Xml.IConfiguration
	{
		/// <summary>
		/// Configuration holds a raw native interface pointer. Methods should call CheckDisposed
		/// before using it.
		/// </summary>
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "Configuration", "Some function was called on an already disposed object" );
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
		/// The pointer is stored without a copy, so the native object must outlive this wrapper.
		/// </summary>
		public unsafe Configuration(KernelUnmanaged.XML.IConfiguration* _pIKernelConfiguration)
		{
			pIKernelConfiguration = _pIKernelConfiguration;
		}

		private unsafe KernelUnmanaged.XML.IConfiguration* pIKernelConfiguration;
	}
}
