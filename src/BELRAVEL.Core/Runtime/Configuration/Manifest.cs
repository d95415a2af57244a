/*
 * One manifest entry whose path is serialized as an XML attribute.
 */
namespace BELRAVEL.Runtime.Configuration
{
	[System.Xml.Serialization.XmlTypeAttribute()]
	public class Manifest 
	{
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Path;
	}
}
