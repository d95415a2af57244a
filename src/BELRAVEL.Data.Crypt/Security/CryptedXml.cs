using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Security.Permissions;

using System.Security.Cryptography;

using Lannevia.Version;
using BELRAVEL.Data.Crypt;

namespace BELRAVEL.Security
{
    /// <summary>
    /// Represents a license key which is issued to a customer and checked by BELRAVEL.Security.Activation.
    /// </summary>
    /// <remarks>This class is intented to be used internally within activation assemblies. 
    /// Course software developers should use BELRAVEL.Security.Activator to activate products and check licensing information.
    /// It stores all relevant informations in a xml based format of which parts of the document are encrytped.
    /// Classes derived from this class should only provide types to get and set singular attributes or elements.
    /// </remarks>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
    public abstract class CryptedXml
    {
        // the encapsulated XmlDocument
        private XmlDocument m_XmlDocument;

        /// <summary>
        /// Provides the name of the root element used to create the initial xml document.
        /// </summary>
        /// <remarks> At loading time of the xml file the document element is validated against this name.
        /// Modifying this attribute will cause re-activation of this product is case, 
        /// the customer is replacing the license key file with a new one (on update, etc.)
        /// So be restrictive and secure here with the XML structure you decare here...
        /// A valid element may look like this <Product VersionMajor="2" VersionMinor="0"/>
        /// </remarks>
        protected abstract string RootElementName { get; }

        /// <summary>
        /// Gets an empty xmldocument which is filled with FromBase64() or FromBytes()
        /// </summary>
        public CryptedXml()
        {
            // The document starts with no root element. A derived constructor or FromBytes must
            // supply one before GetAttribute, SetAttribute or RemoveAttribute run, because they
            // read DocumentElement directly.
            m_XmlDocument = new XmlDocument();
        }

        /// <summary>
        /// Decrypts an base64 endcoded string to plain xml
        /// </summary>
        /// <param name="xml">The data to be decrypted</param>
        public void FromBase64(string xml)
        {
            // The token check identifies the immediate calling assembly, so it has to run here
            // before delegating. FromBytes repeats the check for callers that use it directly.
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);

            byte[] tmp = Convert.FromBase64String(xml);

            FromBytes(tmp);
        }

        /// <summary>
        /// Decrypts an encrypted memory stream to plain xml
        /// </summary>
        /// <param name="bytes">Encrypted data</param>
        public void FromBytes(byte[] bytes)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);

            MemoryStream mem = null;
            MemoryStream memBin = new MemoryStream(bytes);
            // The length goes in by ref, and the decrypt call may change it.
            uint len = (uint)memBin.Length;

            // This uses the variant that ignores activation state, so a key can be read before the
            // product is activated. A null result means the bytes could not be decrypted.
            memBin = Crypter.DecryptNoCheck(memBin, ref len);

            if (memBin != null)
            {
                mem = memBin;
            }

            if (mem == null)
            {
                throw new ApplicationException(Crypter.LoadResourceString("Errors.InvalidXmlStream"));
            }

            // Malformed plain text makes Load throw an XmlException before the root check below
            // runs.
            m_XmlDocument.Load(mem);

            if (m_XmlDocument.DocumentElement == null ||
                m_XmlDocument.DocumentElement.Name != RootElementName)
            {
                // Before throwing, the document is reset to an empty root with the expected name.
                // Callers that catch the exception still have a DocumentElement, and nothing from
                // the rejected stream is kept.
                m_XmlDocument.LoadXml(string.Format("<{0} />", RootElementName));

                throw new ApplicationException(Crypter.LoadResourceString("Errors.InvalidXmlStream"));
            }
        }

        /// <summary>
        /// Serializes the object into an encrytped string in base64 encoding
        /// </summary>
        /// <returns></returns>
        public string ToBase64()
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);

            MemoryStream mem = new MemoryStream();

            m_XmlDocument.Save(mem);
            // Save leaves the stream positioned at its end, so it is rewound for Crypt to read
            // from the start.
            mem.Position = 0;

            uint len = (uint)mem.Length;
            MemoryStream memBin;
            memBin = Crypter.Crypt(mem, ref len);

            if (memBin == null)
            {
                throw new ApplicationException(Crypter.LoadResourceString("Errors.InvalidCryptedStream"));
            }

            // ToArray returns the whole buffer whatever the current position is.
            return Convert.ToBase64String(memBin.ToArray());
        }

        protected XmlDocument XmlDocument
        {
            get
            {
                return m_XmlDocument;
            }
        }

        /// <summary>
        /// Unlike the mutators, reads have no token check. An absent attribute gives null rather
        /// than an empty string.
        /// </summary>
        protected string GetAttribute(string attId)
        {
            XmlNode attNode = m_XmlDocument.DocumentElement.Attributes.GetNamedItem(attId);

            if (attNode == null)
            {
                return null;
            }

            return attNode.Value;
        }

        protected void SetAttribute(string attId, string value)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);

            XmlNode attNode = m_XmlDocument.DocumentElement.Attributes.GetNamedItem(attId);

            if (attNode == null)
            {
                attNode = m_XmlDocument.CreateAttribute(attId);
                // This branch only runs when no attribute of that name exists, so nothing is
                // replaced.
                m_XmlDocument.DocumentElement.Attributes.SetNamedItem(attNode);
            }

            attNode.Value = value;
        }

        protected void RemoveAttribute(string attId)
        {
            TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, MethodBase.GetCurrentMethod().Name);

            XmlAttribute attNode = m_XmlDocument.DocumentElement.Attributes.GetNamedItem(attId) as XmlAttribute;

            if (attNode != null)
            {
                // Removing an attribute that is not present does nothing.
                attNode.ParentNode.Attributes.Remove(attNode);
            }
        }

        protected XmlElement CreateElement(string name)
        {
            // The element is created but not attached, so the caller has to append it.
            return XmlDocument.CreateElement(name);
        }

        protected XmlNode AppendChild(XmlNode newChild)
        {
            return XmlDocument.AppendChild(newChild);
        }
    }
}
