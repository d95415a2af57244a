/*
 * Barcode parameters fixed to type "CodeQR"; the parameterless constructor ties Id to
 * IndiaQRCodeFunction's full type name, while the other keeps the given id.
 */
using System;

namespace Bob
{
    [Serializable]
    public class IndiaQRCodeParams : BarcodeParams
    {
        public IndiaQRCodeParams()
        {
            Type = "CodeQR";

            Id = typeof(IndiaQRCodeFunction).FullName;
        }

        public IndiaQRCodeParams(string name, string id)
            : base(name, id)
        {
            Type = "CodeQR";
        }
    }
    
}
