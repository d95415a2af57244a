/*
 * Stores raw text as the single CDATA child of an element and its encoding as an attribute.
 * Reading Data turns an absent or empty section into null, and writing it appends, replaces or
 * removes that section so the element holds at most one. The CopyFrom overloads take both values
 * from another raw text.
 */
using BELRAVEL.Common;
using BELRAVEL.Common.Interfaces;
using System.Xml;

using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
    /// <summary>
    /// Raw recognised text in one CDATA child, with its encoding in an attribute.
    /// </summary>
    public class TextRaw : InternalXmlElement, ITextRaw
    {
        public static readonly string XmlElementName = "raw";

        public TextRaw()
            : base(document.CreateElement(XmlElementName))
        {
        }

        public TextRaw(XmlElement element)
            : base(element)
        {
        }

        #region ITextRaw Members

        public void CopyFrom(ITextRaw from)
        {
            // The source must not be null; a null source throws when Data is read.
            this.Data = from.Data;
            // Encoding is written whatever Data held, so a source with no text still replaces this
            // encoding.
            this.Encoding = from.Encoding;
        }

        #endregion

        /// <summary>
        /// Chosen over the interface overload when the argument is statically a TextRaw; the effect
        /// is the same, Data first and then Encoding.
        /// </summary>
        public void CopyFrom(TextRaw from)
        {
            this.Data = from.Data;
            this.Encoding = from.Encoding;
        }


        public string Data
        {
            get
            {
                XmlCDataSection data = this.GetCData(element);
                if (data == null)
                {
                    return null;
                }
                if (data.Data.Length > 0)
                {
                    return data.Data;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null or empty removes the CDATA child; Data then reads as null.
                if (value != null && value.Length > 0)
                {
                    XmlCDataSection data = this.GetCData(element);
                    if (data == null)
                    {
                        this.Element.AppendChild(this.Element.OwnerDocument.CreateCDataSection(value));
                    }
                    else
                    {
                        // Replacing instead of appending keeps the element to one CDATA child,
                        // which GetCData relies on by reading only the first child.
                        this.Element.ReplaceChild(
                            this.Element.OwnerDocument.CreateCDataSection(value),
                            data
                            );
                    }
                }
                else
                {
                    XmlCDataSection data = this.GetCData(element);
                    if (data != null)
                    {
                        element.RemoveChild(data);
                    }
                }
            }
        }

        public string Encoding
        {
            get
            {
                return this.GetAttribute("encoding");
            }
            set
            {
                // The attribute is created on first set and then overwritten.
                this.GetOrCreateAttribute("encoding").Value = value;
            }
        }

        private XmlCDataSection GetCData(XmlElement element)
        {
            // Only the first child is looked at, and it is cast without a type check, so a first
            // child of another node type makes this throw InvalidCastException.
            return (XmlCDataSection)element.FirstChild;
        }
    }


}
