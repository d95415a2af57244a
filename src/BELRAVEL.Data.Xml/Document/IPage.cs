/*
 * COM-visible page: a read-only Id and FileName, its IXmlElement, and a second IXmlElement named
 * Info.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using BELRAVEL.Data.Xml;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	[Guid("D4FDEAE5-B47E-494C-A4A7-E7EE699E01F4")]
	[ComVisible(true)]
	public interface IPage
	{
		//Eigenschaften
		string Id{get;}
		IXmlElement XmlElement{get;}
		IXmlElement Info{get;}
		string FileName{get;}
	}

}
