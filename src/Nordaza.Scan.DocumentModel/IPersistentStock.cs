using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	public delegate void StockChangeEventHandler( object sender );
	/// <summary>
	/// Page events carry an array, so a single notification can report several pages at once.
	/// </summary>
	public delegate void PageChangeEventHandler( object sender, IPage[ ] pages );
	public delegate void ImageChangeEventHandler( object sender, IAttrImage[] images );
	public delegate void PageCreatedEventHandler(object sender , IPage page );
	public delegate void SelectLastPageEventHandler(object sender);

	/// <summary>
	/// Generische Basisschicht für den speziellen Stock. So kann
	/// die Datenbankanbindung sauber getrennt werden.
	/// </summary>
	[ComVisible(true)]
	[Guid("fa9bea87-fb63-4c4a-bc5d-9cccbefa6fd5")]
	public interface IPersistentStock: ITransaction, IDisposable
	{
		/// <summary>
		/// Reset
		/// </summary>
		void Reset();
    
		/// <summary>
		/// Declared without documentation, between the documented Reset and Stock members.
		/// </summary>
		bool StorageExists { get; }

        /// <summary>
        /// Stock
        /// </summary>
		IStock Stock { get; }

        /// <summary>
        /// CreateObject
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
		object CreateObject(Type type); 

        /// <summary>
        /// Flush
        /// </summary>
		void Flush();

		/// <summary>
		/// The only property here with a setter for a whole selection. Assigning it replaces the
		/// selection object the stock refers to.
		/// </summary>
		IDocumentSelection SelectedDocuments { set; get; }

        /// <summary>
        /// StockChange
        /// </summary>
		event StockChangeEventHandler StockChange;

        /// <summary>
        /// DocumentChange
        /// </summary>
		event DocumentChangeEventHandler DocumentChange;

        /// <summary>
        /// PageChange
        /// </summary>
		event PageChangeEventHandler PageChange;

        /// <summary>
        /// ImageChange
        /// </summary>
		event ImageChangeEventHandler ImageChange;

        /// <summary>
        /// PageCreate
        /// </summary>
		event PageCreatedEventHandler PageCreate;

        /// <summary>
        /// PageRemoved
        /// </summary>
		event PageChangeEventHandler PageRemoved;

		/// <summary>
		/// A plain int with no range stated here, so implementations define how zero or negative
		/// values behave.
		/// </summary>
		int StockChangeNotificationOnAddInterval { get; set; }

		/// <summary>
		/// SelectLastPage
		/// </summary>
		event SelectLastPageEventHandler SelectLastPage;

		/// <summary>
		/// These boolean switches are COM-visible setters, so script clients can change them
		/// directly.
		/// </summary>
		bool AllowDocSelChange { get; set; }
		
		bool BackGroundScanning { get; set; }
		
		bool PauseLastPageSelection{get; set;}
		
		bool RepaintPage{get; set;}

		/// <summary>
		/// Settable here, while IStockInternals exposes only a read-only UseColorImageData.
		/// </summary>
		bool UseColorImage { get; set;}
	}
}
