/*
 * A data type adding a settable Format string, and redeclaring Id, Name and XmlElement with new
 * for COM callers.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("79DE4715-6179-462D-916D-A3E485ECAAF1")]
	[ComVisible(true)]
	public interface ISystemInfomationDataType : IDataType
	{
		new string Id{get;}
		new string Name{get;set;}
		string Format{get;set;}
		new IXmlElement XmlElement{get;}
	}
}
