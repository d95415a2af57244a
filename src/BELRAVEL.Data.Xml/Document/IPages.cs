/*
 * IPages is a COM-visible ordered page collection for lookup by Id, index or object, with
 * stepping, Count and _NewEnum at DispId -4. It has no Add or Insert. IPages2 is a separate
 * interface that supplies Create and Append.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using BELRAVEL.Data.Xml;

namespace BELRAVEL.Data.Xml.Document
{
	[Guid("9906DB3F-D21A-435e-A8CD-8EA358AEBC3E")]
	[ComVisible(true)]
	public interface IPages : IEnumerable
	{
		//Methoden
		IPage GetById(string Id);
		IPage GetByIndex(int Index);
		bool Contains(IPage Page);
		/// <summary>
		/// ComVisible(false) keeps the string-Id overloads of Contains, Next, Prev and IndexOf out
		/// of the COM interface.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		bool Contains(string Id);
		IPage First { get; }
		IPage Last { get; }
		IPage Next(IPage Page);
		[System.Runtime.InteropServices.ComVisible(false)]
		IPage Next(string Id);
		IPage Prev(IPage Page);
		[System.Runtime.InteropServices.ComVisible(false)]
		IPage Prev(string Id);
		int IndexOf(IPage Page);
		[System.Runtime.InteropServices.ComVisible(false)]
		int IndexOf(string Id);
		//Eigenschaften
		int Count { get; }
		IXmlElement XmlElement { get; }

		//Helper
		[System.Runtime.InteropServices.DispId(-4)]
		IEnumerator _NewEnum();
	}

	[Guid("234E0EB6-3136-46f7-9BCC-37145A37783F")]
	[ComVisible(true)]
	public interface IPages2
	{
		IPage Create();
		void Append(IPage page);
	}
}
