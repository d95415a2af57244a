using System;

namespace BELRAVEL
{
	///<summary>
	/// <para>An <see cref="BELRAVEL.IProviderUIException" /> transports an exception in case a UI is opened.</para>
	///<para>
	///The exception is caught by the UI. The UI will not be shown. If more then one document was loaded only one error is shown, not for each document.
	///</para>
	/// </summary>
	public class ProviderUIException : IProviderUIException
	{
		/// <summary>
		/// Constructor initilalizes the filename and the exception.
		/// </summary>
		/// <param name="fileName">the name of the file which caused the exception</param>
		/// <param name="exception">the exception is transported</param>
		public ProviderUIException(string fileName, Exception exception) {
            // Neither argument is checked; a null exception is stored and only fails later when
            // Message is read.
            FileName = fileName;
            this.exception = exception;
        }

		/// <summary>
		/// Gets the name of the file which caused the exception
		/// </summary>
		/// <value>the name of the file which caused the exception</value>
		public string FileName { get; }

		/// <summary>
		/// Gets the error message.
		/// </summary>
		/// <value>the message of the Exception</value>
		public string Message
		{
			// Reads through Exception, so it throws NullReferenceException when the transported
			// exception is null.
			get { return Exception.Message; }
		}

		/// <summary>
		/// Gets the exception to transport.
		/// </summary>
		/// <value>the exception</value>
		public Exception Exception
		{
			get { return exception; }
		}

		private readonly Exception exception;
	}
}
