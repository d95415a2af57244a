using System;
using System.Runtime.Serialization;

namespace Nordaza.Scan.Export
{
    /// <summary>
    /// The exception that is thrown when an operation is aborted.
    /// </summary>
    [Serializable]
    public class OperationAbortedException : ApplicationException
    {
		#region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Nordaza.Scan.Export.OperationAbortedException"/> class.
        /// </summary>
        public OperationAbortedException()
		{
			// Every constructor sets the same HResult so callers can recognise an abort by code.
			HResult = ERROR_OPERATION_ABORTED;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Nordaza.Scan.Export.OperationAbortedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public OperationAbortedException(string message)
            : base(message)
		{
			HResult = ERROR_OPERATION_ABORTED;
		}


        /// <summary>
        /// Initializes a new instance of the <see cref="T:Nordaza.Scan.Export.OperationAbortedException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="info"></paramref> parameter is null. </exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"></see> is zero (0). </exception>
        protected OperationAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context) 
		{
			HResult = ERROR_OPERATION_ABORTED;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Nordaza.Scan.Export.OperationAbortedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public OperationAbortedException(string message, System.Exception innerException)
            : base(message, innerException)
		{
			HResult = ERROR_OPERATION_ABORTED;
		}
		#endregion

		/// <summary>
		/// Negated operation-aborted code used as the HResult.
		/// </summary>
		private const int ERROR_OPERATION_ABORTED = -995;

    }
}
