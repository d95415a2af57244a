using System;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// This class can contain two objects: a message and its details. This is because
	/// the standard write methods take both a message and a category. They had to
	/// be stored somewhere.
	/// </summary>
	[Serializable]
	public class MessageDetails
	{
		/// <summary>
		/// Held as object so any value, including null, can be stored; formatting happens only in
		/// ToString.
		/// </summary>
		private object	message;
		private object	details;
		
		/// <summary>
		/// Sets up a new messages details object. The first parameter is
		/// the message and the second object is the details.
		/// </summary>
		public MessageDetails(object message, object details)
		{
			this.message	= message;
			this.details	= details;
		}

		/// <summary>
		/// The contained message.
		/// </summary>
		public object Message
		{
			get { return message; }
		}

		/// <summary>
		/// The contained details.
		/// </summary>
		public object Details
		{
			get { return details; }
		}

		/// <summary>
		/// Returns a string of the format message][details.
		/// </summary>
		/// <returns>A string of the format message][details.</returns>
		public override string ToString()
		{
			// The "][" separator matches the one NetTraceListener.Fail uses, e.g. message "Load"
			// with details 42 gives "Load][42".
			return string.Format("{0}][{1}", message, details);
		}
	}
}
