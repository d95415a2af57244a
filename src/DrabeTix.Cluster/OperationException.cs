using System;
using System.Runtime.Serialization;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Operation execution exception
	///	</summary>
	[Serializable]
	public class OperationException: ApplicationException
    {
		/// <summary>
		///		Constructor
		///	</summary>
		/// <param name="properties">
		///		Operation properties
		///	</param>
		public OperationException(OperationProperties properties)
		{
			// Properties are kept only in memory; the serialization constructor does not restore
			// them, so they are null after crossing a remoting boundary.
			this.properties = properties;
		}

		/// <summary>
		///		Constructor
		///	</summary>
		/// <param name="properties">
		///		Operation properties
		///	</param>
		/// <param name="message">
		///		Exception message
		///	</param>
		public OperationException(string message, OperationProperties properties): base(message)
		{
			this.properties = properties;
		}

		/// <summary>
		///		Constructor
		///	</summary>
		/// <param name="properties">
		///		Operation properties
		///	</param>
		/// <param name="message">
		///		Exception message
		///	</param>
		/// <param name="innerException">
		///		Inner exception
		///	</param>
		public OperationException(string message, OperationProperties properties, Exception innerException): base(message, innerException)
		{
			// The inner exception is kept by the base class and is serialized with it, unlike the
			// operation properties.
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
		protected OperationException (SerializationInfo info, StreamingContext context): base(info, context)
		{
		}

		/// <summary>
		///		Operation properties
		///	</summary>
		protected OperationProperties properties;

	}
}
