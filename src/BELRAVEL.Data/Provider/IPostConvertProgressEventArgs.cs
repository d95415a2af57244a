namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IPostConvertProgressEventArgs
	/// </summary>
	public interface IPostConvertProgressEventArgs : IConvertProgressEventArgs
	{
		/// <summary>
		/// The objects returned from execution.
		/// </summary>
		object[] Objects
		{
			// This holds the same array that was returned by the conversion.
			get;
		}
	}
}
