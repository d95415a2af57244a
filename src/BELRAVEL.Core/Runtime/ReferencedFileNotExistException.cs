/*
 * Manifest error for a referenced file that is missing, with a localized message naming the file
 * and attribute.
 */
namespace BELRAVEL.Runtime
{
	public class ReferencedFileNotExistException: InvalidManifestException
	{
		public ReferencedFileNotExistException(IExtension extension, string file, string attribute) : base(extension, string.Format(ResourceString.Load(typeof(ReferencedFileNotExistException), "ReferencedFileNotExistException.Message"), file, attribute))
		{
		}
	}
}
