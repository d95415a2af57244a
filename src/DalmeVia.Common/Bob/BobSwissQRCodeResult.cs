/*
 * Holds the results of a Swiss QR bill as a string set with five fixed components. The
 * serialization constructor keeps only serialized values whose names match these, while the
 * datapool constructor takes the field's children as they are.
 */
namespace Bob
{
    /// <summary>
    /// Results for Swiss QR Codes
    /// </summary>
    public class BobSwissQRCodeResult : BobStringSetResult
    {
        public BobSwissQRCodeResult()
            : base(components)
        {
        }

        public BobSwissQRCodeResult(string name)
            : base(name, components)
        {
        }

        public BobSwissQRCodeResult(string name, BobResult baseResult, BobStringResult[] strings)
            :base(name, baseResult, strings)
        {}

        public BobSwissQRCodeResult(SwissQRCodeSerializationResult result)
            : base(result, components)
        {
        }

        public BobSwissQRCodeResult(DrabeTix.Data.Xml.IField datapoolfield)
            : base(datapoolfield, false)
        { 
        }

        public static string sBillInformation = "BillInformation";
        public static string sIBAN = "IBAN";
        public static string sReference = "Reference";
        public static string sQRReferenceType = "QRReferenceType";
        public static string sQRUnstructInfo = "QRUnstructInfo";
        /// <summary>
        /// The five name fields must stay above this array, since static initializers run in text
        /// order and later ones would still be null here.
        /// </summary>
        private static string[] components = { sBillInformation, sIBAN, sReference, sQRReferenceType, sQRUnstructInfo };

        public override SerializationResult ToSerializationResult()
        {
            return new SwissQRCodeSerializationResult(this);
        }
    }
}
