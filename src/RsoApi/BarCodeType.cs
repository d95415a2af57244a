namespace RsoApi
{
	/// <summary>
	/// </summary>
	public enum BarCodeType
	{
		/// <summary>
		/// </summary>
		No_BarCode = 0,

		/// <summary>
		/// </summary>
		Code_3of9 = 1,

		/// <summary>
		/// </summary>
		CODABAR = 2,

		/// <summary>
		/// </summary>
		I2of5 = 3,

		/// <summary>
		/// </summary>
		A2of5 = 4,

		/// <summary>
		/// </summary>
		Code_128 = 5,

		/// <summary>
		/// </summary>
		Code_93 = 6,

		/// <summary>
		/// </summary>
		Code_2of5 = 7,

		/// <summary>
		/// </summary>
		UPC_A = 8,

		/// <summary>
		/// </summary>
		UPC_E = 9,

		/// <summary>
		/// </summary>
		EAN_13 = 10,

		/// <summary>
		/// </summary>
		EAN_8 = 11,

		/// <summary>
		/// </summary>
		POSTNET = 12,

		/// <summary>
		/// </summary>
		PDF417 = 13,

		/// <summary>
		/// </summary>
		PATCH = 14,

		/// <summary>
		/// </summary>
		UCC128 = 15,

		/// <summary>
		/// </summary>
		BCC32 = 16,

		/// <summary>
		/// </summary>
		BC_39_NOSS = 17,

		/// <summary>
		/// </summary>
		BC_PLANET = 18,

		/// <summary>
		/// </summary>
		DataMatrix = 19,

		/// <summary>
		/// </summary>
		FourState = 20,

		/// <summary>
		/// </summary>
		Matrix_2of5 = 21,

		/// <summary>
		/// </summary>
		Code_3of9_Extended = 22,

		/// <summary>
		/// </summary>
		Code_QR = 23,

		/// <summary>
		/// </summary>
		Aztec = 24
	}
}
