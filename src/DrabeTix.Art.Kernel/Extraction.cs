using System;
using System.Collections;
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;
using DrabeTix.Art.KernelUnmanaged.XML;
using DrabeTix.Data.Xml;


namespace DrabeTix.Art.Kernel
{
	public partial class Extraction : IExtraction
	{
		private bool disposed = false;
		protected void CheckDisposed()
		{
			if( disposed )
				throw new ObjectDisposedException( "Extraction", "Some function was called on an already disposed object" );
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
		/// These static tables are shared by every Extraction instance. Reads and writes should go
		/// through the synchronized wrapper, since threads may reach them at the same time.
		/// </summary>
		static Hashtable hashtable = new Hashtable();
		static Hashtable synchronizedHashtable = Hashtable.Synchronized( hashtable );

		/// <summary>
		/// Both native pointers are stored without checks; neither may be null when methods use
		/// them.
		/// </summary>
		public unsafe Extraction( KernelUnmanaged.IExtraction* _aIKernelExtraction, IBaseMethods* _kernelBaseMethods )
		{
			aIKernelExtraction = _aIKernelExtraction;
			kernelBaseMethods = _kernelBaseMethods;
		}

		private unsafe KernelUnmanaged.IExtraction* aIKernelExtraction;
		private unsafe IBaseMethods* kernelBaseMethods;

		private unsafe IQueryDocumentXml* kernelQueryDocument;

		/// <summary>
		/// This is a static counter shared by all instances and has no locking of its own.
		/// </summary>
		static int hintCounter = 0;
	}

}
