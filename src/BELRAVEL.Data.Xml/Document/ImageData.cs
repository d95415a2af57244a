/*
 * Stores a byte array as base64 text in a CDATA section that is the first child of a "data"
 * element.
 */
using BELRAVEL.Exceptions;
using System;
using System.Xml;

using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
    public class ImageData : InternalXmlElement
    {
        public static readonly string XmlElementName = "data";

        public ImageData(XmlElement element)
            : base(element)
        {
        }

        /// <summary>
        /// The getter decodes the first child's text and returns an empty array when the element
        /// has no children. The setter rejects null, then replaces the existing CDATA section or
        /// appends one. For example, the bytes {1, 2, 3} are stored as "AQID".
        /// </summary>
        public byte[] Data
        {
            get
            {
                XmlCDataSection data = GetCData(Element);
                if (data != null)
                {
                    return Convert.FromBase64String(data.Data);
                }
                return new byte[0];
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                XmlCDataSection oldData = GetCData(Element);
                string newData = Convert.ToBase64String(value);

                if (oldData == null)
                {
                    Element.AppendChild(Element.OwnerDocument.CreateCDataSection(newData));
                }
                else
                {
                    Element.ReplaceChild(Element.OwnerDocument.CreateCDataSection(newData), oldData);
                }
            }
        }

        /// <summary>
        /// Tolerates a null element, but a first child that is not a CDATA section throws
        /// InvalidCastException.
        /// </summary>
        private XmlCDataSection GetCData(XmlElement element)
        {
            return (XmlCDataSection)element?.FirstChild;
        }
    }
}
