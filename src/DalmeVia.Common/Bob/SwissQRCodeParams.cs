/*
 * Sets up barcode parameters for the Swiss QR code function with the type fixed to CodeQR; only
 * the parameterless constructor also sets the Id.
 */
using System;
using DrabeTix.Data.Xml;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class SwissQRCodeParams : BarcodeParams
    {
        public SwissQRCodeParams()
        {
            this.Type = "CodeQR";
            this.Id = typeof(SwissQRCodeFunction).FullName;
        }

        public SwissQRCodeParams(string name, string id)
            : base(name, id)
        {
            this.Type = "CodeQR";
        }
    }
}
