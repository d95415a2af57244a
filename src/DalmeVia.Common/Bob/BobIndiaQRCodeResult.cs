/*
 * Holds the named string results of an India GST QR code. Most constructors lay out the fixed
 * component names below, while the datapool constructor takes its components from the field's
 * children; ToSerializationResult converts back.
 */
namespace Bob
{
    /// <summary>
    /// Results for India QR Codes (GST)
    /// </summary>
    public class BobIndiaQRCodeResult : BobStringSetResult
    {
        public BobIndiaQRCodeResult()
            : base(components)
        {
        }

        public BobIndiaQRCodeResult(string name)
            : base(name, components)
        {
        }

        public BobIndiaQRCodeResult(string name, BobResult baseResult, BobStringResult[] strings)
            :base(name, baseResult, strings)
        {}

        public BobIndiaQRCodeResult(IndiaQRCodeSerializationResult result)
            : base(result, components)
        {
        }

        public BobIndiaQRCodeResult(DrabeTix.Data.Xml.IField datapoolfield)
            : base(datapoolfield, false)
        { 
        }
        
        public static string sIndiaQRIrnNumber = "IndiaQRIrnNumber";
        /// <summary>
        /// Static initializers run in text order, so sIndiaQRIrnNumber must stay declared above
        /// this array, or the array would hold null in its place.
        /// </summary>
        private static string[] components = { "SellerGstin", "BuyerGstin", "DocNo", "DocTyp", "DocDt", "TotInvVal", "ItemCnt", "MainHsnCode", sIndiaQRIrnNumber, "IrnDt", "SignatureVerified" };

        public override SerializationResult ToSerializationResult()
        {
            return new IndiaQRCodeSerializationResult(this);
        }
    }
}
