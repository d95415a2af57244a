/*
 * Wraps a "proposal" element that carries text in a CDATA first child and an encoding name in an
 * "encoding" attribute. CopyFrom copies both, and Data follows the same rule as TextMeta: a
 * missing or empty section reads as null.
 */
using BELRAVEL.Common;
using System.Text;
using System.Xml;

using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
    public class TextProposal : InternalXmlElement
    {
        public static readonly string XmlElementName = "proposal";

        public TextProposal()
            : base(document.CreateElement(XmlElementName))
        {
        }

        public TextProposal(XmlElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Copies the text and the encoding attribute through the setters, which create or remove
        /// nodes as needed, so an empty source text removes this element's CDATA section.
        /// </summary>
        public void CopyFrom(TextProposal from)
        {
            this.Data = from.Data;
            this.Encoding = from.Encoding;
        }



        /// <summary>
        /// Null when the first child is absent or empty. Setting null or empty text removes the
        /// section; any other text replaces or appends it.
        /// </summary>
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
                if (value != null && value.Length > 0)
                {
                    XmlCDataSection data = this.GetCData(element);
                    if (data == null)
                    {
                        this.Element.AppendChild(this.Element.OwnerDocument.CreateCDataSection(value));
                    }
                    else
                    {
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

        /// <summary>
        /// Read through the base class GetAttribute; the setter creates the attribute if missing
        /// and overwrites its value. The value is only stored here; Data is not converted by it.
        /// </summary>
        public string Encoding
        {
            get
            {
                return this.GetAttribute("encoding");
            }
            set
            {
                this.GetOrCreateAttribute("encoding").Value = value;
            }
        }

        /// <summary>
        /// Takes the first child as the data section; null for an element with no children.
        /// </summary>
        private XmlCDataSection GetCData(XmlElement element)
        {
            return (XmlCDataSection)element.FirstChild;
        }

    }
}
