// Stand-in for the data structures of the native ART kernel (DrabeTix.Art.KernelUnmanaged), which
// is not in the repository: documents, fields, tables, zones, heaps, strings and candidates in
// unmanaged memory, as the kernel wrapper (026) reads and fills them. Blocks come from the
// process heap and are kept for the life of the process.
using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.KernelUnmanaged
{
	internal static unsafe class NativeMemory
	{
		internal static void* Alloc(int size)
		{
			IntPtr block = Marshal.AllocHGlobal(Math.Max(size, 1));
			byte* bytes = (byte*)block;
			for (int i = 0; i < size; i++)
				bytes[i] = 0;
			return (void*)block;
		}

		internal static char* Copy(string text)
		{
			text = text ?? string.Empty;
			char* chars = (char*)Alloc((text.Length + 1) * sizeof(char));
			for (int i = 0; i < text.Length; i++)
				chars[i] = text[i];
			return chars;
		}

		internal static char* Copy(char* text)
		{
			return Copy(text == null ? string.Empty : new string(text));
		}

		/// <summary>Appends a pointer to a growing pointer array.</summary>
		internal static void** Append(void** items, uint count, void* item)
		{
			void** grown = (void**)Alloc((int)(count + 1) * sizeof(void*));
			for (uint i = 0; i < count; i++)
				grown[i] = items[i];
			grown[count] = item;
			return grown;
		}
	}

	public enum EDsArtKernelRowState
	{
		Metadata,
		List
	}

	public unsafe struct CDsArtKernelHeap
	{
		public uint size;
		public byte* pHeap;

		public static CDsArtKernelHeap* Create(uint size)
		{
			CDsArtKernelHeap* heap = (CDsArtKernelHeap*)NativeMemory.Alloc(sizeof(CDsArtKernelHeap));
			heap->size = size;
			heap->pHeap = (byte*)NativeMemory.Alloc((int)size);
			return heap;
		}

		public static CDsArtKernelHeap* Create(byte[] bytes)
		{
			CDsArtKernelHeap* heap = Create((uint)bytes.Length);
			Marshal.Copy(bytes, 0, (IntPtr)heap->pHeap, bytes.Length);
			return heap;
		}

		public byte[] ToArray()
		{
			byte[] bytes = new byte[size];
			Marshal.Copy((IntPtr)pHeap, bytes, 0, (int)size);
			return bytes;
		}
	}

	public unsafe struct CDsArtKernelHeaps
	{
		public uint count;
		public CDsArtKernelHeap** pHeaps;

		public static CDsArtKernelHeaps* Create()
		{
			return (CDsArtKernelHeaps*)NativeMemory.Alloc(sizeof(CDsArtKernelHeaps));
		}

		public void Append(CDsArtKernelHeap* heap)
		{
			pHeaps = (CDsArtKernelHeap**)NativeMemory.Append((void**)pHeaps, count++, heap);
		}
	}

	public unsafe struct CDsArtKernelString
	{
		public char* pString;

		public static CDsArtKernelString* Create(char* text)
		{
			CDsArtKernelString* result = (CDsArtKernelString*)NativeMemory.Alloc(sizeof(CDsArtKernelString));
			result->pString = NativeMemory.Copy(text);
			return result;
		}
	}

	public unsafe struct CDsArtKernelStrings
	{
		public uint count;
		public CDsArtKernelString** pStrings;

		public static CDsArtKernelStrings* Create()
		{
			return (CDsArtKernelStrings*)NativeMemory.Alloc(sizeof(CDsArtKernelStrings));
		}

		public void Append(CDsArtKernelString* text)
		{
			pStrings = (CDsArtKernelString**)NativeMemory.Append((void**)pStrings, count++, text);
		}
	}

	/// <summary>A rectangle on a page (page numbers count from 0).</summary>
	public struct CDsArtKernelZone
	{
		public int PosX;
		public int PosY;
		public uint Width;
		public uint Height;
		public int PageNumber;
	}

	/// <summary>The confidences of a field; -1 where there is none.</summary>
	public struct CDsArtKernelCompleterContainer
	{
		public int OcrConfidence;
		public int ArtConfidence;
	}

	public unsafe struct CDsArtKernelField
	{
		public char* pTypeName;
		public char* pContent;
		public char* pSuggestion;
		public CDsArtKernelZone* pZone;
		public CDsArtKernelCompleterContainer* pCompleterContainer;
	}

	public unsafe struct CDsArtKernelFields
	{
		public uint count;
		public CDsArtKernelField* pFields;

		public static CDsArtKernelFields* Create()
		{
			return (CDsArtKernelFields*)NativeMemory.Alloc(sizeof(CDsArtKernelFields));
		}

		/// <summary>Appends a field of a type with its content, suggestion, zone and confidences.</summary>
		public void Append(string typeName, string content, string suggestion, CDsArtKernelZone zone, int ocrConfidence, int artConfidence)
		{
			CDsArtKernelField* grown = (CDsArtKernelField*)NativeMemory.Alloc((int)(count + 1) * sizeof(CDsArtKernelField));
			for (uint i = 0; i < count; i++)
				grown[i] = pFields[i];
			CDsArtKernelField* field = &grown[count];
			field->pTypeName = NativeMemory.Copy(typeName);
			field->pContent = NativeMemory.Copy(content);
			field->pSuggestion = NativeMemory.Copy(suggestion);
			field->pZone = (CDsArtKernelZone*)NativeMemory.Alloc(sizeof(CDsArtKernelZone));
			*field->pZone = zone;
			field->pCompleterContainer = (CDsArtKernelCompleterContainer*)NativeMemory.Alloc(sizeof(CDsArtKernelCompleterContainer));
			field->pCompleterContainer->OcrConfidence = ocrConfidence;
			field->pCompleterContainer->ArtConfidence = artConfidence;
			pFields = grown;
			count++;
		}
	}

	public unsafe struct CDsArtKernelRow
	{
		public EDsArtKernelRowState RowState;
		public int Confidence;
		public CDsArtKernelFields* DocumentFields;

		public static CDsArtKernelRow* Create()
		{
			CDsArtKernelRow* row = (CDsArtKernelRow*)NativeMemory.Alloc(sizeof(CDsArtKernelRow));
			row->DocumentFields = CDsArtKernelFields.Create();
			return row;
		}

		public void SetRowState(EDsArtKernelRowState rowState)
		{
			RowState = rowState;
		}

		public void SetConfidence(int confidence)
		{
			Confidence = confidence;
		}
	}

	public unsafe struct CDsArtKernelRows
	{
		public uint count;
		public CDsArtKernelRow** pRows;

		public static CDsArtKernelRows* Create()
		{
			return (CDsArtKernelRows*)NativeMemory.Alloc(sizeof(CDsArtKernelRows));
		}

		public void Append(CDsArtKernelRow* row)
		{
			pRows = (CDsArtKernelRow**)NativeMemory.Append((void**)pRows, count++, row);
		}
	}

	public unsafe struct CDsArtKernelTable
	{
		public char* pTableClass;
		public int Confidence;
		public CDsArtKernelRows* Rows;

		public static CDsArtKernelTable* Create()
		{
			CDsArtKernelTable* table = (CDsArtKernelTable*)NativeMemory.Alloc(sizeof(CDsArtKernelTable));
			table->Rows = CDsArtKernelRows.Create();
			return table;
		}

		public void SetTableClass(char* tableClass)
		{
			pTableClass = NativeMemory.Copy(tableClass);
		}

		public void SetConfidence(int confidence)
		{
			Confidence = confidence;
		}
	}

	public unsafe struct CDsArtKernelTables
	{
		public uint count;
		public CDsArtKernelTable** pTables;

		public static CDsArtKernelTables* Create()
		{
			return (CDsArtKernelTables*)NativeMemory.Alloc(sizeof(CDsArtKernelTables));
		}

		public void Append(CDsArtKernelTable* table)
		{
			pTables = (CDsArtKernelTable**)NativeMemory.Append((void**)pTables, count++, table);
		}
	}

	/// <summary>A document: its class (name), its repository id (0 when none), fields and tables.</summary>
	public unsafe struct CDsArtKernelDocument
	{
		public char* pName;
		public int DocumentId;
		public void* Cab;
		public CDsArtKernelFields* DocumentFields;
		public CDsArtKernelTables* Tables;

		public static CDsArtKernelDocument* Create()
		{
			CDsArtKernelDocument* document = (CDsArtKernelDocument*)NativeMemory.Alloc(sizeof(CDsArtKernelDocument));
			document->pName = NativeMemory.Copy(string.Empty);
			document->DocumentFields = CDsArtKernelFields.Create();
			document->Tables = CDsArtKernelTables.Create();
			return document;
		}

		public void SetDocumentClass(char* documentClass)
		{
			pName = NativeMemory.Copy(documentClass);
		}

		public void SetDocumentId(int documentId)
		{
			DocumentId = documentId;
		}
	}

	public unsafe struct CDsArtKernelDocuments
	{
		public uint count;
		public CDsArtKernelDocument* pDocuments;
	}

	/// <summary>A sample found for a document: the sample's id and how well it matches (0..1).</summary>
	public struct CDsArtKernelSampleCandidate
	{
		public int LabelingQuality;
		public double pDocument;
	}

	public unsafe struct CDsArtKernelSampleCandidates
	{
		public uint count;
		public CDsArtKernelSampleCandidate* pSampleCandidates;
	}

	public unsafe struct CDsArtKernelCharBox
	{
		public CDsArtKernelZone* pZone;
		public int charUnicode;
		public int heightToBaseline;
	}

	public unsafe struct CDsArtKernelCharBoxes
	{
		public uint count;
		public CDsArtKernelCharBox* pCharBoxes;
	}

	public unsafe struct CDsArtKernelWordBox
	{
		public CDsArtKernelZone* pZone;
		public char* value;
		public CDsArtKernelCharBoxes* pCharBoxes;
	}

	public unsafe struct CDsArtKernelWordBoxes
	{
		public uint count;
		public CDsArtKernelWordBox* pWordBoxes;
	}

	public unsafe struct CDsArtKernelLineBox
	{
		public CDsArtKernelZone* pZone;
		public char* rotation;
		public int orientation;
		public CDsArtKernelWordBoxes* pWordBoxes;
	}

	public unsafe struct CDsArtKernelLineBoxes
	{
		public uint count;
		public CDsArtKernelLineBox* pLineBoxes;
	}

	public unsafe struct CDsArtKernelPageBox
	{
		public CDsArtKernelZone* pZone;
		public char* rotation;
		public int orientation;
		public CDsArtKernelLineBoxes* pLineBoxes;
	}

	public unsafe struct CDsArtKernelPageBoxes
	{
		public uint count;
		public CDsArtKernelPageBox* pPageBoxes;
	}
}
