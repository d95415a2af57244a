/*
 * COM-visible document contract. Load and Save take a location string and a file name, Xml gets or
 * sets the content as text, and the interface exposes Pages, Version and its IXmlElement.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;

using BELRAVEL.Data.Xml;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	[Guid("A3D8EC4A-F6B1-4ad5-8FCC-74EF7171DCB0")]
	[ComVisible(true)]
	public interface IDocument
	{
		//Methoden
		void Load(string Url);
		void Save(string File);
		//Eigenschaften
		string Xml{get;set;}
		IPages Pages{get;}
		IXmlVersion Version{get;}
		IXmlElement XmlElement{get;}
	}


}
