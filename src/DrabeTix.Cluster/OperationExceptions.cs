using System;
using System.Runtime.Serialization;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		An operation's timeout expired before it returned
	///	</summary>
	[Serializable]
	public class OperationTimeoutException : OperationException
	{
		public OperationTimeoutException(string message, OperationProperties properties) : base(message, properties) {}

		public OperationTimeoutException(string message, OperationProperties properties, Exception innerException) : base(message, properties, innerException) {}

		protected OperationTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	///		An operation was canceled by its client or its cluster node
	///	</summary>
	[Serializable]
	public class OperationCanceledException : OperationException
	{
		public OperationCanceledException(string message, OperationProperties properties) : base(message, properties) {}

		protected OperationCanceledException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	///		A cluster node returned an operation with an error text
	///	</summary>
	[Serializable]
	public class OperationResultException : OperationException
	{
		public OperationResultException(string message, OperationProperties properties) : base(message, properties) {}

		protected OperationResultException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
