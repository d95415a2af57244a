namespace DalmeVia.Common
{
	/// <summary>
	/// The mode in which a rule is evaluated. Write rules are
	/// executed every time a new transaction/document is logged,
	/// read rules are executed when the transaction is opened.
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// Only use this rule so as to "read" the document.
		/// </summary>
		Read,
		/// <summary>
		/// Only use this rule when the document is opened the first time.
		/// </summary>
		Write, 
		/// <summary>
		/// Neither Read nor Write applies.
		/// </summary>
		None,
		/// <summary>
		/// A data source whose fields the project defines (SapDataSource).
		/// </summary>
		Fields
	}
}
