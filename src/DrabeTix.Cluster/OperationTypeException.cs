/*
 * Declares a serializable ApplicationException subtype with the usual constructor set: no
 * arguments, a message only, or a message plus an inner exception.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;


namespace DrabeTix.Cluster
{
    [Serializable]
    public class OperationTypeException : ApplicationException
    {
        /// <summary>
        /// With no message given, the base class supplies its default text.
        /// </summary>
        public OperationTypeException()
            : base()
        {
        }

        public OperationTypeException(string message)
            : base(message)
        {
        }

        public OperationTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization uses this constructor to restore the exception from stored data.
        /// </summary>
        protected OperationTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
