namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception that is thrown when an attribute in a plugin manifest has an invalid value.
	/// </summary>
	public class InvalidAttributeValueException : InvalidManifestException
	{
		/// <summary>
		/// Initializes a new instance of the InvalidAttributeValueException class.
		/// </summary>
		/// <param name="extension">Extension with the invalid attribute.</param>
		/// <param name="element"> The name of the element.</param>
		/// <param name="attribute">The name of the attribute.</param>
		public InvalidAttributeValueException(IExtension extension, string element, string attribute)
			: base(extension,
				string.Format(ResourceString.Load(typeof(InvalidAttributeValueException), "InvalidAttributeValueException.Message"), element, attribute))
		{
		}
	}
}
