/*
 * A data type adding Expression, OutputFormat and HighlightFormat strings. Id, Name and XmlElement
 * are redeclared with new for COM callers.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("C955E46C-E3C0-4EC5-B1A1-3768AD645036")]
	[ComVisible(true)]
	public interface IRegularExpressionDataType : IDataType
	{
		new string Id{get;}
		new string Name{get;set;}
		string Expression{get;set;}
		string OutputFormat{get;set;}
		new IXmlElement XmlElement{get;}
		string HighlightFormat{get;set;}
	}
}
