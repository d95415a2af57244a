/*
 * Declares a serializable ApplicationException subtype, built from a message and optionally an
 * inner exception that keeps the underlying cause.
 */
using System;
using System.Runtime.Serialization;


namespace DrabeTix.Cluster
{
    [Serializable]
    public class OperationProxyTimeoutException : ApplicationException
    {
        public OperationProxyTimeoutException(string message)
            : base(message)
        {
        }

        public OperationProxyTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization uses this constructor to rebuild the exception from stored data.
        /// </summary>
        protected OperationProxyTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
