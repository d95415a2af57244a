namespace RsoApi
{
	/// <summary>
	/// Use this values to define whether a field should be read with eText, Ocr or picking
	/// the result that is more confident.
	/// </summary>
	public enum ETextProcessingMode
	{
		/// <summary>
		/// </summary>
		ETextOnly = 0,

		/// <summary>
		/// </summary>
		OcrOnly = 1,

		/// <summary>
		/// </summary>
		Vote = 2,

		/// <summary>
		/// </summary>
		ETextOrOcr = 3,
	};
}
