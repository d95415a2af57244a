namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IProviderData
	/// </summary>
	public interface IProviderData
	{
		/// <summary>
		/// FileName
		/// </summary>
		string FileName
		{
			set;
			// Both members are settable so that a name and its bytes can be filled in separately.
			get;
		}

		/// <summary>
		/// Data
		/// </summary>
		byte[] Data
		{
			set;
			get;
		}
	}
}
