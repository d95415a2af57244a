using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// StockChangeEventHandler Interface
	/// </summary>
	[ComVisible(true)]
	[Guid("5c53d489-5cae-4976-a4c0-080cd3baba5c")]
	public interface IStockChangeEvent
	{
		/// <summary>
		/// ImageChange
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="images"></param>
		void ImageChange(object sender, IAttrImage[] images);
		
		/// <summary>
		/// StockChange
		/// </summary>
		/// <param name="sender"></param>
		void StockChange(object sender);

		/// <summary>
		/// PageCreate
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="page"></param>
		void PageCreate(object sender, IPage page);

		/// <summary>
		/// PageChange
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="pages"></param>
		void PageChange(object sender, IPage[] pages);

		/// <summary>
		/// PageRemoved
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="pages"></param>
		void PageRemoved(object sender, IPage[] pages);
	}
}
