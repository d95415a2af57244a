/*
 * Turns the configured field settings into per-document field parameters for an ArtEngine, then
 * runs extraction over every document in a data pool and attaches the result as a sub-document.
 * Configure has to run before Transform or ExtractDocument: it initializes the engine, sets the
 * engine's DocumentParameters, and passes the multi-sample settings and the reject threshold to
 * the two helper objects. Transform refreshes the inverted index once, then sends each document
 * that has an image source through TransformDocument, which calls ExtractDocument and then
 * ProcessArtResult. When there is no result, or the confidence is too low, the document gets an
 * "Unknown" placeholder instead. Progress is written to the trace and raised through SendUpdate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrabeTix.Art.Engine;
using DrabeTix.Art.Engine.Interface;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Art.Engine
{
	public class TransformerEngine : IDisposable
	{
		#region trace

		private static readonly ITrace trace = TraceManager.GetTracer("DrabeTix.Art.Engine");

		#endregion

		/// <summary>
		/// Raised by OnSendUpdate with the same message ProcessArtResult writes to the trace, once
		/// for each result it handles.
		/// </summary>
		public event EventHandler<StringEventArgs> SendUpdate;

		private ArtEngine artEngine;
		public ArtEngine ArtEngine { get { return artEngine; } }

		/// <summary>
		/// Gets settings.UseMultiSamples in Configure, and its CombineAlternatives runs at the end
		/// of every ExtractDocument call.
		/// </summary>
		private UseMultiSamplesTransformer useMultiSamplesTransformer = new UseMultiSamplesTransformer();

		/// <summary>
		/// Gets its threshold in Configure and sets the field states on every non-null
		/// TransformDocument result.
		/// </summary>
		private FieldsRejecter fieldsRejecter = new FieldsRejecter();

		#region constructor

		public TransformerEngine()
		{
			artEngine = new ArtEngine();
		}

		#endregion

		#region public methods

		/// <summary>
		/// Groups the field settings by document name, then field name, then column name. Existing
		/// entries are reused, so settings that share a path are all copied into one parameter.
		/// Only an exactly empty ComputerName is rejected.
		/// </summary>
		public void Configure(ArtEngineSettings settings, DataSchema schema)
		{
			if (settings.ComputerName == string.Empty)
				throw new ArgumentException("Please specify an ART repository in your ART module.");

			settings.Initialize();
			artEngine.Initialize(settings);

			// Only the first setting's BindedField.IsLinked is checked, and that single check
			// decides whether the schema is given to every setting.
			if (settings.ArtFieldSettings.Count > 0 && !settings.ArtFieldSettings[0].BindedField.IsLinked && schema != null) 
			{
				foreach (ArtFieldSetting setting in settings.ArtFieldSettings) 
				{
					setting.BindedField.DataSchema = schema;
				}
			}

			List<DocumentParameter> documentParameters = new List<DocumentParameter>();

			foreach (ArtFieldSetting fieldSetting in settings.ArtFieldSettings) 
			{
				string documentName = fieldSetting.GetDocumentName();
				// A setting without a document part aborts the whole configuration, and nothing is
				// assigned to the engine.
				if (documentName == null)
					throw new Exception("You must define a document type and field name like Invoice\\InvoiceDate.");

				string fieldName = fieldSetting.GetFieldName();

				DocumentParameter documentParameter = null;

				foreach (DocumentParameter param in documentParameters) 
				{
					if (param.DocumentName == documentName) 
					{
						documentParameter = param;
						break;
					}
				}

				if (documentParameter == null) 
				{
					documentParameter = new DocumentParameter() { DocumentName = documentName };
					documentParameters.Add(documentParameter);
				}
				
				FieldParameter fieldParameter = null;

				foreach (FieldParameter param in documentParameter.FieldParameters) 
				{
					if (param.FieldName == fieldName) 
					{
						fieldParameter = param;
						break;
					}
				}

				// Column settings turn their field into a TableParameter that holds
				// ColumnParameters. If the same field name was first added as a plain
				// FieldParameter, the cast below yields null and the code throws.
				if (fieldSetting.IsFieldColumn()) 
				{
					string columnName = fieldSetting.GetColumnName();

					if (fieldParameter == null) 
					{
						fieldParameter = new TableParameter() { FieldName = fieldName };
						documentParameter.FieldParameters.Add(fieldParameter);
					}

					TableParameter tableParameter = fieldParameter as TableParameter;

					if (tableParameter == null)
						throw new Exception("FieldParameter for a table has to be a tableParameter.");

					ColumnParameter columnParameter = null;

					foreach (ColumnParameter param in tableParameter.ColumnParameters) 
					{
						if (param.FieldName == columnName) 
						{
							columnParameter = param;
							break;
						}
					}

					if (columnParameter == null) 
					{
						columnParameter = new ColumnParameter() { FieldName = columnName };
						tableParameter.ColumnParameters.Add(columnParameter);
					}
					fieldSetting.FieldSetting.CopyTo(columnParameter.FieldSetting);
				} 
				else 
				{
					if (fieldParameter == null) 
					{
						fieldParameter = new FieldParameter() { FieldName = fieldName };
						documentParameter.FieldParameters.Add(fieldParameter);
					}
					
					fieldSetting.FieldSetting.CopyTo(fieldParameter.FieldSetting);
				}
			}

			// Replaces the engine's whole parameter list with the one built above.
			artEngine.DocumentParameters = documentParameters;

			useMultiSamplesTransformer.UseMultiSamples = settings.UseMultiSamples;
			fieldsRejecter.FieldRejectThreshold = settings.UseMultiSamples.FieldRejectThreshold;
		}

		public void Dispose()
		{
			artEngine.Dispose();
		}
		#endregion

		/// <summary>
		/// This function will execute transformation and add ART subdocuments to the pool
		/// </summary>
		/// <param name="pool">the dataPool the ART subdocuments get added to</param>
		public void Transform(DataPool pool)
		{
			DateTime start = DateTime.Now;
			try
			{
				// A failed index update is only logged as a warning, and the documents below are
				// still processed.
				artEngine.UpdateInvertedIndex();
			}
			catch (Exception e)
			{
				trace.WriteWarning("Error while loading or version check of inverted index. " + e.Message);
			}
			trace.WriteFine($"UpdateInvertedIndex duration was {(DateTime.Now - start).TotalMilliseconds} ms");

			// The XPath matches elements at any depth whose baseType is documentType, so nested
			// documents are matched too.
			DataNodeCollection documents = ((DataNode)pool).SelectNodes("//*[@baseType='documentType']");
			int documentCounter = 0;

			// process each doc in the pool
			foreach (Document doc in documents)
			{
				documentCounter++;
				trace.WriteFine("ART: Start working on document " + documentCounter + " of " + documents.Count);
				DateTime documentStart = DateTime.Now;

				// continue only if the doc has image sources
				if (HasImageSources(doc))
				{
					Document artRes = null;
					try
					{
						artRes = TransformDocument(doc);
					}
					catch (DsArtEngineInvalidInvertedIndexException e)
					{
						// The index file is deleted. artRes stays null, so this document still
						// gets an Unknown sub-document and the loop carries on.
						if (File.Exists(artEngine.IndexFileName))
							File.Delete(artEngine.IndexFileName);
						trace.WriteWarning(e.Message + "\n-->  Cleared inverted index. ART extraction aborted.");
					}
					catch(DsArtEngineInvalidFulltextException e)
					{
						// Skips adding any sub-document for this document.
						trace.WriteWarning(e);
						continue;
					}
					catch (DsArtEngineInvalidLicenseException e)
					{
						trace.WriteFine("ART: no valid license");
						// A license failure is rethrown and ends the whole Transform, so the
						// remaining documents are not processed.
						throw e;
					}
					catch (Exception e)
					{
						// Any other error is logged, and an Unknown sub-document is added below.
						trace.WriteError(e);
					}

					if (artRes != null)
					{
						doc.Documents.Add(artRes);
						trace.WriteFine($"ART: Ready with document {documentCounter} of {documents.Count}, duration was {(DateTime.Now - documentStart).TotalMilliseconds} ms");
					}
					else
					{
						CreateUnknownArtSubDocument(doc);
					}
				}
				else
				{
					trace.WriteFine("ART: No imagesources, skip to next document.");
				}
			}
		}

		/// <summary>
		/// Extracts with the fixed type from DetermineFixedDocumentType and forAnalysis false. On a
		/// non-null result it may prune incomplete table rows before the rejecter sets field
		/// states.
		/// </summary>
		public Document TransformDocument(Document inDoc)
		{
			DocumentData inputDocument = new DocumentData(inDoc, null);
			String docType = DetermineFixedDocumentType(inDoc);

			Document res = ExtractDocument(inputDocument, docType, false);

			if (res != null)
			{
				if (artEngine.Settings.UseMultiSamples.DeleteLowConfidenceInCompleteRows)
					DeleteLowConfidenceIncompleteTableRows(res);
				fieldsRejecter.SetStates(res);
			}
			return res;
		}

		public static void CreateUnknownArtSubDocument(Document doc)
		{
			// State Undone, sample 0 and confidence 0 set this failure placeholder apart from the
			// Inactive Unknown made in ProcessArtResult.
			Document unknown = GetUnknownArtDocument(doc, 0, 0, DataState.Undone);
			doc.Documents.Add(unknown);
		}

		/// <summary>
		/// This function will extract the data from a document
		/// </summary>
		/// <param name="inputDocument">the document to extract data from</param>
		/// <returns>the extracted document</returns>
		public Document ExtractDocument(DocumentData inputDocument)
		{
			return ExtractDocument(inputDocument, "", false);
		}

		/// <summary>
		/// This function will extract the data from a document
		/// </summary>
		/// <param name="inputDocument">the document to extract data from</param>
		/// <param name="fixedType">if empty the type returned comes from sample comparison, if set - it is defined at run time and other types are rejected.</param>
		/// <param name="forAnalysis">if true, won't remove the used sample from the return document</param>
		/// <returns>the extracted document</returns>
		public Document ExtractDocument(DocumentData inputDocument, string fixedType, bool forAnalysis)
		{
			// When forAnalysis is true, every match whose sample id equals the input document's
			// own id is removed from the result.
			Document outDoc = artEngine.ExtractDocument(inputDocument, fixedType);

			if (forAnalysis && (outDoc != null))
			{
				int documentId = (int)ArtDataPoolHelper.GetDocumentId(inputDocument.Doc);
				RemoveSampleResult(documentId, ref outDoc);
				// RemoveSampleResult sets confidence 0 only when the top match was that id and it
				// had no alternatives.
				if (outDoc.Confidence == 0)  // if the document was removed, it happened because we use the sample now, so return null
				{
					outDoc = null;
				}
			}

			if (outDoc != null)
				outDoc = ProcessArtResult(outDoc, inputDocument.Doc);

			// Runs even when outDoc is null, so CombineAlternatives receives null in that case.
			outDoc = useMultiSamplesTransformer.CombineAlternatives(outDoc);

			return outDoc;
		}

		public Document ProcessArtResult(Document resultDoc, Document inDoc)
		{
			// Expects an ART/SampleDocumentId node with integer text. A missing node or
			// non-numeric text throws.
			int sampleID = int.Parse(resultDoc.SelectSingleNode("ART/SampleDocumentId").Text);
			int sampleConfidence = resultDoc.Confidence;

			Document returnDoc = null;
			// Example: with threshold 80, sample 12 at confidence 70 gives an Inactive Unknown
			// document that still carries sample 12 and confidence 70.
			if ((sampleID == 0) || (sampleConfidence < artEngine.Settings.ConfidenceThreshold))
			{
				String info = (sampleID == 0) ? "No sample found." : string.Format("Sample with ID {0} found, but confidence {1} is lower than threshold of {2}.", sampleID, sampleConfidence, artEngine.Settings.ConfidenceThreshold);
				trace.WriteFine(info);
				OnSendUpdate(info);

				returnDoc = GetUnknownArtDocument(inDoc, sampleID, sampleConfidence, DataState.Inactive);
			}
			else
			{
				// remove alternatives with confidence lower than the threshold
				for (int i = 0; i < resultDoc.Alternatives.Count; i++)
				{
					// The index steps back after RemoveAt, so the element shifted into position i
					// is checked as well. Example: with confidences [50, 40, 90] and threshold 60,
					// the first two are removed and 90 stays.
					if (((Document)resultDoc.Alternatives[i]).Confidence < artEngine.Settings.ConfidenceThreshold)
					{
						resultDoc.Alternatives.RemoveAt(i);
						i--;
					}
				}

				String info = String.Format("{0} sample with ID {1} and confidence {2} found.", resultDoc.Name, sampleID, sampleConfidence);
				trace.WriteFine(info);
				OnSendUpdate(info);

				// The result is imported into the input document's pool and marked Done, with its
				// sample id in the Sample attribute.
				returnDoc = (Document)inDoc.OwnerDataPool.ImportNode(resultDoc);
				returnDoc.Producer = "DrabeTix ART";
				returnDoc.SetAttribute("Sample", sampleID.ToString());
				returnDoc.State = DataState.Done;
			}

			return returnDoc;
		}

		/// <summary>
		/// from the input document a filter is determined. 
		///		if set, this is taken. 
		///		if no filter was set, it the current type of the document is taken as filer for ART extraction.
		/// </summary>
		/// <param name="doc">this is the DS input document</param>
		/// <returns>the type to take as filter or string.Empty</returns>
		private string DetermineFixedDocumentType(Document doc)
		{
			// An ARTDocumentTypeFilter annotation wins over UseDocumentType. An empty result means
			// no fixed type is passed to the engine.
			String docType = "";
			Annotation typeFilter = doc.Annotations["ARTDocumentTypeFilter"];
			if (typeFilter != null)
			{
				docType = typeFilter.Value;
				trace.WriteFine(string.Format("DocumentType Filter set to {0}.", docType));
			}
			else if (artEngine.Settings.UseDocumentType && doc.Name != "Unknown")
			{
				docType = doc.Name;
			}
			return docType;
		}

		private void RemoveSampleResult(int sampleID, ref Document resultDocument)
		{
			// If the top match is the given sample, the first alternative is promoted, carrying
			// clones of the remaining alternatives. Without alternatives, the result is emptied,
			// renamed Unknown and given confidence 0.
			if (int.Parse(((Document)resultDocument.SelectSingleNode("ART/SampleDocumentId")).Text) == sampleID)
			{
				if (resultDocument.Alternatives.Count > 0)
				{
					Document newdoc = resultDocument.Alternatives[0].Clone() as Document;
					for (int i = 1; i < resultDocument.Alternatives.Count; i++)
					{
						Document alt = resultDocument.Alternatives[i].Clone() as Document;
						newdoc.Alternatives.Add(alt);
					}
					resultDocument = newdoc;
				}
				else
				{
					resultDocument.Rename("Unknown");
					resultDocument.FieldsAndDocuments.Clear();
					resultDocument.Confidence = 0;
				}
			}
			else
			{
				// Walks backwards so RemoveAt does not shift elements that are still to be
				// visited.
				for (int i = resultDocument.Alternatives.Count - 1; i >= 0; i--)
				{
					Document alt = (Document)resultDocument.Alternatives[i];
					if (int.Parse(((Document)alt.SelectSingleNode("ART/SampleDocumentId")).Text) == sampleID)
					{
						resultDocument.Alternatives.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// For each table, the row with the highest confidence (the first one on ties) defines the
		/// expected fields: those with a non-empty value. Any row that lacks one of them and has
		/// confidence below 75 is removed. Example: the best row fills Qty and Price; a row with
		/// Price empty is removed at 60 and kept at 80.
		/// </summary>
		private static void DeleteLowConfidenceIncompleteTableRows(Document document)
		{
			var tables = document.SelectNodes(@"//*[@baseType=""tableType""]");
			foreach (Table table in tables) 
			{
				TableRow maxTableRow = null;
				foreach (TableRow tableRow in table.Rows) 
				{
					if (maxTableRow == null || maxTableRow.Confidence < tableRow.Confidence)
						maxTableRow = tableRow;
				}

				if (maxTableRow == null)
					continue;

				List<String> expectedFieldNames = new List<string>();

				foreach (IField field in maxTableRow.Fields) 
				{
					if (field.Value != "") 
					{
						expectedFieldNames.Add(field.Name);
					}
				}
				
				List<TableRow> rejectedRows = new List<TableRow>();

				foreach (TableRow tableRow in table.Rows) 
				{
					int missingFields = 0;
					foreach (string fieldName in expectedFieldNames) 
					{
						IField testField = tableRow.Fields[fieldName];
						if (testField == null || testField.Value == "") 
						{
							missingFields++;
						}
					}

					if (missingFields > 0 && tableRow.Confidence < 75) 
					{
						rejectedRows.Add(tableRow);
					}
				}


				// Rows are removed after the scan, so table.Rows is not changed while it is being
				// enumerated.
				foreach (TableRow rejectedRow in rejectedRows) 
				{
					table.Rows.Remove(rejectedRow);
				}
			}
		}

		private static Document GetUnknownArtDocument(Document doc, int sampleId, int sampleConfidence, DataState state)
		{
			// Clones of the input's sources go on the new document, and the input keeps its own
			// sources.
			Document unknown = new Document(doc.OwnerDataPool, "Unknown");
			foreach (Source source in doc.Sources)
			{
				unknown.Sources.Add((Source)source.Clone());
			}
			unknown.Producer = "DrabeTix ART";
			unknown.SetAttribute("Sample", sampleId.ToString());
			unknown.Confidence = sampleConfidence;
			unknown.State = state;
			return unknown;
		}

		private static bool HasImageSources(Document doc)
		{
			// Stops at the first ImageSource. A document with no sources returns false.
			bool result = false;
			foreach (Source source in doc.Sources)
			{
				if (source is ImageSource)
				{
					result = true;
					break;
				}
			}

			return result;
		}

		#region event functions

		protected virtual void OnSendUpdate(string message)
		{
			// With no subscribers nothing is raised.
			if (SendUpdate != null)
			{
				SendUpdate(this, new StringEventArgs(message));
			}
		}

		#endregion
	}
}
