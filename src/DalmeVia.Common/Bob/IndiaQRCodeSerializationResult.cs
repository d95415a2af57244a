/*
 * Maps an India QR code result to an <india_qr_code> XML element; the repeated string components
 * and value_found come from StringSetSerializationResult.
 */
using System.Xml.Serialization;

namespace Bob
{
    [XmlType("india_qr_code")]
    public class IndiaQRCodeSerializationResult : StringSetSerializationResult
    {
        // <india_qr_code>
        //   <string>...</string>
        //   <string>1142341233433434</string>
        //   <string>30022025</string>
        //   <string>8566</string>
        //   <string>HRIN</string>
        //   <string>560.00</string>
        //   <string>560.00</string>
        //   <string>...</string>
        // </india_qr_code>

        public IndiaQRCodeSerializationResult()
        {
        }

        /// <summary>
        /// Passes the result to the base constructor, which copies each component and the
        /// confidence settings; nothing else is added here.
        /// </summary>
        public IndiaQRCodeSerializationResult(BobIndiaQRCodeResult bobResult) : base(bobResult)
        {
        }
    }
}
