namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// PreConvertProgressEventHandler
	/// </summary>
	public delegate void PreConvertProgressEventHandler(IConvertProgress sender,IPreConvertProgressEventArgs e);

	/// <summary>
	/// PostConvertProgressEventHandler
	/// </summary>
	public delegate void PostConvertProgressEventHandler(IConvertProgress sender,IPostConvertProgressEventArgs e);
	
	/// <summary>
	/// Interface for notifying convert progress for a document
	/// </summary>
	public interface IConvertProgress
	{
		/// <summary>
		/// Occurs just prior the document is converted into an IDocument.
		/// </summary>
		event PreConvertProgressEventHandler PreConvert;
		
		/// <summary>
		/// Occurs just after the document is converted into an IDocument
		/// </summary>
		event PostConvertProgressEventHandler PostConvert;
	}
}
