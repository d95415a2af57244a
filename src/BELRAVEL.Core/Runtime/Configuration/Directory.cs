/*
 * One directory entry whose path is serialized as an XML attribute.
 */
namespace BELRAVEL.Runtime.Configuration
{
	[System.Xml.Serialization.XmlTypeAttribute()]
	public class Directory 
	{
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Path;
	}
}
