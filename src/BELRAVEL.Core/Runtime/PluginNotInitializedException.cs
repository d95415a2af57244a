using System;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception that is thrown when none of the classes in the Platform library has not been initialized correctly.
	/// </summary>
	/// <remarks>This is an error on the client-side.</remarks>
	public class PluginNotInitializedException : InvalidOperationException
	{
		/// <summary>
		/// Initializes a new instance of the PluginNotInitializedException class.
		/// </summary>
		public PluginNotInitializedException() : base(
			ResourceString.Load(typeof(PluginNotInitializedException), "PluginNotInitializedException.Message"))
		{
		}
	}
}
