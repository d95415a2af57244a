using System;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception thrown when an plugin registry error has occurred.
	/// </summary>
	public class PluginRegistryException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the PluginRegistryException class.
		/// </summary>
		/// <param name="message"></param>
		public PluginRegistryException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the PluginRegistryException class.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public PluginRegistryException(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
