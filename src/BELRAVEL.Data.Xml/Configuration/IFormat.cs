/*
 * COM-visible format: a read-only Id, Modified and Version, an editable Name, CopyTo and CompareTo
 * against another IFormat, and its IXmlElement.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("C0634E42-AB66-4701-A04E-F2DF5B55F6D6")]
	[ComVisible(true)]
	public interface IFormat
	{
		string Id{get;}
		string Name{get;set;}
		System.DateTime Modified{get;}
		int Version{get;}
		void CopyTo(IFormat Format);
		bool CompareTo(IFormat Format);
		IXmlElement XmlElement{get;}
	}
}
