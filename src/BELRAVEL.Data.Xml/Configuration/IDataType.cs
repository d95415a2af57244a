/*
 * COM-visible data type: a read-only Id, Modified and Version, an editable Name, CopyTo and
 * CompareTo against another IDataType, and its IXmlElement.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("A9FD4CE6-D3CF-44EC-BC66-E4CCBDEB07C8")]
	[ComVisible(true)]
	public interface IDataType
	{
		string Id{get;}
		string Name{get;set;}
		System.DateTime Modified{get;}
		int Version{get;}
		void CopyTo(IDataType DataType);
		bool CompareTo(IDataType DataType);
		IXmlElement XmlElement{get;}
	}
}
