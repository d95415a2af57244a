/*
 * Defines a serializable exception for hot folder errors, whose constructors each pass their
 * arguments unchanged to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Represents errors that occur during operations on the HotFolder
    /// </summary>
    [Serializable]
    public class HotFolderException : Exception
    {
        public HotFolderException() : base() { }

        public HotFolderException(string message) : base(message) { }

        /// <summary>
        /// Lets serialization rebuild the exception from stored data; derived classes can call it.
        /// </summary>
        protected HotFolderException(SerializationInfo sInfo, StreamingContext sContext) : base(sInfo, sContext) { }

        /// <summary>
        /// Keeps the underlying exception as the cause.
        /// </summary>
        public HotFolderException(string message, Exception innerException) : base(message, innerException) { }
    }
}
