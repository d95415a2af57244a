/*
 * A format adding Expression and OutputFormat strings, with Id, Name and XmlElement redeclared
 * through new for COM callers.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("8733F8B5-1C2C-4580-9D0C-A9543EF5137E")]
	[ComVisible(true)]
	public interface IRegularExpressionFormat : IFormat
	{
		new string Id{get;}
		new string Name{get;set;}
		string Expression{get;set;}
		string OutputFormat{get;set;}
		new IXmlElement XmlElement{get;}
	}
}
