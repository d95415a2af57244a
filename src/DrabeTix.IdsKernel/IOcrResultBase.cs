namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// The result parameters of the base class of all OCR result stores
	/// </summary>
	public interface IOcrResultBase : IRecoResult
	{
		#region ResultOrcQuality
		/// <summary>
		/// OCR quality score of the result.
		/// </summary>
		int ResultOrcQuality {get; set;}
		#endregion
		
		/// <summary>
		/// The occr result details.
		/// </summary>
		#region OcrDetails
		IOcrDetails OcrDetails {get;}
		#endregion
		
		#region ValueDetails
		/// <summary>
		/// Value-level details, stored only when ParamSaveValueDetails is set.
		/// </summary>
		IValueDetails ValueDetails {get;}
		#endregion
	}
}
