using DrabeTix.Data.Xml;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Provides progress information about a running <see cref='ProgressHandler'/>
	/// </summary>
	public interface IDataPoolTransferProgress
		{
	  /// <summary>
	  /// Request cancellation of the current transfer.
	  /// </summary>
		bool RequestCancel					{get; set;}
		/// <summary>
		/// Counts pair a total with a current value, e.g. 3 of 12 resources is 25 %.
		/// </summary>
		int TotalResources					  {get; }
		int CurrentResources					{get; }
		/// <summary>
		/// Byte counts are long, so transfers past int.MaxValue bytes still report.
		/// </summary>
		long TotalResourceBytes				 {get; }
		long CurrentResourceBytes				{get; }
		}


  /// <summary>
	/// A progress function that is capable of receiving callbacks from DrabeTix.Link. Implement an instance of this delegate to receive notification about data pool transfer progress.
	/// 
	/// The delegate is used in interface <see cref="IImportLink">IImportLink</see> and <see cref="IImport2Link">IImport2Link</see>.
	/// </summary>
	public delegate void ProgressHandler(IDataPoolTransferProgress progress);
	}
