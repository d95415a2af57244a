using System;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception that is thrown when a plugin has not been configured with a manifest.
	/// </summary>
	/// <remarks>Implementers of IConfigurable need to store the manifest in the Configure call.</remarks>
	public class MissingManifestConfigureException : ArgumentException
	{
		/// <summary>
		/// Initializes a new instance of the MissingManifestConfigureException class.
		/// </summary>
		/// <param name="argument">The name of the manifest argument.</param>
		public MissingManifestConfigureException(string argument) : base(
			ResourceString.Load(typeof(MissingManifestConfigureException), "MissingManifestConfigureException.Message"), argument)
		{
		}
	}
}
