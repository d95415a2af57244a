/*
 * Adds the barcode type and a reversed flag to DField, both kept as subnodes.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldBarcode : DField
    {
        public string BarcodeType
        {
            get
            {
                return GetSubnode("type");
            }

            set
            {
                SetSubnode("type", value);
            }
        }

        public bool Reversed
        {
            get
            {
                var bOut = default(bool);
                // Only the exact text "yes" counts as true; "no", "Yes", an empty value or
                // anything else reads as false, while the setter always writes "yes" or "no".
                if (GetSubnode("reversed") == "yes")
                {
                    bOut = true;
                }
                else
                {
                    bOut = false;
                }

                return bOut;
            }

            set
            {
                if (value == true)
                {
                    SetSubnode("reversed", "yes");
                }
                else
                {
                    SetSubnode("reversed", "no");
                }
            }
        }
    }
}
