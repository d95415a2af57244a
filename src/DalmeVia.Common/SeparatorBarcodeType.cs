/*
 * A barcode type choice that pairs a display name with an integer Luid. GetAll lists the 20 fixed
 * choices.
 */
namespace DalmeVia.Common
{
    public class SeparatorBarcodeType
    {

        public SeparatorBarcodeType()
        {
        }



        /// <summary>
        /// The text shown for the choice, for example "Code 128".
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The number paired with each name. The "(not activated)" entry uses 0.
        /// </summary>
        public int Luid { get; set; }

        /// <summary>
        /// Each call builds a new array of new objects, so changing one entry does not affect later
        /// calls. The first entry is "(not activated)", followed by the named types in alphabetical
        /// order.
        /// </summary>
        public static SeparatorBarcodeType[] GetAll()
        {
            return new SeparatorBarcodeType[]{
                new SeparatorBarcodeType{ DisplayName="(not activated)", Luid = 0 },
				new SeparatorBarcodeType{ DisplayName="4-State", Luid = 6370 },
				new SeparatorBarcodeType{ DisplayName="Airline 2 of 5", Luid = 5953 },
				new SeparatorBarcodeType{ DisplayName="Codabar", Luid = 5905 },
				new SeparatorBarcodeType{ DisplayName="Code 128", Luid = 5907 },
				new SeparatorBarcodeType{ DisplayName="Code 2 of 5", Luid = 5909 },
				new SeparatorBarcodeType{ DisplayName="Code 3 of 9", Luid = 5904 },
				new SeparatorBarcodeType{ DisplayName="Code 3 of 9 NSS", Luid = 5952 },
				new SeparatorBarcodeType{ DisplayName="Code 32", Luid = 5954 },
				new SeparatorBarcodeType{ DisplayName="Code 39 Extended", Luid = 6373 },
				new SeparatorBarcodeType{ DisplayName="Code 93", Luid = 5910 },
				new SeparatorBarcodeType{ DisplayName="EAN-13", Luid = 5914 },
				new SeparatorBarcodeType{ DisplayName="EAN-8", Luid = 5913 },
				new SeparatorBarcodeType{ DisplayName="Interleaved 2 of 5", Luid = 5906 },
				new SeparatorBarcodeType{ DisplayName="MAT 25", Luid = 6372 },
				new SeparatorBarcodeType{ DisplayName="Planet", Luid = 5956 },
				new SeparatorBarcodeType{ DisplayName="PostNet", Luid = 5915 },
				new SeparatorBarcodeType{ DisplayName="UCC Code 128", Luid = 5908 },
				new SeparatorBarcodeType{ DisplayName="UPC-A", Luid = 5911 },
				new SeparatorBarcodeType{ DisplayName="UPC-E", Luid = 5912 }
            };
        }


    }

}
