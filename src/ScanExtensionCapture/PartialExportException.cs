using System;

namespace Nordaza.Scan.Extension.Capture
{
    /// <summary>
    /// Custom exception for partial export errors
    /// </summary>
    class PartialExportException : Exception
    {
        /// <summary>
        /// The cause is kept as InnerException, so the original failure stays reportable.
        /// </summary>
        public PartialExportException(string info, Exception ex) : base(info, ex)
        {
        }
    }
}
