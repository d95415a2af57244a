namespace DrabeTix.Art.Engine
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using DSArtKernel = DrabeTix.Art.Kernel;
	using XML = DrabeTix.Data.Xml;


	/// <summary>
	/// Implementation of the IEE subcomponent.
	/// </summary>
	internal class Extraction
	{
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public Extraction(
			DSArtKernel.IExtraction _kernelExtraction,
			DSArtKernel.IBaseMethods _kernelBaseMethods,
			DSArtKernel.ITableAutoCompletion _kernelTableAutoCompletion,
			InvertedIndex _invertedIndex,
			Repository _repository,
			InternalParameters _parameters)
		{
			// Stores the kernel objects and the repository; Dispose later releases only the
			// extraction and base-method kernels, not the table completion kernel, index or
			// repository.
			this.kernelExtraction = _kernelExtraction;
			this.kernelBaseMethods = _kernelBaseMethods;
			this.kernelTableAutoCompletion = _kernelTableAutoCompletion;
			this.invertedIndex = _invertedIndex;
			this.repository = _repository;
			this.parameters = _parameters;

			// Copies the tuning values once, so later changes to the parameters object do not
			// reach this instance.
			this.expectedAverageExtractedFieldConf = parameters.ExpectedAverageExtractedFieldConf;
			this.invertedIndexConfidenceExponent = parameters.InvertedIndexConfidenceExponent;
			this.invertedIndexConfidenceInfluence = parameters.InvertedIndexConfidenceInfluence;
			this.levenshteinTemplateConfidenceExponent = parameters.LevenshteinTemplateConfidenceExponent;
			this.minimalSampleConfidence = parameters.MinimalSampleConfidence;
			this.sampleConfidenceTransformationExponent = parameters.SampleConfidenceTransformationExponent;
			// Zero alternatives means only the best extraction is returned; ExtractDocument adds
			// one to this count to get the number of samples to look for.
			this.alternativesToExtract = 0;
			this.maxInvertedIndexCandidates = 20;
			this.ieeProcessDegree = IEEProcessDegree.None;

			// create ARTEngine2
			artEngine2 = new DrabeTix.Art.Engine.Extension.ArtEngine2();
		}


		/// <summary>
		/// Releases all acquired resources.
		/// </summary>
		public void Dispose()
		{
			// Each kernel reference is set to null after disposal, so a second call to Dispose
			// skips it.
			try
			{
				if (kernelExtraction != null)
				{
					kernelExtraction.Dispose();
					kernelExtraction = null;
				}
				if (kernelBaseMethods != null)
				{
					kernelBaseMethods.Dispose();
					kernelBaseMethods = null;
				}
			}
			catch (DSArtKernel.DsArtKernelWrprException ex)
			{
				// Always throws; kernel errors surface to callers only as engine exceptions.
				DsArtEngineException.RethrowConvertedException(ex);
			}
		}


		/// <summary>
		/// Gets or sets the number of alternative extractions to return in addition to the best extraction. 
		/// The default value is zero for the backward-compatibility. 
		/// Set int.MaxValue to extract all alternatives.
		/// </summary>
		public int AlternativesToExtract
		{
			get { return alternativesToExtract; }
			set { alternativesToExtract = value; }
		}


		/// <summary>
		/// Gets or sets the maximal number of samples inside the internal inverted index, 
		/// that are used for detailed comparison (and maybe extraction). 
		/// Please do not set the maximal number to higher values than necessary for your 
		/// document type, because the run-time grows very fast with larger numbers.
		/// The default value 20 is for a trade-off between accuracy and run-time.
		/// </summary>
		public int MaxInvertedIndexCandidates
		{
			get { return maxInvertedIndexCandidates; }
			set { maxInvertedIndexCandidates = value; }
		}
		
		/// <summary>
		/// Specifies, if after the Extraction should nor be done nothing (None) 
		/// or a call to CompleteTable (Table, used to complete morel) 
		/// or a call to CompleteAllTables (All, using the written postproccoe rules within the rsl)
		/// </summary>
		public IEEProcessDegree IEEProcessDegree
		{
			get { return ieeProcessDegree; }
			set { ieeProcessDegree = value; }
		}
		

		/// <summary>
		/// Gets or sets the list of additional document parameters.
		/// </summary>
		public List<Interface.DocumentParameter> DocumentParameters
		{
			get { return documentParameters; }
			set
			{
				// The list is passed on at once, so replacing it affects the next extraction,
				// while changing the old list in place is not passed on by this setter.
				documentParameters = value;
				// distribute the parameters to the components
				artEngine2.SetDocumentParameters(documentParameters);
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether updates the usage counters of the repository.
		/// </summary>
		public bool UsageCountersUpdateEnabled
		{
			get { return usageCountersUpdateEnabled; }
			set { usageCountersUpdateEnabled = value; }
		}


		/// <summary>
		/// Computes a unified distance.
		/// </summary>
		public double ComputeDocumentDistance(XML.Document doc1, byte[] compiledDocument1, XML.Document doc2, byte[] compiledDocument2)
		{
			try
			{
				return kernelExtraction.ComputeDocumentDistance(doc1, compiledDocument1, doc2, compiledDocument2);
			}
			catch (DSArtKernel.DsArtKernelWrprException ex)
			{
				DsArtEngineException.RethrowConvertedException(ex);
				// Never reached, because RethrowConvertedException always throws; it only
				// satisfies the compiler.
				return 0;
			}
		}


		/// <summary>
		/// Extracts the data from a runtime document using the best matching sample in the index.
		/// </summary>
		public XML.DataPool ExtractDocument(DocumentData runtimeDocument, string asType, ref int outSampleId, ref int outSampleConfidence, ref int outExtractedFieldsCount)
		{
			// One more sample than the number of alternatives is needed because the best
			// extraction is also counted. int.MaxValue is left as it is so that the increment
			// cannot overflow.
			int numSamplesToFind = alternativesToExtract;
			if (numSamplesToFind != int.MaxValue)
				numSamplesToFind++;
			Trace(2, "Calling ExtractDocument with numSamplesToFind: " + numSamplesToFind + ".");

			try
			{
				// initialize
				outSampleId = 0;
				outSampleConfidence = 0;
				outExtractedFieldsCount = 0;
				// DateTime.Now is used for the trace timings only and does not affect the result.
				DateTime timer = DateTime.Now;

				// compile the runtime document
				if (runtimeDocument.Compiled == null)
					runtimeDocument.Compiled = kernelBaseMethods.CompileDocument(runtimeDocument.Doc);
				// A compiled form passed in by the caller is reused; otherwise it is compiled once
				// here and stored on the document, where the later kernel calls read it.
				Trace(3, "compiledDocument length: " + runtimeDocument.Compiled.Length);

				// determine the sample candidates via invertedIndex
				List<Interface.ISampleCandidate> sampleCandidates = invertedIndex.FindSampleCandidates(runtimeDocument);
				// limit samples to save run-time
				if (sampleCandidates.Count > maxInvertedIndexCandidates)
					sampleCandidates.RemoveRange(maxInvertedIndexCandidates, sampleCandidates.Count - maxInvertedIndexCandidates);
				TimeSpan runtime = DateTime.Now.Subtract(timer);
				Trace(2, string.Format("Found {0} sampleCandidates form index in {1} ms.", sampleCandidates.Count, runtime.TotalMilliseconds));

				// verify the sample candidates via levenshtein distance
				timer = DateTime.Now;
				// Candidates are removed while the loop runs, so the index is stepped back after
				// each RemoveAt to avoid skipping the next candidate.
				for (int candidateNumber = 0; candidateNumber < sampleCandidates.Count; candidateNumber++)
				{
					// load the sample
					byte[] compiledDocument = null;
					XML.DataPool document = repository.GetDocument(sampleCandidates[candidateNumber].DocId, out compiledDocument);
					if (document == null)
					{
						Trace(1, string.Format("Document with ID {0} not found in repository. Skip the sample candidate.", sampleCandidates[candidateNumber].DocId));
						sampleCandidates.RemoveAt(candidateNumber);
						candidateNumber--;
						continue;
					}
					// Only the first document of the stored pool is used as the sample.
					DocumentData sampleDocument = new DocumentData(document.RootNode.Documents[0], compiledDocument);


					// if the sample candidate has the wrong document type
					// -> skip it
					// Note: The assumption is that only documents with appropriate document type were inserted as sample documents
					if (asType.Length > 0 && sampleDocument.Doc.Name.Length > 0 && asType != sampleDocument.Doc.Name)
					{
						// An empty requested type or an empty sample name turns this check off, so
						// untyped samples always stay in.
						Trace(2, "Document " + sampleCandidates[candidateNumber].DocId + " has wrong docType -> ignore.");
						sampleCandidates.RemoveAt(candidateNumber);
						candidateNumber--;
						continue;
					}



					// determine unified distance (start by Levensthein)
					double levenstheinConf = 1 - kernelExtraction.ComputeDocumentDistance(sampleDocument.Doc, sampleDocument.Compiled, runtimeDocument.Doc, runtimeDocument.Compiled);
					// Distance is turned into a similarity, so a distance of 0.2 gives a
					// confidence of 0.8 before it is blended with the index confidence.
					sampleCandidates[candidateNumber].VotedConfidence = ComputeVotedConfidence(sampleCandidates[candidateNumber].InvIndexConfidence, levenstheinConf);
				}
				// The cut below assumes the list is sorted by descending voted confidence, so the
				// first candidate under the minimum ends the usable range.
				sampleCandidates.Sort(new SampleCandidateComparerByVotedConf());
				// remove candidates with insufficient confidence
				for (int i = 0; i < sampleCandidates.Count; i++)
				{
					if (sampleCandidates[i].VotedConfidence < minimalSampleConfidence)
					{
						// If the candidate at index 3 is the first one below the minimum, at most
						// 3 candidates are kept, even when more alternatives were asked for.
						numSamplesToFind = Math.Min(numSamplesToFind, i);
						break;
					}
				}
				if (numSamplesToFind < sampleCandidates.Count)
					sampleCandidates.RemoveRange(numSamplesToFind, sampleCandidates.Count - numSamplesToFind);
				runtime = DateTime.Now.Subtract(timer);
				Trace(2, string.Format(" {0}  sampleCandidates with sufficient confidence found in {1} ms", sampleCandidates.Count, runtime.TotalMilliseconds));


				// update the usage counters of the matching samples
				if (usageCountersUpdateEnabled && sampleCandidates.Count > 0)
				{
					List<int> sampleDocIds = new List<int>();
					foreach (Interface.ISampleCandidate sampleCandidate in sampleCandidates)
					{
						sampleDocIds.Add(sampleCandidate.DocId);
					}

					// Counters are updated for every candidate that is kept, before extraction,
					// even if its extraction fails later or it is excluded.
					repository.UpdateUsageCounters(sampleDocIds.ToArray());
				}

				// sort the sample candidates, and extract first document with best sampleConf and most extracted fields, and then add the rest as alternatives
				XML.DataPool idataDocument = null;
				if (sampleCandidates.Count > 0)
				{
					List<XML.DataPool> dataPools = new List<XML.DataPool>();
					List<int> fieldCountPerDataPool = new List<int>();
					// prepare artEngine2 for extraction (know index will be updated)
					artEngine2.LoadRuntimeDocument(runtimeDocument.Doc);
					for (int candidateNumber = 0; candidateNumber < sampleCandidates.Count; candidateNumber++)
					{
						int extractedFieldsCount = 0;
						int sampleConfidence = 0;

						XML.DataPool tempDataPool = ExtractAndTacForOneSample(runtimeDocument, sampleCandidates[candidateNumber], ref extractedFieldsCount, ref sampleConfidence);

						if (tempDataPool != null)
						{
							dataPools.Add(tempDataPool);
							fieldCountPerDataPool.Add(extractedFieldsCount);
						}
					}
					// This is a selection sort: the best pool becomes the result and the rest are
					// attached to it as alternatives in descending order. Ties on confidence go to
					// the pool with more extracted fields.
					while (dataPools.Count > 0)
					{
						// find next best extraction
						int max = int.MinValue;
						int maxIndex = -1;
						int maxCount = 0;
						for (int i = 0; i < dataPools.Count; i++)
						{
							XML.Document doc = dataPools[i].RootNode.Documents[0];
							if (doc.Confidence > max || (doc.Confidence == max && fieldCountPerDataPool[i] > maxCount))
							{
								max = doc.Confidence;
								maxIndex = i;
								maxCount = fieldCountPerDataPool[i];
							}
						}
						if (idataDocument == null)
						{
							// take over the next best as result
							idataDocument = dataPools[maxIndex];
							XML.Document doc = idataDocument.RootNode.Documents[0];
							outSampleId = (int)doc.GetSampleDocumentId();
							outSampleConfidence = doc.Confidence;
							outExtractedFieldsCount = fieldCountPerDataPool[maxIndex];
						}
						else
						{
							// add the next best extraction as alternative
							XML.Document resultDoc = idataDocument.RootNode.Documents[0];
							XML.Document dp = dataPools[maxIndex].RootNode.Documents[0];

							// Alternatives are imported into the result's own pool before they are
							// added to it.
							XML.IDataNode alt = resultDoc.OwnerDataPool.ImportNode(dp);
							resultDoc.Alternatives.Add(alt);
						}

						dataPools.RemoveAt(maxIndex);
						fieldCountPerDataPool.RemoveAt(maxIndex);
					}
				}

				// Null when no candidate passed or every extraction was skipped. The out values
				// then stay at zero.
				return idataDocument;
			}
			catch (DSArtKernel.DsArtKernelWrprException ex)
			{
				DsArtEngineException.RethrowConvertedException(ex);
				return null;
			}
		}

		/// <summary>
		/// Extracts the data from a runtime document using a given sample.
		/// </summary>
		public XML.DataPool ExtractDocument(DocumentData runtimeDocument, DocumentData sampleDocument, double sampleConfidenceBeforeExtraction, ref int outSampleConfidence, ref int outExtractedFieldsCount)
		{
			// Unlike the other overload, the confidence is checked before extraction and must lie
			// in [0,1].
			if (sampleConfidenceBeforeExtraction < 0 || sampleConfidenceBeforeExtraction > 1)
				throw new ArgumentOutOfRangeException("sampleConfidenceBeforeExtraction");
			try
			{
				// extract the document
				XML.DataPool dataPool = kernelExtraction.ExtractDocument(runtimeDocument.Doc, runtimeDocument.Compiled, sampleDocument.Doc, sampleDocument.Compiled, sampleConfidenceBeforeExtraction);

				// analyse the result of the extraction
				XML.Document extractedDoc = dataPool.RootNode.Documents[0];
				AnalyseExtractionResult(sampleDocument.Doc, sampleConfidenceBeforeExtraction, extractedDoc, ref outExtractedFieldsCount, ref outSampleConfidence);

				int businessConfidencePercent = 0;
				// The value read from GetDocumentId is passed on as the sample id written into the
				// result. When it is null, 0 is written.
				int? businessConfidencePercentTemp = sampleDocument.Doc.GetDocumentId();
				if (businessConfidencePercentTemp != null)
					businessConfidencePercent = (int)businessConfidencePercentTemp;

				// add fields, that where not extracted at all
				AddEmptyFields(sampleDocument.Doc, extractedDoc);

				// finalize the extraction
				FinalizeExtraction(extractedDoc, businessConfidencePercent, outSampleConfidence);

				return dataPool;
			}
			catch (DSArtKernel.DsArtKernelWrprException ex)
			{
				DsArtEngineException.RethrowConvertedException(ex);
				return null;
			}
		}


		/// <summary>
		/// Sets the callback object.
		/// </summary>
		public void SetCallback(TraceCallback _traceCallback)
		{
			this.traceCallback = _traceCallback;
		}


		/// <summary>
		/// Extracts the data from a runtime document using a given sample.
		/// </summary>
		private XML.DataPool ExtractAndTacForOneSample(DocumentData runtimeDocument, Interface.ISampleCandidate sampleCandidate, ref int outExtractedFieldsCount, ref int outSampleConfidence)
		{
			// extract it
			Trace(2, "Begin extracting doc with sample " + sampleCandidate.DocId + ".");
			// Reloaded from the repository, because only the candidate id is carried over from the
			// matching stage.
			byte[] compiledSample = null;
			XML.DataPool sDataPoolOfSample = repository.GetDocument(sampleCandidate.DocId, out compiledSample);
			if (sDataPoolOfSample == null)
			{
				Trace(1, string.Format("Document with ID {0} not found in repository. Skip the extraction.", sampleCandidate.DocId));
				return null;
			}


			XML.Document sampleDoc = sDataPoolOfSample.RootNode.Documents[0];
			DocumentData sampleDocument = new DocumentData(sampleDoc, compiledSample);

			// skip for "excluded" samples
			if (sampleDoc.GetState() == "excluded")
			{
				Trace(2, "Aborted extracting by sample " + sampleCandidate.DocId + ", because sample is excluded.");
				return null;
			}

			DateTime timer = DateTime.Now;
			XML.DataPool dataPoolFromkernelExtraction = kernelExtraction.ExtractDocument(runtimeDocument.Doc, runtimeDocument.Compiled, sampleDocument.Doc, sampleDocument.Compiled, sampleCandidate.VotedConfidence);
			double kernelTimeConsumption = DateTime.Now.Subtract(timer).TotalMilliseconds;
			Trace(2, string.Format("Kernel extraction for sample {0} took {1} ms", sampleCandidate.DocId, kernelTimeConsumption));


			// apply TAC on results of kernel
			XML.Document originalRuntimeDoc = runtimeDocument.Doc;
			runtimeDocument.Doc = dataPoolFromkernelExtraction.RootNode.Documents[0];
			if (ieeProcessDegree == IEEProcessDegree.Table)
			{
				// The full texts are rebuilt first, because table extraction from the sample needs
				// them.
				sampleDocument.ReconstructFulltexts();
				dataPoolFromkernelExtraction = IEEHelper.ExtractTable(runtimeDocument, sampleDocument);
			}
			else
			{
				TableAutoCompleter tac = new TableAutoCompleter(kernelTableAutoCompletion);
				dataPoolFromkernelExtraction = tac.Process(runtimeDocument, null, ieeProcessDegree);
			}

			// apply keyBasedExtraction on results of TAC
			runtimeDocument.Doc = dataPoolFromkernelExtraction.RootNode.Documents[0];
			timer = DateTime.Now;
			XML.DataPool dataPool = artEngine2.ExtractDocument(runtimeDocument, sampleDocument, sampleCandidate.VotedConfidence);
			double keyBasedTimeConsumption = DateTime.Now.Subtract(timer).TotalMilliseconds;
			Trace(2, string.Format("KeyBased extraction for sample {0} took {1} ms", sampleCandidate.DocId, keyBasedTimeConsumption));


			runtimeDocument.Doc = dataPool.RootNode.Documents[0];

			// analyse the result of the extraction
			AnalyseExtractionResult(sampleDocument.Doc, sampleCandidate.VotedConfidence, runtimeDocument.Doc, ref outExtractedFieldsCount, ref outSampleConfidence);

			// add fields, that where not extracted at all
			AddEmptyFields(sampleDocument.Doc, runtimeDocument.Doc);

			// Here the sample id is the candidate DocId, so callers read it back through
			// GetSampleDocumentId.
			FinalizeExtraction(runtimeDocument.Doc, sampleCandidate.DocId, outSampleConfidence);

			runtimeDocument.Doc = originalRuntimeDoc;
			return dataPool;
		}


		/// <summary>
		/// Analyses the extraction result to determine the quality.
		/// </summary>
		private void AnalyseExtractionResult(XML.Document sampleDoc, double inSampleConf, XML.Document extractedDoc, ref int outExtractedFieldsCount, ref int outSampleConfidence)
		{
			// Attempts are taken from the sample and successes from the extracted document. Only
			// sample rows of tables are counted.
			List<string> fieldsExtractionAttemptedWithGeometry = new List<string>();
			List<string> fieldsExtractionAttemptedWithoutGeometry = new List<string>();
			List<string> fieldsExtractionSucceededWithGeometry = new List<string>();
			List<string> fieldsExtractionSucceededWithoutGeometry = new List<string>();
			double averageFieldConf = 0.0;
			// analyze the extracted document
			AnalyseExtractedFields(extractedDoc, sampleDoc, fieldsExtractionAttemptedWithGeometry, fieldsExtractionAttemptedWithoutGeometry, fieldsExtractionSucceededWithGeometry, fieldsExtractionSucceededWithoutGeometry, ref averageFieldConf);
			// count the successfully extracted fields
			outExtractedFieldsCount = fieldsExtractionSucceededWithGeometry.Count + fieldsExtractionSucceededWithoutGeometry.Count;

			Trace(2, outExtractedFieldsCount + " fields found.");

			// compute the sample confidence
			outSampleConfidence = ComputeSampleConfidence(inSampleConf, averageFieldConf, sampleConfidenceTransformationExponent);
		}



		/// <summary>
		/// Sums the art confidence of the extracted fields that have a zone and divides it by the
		/// number of sample fields with a zone times 100. A result of -1 means there were no zoned
		/// sample fields.
		/// </summary>
		private void AnalyseExtractedFields(XML.Document extractedDoc, XML.Document sampleDoc,
			List<string> fieldsExtractionAttemptedWithGeometry,
			List<string> fieldsExtractionAttemptedWithoutGeometry,
			List<string> fieldsExtractionSucceededWithGeometry,
			List<string> fieldsExtractionSucceededWithoutGeometry,
			ref double averageFieldConf)
		{
			foreach (XML.Field sampleField in sampleDoc.Fields)
			{
				if (sampleField is XML.Table)
				{
					foreach (XML.TableRow sampleRow in (sampleField as XML.Table).Rows)
					{
						if (sampleRow.IsSampleRow())
						{
							foreach (XML.Field sampleCell in sampleRow.Fields)
							{
								if (sampleCell.Zone.IsEmpty)
									fieldsExtractionAttemptedWithoutGeometry.Add(sampleCell.Name);
								else
									fieldsExtractionAttemptedWithGeometry.Add(sampleCell.Name);
							}
						}
					}
				}
				else
				{
					if (sampleField.Zone.IsEmpty)
						fieldsExtractionAttemptedWithoutGeometry.Add(sampleField.Name);
					else
						fieldsExtractionAttemptedWithGeometry.Add(sampleField.Name);
				}
			}

			averageFieldConf = 0.0;
			foreach (XML.Field extractedField in extractedDoc.Fields)
			{
				if (extractedField is XML.Table)
				{
					foreach (XML.TableRow extractedRow in (extractedField as XML.Table).Rows)
					{
						if (extractedRow.IsSampleRow())
						{
							foreach (XML.Field extractedCell in extractedRow.Fields)
							{
								if (extractedCell.Zone.IsEmpty)
								{
									fieldsExtractionSucceededWithoutGeometry.Add(extractedCell.Name);
								}
								else
								{
									fieldsExtractionSucceededWithGeometry.Add(extractedCell.Name);
									averageFieldConf += (double)extractedCell.GetArtConfidence();
								}
							}
						}
					}
				}
				else
				{
					if (extractedField.Zone.IsEmpty)
					{
						fieldsExtractionSucceededWithoutGeometry.Add(extractedField.Name);
					}
					else
					{
						fieldsExtractionSucceededWithGeometry.Add(extractedField.Name);
						averageFieldConf += (double)extractedField.GetArtConfidence();
					}
				}
			}

			if (fieldsExtractionAttemptedWithGeometry.Count > 0)
			{
				// With 4 zoned sample fields and extracted confidences 80, 90 and 70, the average
				// is 240/400 = 0.6. A field that is missing counts as 0.
				averageFieldConf /= (fieldsExtractionAttemptedWithGeometry.Count * 100.0);
			}
			else
			{
				// -1 tells ComputeSampleConfidence to skip the field-based correction.
				averageFieldConf = -1.0;
			}
		}



		/// <summary>
		/// Computes the sample confidence, which is an integer value in [0,100].
		/// </summary>
		private int ComputeSampleConfidence(double sampleConf, double averageFieldConf, double confidenceTransformationExponent)
		{
			Trace(3, "sample confidence determined as " + sampleConf);


			// correct the confidence using the expected and actual average of field confidences
			if (averageFieldConf >= 0.0)
			{
				// The floor avoids a division by zero in the exponent, and the cap keeps the
				// exponent from going negative.
				if (averageFieldConf < 0.0000001)
					averageFieldConf = 0.0000001;
				else if (averageFieldConf > 1.0)
					averageFieldConf = 1.0;

				// When the average equals the expected value the exponent is 1 and nothing
				// changes. With an expected value of 0.8 and an actual average of 0.5 the exponent
				// is 0.8·0.5/0.5/0.2 = 4, so 0.9 becomes about 0.66.
				double exponent = expectedAverageExtractedFieldConf * (1 - averageFieldConf) / averageFieldConf / (1 - expectedAverageExtractedFieldConf);
				sampleConf = Math.Pow(sampleConf, exponent);
                Trace(3, "averageFieldConf was " + averageFieldConf + " -> sample confidence changed to " + sampleConf);
			}

			// apply the power law
			sampleConf = Math.Pow(sampleConf, confidenceTransformationExponent);

			// The result is clamped to [0,100] after rounding, so values outside that range are
			// clipped.
			int sampleConfidence = Algorithms.MathBase.MathFunctions.Round(100.0 * sampleConf);
			if (sampleConfidence < 0)
				sampleConfidence = 0;
			else if (sampleConfidence > 100)
				sampleConfidence = 100;
			return sampleConfidence;
		}



		/// <summary>
		/// Computes the unified confidence.
		/// </summary>
		private double ComputeVotedConfidence(double invertedIndexConf, double geoConf)
		{
			// Weighted mix of the two confidences after each is raised to its exponent. With an
			// influence of 0.3, i=0.5 and g=0.9, the result is 0.15+0.63=0.78.
			double i = Math.Pow(invertedIndexConf, invertedIndexConfidenceExponent);
			double g = Math.Pow(geoConf, levenshteinTemplateConfidenceExponent);
			double votedConf = i * invertedIndexConfidenceInfluence + g * (1 - invertedIndexConfidenceInfluence);
			// Clamped to [0,1], because the influence and the exponents come from parameters and
			// can push the value out of that range.
			if (votedConf < 0)
				votedConf = 0;
			else if (votedConf > 1)
				votedConf = 1;
			return votedConf;
		}



		/// <summary>
		/// Adds a empty field for each field in the sample, that is not included in
		/// the extracted document.
		/// </summary>
		private static void AddEmptyFields(XML.Document sampleDoc, XML.Document extractedDoc)
		{
			foreach (XML.Field sampleField in sampleDoc.Fields)
			{
				// Tables are skipped, so only missing plain fields are filled in; the names are
				// compared with ordinal string equality.
				if (!(sampleField is XML.Table))
				{
					bool found = false;
					foreach (XML.Field extractedField in extractedDoc.Fields)
					{
						if (!(extractedField is XML.Table))
						{
							if (sampleField.Name == extractedField.Name)
							{
								found = true;
								break;
							}
						}
					}

					if (!found)
						AddEmptyField(extractedDoc, sampleField.Name);
				}
			}
		}


		/// <summary>
		/// Adds a empty field with the given name.
		/// </summary>
		private static XML.Field AddEmptyField(XML.Document dataDoc, string name)
		{
			XML.Field field = dataDoc.AppendField(name, string.Empty, Rectangle.Empty);
			// Filled fields get an empty value, an empty zone and zero confidences, so they are
			// not counted as extracted zoned fields.
			field.State = XML.DataState.Related;
			field.Confidence = 0;
			field.SetArtConfidence(0, true);
			field.SetOcrConfidence(0, false);
			return field;
		}


		/// <summary>
		/// Finalizes the extraction.
		/// </summary>
		private static void FinalizeExtraction(XML.Document extractedDoc, int sampleId, int sampleConfidence)
		{
			ArtDataPoolHelper.CreateArtNode(extractedDoc);
			// The sample id is written as text into the art node; this is where
			// GetSampleDocumentId reads it from later.
			ArtDataPoolHelper.SetArtSubNodeText("SampleFound", extractedDoc, "True", false);
			ArtDataPoolHelper.SetArtSubNodeText("SampleDocumentId", extractedDoc, sampleId.ToString(), false);

			// set the sample confidence
			extractedDoc.Confidence = sampleConfidence;
		}


		/// <summary>
		/// Writes a message in the trace log.
		/// </summary>
		private void Trace(int level, string message)
		{
			if (traceCallback != null)
			{
				// Without a callback, tracing is a no-op, although the messages are still built by
				// the callers.
				traceCallback(level, message, "Extraction", 0, string.Empty, "DrabeTix.Art.Engine.dll");
			}
		}




		// components
		private DSArtKernel.IExtraction kernelExtraction;
		private DSArtKernel.IBaseMethods kernelBaseMethods;
		private DSArtKernel.ITableAutoCompletion kernelTableAutoCompletion;
		private InvertedIndex invertedIndex;
		private Repository repository;
		private InternalParameters parameters;
		private TraceCallback traceCallback;
		private DrabeTix.Art.Engine.Extension.ArtEngine2 artEngine2;
		private List<Interface.DocumentParameter> documentParameters;
		private bool usageCountersUpdateEnabled = true;

		// parameters
		private double expectedAverageExtractedFieldConf;
		private double invertedIndexConfidenceExponent;
		private double invertedIndexConfidenceInfluence;
		private double levenshteinTemplateConfidenceExponent;
		private double minimalSampleConfidence;
		private double sampleConfidenceTransformationExponent;

		private int alternativesToExtract;  // number of additionally extracted documents
		private int maxInvertedIndexCandidates;
		private IEEProcessDegree ieeProcessDegree;
	}
}
