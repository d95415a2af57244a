/*
 * Wraps an image element. Data finds or creates its base64-encoded data child, and Orientation
 * reads and writes an integer attribute that defaults to 0 when absent.
 */
using System.Xml;

namespace BELRAVEL.Data.Xml.Document
{

	public class Image : InternalXmlElement
	{
		public static readonly string XmlElementName = "image";

		public static readonly string OrientationName = "orientation";

		public Image(System.Xml.XmlElement element) : base(element)
		{

		}

		public ImageData Data
		{
			get
			{
				// Only a child whose encoding attribute is exactly base64 counts. A data child
				// with any other encoding is ignored, and a new base64 child is appended next to
				// it.
				System.Xml.XmlElement element = GetImageDataNode(Element);
				if(element == null) {
					element = Element.OwnerDocument.CreateElement(ImageData.XmlElementName);
					System.Xml.XmlAttribute xmlAttribute = element.OwnerDocument.CreateAttribute("encoding");
					xmlAttribute.Value = "base64";
					element.Attributes.Append(xmlAttribute);
					Element.AppendChild(element);
				}
				return new ImageData(element);
			}
		}

		public int Orientation
		{
			get
			{
				if(!HasAttribute(Image.OrientationName)) {
					return 0;
				}
				string s = GetAttribute(Image.OrientationName);
				if(s == null) {
					return 0;
				}
				// A present but non-numeric orientation value makes int.Parse throw a
				// FormatException.
				return int.Parse(s);
			}
			set
			{
				SetAttribute(Image.OrientationName, value.ToString());
			}
		}

		private System.Xml.XmlElement GetImageDataNode(System.Xml.XmlElement element)
		{
			return (System.Xml.XmlElement)((element == null) ? null : element.SelectSingleNode("./" + ImageData.XmlElementName + "[@encoding='base64']"));
		}
	}
}
