using System;
using System.Runtime.Serialization;

namespace DrabeTix.Cluster
{
	/// <summary>
	///     Operation callback exception
	///	</summary>
	[Serializable]
	public class OperationCallbackException : ApplicationException
    {
        /// <summary>
        ///     Constructor
        ///	</summary>
        /// <param name="properties">
        ///		Operation properties
        ///	</param>
		public OperationCallbackException (OperationProperties properties)
		{
			// Properties are kept only in memory; the serialization constructor does not restore
			// them, so they are null after the exception is deserialized on the other side of a
			// remoting call.
			this.properties = properties;
		}

        /// <summary>
        ///     Constructor
        ///	</summary>
        /// <param name="properties">
        ///		Operation properties
        ///	</param>
        /// <param name="message">
        ///     Exception message
        ///	</param>
        public OperationCallbackException (string message, OperationProperties properties) : base(message)
		{
			this.properties = properties;
		}

        /// <summary>
        ///     Constructor
        ///	</summary>
        /// <param name="properties">
        ///		Operation properties
        ///	</param>
        /// <param name="message">
        ///     Exception message
        ///	</param>
        /// <param name="innerException">
        ///     Inner exception
        ///	</param>
		public OperationCallbackException (string message, OperationProperties properties, Exception innerException) : base(message, innerException)
		{
			// The inner exception is carried by the base class and survives serialization, unlike
			// the operation properties stored here.
			this.properties = properties;
		}

        /// <summary>
        ///		Operation properties
        ///	</summary>
		public OperationProperties OperationProperties
		{
			get
			{
				return properties;
			}
		}

        /// <summary>
        ///     Serialization constructor
        ///	</summary>
        /// <param name="info">
        ///		Serialization info
        ///	</param>
        /// <param name="context">
        ///		Streaming context
        ///	</param>
        protected OperationCallbackException (SerializationInfo info, StreamingContext context) : base(info, context) 
		{
		}

        /// <summary>
        ///		Operation properties
        ///	</summary>
        protected OperationProperties properties;
	}
}
