namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for post pdf creation handling.
	/// </summary>
	public interface IResultPdfConverter
	{
		/// <summary>
		/// Post pdf creation handling.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <returns>The new pdf</returns>
		byte[] Term(IPdfCreator owner);
	}
}
