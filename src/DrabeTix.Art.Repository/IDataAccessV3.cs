/*
 * Declares two data access interfaces. IDataAccessV3_2 covers documents, images, fulltexts, table
 * IDs, clearing, read-only state and a modification count, and IDataAccessV3_3 extends it with
 * field values, statistics, usage counters, state updates and a combined document put. Only V3_2
 * carries the Guid and ComVisible(true) attributes. Members marked ComVisible(false) return plain
 * arrays of classes or ints, and some of them have IIntegerArray-returning counterparts that stay
 * visible to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Repository
{
	/// <summary>
	/// Contains all methods for accessing the database for ART/ACT.
	/// </summary>
	[Guid("E6665C91-5A04-4411-8BEC-E8DFF52F9EB6")]
	[ComVisible(true)]
	public interface IDataAccessV3_2
	{
		bool TestConnection();
		
		//documents
		DocumentV3 GetDocument(int documentId, bool includeFields);
		string GetDocumentName(int documentId);
		void SetDocumentName(int documentId, string docName);
		/// <summary>
		/// ComVisible(false) applies only to the member directly below it, here GetAllDocuments.
		/// </summary>
		[ComVisible(false)]
		DocumentV3[] GetAllDocuments(bool includeFields); //beware of memory consumption
		int PutDocument(DocumentV3 document);
		bool DeleteDocument(int documentId);
		bool DocumentExists(int documentId);
		int GetImageCount(int documentId);

		//images
		ImageV3 GetImage(int documentId, int imageIndex);
		void AppendImage(ImageV3 image);

		//fulltexts
		int GetFulltextCount(int documentId);
		FulltextV3 GetFulltext(int documentId, int fulltextIndex);
		void AppendFulltext(FulltextV3 fulltext);
		
		//table properties: ids, counts, clear
		[ComVisible(false)]
		int[] GetAllIDsForTable(Table table);
		IIntegerArray GetArrayAllIDsForTable(Table table);
		int[] GetAllIDsOfActiveDocuments();
		IIntegerArray GetArrayAllIDsOfActiveDocuments();
		/// <summary>
		/// Only GetDocumentCount is hidden from COM; the members around it stay visible.
		/// </summary>
		[ComVisible(false)]
		int GetDocumentCount();
		void ClearAllTables(); 
		bool GetReadOnly();
		bool SetReadOnly(bool readOnly);
		int GetModificationCount();
	}

	public interface IDataAccessV3_3: IDataAccessV3_2
	{
		int ChangeFieldValue(int[] documentIds, string fieldName, string newFieldValue);
		int GetFieldCount(int documentId);
		System.Collections.Generic.Dictionary<int,string> GetFieldValues(string fieldName);
		System.Collections.Generic.Dictionary<string, int> GetFieldStatistic(string fieldName);
		/// <summary>
		/// Overloads the inherited PutDocument so the images and fulltexts are passed in the same
		/// call as the document.
		/// </summary>
		int PutDocument(DocumentV3 document, ImageV3[] images, FulltextV3[] fulltexts);
		void ResetUsageCounters();
		void UpdateUsageCounters(int[] sampleIds);
		int UpdateState(int[] documentIds, string state);
	}

}
