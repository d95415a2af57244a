using System;
using System.Collections.Generic;
using System.Drawing;
using DrabeTix.Art.KernelUnmanaged;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Kernel
{
	// The members of the kernel wrapper that hand each call to the native kernel: documents go in
	// through ManagedToUnmanaged and results come back through UnmanagedToManaged.

	public partial class Engine
	{
		private static unsafe KernelUnmanaged.IEngine* create()
		{
			return KernelUnmanaged.IEngine.Create();
		}

		/// <summary>The kernel has no separate memory test build; it creates the same engine.</summary>
		private static unsafe KernelUnmanaged.IEngine* createMemtest()
		{
			return KernelUnmanaged.IEngine.Create();
		}

		private unsafe void SafeDispose()
		{
			if (disposed)
				return;
			disposed = true;
			pKernelEngine->Release();
		}

		// The wrappers keep the kernel's base methods under the managed interface's name.
		private unsafe KernelUnmanaged.IBaseMethods* BaseMethodsPointer
		{
			get { CheckDisposed(); return pKernelEngine->GetBaseMethods(); }
		}

		public unsafe IParameters GetParametersInterface() { CheckDisposed(); return new Parameters(pKernelEngine->GetParameters()); }
		public unsafe ITracing GetTracingInterface() { CheckDisposed(); return new Tracing(pKernelEngine->GetTracing()); }
		public unsafe Xml.IConfiguration GetConfigurationInterface() { CheckDisposed(); return new Configuration(pKernelEngine->GetConfiguration()); }
		public unsafe IBaseMethods GetBaseMethodsInterface() { return new BaseMethods(BaseMethodsPointer); }
		public unsafe IConvertCompiledDocument GetConvertCompiledDocumentInterface() { CheckDisposed(); return new ConvertCompiledDocument(pKernelEngine->GetConvertCompiledDocument()); }
		public unsafe IInvertedIndex GetInvertedIndexInterface() { return new InvertedIndex(pKernelEngine->GetInvertedIndex(), (IBaseMethods*)BaseMethodsPointer); }
		public unsafe IExtraction GetExtractionInterface() { return new Extraction(pKernelEngine->GetExtraction(), (IBaseMethods*)BaseMethodsPointer); }
		public unsafe ITableAutoCompletion GetTableAutoCompletionInterface() { return new TableAutoCompletion(pKernelEngine->GetTableAutoCompletion(), (IBaseMethods*)BaseMethodsPointer); }
		public unsafe ITestHelper GetTestHelperInterface() { return new TestHelper(pKernelEngine->GetTestHelper(), (IBaseMethods*)BaseMethodsPointer); }
	}

	public partial class BaseMethods
	{
		private void DisposeManaged()
		{
			disposed = true;
		}

		/// <summary>Compiles a document from the full texts of its pages.</summary>
		public unsafe byte[] CompileDocument(Document doc)
		{
			CheckDisposed();
			return Compile(kernelBaseMethods, doc);
		}

		internal static unsafe byte[] Compile(KernelUnmanaged.IBaseMethods* kernelBaseMethods, Document doc)
		{
			CDsArtKernelHeaps* heaps;
			CDsArtKernelStrings* names;
			ManagedToUnmanaged.GetDocumentFulltextsBinary(doc, &heaps, &names);
			return UnmanagedToManaged.ConvertHeap(kernelBaseMethods->CompileDocument(heaps, names, ManagedToUnmanaged.ConvertDocument(doc)));
		}
	}

	public sealed partial class ManagedToUnmanaged
	{
		/// <summary>
		/// Hands each field that is not a table to the kernel: its name, its value, its zone on the
		/// page of its first source (page -1 when it has none) and its confidence, or the OCR and ART
		/// confidences that an extraction gave it.
		/// </summary>
		static unsafe void AddFields(FieldCollection fields, CDsArtKernelFields* kernelFields)
		{
			foreach (Field field in fields)
			{
				if (field is Data.Xml.Table)
					continue;
				CDsArtKernelZone zone = new CDsArtKernelZone { PageNumber = GetImageIndex(field) };
				object rectangle = field.Zone;
				if (rectangle is Rectangle)
				{
					Rectangle r = (Rectangle)rectangle;
					zone.PosX = r.X;
					zone.PosY = r.Y;
					zone.Width = (uint)Math.Max(0, r.Width);
					zone.Height = (uint)Math.Max(0, r.Height);
				}
				// A field that an extraction read carries its OCR and ART confidences, which go on with it.
				IDataNode ocrConfidence = field.SelectSingleNode("ART/OcrConfidence");
				IDataNode artConfidence = field.SelectSingleNode("ART/ArtConfidence");
				kernelFields->Append(field.Name, field.Value, field.GetType().Name, zone,
					artConfidence != null && ocrConfidence != null ? int.Parse(ocrConfidence.Text) : field.Confidence,
					artConfidence != null ? int.Parse(artConfidence.Text) : -1);
			}
		}
	}

	public sealed partial class UnmanagedToManaged
	{
		/// <summary>Writes a confidence as a child node of the given name of a field's ART node.</summary>
		private static void SetConfidence(int confidence, DataNode artNode, string name)
		{
			DataNode node = new DataNode(artNode.OwnerDataPool, name);
			node.Text = confidence.ToString(System.Globalization.CultureInfo.InvariantCulture);
			artNode.ChildNodes.Add(node);
		}

		/// <summary>
		/// Fills a document from a kernel document: the source document's page images where one is
		/// given, its fields (with those images) and its tables with their rows and cells.
		/// </summary>
		public static unsafe void ConvertDocument(CDsArtKernelDocument* dsArtKernelDocument, Document sourceDoc, ref Document doc)
		{
			SourceCollection images = sourceDoc != null ? sourceDoc.Sources : null;
			if (images != null)
				foreach (ImageSource image in images)
					ImportImage(image, doc);
			CDsArtKernelFields* fields = dsArtKernelDocument->DocumentFields;
			for (uint i = 0; i < fields->count; i++)
			{
				Field field = AppendField(&fields->pFields[i], ref doc);
				CompleteField(&fields->pFields[i], field, images);
			}
			CDsArtKernelTables* tables = dsArtKernelDocument->Tables;
			for (uint t = 0; t < tables->count; t++)
			{
				CDsArtKernelTable* kernelTable = tables->pTables[t];
				Data.Xml.Table table = new Data.Xml.Table(doc.OwnerDataPool, new string(kernelTable->pTableClass));
				table.Confidence = kernelTable->Confidence;
				doc.Fields.Add(table);
				for (uint r = 0; r < kernelTable->Rows->count; r++)
				{
					CDsArtKernelRow* kernelRow = kernelTable->Rows->pRows[r];
					TableRow row = new TableRow(doc.OwnerDataPool);
					row.Confidence = kernelRow->Confidence;
					table.Rows.Add(row);
					for (uint c = 0; c < kernelRow->DocumentFields->count; c++)
					{
						Field cell = AppendCell(&kernelRow->DocumentFields->pFields[c], row);
						CompleteField(&kernelRow->DocumentFields->pFields[c], cell, images);
					}
				}
			}
		}
	}

	public partial class Parameters
	{
		private void SafeDispose()
		{
			disposed = true;
		}

		public unsafe int AlternativesToExtract
		{
			get { CheckDisposed(); return aIKernelParameters->GetLong("AlternativesToExtract", 1); }
			set { CheckDisposed(); aIKernelParameters->SetLong("AlternativesToExtract", value); }
		}

		public unsafe bool ExtractTableDisabled
		{
			get { CheckDisposed(); return aIKernelParameters->GetLong("ExtractTableDisabled", 0) != 0; }
			set { CheckDisposed(); aIKernelParameters->SetLong("ExtractTableDisabled", value ? 1 : 0); }
		}

		public unsafe int TableAutoCompletionAlgorithm
		{
			get { CheckDisposed(); return aIKernelParameters->GetLong("TableAutoCompletionAlgorithm", 0); }
			set { CheckDisposed(); aIKernelParameters->SetLong("TableAutoCompletionAlgorithm", value); }
		}

		public unsafe bool this[string documentTypeName, string tableTypeName, string columnTypeName]
		{
			get { CheckDisposed(); return aIKernelParameters->GetPinned(documentTypeName + "/" + tableTypeName + "/" + columnTypeName); }
			set { CheckDisposed(); aIKernelParameters->SetPinned(documentTypeName + "/" + tableTypeName + "/" + columnTypeName, value); }
		}

		public unsafe bool this[string documentTypeName, string fieldTypeName]
		{
			get { CheckDisposed(); return aIKernelParameters->GetPinned(documentTypeName + "/" + fieldTypeName); }
			set { CheckDisposed(); aIKernelParameters->SetPinned(documentTypeName + "/" + fieldTypeName, value); }
		}
	}

	public partial class Tracing
	{
		private unsafe void SafeDispose()
		{
			if (!disposed)
				DeactivateDebugOutput();
			disposed = true;
		}

		/// <summary>Registers this tracing under its hint, so the kernel's messages reach the callback.</summary>
		public unsafe void ActivateDebugOutput(TraceCallback traceCallback, int debugLevel)
		{
			CheckDisposed();
			this.traceCallback = traceCallback;
			synchronizedHashtable[currentHint] = this;
			aIKernelTracing->ActivateDebugOutput(currentHint, debugLevel);
		}

		public unsafe void DeactivateDebugOutput()
		{
			CheckDisposed();
			aIKernelTracing->DeactivateDebugOutput();
			synchronizedHashtable.Remove(currentHint);
			traceCallback = null;
		}
	}

	public partial class Configuration
	{
		private void SafeDispose()
		{
			disposed = true;
		}

		public unsafe void Initialize(string computerName, string repositoryName, string loginUser, string loginPassword, bool clearData)
		{
			CheckDisposed();
			pIKernelConfiguration->Initialize(computerName, repositoryName, loginUser, loginPassword, clearData);
		}
	}

	public partial class ConvertCompiledDocument
	{
		private void SafeDispose()
		{
			disposed = true;
		}

		public unsafe void Set(byte[] compiledDocument)
		{
			CheckDisposed();
			aIKernelConvertCompiledDocument->Set(ManagedToUnmanaged.ConvertHeap(compiledDocument));
		}

		public unsafe int PageCount
		{
			get { CheckDisposed(); return aIKernelConvertCompiledDocument->PageCount; }
		}

		public unsafe WordBox[] ConvertPage(int page)
		{
			CheckDisposed();
			return UnmanagedToManaged.ConvertWordBoxes(aIKernelConvertCompiledDocument->ConvertPage(page));
		}

		public unsafe byte[] DeletePage(int page)
		{
			CheckDisposed();
			return UnmanagedToManaged.ConvertHeap(aIKernelConvertCompiledDocument->DeletePage(page));
		}

		public unsafe PageBox[] Convert()
		{
			CheckDisposed();
			return UnmanagedToManaged.ConvertPageBoxes(aIKernelConvertCompiledDocument->Convert());
		}
	}

	public partial class InvertedIndex
	{
		private void SafeDispose()
		{
			disposed = true;
		}

		public unsafe byte[] Get(ref int outModificationCount)
		{
			CheckDisposed();
			int modificationCount;
			byte[] index = UnmanagedToManaged.ConvertHeap(pIKernelInvertedIndex->Get(&modificationCount));
			outModificationCount = modificationCount;
			return index;
		}

		public unsafe bool Set(byte[] invertedIndex, int modificationCount)
		{
			CheckDisposed();
			return pIKernelInvertedIndex->Set(ManagedToUnmanaged.ConvertHeap(invertedIndex), modificationCount);
		}

		public unsafe void SetModificationCount(int modificationCount) { CheckDisposed(); pIKernelInvertedIndex->SetModificationCount(modificationCount); }
		public unsafe int GetModificationCount() { CheckDisposed(); return pIKernelInvertedIndex->GetModificationCount(); }
		public unsafe void Clear() { CheckDisposed(); pIKernelInvertedIndex->Clear(); }
		public unsafe void RemoveDocument(int documentId) { CheckDisposed(); pIKernelInvertedIndex->RemoveDocument(documentId); }

		/// <summary>Learns a sample; its id is the DocumentId in the document's ART node.</summary>
		public unsafe void AddDocument(Document doc, byte[] compiledDocument)
		{
			CheckDisposed();
			pIKernelInvertedIndex->AddDocument(ManagedToUnmanaged.ConvertDocument(doc), ManagedToUnmanaged.ConvertHeap(compiledDocument));
		}

		public unsafe SampleCandidate[] FindSampleCandidates(Document doc, byte[] compiledDocument)
		{
			CheckDisposed();
			return UnmanagedToManaged.ConvertSampleCandidates(
				pIKernelInvertedIndex->FindSampleCandidates(ManagedToUnmanaged.ConvertDocument(doc), ManagedToUnmanaged.ConvertHeap(compiledDocument)));
		}
	}

	public partial class Extraction
	{
		private void SafeDispose()
		{
			disposed = true;
		}

		public unsafe double ComputeDocumentDistance(Document doc1, byte[] compiledDocument1, Document doc2, byte[] compiledDocument2)
		{
			CheckDisposed();
			return aIKernelExtraction->ComputeDocumentDistance(ManagedToUnmanaged.ConvertHeap(compiledDocument1), ManagedToUnmanaged.ConvertHeap(compiledDocument2));
		}

		/// <summary>Extracts a document with the layout of a sample; the result's fields carry the document's page images.</summary>
		public unsafe DataPool ExtractDocument(Document inDoc, byte[] compiledDocument, Document sampleDoc, byte[] compiledSample, double sampleConfidenceBeforeExtraction)
		{
			CheckDisposed();
			CDsArtKernelDocuments* result = aIKernelExtraction->ExtractDocument(
				ManagedToUnmanaged.ConvertDocument(inDoc), ManagedToUnmanaged.ConvertHeap(compiledDocument),
				ManagedToUnmanaged.ConvertDocument(sampleDoc), ManagedToUnmanaged.ConvertHeap(compiledSample), sampleConfidenceBeforeExtraction);
			return UnmanagedToManaged.ConvertDocuments(result, inDoc);
		}

		/// <summary>
		/// Extracts a document with the best sample of the index, which the callback loads by its
		/// id; with no sample sharing a word, the id is -1 and nothing is extracted (null).
		/// </summary>
		public unsafe DataPool ExtractDocument(Document inDoc, byte[] compiledDocument, GetDocumentCallback getDocumentCallback,
			ref int outSampleId, ref int outSampleConfidence, ref int outExtractedFieldsCount)
		{
			CheckDisposed();
			int confidence;
			outSampleId = aIKernelExtraction->FindBestSample(ManagedToUnmanaged.ConvertHeap(compiledDocument), &confidence);
			outSampleConfidence = confidence;
			outExtractedFieldsCount = 0;
			if (outSampleId < 0)
				return null;
			Document sampleDoc = null;
			byte[] compiledSample = null;
			getDocumentCallback(outSampleId, sampleDoc, ref compiledSample);
			DataPool result = ExtractDocument(inDoc, compiledDocument, null, compiledSample, confidence / 100.0);
			foreach (Field field in result.RootNode.Documents[0].Fields)
			{
				if (field.Value.Length > 0)
					outExtractedFieldsCount++;
			}
			return result;
		}

		/// <summary>The lines of the sample and of the document, as words of the same top.</summary>
		public unsafe void MatchLines(Document sampleDoc, byte[] compiledSample, Document inDoc, byte[] compiledDocument,
			ref WordBox[] linesSampleUnnormalized, ref WordBox[] linesSample, ref WordBox[] linesDocument)
		{
			CheckDisposed();
			linesSampleUnnormalized = linesSample = Lines(compiledSample);
			linesDocument = Lines(compiledDocument);
		}

		private static WordBox[] Lines(byte[] compiled)
		{
			List<WordBox> lines = new List<WordBox>();
			using (Engine engine = (Engine)Engine.CreateEngine())
			using (IConvertCompiledDocument convert = engine.GetConvertCompiledDocumentInterface())
			{
				convert.Set(compiled);
				foreach (PageBox page in convert.Convert())
					foreach (LineBox line in page.LineBoxes)
						lines.Add(new WordBox(line.String, line.Rectangle, line.PageNumber, new CharBox[0]));
			}
			return lines.ToArray();
		}

		public unsafe void SetDocument(Document inDoc, byte[] compiledDocument)
		{
			CheckDisposed();
			aIKernelExtraction->SetDocument(ManagedToUnmanaged.ConvertDocument(inDoc), ManagedToUnmanaged.ConvertHeap(compiledDocument));
		}
	}

	public partial class TableAutoCompletion
	{
		private void SafeDispose()
		{
			disposed = true;
		}

		public unsafe DataPool CompleteTable(Document inDoc, byte[] compiledDocument, string tableName)
		{
			CheckDisposed();
			return UnmanagedToManaged.ConvertDocuments(pIKernelTableAutoCompletion->CompleteTables(
				ManagedToUnmanaged.ConvertDocument(inDoc), ManagedToUnmanaged.ConvertHeap(compiledDocument), tableName), inDoc);
		}

		public DataPool CompleteAllTables(Document inDoc, byte[] compiledDocument)
		{
			return CompleteTable(inDoc, compiledDocument, null);
		}
	}

	public partial class TestHelper
	{
		private readonly Dictionary<EParametersString, string> parameterStrings = new Dictionary<EParametersString, string>();

		private void SafeDispose()
		{
			disposed = true;
		}

		public void set_ParameterLong(EParametersLong parametersLong, int value)
		{
			CheckDisposed();
			throw new DsArtKernelWrprException("The parameter " + parametersLong + " is read-only.");
		}

		public unsafe int get_ParameterLong(EParametersLong parametersLong)
		{
			CheckDisposed();
			return aIKernelTestHelper->GetNumDocumentsInIndex();
		}

		public string this[EParametersString parametersString]
		{
			get { CheckDisposed(); string value; return parameterStrings.TryGetValue(parametersString, out value) ? value : string.Empty; }
			set { CheckDisposed(); parameterStrings[parametersString] = value; }
		}

		public unsafe bool CheckConsistencyOfCompiledDocument(byte[] compiledFulltext)
		{
			CheckDisposed();
			return aIKernelTestHelper->CheckConsistencyOfCompiledDocument(ManagedToUnmanaged.ConvertHeap(compiledFulltext));
		}

		/// <summary>The compiled document keeps no source names: each page is named by its number.</summary>
		public string[] GetAllSourceNames(byte[] compiledFulltext)
		{
			CheckDisposed();
			using (Engine engine = (Engine)Engine.CreateEngine())
			using (IConvertCompiledDocument convert = engine.GetConvertCompiledDocumentInterface())
			{
				convert.Set(compiledFulltext);
				string[] names = new string[convert.PageCount];
				for (int i = 0; i < names.Length; i++)
					names[i] = (i + 1).ToString();
				return names;
			}
		}

		public unsafe int GetNumDocumentsInIndex()
		{
			CheckDisposed();
			return aIKernelTestHelper->GetNumDocumentsInIndex();
		}

		public int GetCodePageFromFulltextXml(string fulltextXml) { return GetCodePage(fulltextXml); }
		public int GetCodePageFromDocumentXml(string documentXml) { return GetCodePage(documentXml); }

		/// <summary>The code page of the encoding that the XML declaration names (UTF-8 without one).</summary>
		private static int GetCodePage(string xml)
		{
			System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(xml ?? string.Empty, "^<\\?xml[^>]*encoding=[\"']([^\"']+)[\"']");
			return (match.Success ? System.Text.Encoding.GetEncoding(match.Groups[1].Value) : System.Text.Encoding.UTF8).CodePage;
		}

		public void UpdateFromParamFile(string paramFile)
		{
			CheckDisposed();
			throw new DsArtKernelWrprException("The kernel takes no parameter file: " + paramFile);
		}
	}
}
