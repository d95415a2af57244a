// Stand-in for the interfaces of the native ART kernel (DrabeTix.Art.KernelUnmanaged): each is a
// small unmanaged block that refers to the engine's state, as the wrapper (026) holds them by
// pointer. See KernelCore.cs for what the kernel does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.KernelUnmanaged
{
	internal static unsafe class KernelHandle
	{
		internal static T* New<T>(KernelCore core) where T : unmanaged
		{
			IntPtr* block = (IntPtr*)NativeMemory.Alloc(sizeof(IntPtr));
			*block = GCHandle.ToIntPtr(GCHandle.Alloc(core));
			return (T*)block;
		}

		internal static KernelCore Core(IntPtr handle)
		{
			return (KernelCore)GCHandle.FromIntPtr(handle).Target;
		}

		internal static List<byte[]> Heaps(CDsArtKernelHeaps* heaps)
		{
			List<byte[]> result = new List<byte[]>();
			for (uint i = 0; heaps != null && i < heaps->count; i++)
				result.Add(heaps->pHeaps[i]->ToArray());
			return result;
		}

		internal static byte[] Bytes(CDsArtKernelHeap* heap)
		{
			return heap == null ? null : heap->ToArray();
		}

		internal static CDsArtKernelDocuments* One(CDsArtKernelDocument* document)
		{
			CDsArtKernelDocuments* documents = (CDsArtKernelDocuments*)NativeMemory.Alloc(sizeof(CDsArtKernelDocuments));
			documents->count = 1;
			documents->pDocuments = document;
			return documents;
		}
	}

	public unsafe struct IEngine
	{
		private IntPtr core;

		public static IEngine* Create()
		{
			return KernelHandle.New<IEngine>(new KernelCore());
		}

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		public IParameters* GetParameters() { return KernelHandle.New<IParameters>(Core); }
		public ITracing* GetTracing() { return KernelHandle.New<ITracing>(Core); }
		public XML.IConfiguration* GetConfiguration() { return KernelHandle.New<XML.IConfiguration>(Core); }
		public IBaseMethods* GetBaseMethods() { return KernelHandle.New<IBaseMethods>(Core); }
		public IConvertCompiledDocument* GetConvertCompiledDocument() { return KernelHandle.New<IConvertCompiledDocument>(Core); }
		public IInvertedIndex* GetInvertedIndex() { return KernelHandle.New<IInvertedIndex>(Core); }
		public IExtraction* GetExtraction() { return KernelHandle.New<IExtraction>(Core); }
		public ITableAutoCompletion* GetTableAutoCompletion() { return KernelHandle.New<ITableAutoCompletion>(Core); }
		public ITestHelper* GetTestHelper() { return KernelHandle.New<ITestHelper>(Core); }

		/// <summary>Ends the engine: its state is released once no interface refers to it.</summary>
		public void Release()
		{
			GCHandle.FromIntPtr(core).Free();
		}
	}

	public unsafe struct IBaseMethods
	{
		private IntPtr core;

		/// <summary>Compiles a document from the full texts of its pages.</summary>
		public CDsArtKernelHeap* CompileDocument(CDsArtKernelHeaps* fulltexts, CDsArtKernelStrings* fulltextNames, CDsArtKernelDocument* document)
		{
			return CDsArtKernelHeap.Create(KernelCore.Compile(KernelHandle.Heaps(fulltexts)));
		}
	}

	public unsafe struct IInvertedIndex
	{
		private IntPtr core;

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		public CDsArtKernelHeap* Get(int* modificationCount)
		{
			*modificationCount = Core.ModificationCount;
			return CDsArtKernelHeap.Create(Core.SaveIndex());
		}

		public bool Set(CDsArtKernelHeap* index, int modificationCount)
		{
			if (!Core.LoadIndex(KernelHandle.Bytes(index)))
				return false;
			Core.ModificationCount = modificationCount;
			return true;
		}

		public void SetModificationCount(int modificationCount) { Core.ModificationCount = modificationCount; }
		public int GetModificationCount() { return Core.ModificationCount; }

		public void Clear()
		{
			Core.Index.Clear();
			Core.ModificationCount++;
		}

		public void RemoveDocument(int documentId)
		{
			if (Core.Index.Remove(documentId))
				Core.ModificationCount++;
		}

		/// <summary>Learns a sample: its id is the document's id.</summary>
		public void AddDocument(CDsArtKernelDocument* document, CDsArtKernelHeap* compiled)
		{
			Core.Index[document->DocumentId] = KernelCore.Vocabulary(KernelHandle.Bytes(compiled));
			Core.ModificationCount++;
		}

		public CDsArtKernelSampleCandidates* FindSampleCandidates(CDsArtKernelDocument* document, CDsArtKernelHeap* compiled)
		{
			List<KeyValuePair<int, double>> found = Core.FindCandidates(KernelHandle.Bytes(compiled));
			CDsArtKernelSampleCandidates* candidates = (CDsArtKernelSampleCandidates*)NativeMemory.Alloc(sizeof(CDsArtKernelSampleCandidates));
			candidates->count = (uint)found.Count;
			candidates->pSampleCandidates = (CDsArtKernelSampleCandidate*)NativeMemory.Alloc(found.Count * sizeof(CDsArtKernelSampleCandidate));
			for (int i = 0; i < found.Count; i++)
			{
				candidates->pSampleCandidates[i].LabelingQuality = found[i].Key;
				candidates->pSampleCandidates[i].pDocument = found[i].Value;
			}
			return candidates;
		}
	}

	public unsafe struct IExtraction
	{
		private IntPtr core;

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		/// <summary>1 minus the share of distinct words the two documents have in common.</summary>
		public double ComputeDocumentDistance(CDsArtKernelHeap* compiled1, CDsArtKernelHeap* compiled2)
		{
			return 1 - KernelCore.Similarity(KernelCore.Vocabulary(KernelHandle.Bytes(compiled1)), KernelCore.Vocabulary(KernelHandle.Bytes(compiled2)));
		}

		/// <summary>Keeps a document for the extractions that follow without one.</summary>
		public void SetDocument(CDsArtKernelDocument* document, CDsArtKernelHeap* compiled)
		{
			Core.Compiled = KernelHandle.Bytes(compiled);
		}

		public CDsArtKernelDocuments* ExtractDocument(CDsArtKernelDocument* document, CDsArtKernelHeap* compiled,
			CDsArtKernelDocument* sample, CDsArtKernelHeap* compiledSample, double sampleConfidence)
		{
			byte[] bytes = compiled != null ? KernelHandle.Bytes(compiled) : Core.Compiled;
			return KernelHandle.One(KernelCore.Extract(bytes, sample, sampleConfidence));
		}

		/// <summary>The best candidate of the index, or -1 with a confidence of 0 when none shares a word.</summary>
		public int FindBestSample(CDsArtKernelHeap* compiled, int* confidence)
		{
			KeyValuePair<int, double> best = Core.FindCandidates(KernelHandle.Bytes(compiled)).FirstOrDefault();
			*confidence = (int)Math.Round(best.Value * 100);
			return best.Value > 0 ? best.Key : -1;
		}
	}

	public unsafe struct IParameters
	{
		private IntPtr core;

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		public int GetLong(string name, int defaultValue)
		{
			int value;
			return Core.Parameters.TryGetValue(name, out value) ? value : defaultValue;
		}

		public void SetLong(string name, int value) { Core.Parameters[name] = value; }

		public bool GetPinned(string key)
		{
			bool value;
			return Core.Pinned.TryGetValue(key, out value) && value;
		}

		public void SetPinned(string key, bool value) { Core.Pinned[key] = value; }
	}

	public unsafe struct ITracing
	{
		private IntPtr core;

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		/// <summary>Sends the kernel's messages up to a level to the wrapper's tracing of a hint.</summary>
		public void ActivateDebugOutput(int hint, int level)
		{
			Core.TraceHint = hint;
			Core.TraceLevel = level;
		}

		public void DeactivateDebugOutput() { Core.TraceHint = -1; }

		public bool IsActive(int level) { return Core.TraceHint >= 0 && level <= Core.TraceLevel; }

		public int Hint { get { return Core.TraceHint; } }
	}

	public unsafe struct IConvertCompiledDocument
	{
		private IntPtr core;

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		public void Set(CDsArtKernelHeap* compiled) { Core.Compiled = KernelHandle.Bytes(compiled); }

		internal List<KernelWord> Words { get { return KernelCore.Words(Core.Compiled); } }

		public int PageCount { get { List<KernelWord> words = Words; return words.Count == 0 ? 0 : words.Max(w => w.Page) + 1; } }

		public CDsArtKernelWordBoxes* ConvertPage(int page)
		{
			return ToWordBoxes(Words.Where(w => w.Page == page).ToList());
		}

		/// <summary>The compiled document without a page; later pages move up by one.</summary>
		public CDsArtKernelHeap* DeletePage(int page)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			foreach (KernelWord w in Words.Where(w => w.Page != page))
			{
				text.Append(w.Page > page ? w.Page - 1 : w.Page).Append(' ').Append(w.X).Append(' ').Append(w.Y).Append(' ')
					.Append(w.Width).Append(' ').Append(w.Height).Append(' ').Append(w.Text).Append('\n');
				foreach (KernelChar c in w.Chars)
					text.Append('\t').Append(c.X).Append(' ').Append(c.Y).Append(' ').Append(c.Width).Append(' ').Append(c.Height)
						.Append(' ').Append(c.Code).Append(' ').Append(c.Confidence).Append('\n');
			}
			return CDsArtKernelHeap.Create(System.Text.Encoding.UTF8.GetBytes(text.ToString()));
		}

		/// <summary>Pages of lines of words; a line holds the words of a page at the same top.</summary>
		public CDsArtKernelPageBoxes* Convert()
		{
			List<KernelWord> words = Words;
			int pageCount = PageCount;
			CDsArtKernelPageBoxes* pages = (CDsArtKernelPageBoxes*)NativeMemory.Alloc(sizeof(CDsArtKernelPageBoxes));
			pages->count = (uint)pageCount;
			pages->pPageBoxes = (CDsArtKernelPageBox*)NativeMemory.Alloc(pageCount * sizeof(CDsArtKernelPageBox));
			for (int p = 0; p < pageCount; p++)
			{
				List<KernelWord> pageWords = words.Where(w => w.Page == p).ToList();
				List<List<KernelWord>> lines = pageWords.GroupBy(w => w.Y).OrderBy(g => g.Key).Select(g => g.OrderBy(w => w.X).ToList()).ToList();
				CDsArtKernelPageBox* page = &pages->pPageBoxes[p];
				page->pZone = Zone(pageWords, p);
				page->rotation = NativeMemory.Copy("0");
				page->pLineBoxes = (CDsArtKernelLineBoxes*)NativeMemory.Alloc(sizeof(CDsArtKernelLineBoxes));
				page->pLineBoxes->count = (uint)lines.Count;
				page->pLineBoxes->pLineBoxes = (CDsArtKernelLineBox*)NativeMemory.Alloc(lines.Count * sizeof(CDsArtKernelLineBox));
				for (int l = 0; l < lines.Count; l++)
				{
					CDsArtKernelLineBox* line = &page->pLineBoxes->pLineBoxes[l];
					line->pZone = Zone(lines[l], p);
					line->rotation = NativeMemory.Copy(string.Join(" ", lines[l].Select(w => w.Text).ToArray()));
					line->pWordBoxes = ToWordBoxes(lines[l]);
				}
			}
			return pages;
		}

		private static CDsArtKernelZone* Zone(List<KernelWord> words, int page)
		{
			CDsArtKernelZone* zone = (CDsArtKernelZone*)NativeMemory.Alloc(sizeof(CDsArtKernelZone));
			zone->PageNumber = page;
			if (words.Count > 0)
			{
				zone->PosX = words.Min(w => w.X);
				zone->PosY = words.Min(w => w.Y);
				zone->Width = (uint)(words.Max(w => w.X + w.Width) - zone->PosX);
				zone->Height = (uint)(words.Max(w => w.Y + w.Height) - zone->PosY);
			}
			return zone;
		}

		private static CDsArtKernelWordBoxes* ToWordBoxes(List<KernelWord> words)
		{
			CDsArtKernelWordBoxes* boxes = (CDsArtKernelWordBoxes*)NativeMemory.Alloc(sizeof(CDsArtKernelWordBoxes));
			boxes->count = (uint)words.Count;
			boxes->pWordBoxes = (CDsArtKernelWordBox*)NativeMemory.Alloc(words.Count * sizeof(CDsArtKernelWordBox));
			for (int i = 0; i < words.Count; i++)
			{
				CDsArtKernelWordBox* box = &boxes->pWordBoxes[i];
				box->pZone = Zone(new List<KernelWord> { words[i] }, words[i].Page);
				box->value = NativeMemory.Copy(words[i].Text);
				box->pCharBoxes = (CDsArtKernelCharBoxes*)NativeMemory.Alloc(sizeof(CDsArtKernelCharBoxes));
				List<KernelChar> chars = words[i].Chars;
				box->pCharBoxes->count = (uint)chars.Count;
				box->pCharBoxes->pCharBoxes = (CDsArtKernelCharBox*)NativeMemory.Alloc(chars.Count * sizeof(CDsArtKernelCharBox));
				for (int c = 0; c < chars.Count; c++)
				{
					CDsArtKernelCharBox* charBox = &box->pCharBoxes->pCharBoxes[c];
					charBox->pZone = (CDsArtKernelZone*)NativeMemory.Alloc(sizeof(CDsArtKernelZone));
					*charBox->pZone = new CDsArtKernelZone { PosX = chars[c].X, PosY = chars[c].Y, Width = (uint)chars[c].Width, Height = (uint)chars[c].Height, PageNumber = words[i].Page };
					charBox->charUnicode = chars[c].Code;
					// the wrapper reads this member as the character's confidence
					charBox->heightToBaseline = chars[c].Confidence;
				}
			}
			return boxes;
		}
	}

	public unsafe struct ITableAutoCompletion
	{
		private IntPtr core;

		/// <summary>
		/// No table completion engine stands in: the document comes back with its tables as they
		/// are.
		/// </summary>
		public CDsArtKernelDocuments* CompleteTables(CDsArtKernelDocument* document, CDsArtKernelHeap* compiled, string tableName)
		{
			return KernelHandle.One(document);
		}
	}

	public unsafe struct ITestHelper
	{
		private IntPtr core;

		private KernelCore Core { get { return KernelHandle.Core(core); } }

		public int GetNumDocumentsInIndex() { return Core.Index.Count; }
		public bool CheckConsistencyOfCompiledDocument(CDsArtKernelHeap* compiled) { return KernelCore.IsCompiled(KernelHandle.Bytes(compiled)); }
	}
}

namespace DrabeTix.Art.KernelUnmanaged.XML
{
	public unsafe struct IConfiguration
	{
		private IntPtr core;

		public void Initialize(string computerName, string repositoryName, string loginUser, string loginPassword, bool clearData)
		{
			KernelCore kernel = KernelHandle.Core(core);
			kernel.Configuration = new string[] { computerName, repositoryName, loginUser, loginPassword };
			if (clearData)
				kernel.Index.Clear();
		}
	}

	/// <summary>The kernel's XML query of a document; the wrapper only keeps a pointer to it.</summary>
	public struct IQueryDocumentXml
	{
		private IntPtr core;
	}
}
