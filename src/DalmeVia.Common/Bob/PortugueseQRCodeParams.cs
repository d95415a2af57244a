using System;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class PortugueseQRCodeParams : BarcodeParams
    {
        /// <summary>
        /// Creates a instance of PortugueseQRCodeParams.
        /// </summary>
        public PortugueseQRCodeParams() {
            // The same QR barcode type is set in both constructors, so this function always reads
            // QR codes.
            Type = "CodeQR";
            Id = typeof(PortugueseQRCodeFunction).FullName;
        }

        /// <summary>
        /// Creates a instance of PortugueseQRCodeParams.
        /// </summary>
        /// <param name="name">Custom function name.</param>
        /// <param name="id">Usually the type name of the related runtime function.</param>
        public PortugueseQRCodeParams(string name, string id)
            : base(name, id) {
            Type = "CodeQR";
        }
    }
}
