namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception that is thrown when a required attribute is missing from
	/// an element in a plugin manifest.
	/// </summary>
	public class MissingAttributeException : InvalidManifestException
	{
		/// <summary>
		/// Initializes a new instance of the MissingAttributeException class.
		/// </summary>
		/// <param name="extension">The extension that is missing the attribute.</param>
		/// <param name="element">The name of the element.</param>
		/// <param name="attribute">The name of the attribute.</param>
		public MissingAttributeException(IExtension extension, string element, string attribute)
			: base(
				extension,
				string.Format(
				ResourceString.Load(typeof(MissingAttributeException), "MissingAttributeException.Message"),
				element,
				attribute))
		{
		}

		/// <summary>
		/// Initializes a new instance of the MissingAttributeException class.
		/// </summary>
		/// <param name="manifest">The manifest that is missing the attribute.</param>
		/// <param name="element">The name of the element.</param>
		/// <param name="attribute">The name of the attribute.</param>
		public MissingAttributeException(IManifest manifest, string element, string attribute)
			: base(
				manifest,
				string.Format(
				ResourceString.Load(typeof(MissingAttributeException), "MissingAttributeException.Message"),
				element,
				attribute))
		{
		}
	}
}
