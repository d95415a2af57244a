using System.Collections.Generic;
using AlraVia.Imaging.LLAPI.Base;
namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// API wrapper for barcode-related commands
	/// </summary>
	public class LapiBarcode : LLSessionHolder
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="session">LLSession object to originate the call from</param>
		public LapiBarcode(LLSession session)
			: base(session) { }
		
		/// <summary>
		/// GetBarcodeLinkedData
		/// </summary>
		/// <param name="nValue">Barcode ID</param>
		/// <returns>Barcode data in an LLAssoc</returns>
		public LLAssoc GetBarcodeLinkedData(int nValue)
		{
			LLResponseAssoc response = Session.Execute("GetDataForBarcode", new KeyValuePair<LLValue, LLValue>[]
			{
				LLDictionaryBase.CreateKeyValuePair("barcodeid", nValue)
			});

			// The cast throws InvalidCastException if the response lacks BARCODEDATA or holds
			// another type under that key.
			LLAssoc barcodeData = (LLAssoc)response["BARCODEDATA"];

			return barcodeData;
		}

	}
	
}
