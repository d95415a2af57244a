/*
 * Builds text-raw objects from XML given as an XmlDocument, a stream, a file path or a string.
 * Every overload loads an XmlDocument and ends in Create(XmlDocument), which saves it to memory,
 * passes the bytes through Crypter.Crypt and stores the result as Base64 together with an encoding
 * name.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using BELRAVELCrypt = BELRAVEL.Data.Crypt;
using SCEXML = BELRAVEL.Data.Xml;
using BELRAVELDocument = BELRAVEL.Data.Xml.Document;
using BELRAVELSecurity = BELRAVEL.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;
using System.Resources;
using Microsoft.Win32;
using System.Runtime.Remoting;
using BELRAVEL.Security;


namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Factory class of TextRaw.
	/// </summary>
	public class TextRawFactory : ITextRawFactory
	{
		[ExecutionAccess]
		public BELRAVELDocument.ITextRaw Create(XmlDocument xmlDocument)
		{
			BELRAVELDocument.TextRaw ret = new BELRAVELDocument.TextRaw();
			MemoryStream ms = new MemoryStream();
			xmlDocument.Save(ms);
			// Saving leaves the stream at its end, so it is rewound before Crypt reads it.
			ms.Position = 0;
			ret.Data = this.CryptBase64(ms);
			ret.Encoding = this.GetEncoding(xmlDocument);
			return ret;
		}

		public BELRAVELDocument.ITextRaw Create(MemoryStream xmlDocument)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(xmlDocument);
			return this.Create(xml);
		}

		public BELRAVELDocument.ITextRaw Create(string file)
		{
			XmlDocument document = new XmlDocument();
			document.Load(file);
			return this.Create(document);
		}

		public BELRAVELDocument.ITextRaw CreateXml(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return this.Create(document);
		}

		private string CryptBase64(MemoryStream stream)
		{
			// The stream length is narrowed to uint and passed by reference to Crypt.
			uint length = (uint)stream.Length;
			return Convert.ToBase64String(BELRAVELCrypt.Crypter.Crypt(stream, ref length).ToArray());
		}

		private string GetEncoding(XmlDocument xmlDocument)
		{
			// Always UTF-8's body name, "utf-8", whatever the document declares.
			return new UTF8Encoding().BodyName;
		}
	}
}
