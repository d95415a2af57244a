using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Function set for e-mail management applications.
	/// </summary>
	public class LapiEmailManagement : LLSessionHolder
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="session"></param>
		public LapiEmailManagement(LLSession session) : base(session) { }

		/// <summary>
		/// Retrieves information about a volume created for Email Management use.
		/// </summary>
		/// <param name="options">Various options used when building an e-mail or sms. The supported options are: 
		/// <list type="bullet">
		/// <item>BuildSmartBody (bool): Whether or not to build the Smart Body information</item>
		/// <item>BuildSignatureRegions (bool): Whether or not to build signature region information</item>
		/// <item>BuildSmartBodyText (bool): Whether or not to build the text display of the Smart Body</item>
		/// <item>BuildSignatureRegionText (bool): whether or not to build the text display of the signature regions</item>
		/// </list>
		/// </param>
		/// <returns>Information about a populated volume, including start data ids of each managed volume.</returns>
		public LLAssoc GetVolumeInformation(LLAssoc options)
		{
			// The options assoc goes to the server unchanged; the option keys it reads are listed
			// in the summary.
			LLResponseAssoc res = Session.Execute("OTEmailGetVolumeInformation",
				LLDictionaryBase.CreateKeyValuePair("Options", options));
			// The RESULT assoc holds the volume details, including the start data IDs of each
			// managed volume.
			return (LLAssoc)res["RESULT"];
		}

	}
}
