namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// The owners that page, document and stock sections are handed (IPageAttr.SetOwner,
	/// IDocAttr.SetOwner, IStockAttr.SetOwner); a section tells its owner of changes through IAttrOwner.
	/// </summary>
	public interface IPageAttrOwner : IAttrOwner
	{
	}

	public interface IDocAttrOwner : IAttrOwner
	{
	}

	public interface IStockAttrOwner : IAttrOwner
	{
	}

	/// <summary>
	/// A page section that marks the page as a member of the group named by its key.
	/// </summary>
	public interface IAttrBookmark : IPageAttr
	{
	}
}
