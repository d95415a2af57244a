using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;

namespace XImagingDiag {
    /// <summary>
    /// 	Represents a controller object, managing a custom private heap for various memory-related exceptions diagnostics.
    /// </summary>
    public partial class MemorySpoiler : IDisposable {
        private unsafe void** m_apCustomHeap;

        /// <summary>
        /// 	Points out to where the custom heap has been initially allocated. Used at the moment solely during releasing.
        /// </summary>
        private unsafe void** m_apBlockers1_start;

        /// <summary>
        /// 	Points out to where the custom heap has been initially allocated + its compiled size. Used at the
        /// 	moment solely during releasing.
        /// </summary>
        private unsafe void** m_apBlockers1_end;

        /// <summary>
        /// 	Points out to the completely prepared and compiled custom heap. It has been fragmented accordingly
        ///		to the client request.
        /// </summary>
        private unsafe void** m_apBlockers2_complete;

        /// <summary>
        /// 	Stores the current size of the custom process heap, in bytes.
        /// </summary>
        private int m_iCustomHeapSize;

        /// <summary>
        /// 	Contains the size of a single fragment which has been prepared for client-specific needs (0 - 100%).
        /// </summary>
        private int m_iBlockerSize;

        /// <summary>
        /// 	Specifies a lower limit in megabytes for the process heap ("heap ceiling" in developer terms).
        /// </summary>
        public static int iHeapMin = 1;

        /// <summary>
        /// 	Specifies an upper limit in megabytes for the process heap ("heap ceiling" in developer terms).
        /// </summary>
        public static int iHeapMax = 1900;

        /// <summary>
        /// 	Specifies a lower limit for a single memory block size craeted and used by this class ("fragment size"
        /// 	in developer terms). This value is in percent and will be normalized based on
        /// 		<see cref="iFragmentDefault"/> value.
        /// </summary>
        public static int iFragmentMin = 10;

        /// <summary>
        /// 	Specifies an upper limit for a single memory block size craeted and used by this class ("fragment size"
        /// 	in developer terms). This value is in percent and will be normalized based on
        /// 		<see cref="iFragmentDefault"/> value.
        /// </summary>
        public static int iFragmentMax = 300;

        /// <summary>
        /// 	Specifies a default value for a single memory block size craeted and used by this class ("fragment
        /// 	size" in developer terms). This value is in percent.
        /// </summary>
        public static int iFragmentDefault = 40; 

        /// <summary>
        /// 	Flag to specify whether the current object has been disposed, or not.
        /// </summary>
        private bool m_bDisposed = false;

        /// <summary>
        /// 	Defines behavior for the memory spoiler. <see langword="enum"/>
        /// </summary>
        public enum eSpoilMode : int {
            /// <summary>
            /// 	Demonstrates that the spoiler is disabled and no action is taken.
            /// </summary>
            mDisabled = 0, 
            /// <summary>
            /// 	Demonstrates that the spoiler has been applied via the application menu.
            /// </summary>
            mViaAppMenu = 1, 
            /// <summary>
            /// 	Demonstrates that the spoiler has been applied on the application startup via specific Registry key.
            /// </summary>
            mOnStartup = 2
        }

        /// <summary>
        /// 	Invokes the memory spoiling process.
        /// </summary>
        public void Run() {
            // The literal 40 equals the initial iFragmentDefault, but changing that field does not
            // change this call.
            Run(40);
        }

        /// <summary>
        /// Public IDisposable entry, routed through ReleaseAll so managed and unmanaged parts are
        /// released together.
        /// </summary>
        public void Dispose() 
		{
            ReleaseAll();
        }

        private void ReleaseAll() 
		{
            InternalDispose(true);
            // Reached only if InternalDispose returns normally, so a throwing release leaves
            // finalization registered.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes false, the pattern's flag meaning managed members must not be touched, as on a
        /// finalizer thread.
        /// </summary>
        private void ReleaseUnmanaged() 
		{
            InternalDispose(false);
        }

        /// <summary>
        /// Lets corrupted-state exceptions such as access violations reach this method's handlers,
        /// which .NET Framework 4.8 otherwise withholds; the bool is marshaled as one byte.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
            // True means an explicit Dispose call; false means the finalization path.
            if (disposing) 
			{
                InternalDispose(true);
                GC.SuppressFinalize(this);
            }
            else 
			{
                // No SuppressFinalize here, since this branch serves the finalization path itself.
                InternalDispose(false);
            }
        }
    }
}
