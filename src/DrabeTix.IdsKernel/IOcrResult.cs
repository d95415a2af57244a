namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// The result parameters of the base class of all OCR result stores
	/// </summary>
	public interface IOcrResult : IOcrResultBase
	{
		#region ResultParts
		/// <summary>
		/// Parts that make up this result, such as one per read line.
		/// </summary>
		Cursor ResultParts {get;}
		#endregion
	}
}
