/*
 * Attribute section that can be given an owning IDocAttrOwner.
 */
namespace Nordaza.Scan.DocumentModel
{
	public interface IDocAttr : IAttr
	{
		void SetOwner(IDocAttrOwner owner);
	}
}
