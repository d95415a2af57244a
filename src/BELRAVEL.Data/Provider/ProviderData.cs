/*
 * Plain holder for a file name and its bytes; FileName starts empty and Data starts null until
 * set.
 */
namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Implementation of IProviderData.
	/// </summary>
	public class ProviderData : IProviderData
	{
		/// <summary>
		/// filename
		/// </summary>
		public string FileName { get; set; } = string.Empty;

		/// <summary>
		/// data bytes
		/// </summary>
		byte[] data;


		/// <summary>
		/// Create ProviderData instance with default values
		/// </summary>
		public ProviderData() { }

		/// <summary>
		/// Create ProviderData instance with specified values
		/// </summary>
		/// <param name="fileName">fileName</param>
		/// <param name="data">data bytes</param>
		public ProviderData(string fileName, byte[] data)
		{
			// Both values are stored as given: the array isn't copied, and a null file name
			// replaces the empty default.
			this.FileName = fileName;
			this.data = data;
		}

		#region IProviderData Members

		///<summary>
		///data bytes
		///</summary>
		public byte[] Data
		{
			get { return data; }
			set { data = value; }
		}

		#endregion
	}
}
