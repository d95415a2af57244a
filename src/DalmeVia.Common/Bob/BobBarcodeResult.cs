/*
 * Adds a barcode type string, empty by default, to the inherited string result. A barcode read
 * therefore keeps the value, zone, page and state handling of its base, and still counts as equal
 * to any other string result with the same Value.
 */
namespace Bob
{
	///////////////////////////////////////////////////////////////////////
	/// Class BobBarcodeResult
	///
	/// A string result read from a barcode, with its barcode type.
	///////////////////////////////////////////////////////////////////////// 
	public class BobBarcodeResult : BobStringResult
	{
        public string BarcodeType { get; set; } = "";

        public BobBarcodeResult() { ; }

        ///////////////////////////////////////////////////////////////////
        /// BobBarcodeResult
        /// 
        public BobBarcodeResult(string name) : this(name, string.Empty) {; }
        public BobBarcodeResult(string name, string barcodeType) : base(name)
        {
            BarcodeType = barcodeType;
        }

        ///////////////////////////////////////////////////////////////////
        /// BobBarcodeResult
        /// 
        public BobBarcodeResult(BobStringResult result) : base(result, result.Value) { ; }

        ///////////////////////////////////////////////////////////////////
        /// BobBarcodeResult
        /// 
        public BobBarcodeResult(BobStringResult result, string barcodeType) : this(result)
        {
            // Runs after the copy constructor has copied the base fields and Value of the given
            // string result, so only the type is added here.
            BarcodeType = barcodeType;
        }

    }
}
