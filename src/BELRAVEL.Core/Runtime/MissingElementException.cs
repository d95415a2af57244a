namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception that is thrown when required element is missing in a plugin manifest.
	/// </summary>
	public class MissingElementException : InvalidManifestException
	{
		/// <summary>
		/// Initializes a new instance of the MissingElementException class.
		/// </summary>
		/// <param name="extension">The extension that is missing the element.</param>
		/// <param name="element">The name of the element that is missing.</param>
		public MissingElementException(IExtension extension, string element)
			: base(extension,
				string.Format(ResourceString.Load(typeof(MissingElementException), "MissingElementException.ElementMessage"), element))
		{
		}

		/// <summary>
		/// Initializes a new instance of the MissingElementException class.
		/// </summary>
		/// <param name="manifest">The manifest that is missing the element.</param>
		/// <param name="element">The name of the element that is missing.</param>
		public MissingElementException(IManifest manifest, string element)
			: base(manifest,
				string.Format(ResourceString.Load(typeof(MissingElementException), "MissingElementException.ElementMessage"), element))
		{
		}

		/// <summary>
		/// Initializes a new instance of the MissingElementException class.
		/// </summary>
		/// <param name="extension">The extension that is missing the element.</param>
		/// <param name="element">The name of the element that is missing.</param>
		/// <param name="hint">Hint why the element is missing.</param>
		public MissingElementException(IExtension extension, string element, string hint)
			: base(extension,
				string.Format(ResourceString.Load(typeof(MissingElementException), "MissingElementException.HintMessage"), hint, element))
		{
		}

		/// <summary>
		/// Initializes a new instance of the MissingElementException class.
		/// </summary>
		/// <param name="manifest">The manifest that is missing the element.</param>
		/// <param name="element">The name of the element that is missing.</param>
		/// <param name="hint">Hint why the element is missing.</param>
		public MissingElementException(IManifest manifest, string element, string hint)
			: base(manifest,
				string.Format(ResourceString.Load(typeof(MissingElementException), "MissingElementException.HintMessage"), hint, element))
		{
		}
	}
}
