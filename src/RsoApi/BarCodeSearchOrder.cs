namespace RsoApi
{
	/// <summary>
	/// SearchOrder for Bardecode
	/// 1 = UDefined only
	/// 2 = Generic small search
	/// 3 = Generic small+middle search
	/// 4 = Generic small+large search
	/// 5 = Generic small+middle+large search
	/// 6 = Generic small+large_middle search
	/// 7 = Generic middle search
	/// 8 = Generic middle+small search
	/// 9 = Generic middle+large search
	/// 10 = Generic middle+small+large search
	/// 11 = Generic middle+large+small search
	/// 12 = Generic large search
	/// 13 = Generic large+small search
	/// 14 = Generic large+middle search
	/// 15 = Generic large+small+middle search
	/// 16 = Generic large+middle+small search
	/// </summary>
	public enum BarCodeSearchOrder
	{
		/// <summary>
		/// </summary>
		UserDefinedOnly = 1,

		/// <summary>
		/// </summary>
		Small = 2,

		/// <summary>
		/// </summary>
		SmallMedium = 3,

		/// <summary>
		/// </summary>
		SmallLarge = 4,

		/// <summary>
		/// </summary>
		SmallMediumLarge = 5,

		/// <summary>
		/// </summary>
		SmallLargeMedium = 6,

		/// <summary>
		/// </summary>
		Medium = 7,

		/// <summary>
		/// </summary>
		MediumSmall = 8,

		/// <summary>
		/// </summary>
		MediumLarge = 9,

		/// <summary>
		/// </summary>
		MediumSmallLarge = 10,

		/// <summary>
		/// </summary>
		MediumLargeSmall = 11,

		/// <summary>
		/// </summary>
		Large = 12,

		/// <summary>
		/// </summary>
		LargeSmall = 13,

		/// <summary>
		/// </summary>
		LargeMedium = 14,

		/// <summary>
		/// </summary>
		LargeSmallMedium = 15,

		/// <summary>
		/// </summary>
		LargeMediumSmall = 16,
	};
}
