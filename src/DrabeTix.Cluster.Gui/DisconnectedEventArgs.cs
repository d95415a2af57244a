/*
 * Reports a lost connection. Failed is true, with the causing exception, for errors. It is false,
 * with a null exception, for a URL change.
 */
using System;

namespace DrabeTix.Cluster
{
	public class DisconnectedEventArgs : EventArgs
	{
		private Exception exception;
		private bool failed;

		public DisconnectedEventArgs(bool failed, Exception exception)
		{
			this.failed = failed;
			this.exception = exception;
		}
		public Exception Exception
		{
			get { return exception; }
			set { exception = value; }
		}
		public bool Failed
		{
			get { return failed; }
			set { failed = value; }
		}
	}
}
