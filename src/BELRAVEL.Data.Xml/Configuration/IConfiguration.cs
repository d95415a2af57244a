/*
 * COM-visible configuration contract. Load and Save take a location string and a file name, Xml
 * gets or sets the content as text, and the interface exposes Fields, DataTypes, Formats, Version
 * and its IXmlElement.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("55547A07-A5B5-4482-823D-0CE4305EC87F")]
	[ComVisible(true)]
	public interface IConfiguration
	{
		//Methoden
		void Load(string Url);
		void Save(string File);
		//Eigenschaften
		string Xml{get;set;}
		string Id{get;}
		IFields Fields{get;}
		IDataTypes DataTypes{get;}
		IFormats Formats{get;}
		string Name{get;set;}
		bool ReadOnly{get; set;}
		IXmlVersion Version{get;}
		IXmlElement XmlElement{get;}
	}

}
