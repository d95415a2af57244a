/*
 * Copies kernel results held in unmanaged structs into managed objects. Documents and field
 * suggestions are built into DataPool trees. Page, line, word and character boxes become nested
 * arrays whose zones are converted to Rectangles. Fields also get confidence values, an "ART" data
 * node and, when page images are given, a copy of their page's image. Every method is static, and
 * the private constructor prevents instances.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using DrabeTix.Data.Xml;
using DrabeTix.Art.KernelUnmanaged;

namespace DrabeTix.Art.Kernel
{
	public sealed partial class UnmanagedToManaged
	{
		private UnmanagedToManaged()
		{
		}

		#region PublicFunctions
		/// <summary>
		/// A null heap gives null; otherwise exactly size bytes are copied from pHeap into a new
		/// array.
		/// </summary>
		public static unsafe byte[] ConvertHeap(CDsArtKernelHeap* dsArtKernelHeap)
		{
			if (dsArtKernelHeap == null)
			{
				return null;
			}

			int size = (int) dsArtKernelHeap->size;
			byte[] heapContent = new byte[size];

			Marshal.Copy((IntPtr) dsArtKernelHeap->pHeap, heapContent, 0, size);

			return heapContent;
		}

		public static unsafe DataPool ConvertDocuments(CDsArtKernelDocuments* dsArtKernelDocuments,
			Document sourceDoc)
		{
			if (dsArtKernelDocuments == null)
			{
				return null;
			}

			// The first kernel document becomes the pool's document, and every later one becomes a
			// named alternative of it. For example, a count of 3 gives one document with two
			// alternatives.
			var dataPool = ConvertDocument(&dsArtKernelDocuments->pDocuments[0], sourceDoc);
			int count = (int) dsArtKernelDocuments->count;
			for (int i = 1; i < count; ++i)
			{
				CDsArtKernelDocument* dsArtKernelDocument = &dsArtKernelDocuments->pDocuments[i];
				string name = new string(dsArtKernelDocument->pName);
				var fields = dataPool.RootNode.Documents[0];
				var alternative = new Document(fields.OwnerDataPool, name);
				fields.Alternatives.Add(alternative);

				ConvertDocument(dsArtKernelDocument, sourceDoc, ref alternative);
			}

			return dataPool;
		}

		public static unsafe DataPool ConvertDocument(CDsArtKernelDocument* dsArtKernelDocument, Document sourceDoc)
		{
			if (dsArtKernelDocument == null)
			{
				return null;
			}

			// The pool holds the source document's instances and resources (its pages and their
			// variants), to which the document's images refer, and no document of its own.
			var dataPool = sourceDoc == null ? new DataPool() : new DataPool((System.Xml.XmlDocument)sourceDoc.OwnerDataPool.XmlDocument.Clone());
			// The cloned pool keeps the source's other content, but its documents are removed so
			// the result holds only the one added below. The clone keeps the source pool
			// unchanged.
			dataPool.RootNode.Documents.Clear();
			string name = new string(dsArtKernelDocument->pName);
			Document doc = new Document(dataPool, name);
			ConvertDocument(dsArtKernelDocument, sourceDoc, ref doc);
			dataPool.RootNode.Documents.Add(doc);

			return dataPool;
		}

		public static unsafe DataPool ConvertFieldSuggestions(string fieldTypeName, CDsArtKernelFields* dsArtKernelFields,
			CDsArtKernelDocument* dsArtKernelDocument)
		{
			// Null or empty suggestions return null before the document is converted.
			if (dsArtKernelFields == null || dsArtKernelFields->count == 0)
			{
				return null;
			}

			var dataPool = ConvertDocument(dsArtKernelDocument, null);
			var docCand = dataPool.RootNode.Documents[0];

			// Names are matched without regard to case, so "total" matches a field named "Total",
			// and the first match wins.
			string fieldTypeNameUpper = fieldTypeName.ToUpper();
			int count = (int) dsArtKernelFields->count;
			Field field = null;
			foreach (Field f in docCand.Fields)
			{
				if (f.Name.ToUpper() == fieldTypeNameUpper)
				{
					field = f;
					break;
				}
			}

			// With no matching field, an empty field with a zero rectangle and the suggestion
			// "Field" is appended so the suggestions have a parent.
			if (field == null)
			{
				var rect = new Rectangle(0, 0, 0, 0);
				field = ArtDataHelper.AppendSubField(docCand, fieldTypeName, string.Empty, rect, "Field");
			}

			// Each suggestion becomes an alternative of that field; no images are passed, so none
			// are attached.
			for (int i = 0; i < count; i++)
			{
				var dsArtKernelField = &dsArtKernelFields->pFields[i];
				var alternative = AppendAlternative(dsArtKernelField, field);
				CompleteField(dsArtKernelField, alternative, null);
			}

			return dataPool;
		}
		#endregion PublicFunctions

		#region SampleCandidates

		public static unsafe SampleCandidate ConvertSampleCandidate(CDsArtKernelSampleCandidate* dsArtSampleCandidate)
		{
			// The pointer is dereferenced without a null check, so callers must pass a valid
			// candidate.
			return new SampleCandidate(dsArtSampleCandidate->LabelingQuality, dsArtSampleCandidate->pDocument);
		}

		public static unsafe SampleCandidate[] ConvertSampleCandidates(CDsArtKernelSampleCandidates* dsArtSampleCandidates)
		{
			int count = (int) dsArtSampleCandidates->count;
			SampleCandidate[] sampleCandidates = new SampleCandidate[count];
			for (int i = 0; i < count; i++)
			{
				CDsArtKernelSampleCandidate* pDsArtSampleCandidate = &dsArtSampleCandidates->pSampleCandidates[i];
				SampleCandidate sampleCandidate = ConvertSampleCandidate(pDsArtSampleCandidate);
				sampleCandidates.SetValue(sampleCandidate, i);
			}
			return sampleCandidates;
		}

		#endregion

		#region PageBoxes

		public static unsafe PageBox[] ConvertPageBoxes(CDsArtKernelPageBoxes* kernelPageBoxes)
		{
			// Array slots follow the kernel order, and each page box converts its own line, word
			// and character boxes.
			int count = (int) kernelPageBoxes->count;
			PageBox[] pageBoxes = new PageBox[count];
			for (int i = 0; i < count; i++)
			{
				var pageBox = ConvertPageBox(&kernelPageBoxes->pPageBoxes[i]);
				pageBoxes.SetValue(pageBox, i);
			}
			return pageBoxes;
		}

		public static unsafe PageBox ConvertPageBox(CDsArtKernelPageBox* kernelPageBox)
		{
			// The rectangle and the page number are both read from the same kernel zone.
			var kernelZone = kernelPageBox->pZone;
			var zone = ConvertZone(kernelZone);
			string rotation = new string(kernelPageBox->rotation);
			int orientation = kernelPageBox->orientation;
			var lineBoxes = ConvertLineBoxes(kernelPageBox->pLineBoxes);

			return new PageBox(zone, kernelZone->PageNumber, rotation, orientation, lineBoxes);
		}

		public static unsafe LineBox[] ConvertLineBoxes(CDsArtKernelLineBoxes* kernelLineBoxes)
		{
			int count = (int) kernelLineBoxes->count;
			var lineBoxes = new LineBox[count];
			for (int i = 0; i < count; i++)
			{
				var lineBox = ConvertLineBox(&kernelLineBoxes->pLineBoxes[i]);
				lineBoxes.SetValue(lineBox, i);
			}
			return lineBoxes;
		}

		public static unsafe LineBox ConvertLineBox(CDsArtKernelLineBox* kernelLineBox)
		{
			var kernelZone = kernelLineBox->pZone;
			var zone = ConvertZone(kernelZone);
			string rotation = new string(kernelLineBox->rotation);
			int orientation = kernelLineBox->orientation;
			var wordBoxes = ConvertWordBoxes(kernelLineBox->pWordBoxes);

			return new LineBox(rotation, zone, kernelZone->PageNumber, orientation, wordBoxes);
		}

		public static unsafe WordBox[] ConvertWordBoxes(CDsArtKernelWordBoxes* kernelWordBoxes)
		{
			int count = (int) kernelWordBoxes->count;
			var wordBoxes = new WordBox[count];
			for (int i = 0; i < count; i++)
			{
				var wordBox = ConvertWordBox(&kernelWordBoxes->pWordBoxes[i]);
				wordBoxes.SetValue(wordBox, i);
			}
			return wordBoxes;
		}

		public static unsafe WordBox ConvertWordBox(CDsArtKernelWordBox* kernelWordBox)
		{
			var kernelZone = kernelWordBox->pZone;
			var zone = ConvertZone(kernelZone);
			string value = new string(kernelWordBox->value);
			var charList = ConvertCharBoxes(kernelWordBox->pCharBoxes);

			return new WordBox(value, zone, kernelZone->PageNumber, charList);
		}
		#endregion

		#region PrivateFunctions

		/// <summary>
		/// Width and height are cast to int; the type name, content and suggestion strings are
		/// copied from the native pointers.
		/// </summary>
		private static unsafe Field AppendField(CDsArtKernelField* dsArtKernelField, ref Document destDoc)
		{
			var zone = dsArtKernelField->pZone;
			var rect = new Rectangle(zone->PosX, zone->PosY, (int) zone->Width, (int) zone->Height);
			string lin = new string(dsArtKernelField->pTypeName);
			string text = new string(dsArtKernelField->pContent);
			string suggestion = new string(dsArtKernelField->pSuggestion);
			return ArtDataHelper.AppendSubField(destDoc, lin, text, rect, suggestion);
		}

		private static unsafe Field AppendCell(CDsArtKernelField* pDsArtKernelCell, TableRow row)
		{
			var zone = pDsArtKernelCell->pZone;
			var rect = new Rectangle(zone->PosX, zone->PosY, (int) zone->Width, (int) zone->Height);
			string lin = new string(pDsArtKernelCell->pTypeName);
			string text = new string(pDsArtKernelCell->pContent);
			string suggestion = new string(pDsArtKernelCell->pSuggestion);
			return ArtDataHelper.AppendSubField(row, lin, text, rect, suggestion);
		}

		/// <summary>
		/// Unlike AppendField, the alternative gets no suggestion and is created in the parent
		/// field's pool.
		/// </summary>
		private static unsafe Field AppendAlternative(CDsArtKernelField* dsArtKernelField, Field field)
		{
			var zone = dsArtKernelField->pZone;
			var rect = new Rectangle(zone->PosX, zone->PosY, (int) zone->Width, (int) zone->Height);
			string lin = new string(dsArtKernelField->pTypeName);
			string text = new string(dsArtKernelField->pContent);

			var alternative = new Field(field.OwnerDataPool, lin, text, rect);
			field.Alternatives.Add(alternative);
			return alternative;
		}

		private static unsafe void CompleteField(CDsArtKernelField* dsArtKernelField, Field field,
			SourceCollection docImages)
		{
			var container = dsArtKernelField->pCompleterContainer;
			var zone = dsArtKernelField->pZone;
			int pageNumber = zone->PageNumber;
			if (docImages != null)
			{
				// Page numbers are zero-based: with 2 images, page 2 throws, and a negative page
				// attaches no image.
				if (pageNumber >= docImages.Count)
				{
					int count = docImages.Count;
					var docImageCount = pageNumber;

					throw new ArgumentOutOfRangeException("KernelField " + new string(dsArtKernelField->pTypeName),
						"PageNumber is " + docImageCount + " ImageCount is " + count);
				}

				if (pageNumber >= 0)
				{
					ImportImage((ImageSource) docImages[pageNumber], field);
				}
			}

			int ocrConfidence = container->OcrConfidence;
			int artConfidence = container->ArtConfidence;
			var dataNode = new DataNode(field.OwnerDataPool, "ART");
			// An OCR confidence of -1 gives 0. An ART confidence of -1 uses the OCR value.
			// Otherwise the result is weighted two thirds ART and one third OCR, so ART 90 and OCR
			// 60 give 60.03 + 19.98, rounded to 80.
			if (ocrConfidence == -1)
			{
				field.Confidence = 0;
			}
			else if (artConfidence == -1)
			{
				SetConfidence(ocrConfidence, dataNode, "OcrConfidence");
				field.Confidence = ocrConfidence;
			}
			else
			{
				SetConfidence(ocrConfidence, dataNode, "OcrConfidence");
				SetConfidence(artConfidence, dataNode, "ArtConfidence");
				field.Confidence = (int) Math.Round(artConfidence * 0.667 + ocrConfidence * 0.333);
			}
			// The "ART" node is added in every case, even when it has no confidence values.
			field.ChildNodes.Add(dataNode);
		}

		private static ImageSource ImportImage(ImageSource image, Field field)
		{
			DataPool ownerDataPool = field.OwnerDataPool;
			// An image from the field's own pool is cloned, and one from another pool is imported
			// into the field's pool.
			if (ownerDataPool == image.OwnerDataPool)
			{
				var containerImage = (ImageSource) image.Clone();
				field.Sources.Add(containerImage);
				return containerImage;
			}

			var importedImage = (ImageSource) ownerDataPool.ImportNode(image);
			field.Sources.Add(importedImage);

			return importedImage;
		}

		private static unsafe CharBox[] ConvertCharBoxes(CDsArtKernelCharBoxes* kernelCharBoxes)
		{
			int count = (int) kernelCharBoxes->count;
			CharBox[] charBoxes = new CharBox[count];
			for (int i = 0; i < count; i++)
			{
				var pCharBox = ConvertCharBox(&kernelCharBoxes->pCharBoxes[i]);
				charBoxes.SetValue(pCharBox, i);
			}
			return charBoxes;
		}

		private static unsafe CharBox ConvertCharBox(CDsArtKernelCharBox* kernelCharBox)
		{
			var kernelZone = kernelCharBox->pZone;
			var zone = ConvertZone(kernelZone);
			var charUnicode = (char) kernelCharBox->charUnicode;
			int heightToBaseline = kernelCharBox->heightToBaseline;

			return new CharBox(charUnicode, zone, kernelZone->PageNumber, heightToBaseline);
		}

		private static unsafe Rectangle ConvertZone(CDsArtKernelZone* zone)
		{
			// Position is copied as is, while height and width are cast to int.
			Rectangle rectangle = new Rectangle {X = zone->PosX};
			rectangle.Y = zone->PosY;
			rectangle.Height = (int) zone->Height;
			rectangle.Width = (int) zone->Width;

			return rectangle;
		}

		#endregion
	}
}
