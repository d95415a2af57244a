namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IRecoInformation
	/// </summary>
	/// <remarks>The following is a table of languages and the RecoStar version required to be licensed in order to use that language.
	/// 
	/// English	            = 0,
	/// English_USA	        = 0,
	/// English_GreatBritain= 0,
	/// French	            = 1,
	/// French_CAN          = 1,
	/// French_FRA	        = 1,
	/// German	            = 0,
	/// German_GER          = 0,
	/// German_SWZ	        = 0,
	/// Dutch	            = 1,
	/// Dutch_NLD	        = 1,
	/// Dutch_BEL	        = 1,
	/// Italian	            = 2,
	/// Spanish	            = 3,
	/// Spanish_MEX		    = 3
	/// 
	/// </remarks>
	public interface IRecoInformation
	{
		/// <summary>
		/// Gets the ISO3 code of the available languages in DrabeTix.
		/// </summary>
		string[] AvailableLanguages
		{
			// These are ISO3 codes; according to the table, a language is usable only when the
			// licensed RecoStar version is at least the listed value.
			get;
		}
	}
}
