/*
 * A COM-visible set of name strings with Add, Remove, Contains and Count, enumerable through
 * IEnumerable and, for COM, through _NewEnum at DispId -4.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("CB747568-70AE-425E-A8E2-19E784467B46")]
	[ComVisible(true)]
	public interface IProposalDataTypeNames : IEnumerable
	{
		void Add(string name);
		void Remove(string name);
		bool Contains(string name);
		int Count { get; }
		IXmlElement XmlElement { get; }

		//Helper
		[System.Runtime.InteropServices.DispId(-4)]
		IEnumerator _NewEnum();
	}
}
