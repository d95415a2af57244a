/*
 * Maps a Portuguese QR code result to a <portuguese_qr_code> XML element, with all content
 * inherited from StringSetSerializationResult.
 */
using System.Xml.Serialization;

namespace Bob
{
    [XmlType("portuguese_qr_code")]
    public class PortugueseQRCodeSerializationResult : StringSetSerializationResult
    {
        // <portuguese_qr_code>
        //   <string>...</string>
        //   <string>A</string>
        //   <string>FT/7832H/0462</string>
        //   <string>190320231313413</string>
        //   <string>EUR</string>
        //   <string>10.00</string>
        //   <string>1.50</string>
        //   <string>0.00</string>
        // </portuguese_qr_code>

        public PortugueseQRCodeSerializationResult()
        {
        }

        /// <summary>
        /// Relies on the base constructor to build one string element per component of the source
        /// result, in the same order, plus the confidence settings.
        /// </summary>
        public PortugueseQRCodeSerializationResult(BobPortugueseQRCodeResult bobResult) : base(bobResult)
        {
        }
    }
}
