/*
 * Maps an address result to an <address> XML element; its string components and value_found all
 * come from StringSetSerializationResult.
 */
using System.Xml.Serialization;

namespace Bob
{
    [XmlType("address")]
    public class AddressSerializationResult : StringSetSerializationResult
    {
        // <address value_found="true">
        //   <string>...</string>
        //   <string>NY</string>
        //   <string>US</string>
        // </address>

        public AddressSerializationResult()
        {
        }

        public AddressSerializationResult(BobAddressResult bobResult) : base(bobResult)
        {
        }
    }
}
