using System;
using System.IO;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The exception thrown if the manifest is not valid.
	/// </summary>
	/// <remarks>This could be from a missing element, attribute or a malformat XML.</remarks>
	public partial class InvalidManifestException : PluginRegistryException
	{
		/// <summary>
		/// Initializes a new instance of the InvalidManifestException class.
		/// </summary>
		/// <param name="extension">The extension with the error.</param>
		/// <param name="message">The message that describes the error.</param>
		public InvalidManifestException(IExtension extension, string message)
			: base(CreateMessage(extension, message))
		{
			// The base call has already read extension.Manifest, so a null extension fails before
			// this line runs.
			this.PrepareDetails(extension);
		}

		/// <summary>
		/// Initializes a new instance of the InvalidManifestException class.
		/// </summary>
		/// <param name="manifest">The manifest with the error.</param>
		/// <param name="message">The message that describes the error.</param>
		public InvalidManifestException(IManifest manifest, string message)
			: base(CreateMessage(manifest, message))
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidManifestException class.
		/// </summary>
		/// <param name="extension">The extension with the error.</param>
		/// <param name="innerException">FileNotFoundException that was caught.</param>
		public InvalidManifestException(IExtension extension, FileNotFoundException innerException)
			: base(CreateMessage(extension, innerException), innerException)
		{
			this.PrepareDetails(extension);
		}

		/// <summary>
		/// Details are only filled when there is configuration XML. Otherwise they keep their prior
		/// value.
		/// </summary>
		private void PrepareDetails(IExtension extension)
		{
			if(extension.Configuration != null)
				this.details = extension.Configuration.OuterXml;
		}

		private void PrepareDetails(IManifest manifest)
		{
			if(manifest.ManifestSource != null)
				this.details = manifest.ManifestSource.OuterXml;
		}

		/// <summary>
		/// This forwards to the manifest overload, so extension.Manifest must be non-null.
		/// </summary>
		private static string CreateMessage(IExtension extension, string message)
		{
			return InvalidManifestException.CreateMessage(extension.Manifest, message);
		}

		/// <summary>
		/// The layout is the resource text, the file name in quotes and a colon, then a new line,
		/// three spaces and the message. For example: Invalid manifest file 'a.plugin':
		/// </summary>
		private static string CreateMessage(IManifest manifest, string message)
		{
			return string.Format(
				"{0} '{1}':{2}   {3}",
				ResourceString.Load(typeof(InvalidManifestException), "InvalidManifestException.InvalidManifestFile"),
				manifest.PluginFileName,
				System.Environment.NewLine,
				message);
		}

		private static string CreateMessage(IExtension extension, FileNotFoundException innerException)
		{
			string message = string.Format(
				ResourceString.Load(typeof(InvalidManifestException), "InvalidManifestException.MissingReferencedFile"),
				innerException.FileName);

			// The inner message is appended only when it says more than the bare file name. If
			// Message and FileName are both "a.dll", only the resource text remains.
			if(!innerException.Message.Equals(innerException.FileName))
				message += string.Format(":{0}{1}", System.Environment.NewLine, innerException.Message);

			return CreateMessage(extension, message);
		}
	}
}
