/*
 * Callback through which an attribute section reports that it was modified.
 */
namespace Nordaza.Scan.DocumentModel
{
	public interface IAttrOwner
	{
		void SectionModified();
	}
}
