/*
 * A COM-visible ordered collection of IFormat with lookup by object, Id or index, First, Last,
 * Next and Prev stepping, and Count. _NewEnum at DispId -4 gives COM clients enumeration.
 * ICompositeFormats extends it and redeclares these members.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;
using BELRAVEL.Data.Xml;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("2B042CAA-0FD4-449E-999C-24BBA2DF2FEA")]
	[ComVisible(true)]
	public interface IFormats : IEnumerable
	{
		/// <summary>
		/// Member order sets the COM vtable layout, so moving or inserting entries breaks
		/// early-bound COM callers.
		/// </summary>
		void Add(IFormat Format);
		void Insert(IFormat Position, IFormat Format);
		void Remove(IFormat Format);
		IFormat GetById(string Id);
		IFormat GetByIndex(int Index);
		bool Contains(IFormat Format);
		IFormat First { get; }
		IFormat Last { get; }
		IFormat Next(IFormat Format);
		/// <summary>
		/// ComVisible(false) hides each string-Id overload from COM, leaving only the IFormat
		/// versions exposed there.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		IFormat Next(string Id);
		IFormat Prev(IFormat Format);
		[System.Runtime.InteropServices.ComVisible(false)]
		IFormat Prev(string Id);
		int IndexOf(IFormat Format);
		[System.Runtime.InteropServices.ComVisible(false)]
		bool Contains(string Id);
		[System.Runtime.InteropServices.ComVisible(false)]
		int IndexOf(string Id);
		int Count { get; }
		IXmlElement XmlElement { get; }

		//Helper
		[System.Runtime.InteropServices.DispId(-4)]
		IEnumerator _NewEnum();
	}
}
