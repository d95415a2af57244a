using Nordaza.Scan.DocumentModel;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("5776E360-F56D-4B57-AA7B-891491AD9541")]
	public interface IIndexingValues
	{
		string[] FieldIDs { get; }

		/// <summary>
		/// The out type says how to read the string value; for example, an EIVTInt field returns
		/// its number as text.
		/// </summary>
		void GetValue(string fieldID, out string fieldValue, out EIndexingValueType fieldType);

		void GetValueFromDocument(string fieldID, IDocument document, out string fieldValue, out EIndexingValueType fieldType);

		/// <summary>
		/// Returns a special representation of the value stored in given field. It consists of (value, fieldVariant, fieldownerType).
		/// </summary>
		/// <param name="fieldValue">the fields value</param>
		/// <param name="fieldType">the fields type</param>
		/// <param name="fieldownerType">actual always the value IndexingFields.EIndexType::global</param>
		void GetRealValue(string fieldID, out object fieldValue, out EIndexingValueType fieldType, out int fieldownerType);

		void SetValue(string fieldID, object fieldValue, EIndexingValueType fieldType);

		void RemoveField(string fieldID);

		/// <summary>
		/// Gives the caller a separate set of values to change without touching this one.
		/// </summary>
		IIndexingValues GetCopy();

		string GetTypeName(string fieldID);

		/// <summary>
		/// A field can hold several values. The indexed GetValue overloads accept fieldIndex from 0
		/// up to one less than GetCount.
		/// </summary>
		int GetCount(string fieldID);

		void GetValue(string fieldID, int fieldIndex, out string fieldValue, out EIndexingValueType fieldType);

		void GetValueFromDocument(string fieldID, int fieldIndex, IDocument document, out string fieldValue, out EIndexingValueType fieldType);

		bool HasGlobalFields { get; }

		bool HasDocumentFields { get; }

		EIndexingValueType[] GetGlobalUsedValueTypes();

		EIndexingValueType[] GetDocumentUsedValueTypes();

		/// <summary>
		/// Formats the value using the current culture, unlike GetValue.
		/// </summary>
		void GetCurrentCultureValue(string fieldID, IDocument document, out string fieldValue, out EIndexingValueType fieldType);
	}
}
