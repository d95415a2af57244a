/*
 * Declares a stock attribute that can be attached to its stock-attribute owner.
 */
namespace Nordaza.Scan.DocumentModel
{
	public interface IStockAttr: IAttr
	{
		void SetOwner(IStockAttrOwner owner);
	}
}
