/*
 * Wraps an exception caught during a cluster-node call in a serializable exception. Its StackTrace
 * reports the combined traces of the wrapped exception and its inner chain. That text survives
 * serialization under the key "threadStackTrace".
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace DrabeTix.Runtime
{
	[Serializable]
	public class InvokeTargetException : ApplicationException, ISerializable
	{
		private string threadStackTrace = string.Empty;

		public InvokeTargetException() : base()
		{
		}
		
		public InvokeTargetException(string message) : base(message)
		{
		}

		public InvokeTargetException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected InvokeTargetException(SerializationInfo info, StreamingContext context): base(info, context)
		{
			threadStackTrace = (string)info.GetValue("threadStackTrace", typeof(string));
		}

		/// <summary>
		/// Copies only the message; the wrapped exception is not kept as InnerException. For A
		/// wrapping B wrapping C, the trace reads B's trace, separator, C's trace, separator, then
		/// A's own trace last.
		/// </summary>
		public InvokeTargetException(Exception exception): base(exception.Message)
		{
			// concatenate inner exception stack traces
			Exception currEx = exception.InnerException;

			while (currEx != null)
			{
				threadStackTrace += currEx.StackTrace + "\r\n";
				threadStackTrace += "--- End of inner exception stack trace ---\r\n";
				currEx = currEx.InnerException;
			}

			threadStackTrace += exception.StackTrace;
		}
		
		public override string StackTrace
		{
			get { return threadStackTrace; }
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("threadStackTrace", threadStackTrace);
		}		
	}
}
