namespace Nordaza.Scan.View
{
	/// <summary>
	/// Summary description for AbstractDocument.
	/// </summary>
	public abstract class AbstractDocument
	{
        public AbstractDocument()
		{

        }

        /// <summary>
        /// Returns the object for a page; callers cast it to the image type they expect.
        /// </summary>
        abstract public object GetPageObject(int a_page);
        abstract public int PageCount { get; }
    }
}
