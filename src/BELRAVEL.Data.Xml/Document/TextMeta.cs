/*
 * Keeps a "textmeta" element whose CDATA text is an encrypted store of named string values. The
 * private Values class is an XmlDocument with a "values" root that holds each pair as an
 * attribute. Its XML is encrypted with Crypter and base64-encoded before it becomes the element's
 * Data. SetValue decrypts the current data with Crypter.DecryptNoCheck, sets one attribute and
 * re-encrypts. GetValue goes through FromCryptedXml, which runs a FeaturesManager check before
 * anything is decrypted.
 */
using BELRAVEL.Data.Crypt;
using BELRAVEL.Exceptions;
using BELRAVEL.Features;
using System;
using System.IO;
using System.Xml;
using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
	using XmlAttribute = System.Xml.XmlAttribute;
    public class TextMeta : InternalXmlElement, ITextMeta
    {
        /// <summary>
        /// In-memory form of the decrypted values; each attribute on the root is one name/value
        /// pair.
        /// </summary>
        private class Values : XmlDocument
        {
            const string XmlElementName = "values";

            /// <summary>
            /// Gets an object from a stored encrypted xml string.
            /// </summary>
            /// <param name="cryptedXml">it is base64 encoded and encrypted.</param>
            internal static Values FromCryptedXml(string cryptedXml)
            {
                // The feature check runs before the input is examined, so it applies even when
                // nothing is stored.
                CheckValueQuestionAllowed();
                if (string.IsNullOrEmpty(cryptedXml))
                {
                    return null;
                }

                // The text must be valid base64, or Convert.FromBase64String throws
                // FormatException; size starts as the encrypted byte count and is passed by
                // reference to Crypter.Decrypt.
                var stream = new MemoryStream(Convert.FromBase64String(cryptedXml));
                uint size = (uint)stream.Length;

                var decrypt = Crypter.Decrypt(stream, ref size);
                // A null result from Crypter.Decrypt is passed on as null, which GetValue treats
                // as no stored values.
                if (decrypt == null)
                {
                    return null;
                }

                Values values = new Values();
                values.Load(decrypt);

                return values;
            }

            internal string Crypt()
            {
                // size starts as the character count of OuterXml and is passed by reference to
                // Crypter.Crypt; a null result from the encrypter is returned as null.
                uint size = (uint)OuterXml.Length;

                var crypt = Crypter.Crypt(OuterXml, ref size);
                if (crypt == null)
                {
                    return null;
                }

                return Convert.ToBase64String(crypt.ToArray());
            }

            /// <summary>
            /// Creates the root on first use. SetNamedItem replaces an attribute of the same name,
            /// so setting a name twice keeps only the last value. The name must be a valid XML
            /// attribute name, or CreateAttribute throws.
            /// </summary>
            internal void SetValue(String name, String value)
            {
                if (DocumentElement == null)
                {
                    AppendChild(CreateElement(XmlElementName));
                }

                XmlAttribute attr = CreateAttribute(name);
                attr.Value = value;

                DocumentElement.Attributes.SetNamedItem(attr);
            }

            /// <summary>
            /// Returns an empty string when there is no root or no attribute of that name, so a
            /// stored empty value and a missing one look the same.
            /// </summary>
            internal string GetValue(string name)
            {
                CheckValueQuestionAllowed();
                if (DocumentElement == null)
                {
                    return string.Empty;
                }

                XmlNode node = DocumentElement.Attributes.GetNamedItem(name);
                if (node == null)
                {
                    return string.Empty;
                }

                return node.Value;
            }

            /// <summary>
            /// Delegates to FeaturesManager; what happens when the feature is unavailable is
            /// decided there.
            /// </summary>
            private static void CheckValueQuestionAllowed()
            {
                FeaturesManager.Instance.CheckFeature<bool>("Access to DrabeTixResults", true, false);
            }
        }

        public static readonly string XmlElementName = "textmeta";

        public TextMeta()
            : base(document.CreateElement(XmlElementName))
        {
        }

        public TextMeta(XmlElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Copies the encrypted text as is, so all values move without being decrypted.
        /// </summary>
        public void CopyFrom(TextMeta from)
        {
            Data = from.Data;
        }

        /// <summary>
        /// The getter returns null for both a missing and an empty CDATA section. The setter
        /// replaces or appends the section for non-empty text and removes it for null or empty
        /// text.
        /// </summary>
        public string Data
        {
            get
            {
                XmlCDataSection data = GetCData(element);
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
                    XmlCDataSection data = GetCData(element);
                    if (data == null)
                    {
                        Element.AppendChild(Element.OwnerDocument.CreateCDataSection(value));
                    }
                    else
                    {
                        Element.ReplaceChild(
                            Element.OwnerDocument.CreateCDataSection(value),
                            data
                            );
                    }
                }
                else
                {
                    XmlCDataSection data = GetCData(element);
                    if (data != null)
                    {
                        element.RemoveChild(data);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the currently stored values, decrypted without the feature check used on the
        /// read path. If there is no data or decryption returns null, the set starts empty and ends
        /// up holding only this pair. If Crypt returns null, assigning Data removes the stored
        /// text.
        /// </summary>
        public void SetValue(string name, string value)
        {
            Values values = new Values();

            string data = Data;
            if (!string.IsNullOrEmpty(data))
            {
                var instream = new MemoryStream(Convert.FromBase64String(data));
                uint size = (uint)instream.Length;

                var outstream = Crypter.DecryptNoCheck(instream, ref size);

                if (outstream != null)
                {
                    values.Load(outstream);
                }
            }

            values.SetValue(name, value);

            Data = values.Crypt();
        }

        /// <summary>
        /// Takes the element's first child as the data section: null when the element has no
        /// children, InvalidCastException when the first child is another node type.
        /// </summary>
        private XmlCDataSection GetCData(XmlElement element)
        {
            return (XmlCDataSection)element.FirstChild;
        }

        /// <summary>
        /// Returns an empty string if no value is stored.
        /// </summary>
        /// <param name="name"></param>
        public string GetValue(string name)
        {
            // Reads go through FromCryptedXml, so the feature check runs on every call even with
            // no stored data, and a decryption failure also yields an empty string.
            Values values = Values.FromCryptedXml(Data);

            if (values == null)
            {
                return String.Empty;
            }

            return values.GetValue(name);
        }
    }
}
