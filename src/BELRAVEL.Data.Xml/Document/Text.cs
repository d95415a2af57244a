/*
 * Exposes the raw text, proposal and metadata children of a text element. Each is found or added
 * through GetOrCreateChild under that child type's own element name and handed back in a fresh
 * wrapper, and the explicit IText members return the same wrappers typed as their interfaces.
 */
using BELRAVEL.Common;
using BELRAVEL.Common.Interfaces;
using BELRAVEL.Data.Xml.Configuration;
using System.Xml;
using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
    /// <summary>
    /// Child accessors create missing elements, so reading Raw, Proposal or MetaInformation changes
    /// the XML.
    /// </summary>
    public class Text : InternalXmlElement, IText
    {
        public static readonly string XmlElementName = "text";

        public Text(XmlElement element)
            : base(element)
        {
        }

        public TextRaw Raw
        {
            get
            {
                // Each read builds a new wrapper over the same child node, so repeated reads give
                // distinct objects that all edit one element.
                XmlElement element = this.GetOrCreateChild(TextRaw.XmlElementName);
                return new TextRaw(element);
            }
        }

        public TextProposal Proposal
        {
            get
            {
                XmlElement element = this.GetOrCreateChild(TextProposal.XmlElementName);
                return new TextProposal(element);
            }
        }

        #region IText Members

        ITextRaw IText.Raw
        {
            // Delegates to the public Raw, so reading through the interface also adds a missing
            // raw child.
            get { return this.Raw; }
        }

        public TextMeta MetaInformation
        {
            get
            {
                XmlElement element = this.GetOrCreateChild(TextMeta.XmlElementName);
                return new TextMeta(element);
            }
        }

        ITextMeta IText.MetaInformation
        {
            get { return this.MetaInformation; }
        }

        #endregion

    }
}
