/*
 * COM-visible field: a read-only Id, an editable Name, Caption and Enabled flag, its own DataTypes
 * and Formats collections, and its IXmlElement.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("571D1951-64C6-4739-B41B-A5E01BFC905E")]
	[ComVisible(true)]
	public interface IField
	{
		//Eigenschaften
		string Id{get;}
		string Name{get;set;}
		IDataTypes DataTypes{get;}
		IFormats Formats{get;}
		string Caption{get;set;}
		bool Enabled{get;set;}
		IXmlElement XmlElement{get;}
	}

}
