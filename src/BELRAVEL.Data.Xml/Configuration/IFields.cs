/*
 * IFields is the COM-visible ordered collection of IField, shaped like the data-type and format
 * collections but with an extra GetByName lookup. _NewEnum at DispId -4 lets COM clients enumerate
 * it. IFields2 is a separate interface, not derived from IFields, whose Add takes a field name
 * string instead of an IField.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using BELRAVEL.Core;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("4016EEE7-8205-4C66-9E61-78621710499B")]
	[ComVisible(true)]
	public interface IFields : IEnumerable
	{
		//Methoden
		void Add(IField field);
		void Insert(IField position, IField field);
		void Remove(IField field);
		IField GetById(string Id);
		IField GetByName(string Name);
		IField GetByIndex(int Index);
		bool Contains(IField field);
		IField First { get; }
		IField Last { get; }
		IField Next(IField field);
		/// <summary>
		/// Like the other collections, the string-Id overloads are hidden from COM, but GetByName
		/// stays COM-visible.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		IField Next(string id);
		IField Prev(IField field);
		[System.Runtime.InteropServices.ComVisible(false)]
		IField Prev(string id);
		int IndexOf(IField field);
		[System.Runtime.InteropServices.ComVisible(false)]
		bool Contains(string id);
		[System.Runtime.InteropServices.ComVisible(false)]
		int IndexOf(string id);
		//Eigenschaften
		int Count { get; }
		IXmlElement XmlElement { get; }

		//Helper
		[System.Runtime.InteropServices.DispId(-4)]
		IEnumerator _NewEnum();
	}

	/// <summary>
	/// IFields2 has its own Guid and no base interface, so members added here leave the COM layout
	/// of IFields unchanged.
	/// </summary>
	[Guid("4256E92E-494C-46de-8F62-1A6160B895A2")]
	[ComVisible(true)]
	public interface IFields2
	{
		void Add(string FieldName);
	}
}
