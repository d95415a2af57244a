using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace XImagingDiag {
    /// <summary>
    /// 	The heap part of the memory spoiler: the custom heap that wastes memory, and the blockers that
    /// 	fragment what is left so that no free block is larger than the fragment size (in megabytes, as
    /// 	the scan application passes it).
    /// </summary>
    public partial class MemorySpoiler {
        private const int iMegabyte = 1024 * 1024;

        /// <summary>
        /// 	Creates the spoiler without wasting memory; only Run fragments the heap.
        /// </summary>
        public MemorySpoiler() : this(0) {
        }

        /// <summary>
        /// 	Creates the spoiler and takes iCustomHeapWaste megabytes from the process heap, writing every
        /// 	page so that the memory is really committed.
        /// </summary>
        public unsafe MemorySpoiler(int iCustomHeapWaste) {
            m_iCustomHeapSize = iCustomHeapWaste * iMegabyte;
            if (m_iCustomHeapSize > 0) {
                m_apCustomHeap = (void**)Marshal.AllocHGlobal(m_iCustomHeapSize);
                byte* pPage = (byte*)m_apCustomHeap;
                for (int i = 0; i < m_iCustomHeapSize; i += 4096)
                    pPage[i] = 0xCD;
            }
        }

        /// <summary>
        /// 	Fills the heap up to iHeapMax megabytes with blocks of iFragmentSize megabytes (iFragmentDefault
        /// 	when out of range) and frees every second one, so the free memory is cut into holes of at most
        /// 	that size between the blocks that stay.
        /// </summary>
        public unsafe void Run(int iFragmentSize) {
            if (m_apBlockers1_start != null)
                return;
            if (iFragmentSize < iFragmentMin || iFragmentSize > iFragmentMax)
                iFragmentSize = iFragmentDefault;
            m_iBlockerSize = iFragmentSize * iMegabyte;
            int iCount = Math.Max(1, iHeapMax / iFragmentSize);
            m_apBlockers1_start = (void**)Marshal.AllocHGlobal(iCount * IntPtr.Size);
            m_apBlockers1_end = m_apBlockers1_start;
            try {
                while (m_apBlockers1_end < m_apBlockers1_start + iCount) {
                    *m_apBlockers1_end = (void*)Marshal.AllocHGlobal(m_iBlockerSize);
                    m_apBlockers1_end++;
                }
            }
            catch (OutOfMemoryException) {
                // the heap is full: the blocks so far are the blockers
            }
            for (void** pBlock = m_apBlockers1_start; pBlock < m_apBlockers1_end; pBlock += 2) {
                Marshal.FreeHGlobal((IntPtr)(*pBlock));
                *pBlock = null;
            }
            m_apBlockers2_complete = m_apBlockers1_start;
        }

        /// <summary>
        /// 	Traces the wasted heap and the blockers that are held.
        /// </summary>
        public unsafe void Info() {
            long lBlockers = m_apBlockers1_end - m_apBlockers1_start;
            Trace.WriteLine(String.Format("MemorySpoiler - custom heap {0} MB, {1} blockers of {2} MB held", m_iCustomHeapSize / iMegabyte, lBlockers / 2, m_iBlockerSize / iMegabyte), "4.LOGSEV");
        }

        ~MemorySpoiler() {
            ReleaseUnmanaged();
        }

        /// <summary>
        /// 	Frees the custom heap and the blockers; the memory is all unmanaged, so both paths free it.
        /// </summary>
        private unsafe void InternalDispose(bool disposing) {
            if (m_bDisposed)
                return;
            if (m_apCustomHeap != null)
                Marshal.FreeHGlobal((IntPtr)m_apCustomHeap);
            m_apCustomHeap = null;
            if (m_apBlockers1_start != null) {
                for (void** pBlock = m_apBlockers1_start; pBlock < m_apBlockers1_end; pBlock++)
                    if (*pBlock != null)
                        Marshal.FreeHGlobal((IntPtr)(*pBlock));
                Marshal.FreeHGlobal((IntPtr)m_apBlockers1_start);
            }
            m_apBlockers1_start = m_apBlockers1_end = m_apBlockers2_complete = null;
            m_bDisposed = true;
        }
    }
}
