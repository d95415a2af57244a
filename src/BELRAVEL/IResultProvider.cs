using System.Runtime.InteropServices;

using BELRAVEL.COM;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL
{
	/// <summary>
	/// IResultProvider description
	/// </summary>
	[ComVisible(true), Guid("061DB104-D2EB-4ad0-B3CB-E1B93340E1E4")]
	public interface IResultProvider
	{
		#region Methods

		/// <summary>
		/// Gets the autofill datatypes based on the field and the corresponding configuration.
		/// </summary>
		/// <param name="field">Field, holding the active area.</param>
		/// <param name="configuration">Configuration holding the datatypes and combs.</param>
		/// <returns>All autofill datatypes that apply to the field.</returns>
        [DispId(1)]
        IDataTypes GetAutoFillDataTypes(IField field, IConfiguration configuration);

		/// <summary>
		/// Gets the words that are marked with one or more datatypes that were given in the argument.
		/// All Datatypes that are unknown will be ignored.
		/// </summary>
		/// <param name="page">Pagee, holding the words.</param>
		/// <param name="dataTypes">Datatypes that are requested.</param>
		/// <returns>All words that are marked with one or more of the datatypes.</returns>
        [DispId(2)]
        IWordCollection GetDataTypeWords(IPage page, IDataTypes dataTypes);
	
		/// <summary>
		/// Gets the words from the full text,
		/// ordered in writing order.
		/// </summary>
		/// <param name="page">Page, holding the words.</param>
		/// <returns>All words from the full text, ordered in writing order.</returns>
        [DispId(3)]
        IWordCollection GetFullTextWords(IPage page);

		/// <summary>
		/// Gets the lines from the full text, 
		/// ordered in writing order.
		/// </summary>
		/// <param name="page">Page, holding the text.</param>
		/// <returns>All lines from the full text,
		/// ordered in writing order.</returns>
        [DispId(4)]
        ILineCollection GetFullTextLines(IPage page);

		/// <summary>
		/// Gets the documenttype for a specific page.
		/// </summary>
		/// <param name="page">Page, holding the documenttype.</param>
		/// <returns>documenttype for a specific page.</returns>
        [DispId(5)]
        string GetDocumentType(IPage page);

		/// <summary>
		/// Gets the documentclass for a specific page.
		/// </summary>
		/// <param name="page">Page, holding the documenttype.</param>
		/// <returns>documenttype for a specific page.</returns>
        [DispId(6)]
        string GetDocumentClass(IPage page);

		/// <summary>
		/// Gets the index field results (classification result) for a specific page.
		/// </summary>
		/// <param name="page">Page, holding the documenttype.</param>
		/// <returns>index field results for a specific page.</returns>
        [DispId(7)]
        IIndexFieldResultCollection GetIndexFieldsResult(IPage page);

		#endregion Methods
	}
}
