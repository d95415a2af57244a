using System;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Exceptions thrown by provider or resulted by providing a BELRAVEL <see cref="IDocument" />.
	/// </summary>
	public class ProviderException : System.ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the ProviderException class with a specified error message.
		/// </summary>
		/// <param name="message"></param>
		public ProviderException(String message) : base(message) {}
	}
}
