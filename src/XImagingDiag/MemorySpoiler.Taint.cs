namespace XImagingDiag {
    /// <summary>
    /// 	The address space tainting that the scan stock calls on 32-bit processes before it maps its storage
    /// 	files, so that the files' mappings do not take the large free blocks that images need.
    /// </summary>
    public partial class MemorySpoiler {
        /// <summary>
        /// 	Fragments the virtual address space in blocks of iSizeMB megabytes (flushing mode).
        /// </summary>
        public void TaintVASx86(int iSizeMB) {
            Run(iSizeMB);
        }

        /// <summary>
        /// 	Fragments the address space below 2 GB, where the heap grows, in blocks of iSizeMB megabytes.
        /// </summary>
        public void TaintLower2GB(int iSizeMB) {
            int iHeapMaxStored = iHeapMax;
            iHeapMax = System.Math.Min(iHeapMax, 2048);
            try {
                Run(iSizeMB);
            }
            finally {
                iHeapMax = iHeapMaxStored;
            }
        }
    }
}
