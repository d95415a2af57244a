/*
 * Maps a Swiss QR code result to a <swiss_qr_code> XML element; its string components, confidence
 * and value_found all come from StringSetSerializationResult.
 */
using System.Xml.Serialization;

namespace Bob
{
    [XmlType("swiss_qr_code")]
    public class SwissQRCodeSerializationResult : StringSetSerializationResult
    {
        // <swiss_qr_code>
        //   <string>...</string>
        //   <string>10.00</string>
        //   <string>CHF</string>
        // </swiss_qr_code>

        public SwissQRCodeSerializationResult()
        {
        }

        public SwissQRCodeSerializationResult(BobSwissQRCodeResult bobResult) : base(bobResult)
        {
        }
    }
}
