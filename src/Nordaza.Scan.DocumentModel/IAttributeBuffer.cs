/*
 * Named attribute store that exposes its names and get and set access by name.
 */
namespace Nordaza.Scan.DocumentModel
{
	public interface IAttributeBuffer
	{
		object GetAttributeNames();
		object GetAttribute(string attributeName);
		void SetAttribute(string attributeName, object value);
	}
}
