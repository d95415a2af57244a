namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IPreConvertProgressEventArgs
	/// </summary>
	public interface IPreConvertProgressEventArgs : IConvertProgressEventArgs
	{
		/// <summary>
		/// The provider receive data to.
		/// </summary>
		byte[] Input
		{
			// These are the raw bytes about to be converted.
			get;
		}
	}
}
