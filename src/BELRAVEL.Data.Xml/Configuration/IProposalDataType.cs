/*
 * A data type with an IProposalDataTypeNames list. It redeclares the inherited Id, Name and
 * XmlElement with new so COM callers see them.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("84F3D35B-378E-400f-A08A-6BCEC69EAE70")]
	[ComVisible(true)]
	public interface IProposalDataType : IDataType
	{
		new string Id{get;}
		new string Name{get;set;}
		IProposalDataTypeNames Names{get;}
		new IXmlElement XmlElement{get;}
	}
}
