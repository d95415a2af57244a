/*
 * Broadcasts one IDocumentDataSource to all its items. Each newly placed item receives the current
 * source, and assigning a new source pushes it to every item already held.
 */
namespace DrabeTix.Data.Xml.Design
{
	public class DocumentDataSourceDispatcher : DataSourceDispatcher<ISupportDocumentDataSource>, ISupportDocumentDataSource
	{
		public DocumentDataSourceDispatcher()
		{
		}

		IDocumentDataSource documentDataSource;

		protected override void  OnItemInsert(ISupportDocumentDataSource item)
		{
			item.DocumentDataSource = documentDataSource;
		}

		#region ISupportDocumentDataSource 成員

		public IDocumentDataSource DocumentDataSource
		{
			get
			{
				return documentDataSource;
			}
			set
			{
				documentDataSource = value;
				foreach (ISupportDocumentDataSource item in this)
				{
					item.DocumentDataSource = documentDataSource;
				}
			}
		}

		#endregion
	}
}
