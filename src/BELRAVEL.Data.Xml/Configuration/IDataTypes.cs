/*
 * A COM-visible ordered collection of IDataType items, addressable by object, string Id or integer
 * index, with First and Last plus Next and Prev stepping. _NewEnum carries DispId -4, the COM
 * DISPID_NEWENUM, so COM clients such as script For Each loops can enumerate it alongside the .NET
 * IEnumerable.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;

namespace BELRAVEL.Data.Xml.Configuration
{
	/// <summary>
	/// Beschreibung der Schnittstelle für DataTypes
	/// </summary>
	[Guid("7F01575E-DEF4-462E-B1C1-896A45044CD1")]
	[ComVisible(true)]
	public interface IDataTypes : IEnumerable
	{
		void Add(IDataType DataType);
		void Insert(IDataType Position, IDataType DataType);
		void Remove(IDataType DataType);
		IDataType GetById(string Id);
		IDataType GetByIndex(int Index);
		bool Contains(IDataType DataType);
		IDataType First { get; }
		IDataType Last { get; }
		IDataType Next(IDataType DataType);
		/// <summary>
		/// The string-Id overloads of Next, Prev, Contains and IndexOf are marked
		/// ComVisible(false), so COM clients see only the IDataType versions.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		IDataType Next(string Id);
		IDataType Prev(IDataType DataType);
		[System.Runtime.InteropServices.ComVisible(false)]
		IDataType Prev(string Id);
		int IndexOf(IDataType DataType);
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
