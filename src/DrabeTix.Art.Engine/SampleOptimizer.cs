using System;
using System.Collections.Generic;
using System.Drawing;

using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using Table = DrabeTix.Data.Xml.Table;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// Checks how well a learned sample was extracted and replaces stored repository samples that
    /// compare worse than, or equal to, the learned document.
    /// </summary>
    public class SampleOptimizer
    {
        /// <summary>
        /// Used two ways: as the fraction of the old average confidence a replacement must keep,
        /// and as the geometric overlap needed to confirm a misplace corrector.
        /// </summary>
        private const double ReplaceConfidenceThreshhold = 0.8;

        private ArtEngine artEngine;
        private LearnerParameters learnerParameters;
        private TrainDocumentOptimizer trainDocumentOptimizer;
        private ITrace trace;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="learnerParameters">parameters of the learner</param>
        /// <param name="transformerEngine">engine that provides the art engine</param>
        public SampleOptimizer(LearnerParameters learnerParameters, TransformerEngine transformerEngine)
        {
            // Keeps the learner parameters for the module name that goes into learn-result
            // annotations.
            this.learnerParameters = learnerParameters;
            artEngine = transformerEngine.ArtEngine;
            // The optimizer performs both the trial extractions and the learning that replacement
            // decisions depend on.
            trainDocumentOptimizer = new TrainDocumentOptimizer(transformerEngine);
            trace = TraceManager.GetTracer("DrabeTix.Art.Engine");
        }

        /// <summary>
        /// Check the extraction result of one sample
        /// </summary>
        /// <param name="learnDoc">learn document</param>
        /// <param name="resultDoc">merged document</param>
        /// <param name="confidenceThreshold">threshold will be needed for table auto completion</param>
        public ExtractionCheckState? CheckExtraction(Document learnDoc, Document resultDoc, int confidenceThreshold)
        {
            // A missing result is reported before the confidence check, so resultDoc is never
            // dereferenced when it is null.
            if (resultDoc == null)
            {
                return ExtractionCheckState.NoResult;
            }
            if (resultDoc.Confidence < confidenceThreshold)
            {
                trace.WriteFiner(string.Format("  Trial extraction: Confidence {0} too low.", resultDoc.Confidence));
                return ExtractionCheckState.LowDocConf;
            }

            // Stays null when no field gives a state, so a document with no valid result fields
            // returns null rather than Good.
            ExtractionCheckState? docState = null;

            // The subfields of both documents are checked, so a field that exists in only one of
            // them is still compared.
            foreach (Field refField in LearnerHelper.CollectSubFields(learnDoc, resultDoc))  // check all fields
            {
                if (refField is Table)
                {
                    Table refTable = refField as Table;
                    // Tables without rows in the reference field are skipped and do not change the
                    // document state.
                    if (refTable.Rows.Count > 0)
                    {
                        Table learnTable = learnDoc.Fields[refField.Name] as Table;
                        Table resultTable = resultDoc.Fields[refField.Name] as Table;
                        IField learnRow = null;
                        IField resultRow = null;
                        if (learnTable != null && learnTable.Rows.Count > 0)
                        {
                            learnRow = learnTable.Rows[0];
                        }
                        if (resultTable != null && resultTable.Rows.Count > 0)
                        {
                            resultRow = resultTable.Rows[0];
                        }

                        // Only the first row's cells are compared, and the cell names come from
                        // the reference table's first row.
                        foreach (Field subField in refTable.Rows[0].Fields)
						{
							// only first line is checked
							Field learnCell = learnRow != null ? (Field)learnRow.Fields[subField.Name] : null;
							Field resultCell = resultRow != null ? (Field)resultRow.Fields[subField.Name] : null;
							// The document keeps the worst state seen so far; Bad ends the check
							// because nothing can rank worse.
							UpdateDocumentCheckState(CheckExtraction(learnCell, resultCell, confidenceThreshold), ref docState);
							if (docState == ExtractionCheckState.Bad)
							{
								return docState;
							}
						}
                    }
                }
                else
                {
                    Field learnField = (Field)learnDoc.Fields[refField.Name];
                    Field resultField = (Field)resultDoc.Fields[refField.Name];
                    UpdateDocumentCheckState(CheckExtraction(learnField, resultField, confidenceThreshold), ref docState);
					if (docState == ExtractionCheckState.Bad)
					{
						// Leaving the loop here returns the same Bad state as the early return in
						// the table branch.
						break;
					}
				}
            }

            return docState;
        }

		#region ReplaceObsolete
		/// <summary>
		/// Check if the learned document is better than a document in the repository that was used in the extraction process
		/// </summary>
		/// <param name="trainDocument">The document that was learned</param>
		/// <param name="resultDoc">The result document</param>
		/// <returns>True if a sample document was replaced</returns>
		public bool ReplaceObsolete(DocumentData trainDocument, Document resultDoc)
        {
            // The IDs are the repository samples that took part in producing resultDoc.
            List<int> sampleIds = LearnerHelper.GetResultSampleIds(resultDoc);
            // start the analysis with documents which were added early
            // they may be worse than those who where added later
            sampleIds.Sort();
            List<int> worseSamples = new List<int>();
            List<int> equalSamples = new List<int>();
            bool learned = false;

            // compare train document against all used samples
            foreach (int id in sampleIds)
            {
				// A sample may have been removed since the extraction; such IDs are traced and
				// skipped.
				DocumentData outputDoc = artEngine.FetchDocument(id);
                if (outputDoc != null && outputDoc.Doc != null)
                {
                    // The stored sample is the reference and the train document is the candidate;
                    // only CompIsBetter and Equal make a sample a replacement candidate.
                    SampleCompareValue compare = CompareSamples(outputDoc.Doc, trainDocument.Doc);
                    if (compare == SampleCompareValue.CompIsBetter)
                    {
                        worseSamples.Add(id);
                    }
                    else if (compare == SampleCompareValue.Equal)
                    {
                        equalSamples.Add(id);
                    }
                }
				else
				{
					trace.WriteInfo(string.Format("Sample with ID {0} does not exist anymore in repository!", id));
				}
            }

            if (worseSamples.Count > 0 || equalSamples.Count > 0)
            {
                trace.WriteFine(string.Format("  Found {0} worse samples and {1} equal samples in repository.", worseSamples.Count, equalSamples.Count));
                if (worseSamples.Count > 0)
                {
                    // Worse samples are handled first, because whether that step learned the
                    // document is passed on to the equal-sample step.
                    learned = TryReplaceWorseSamples(worseSamples, trainDocument);
                }
                if (equalSamples.Count > 0)
                {
                    // The flag from the worse-sample step goes in, so the input document is never
                    // learned twice.
                    learned = TryReplaceEqualSamples(equalSamples, trainDocument, resultDoc, learned);
                }
            }

            return learned;
        }

        #endregion ReplaceObsolete

        #region replace field static methods
        #region MisplaceDetect

        /// <summary>
        /// helper function for determining misplacement of local field
        /// </summary>
        /// <param name="learnField">local cell or field that was trained</param>
        /// <param name="resultField">cell field or field that was extracted</param>
        private static void DetectFieldMisplace(Field learnField, ref Field resultField)
        {
            // Without alternatives there is nothing to swap in, so the result is left unchanged.
            if (resultField.Alternatives.Count > 0)
            {
                // determine intersection of best field with learn field
                Rectangle rectIntersect = resultField.Zone;
                rectIntersect.Intersect(learnField.Zone);
                // A zero-area intersection means the zones do not overlap at all.
                if (rectIntersect.Width * rectIntersect.Height == 0)
                // determine if best field has alternative
                {
                    // look if there is an overlapping alternative
                    for (int i = 0; i < resultField.Alternatives.Count; i++)
                    {
                        Field field = (Field)resultField.Alternatives[i];
                        if (AlgorithmicHelper.FieldsGeometricEqual(learnField, field))
                        {
                            // field is correct one
                            // switch fields
                            FieldList alternatives = new FieldList(resultField);
                            // resultField is swapped with the first alternative that geometrically
                            // matches the learned zone, and that alternative is passed back to the
                            // caller through the ref parameter.
                            alternatives.Current = field;
                            field = resultField;
                            resultField = (Field)alternatives.Current;
                            learnField.Annotations.Add(new Annotation(learnField.OwnerDataPool, "Misplace", "Corrector"));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// helper function for determining misplacement of cell field pair (main)
        /// </summary>
        /// <param name="learnCell">local cell that was trained</param>
        /// <param name="resultCell">cell field that was extracted</param>
        private static void DetectCellMisplace(Field learnCell, ref Field resultCell)
        {
            Rectangle rectIntersect = resultCell.Zone;
            rectIntersect.Intersect(learnCell.Zone);
            // Only the width is tested, so cells that are only offset vertically count as
            // misplaced here as well.
            if (rectIntersect.Width == 0)
            {
                learnCell.Annotations.Add(new Annotation(learnCell.OwnerDataPool, "Misplace", "Detected"));
            }
        }
        #endregion MisplaceDetect

        /// <summary>
        /// main pair in check: check a pair of learn and result field
        /// </summary>
        /// <param name="learnField">trained field</param>
        /// <param name="resultField">extracted field</param>
        /// <param name="confidenceThreshold"></param>
        /// <returns>ExtractionCheckState.Bad if one condition is true: 
        ///                                                   - False Positive field
        ///                                                   - Bad value field
        ///                                                   - Geometrically different field</returns>
        private static ExtractionCheckState? CheckExtraction(Field learnField, Field resultField, int confidenceThreshold)
        {
            ExtractionCheckState? docState = null;
            // An invalid result field gives null, so it does not change the document state.
            if (LearnerHelper.IsValid(resultField))
            {
                if (LearnerHelper.IsValid(learnField))
                {
                    // Misplacement is tested first; checking geometry first would hide it behind
                    // Bad.
                    if (IsMisplaced(learnField, resultField)) // this checks if there are good alternatives somewhere else
                    {
                        docState =ExtractionCheckState.Misplaced;
                    }
                    else if (false == AlgorithmicHelper.FieldsGeometricEqual(learnField, resultField, 0.4))
                    {
                        docState = ExtractionCheckState.Bad;
                    }
                    else if (LearnerHelper.GetArtConfidence(resultField) < confidenceThreshold)
                    {
                        docState = ExtractionCheckState.LowFieldConf;
                    }
                    else
                    {
                        docState = ExtractionCheckState.Good;
                    }
                }
                else
                {
                    // Nothing was learned for this field, so only the confidence of the result is
                    // checked.
                    if (LearnerHelper.GetArtConfidence(resultField) < confidenceThreshold)
                    {
                        docState = ExtractionCheckState.Bad;
                    }
                    else
                    {
                        docState = ExtractionCheckState.Good;
                    }
                }
            }

            return docState;
        }

        /// <summary>
        /// update document check state with worst check state of its field
        /// </summary>
        /// <param name="fieldState"></param>
        /// <param name="docState"></param>
        private static void UpdateDocumentCheckState(ExtractionCheckState? fieldState, ref ExtractionCheckState? docState)
        {
            if (fieldState != null)
            {
                // Relies on the enum order ranking states from best to worst; reordering
                // ExtractionCheckState would change which state wins.
                if (docState == null || fieldState > docState)
                {
                    docState = fieldState;
                }
            }
        }
		#endregion replace field static methods

		/// <summary>
		/// Determines measure if an existing field zone was changed significantly, often used for failure training
		/// </summary>
		/// <param name="learnField">Field that was trained in samples</param>
		/// <param name="resultField">Field that was extracted from input document</param>
		/// <returns>True if the extracted field is misplaced</returns>
		private static bool IsMisplaced(Field learnField, Field resultField)
        {
			bool result = false;
            // Accessing Value.Length assumes resultField and its Value are not null.
            if (learnField != null && resultField.Value.Length > 0)
            {
                if (resultField.ParentNode is TableRow)
                {
                    if (AlgorithmicHelper.FieldsMisplaced(learnField, resultField))
                    {
                        learnField.Annotations.Add(new Annotation(learnField.OwnerDataPool, "Misplace", "Detected"));
						return true;
                    }
                }
                else if (resultField.Alternatives.Count > 0)  // field is not a table cell
                {
                    // The list is the field together with its alternatives.
                    List<Field> alternatives = LearnerHelper.CollectFieldAndItsAlternatives(resultField);

                    bool hasMisplace = false;
                    bool hasCorrector = false;
                    foreach (Field alternative in alternatives)
                    {
                        if (AlgorithmicHelper.FieldsMisplaced(learnField, alternative))
                        {
                            hasMisplace = true;
                        }
                        else if (AlgorithmicHelper.FieldsGeometricEqual(learnField, alternative))
                        {
                            // this check does not require the confidence numbers because those values
                            // are in the alternatives only (not in fragment fields created by K1/2 pools)
                            // refinement (split) might also be needed
                            hasCorrector = true;
                        }
                    }
                    // Needs both a misplaced candidate and a matching one; the field is only
                    // flagged if the chosen result is the misplaced one.
                    if (hasMisplace && hasCorrector)
                    {
                        learnField.Annotations.Add(new Annotation(learnField.OwnerDataPool, "Misplace", "Corrector"));
                        if (AlgorithmicHelper.FieldsMisplaced(learnField, resultField))
						{
							result = true;
                        }
                    }
                }
            }
			return result;
        }

		#region replace sample static methods

		/// <summary>
		/// Compares two sample
		/// </summary>
		/// <param name="refDoc"></param>
		/// <param name="trainDoc"></param>
		/// <returns>Character of relationship between two samples. If one is false than the other has something better</returns>
		public static SampleCompareValue CompareSamples(Document refDoc, Document trainDoc)
        {
            List<Field> allSubFields = LearnerHelper.CollectSubFields(refDoc, trainDoc); // get all subfields from both samples
            // The document offset lets the zones of the two samples be compared despite a shift
            // between them.
            Point offsets = AlgorithmicHelper.DetermineOffset(refDoc, trainDoc); // determine the offsets of the documents
            bool nextCompIsBetterFound = false;

            // Any RefIsBetter returns at once; CompIsBetter is only remembered, so Equal is
            // returned only when neither occurs.
            foreach(Field field in allSubFields)  // iterate over samples: one sample is the reference, the other the one that may be used to replace the reference
            {
                if (field is Table)
                {
                    Table refTable = refDoc.Fields[field.Name] as Table;
                    Table learnT = trainDoc.Fields[field.Name] as Table;
                    if (refTable == null)
                    {
                        // The table exists only in the train sample, which counts as an
                        // improvement.
                        nextCompIsBetterFound = true; // go to next table
                    }
                    else
                    {
                        if (learnT == null)
                        {
                            return SampleCompareValue.RefIsBetter;
                        }
                        else if (refTable.Rows.Count > learnT.Rows.Count)
                        {
                            return SampleCompareValue.RefIsBetter;
                        }
                        for (int i = 0; i < refTable.Rows.Count; i++)
                        {
                            TableRow refTableRow = (TableRow)refTable.Rows[i];
                            TableRow learnTableRow = (TableRow)learnT.Rows[i];
                            int refValidSubFieldCount = GetValidSubFieldCount(refTableRow);
                            int learnValidSubFieldCount = GetValidSubFieldCount(learnTableRow);
                            if (refValidSubFieldCount < learnValidSubFieldCount)
                            {
                                nextCompIsBetterFound = true; // go to next table
                            }
                            else if (refValidSubFieldCount > learnValidSubFieldCount)
                            {
                                return SampleCompareValue.RefIsBetter;
                            }
                            else
                            {
                                // Cells are matched by name, so a cell missing from the train row
                                // arrives as null and CompareCells treats it as Equal.
                                for (int f = 0; f < refTableRow.Fields.Count; f++)
                                {
                                    Field localRefCell = (Field)refTableRow.Fields[f];
                                    Field localLearnCell = (Field)learnTableRow.Fields[localRefCell.Name];
                                    SampleCompareValue c = CompareCells(localRefCell, localLearnCell, offsets);
                                    if (c == SampleCompareValue.CompIsBetter)
                                    {
                                        nextCompIsBetterFound = true; // go to next table
                                    }
                                    else if (c == SampleCompareValue.RefIsBetter)
                                    {
                                        return SampleCompareValue.RefIsBetter;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Field localRefField = (Field)refDoc.Fields[field.Name];
                    Field localLearnField = (Field)trainDoc.Fields[field.Name];
                    SampleCompareValue c = CompareFields(localRefField, localLearnField, offsets);
                    if (c == SampleCompareValue.CompIsBetter)
                    {
                        nextCompIsBetterFound = true; // go to next field
                    }
                    else if (c == SampleCompareValue.RefIsBetter)
                    {
                        return SampleCompareValue.RefIsBetter;
                    }
               }
            }
                
            if (nextCompIsBetterFound)
            {
                return SampleCompareValue.CompIsBetter;
            }
            
            return SampleCompareValue.Equal;
        }

        /// <summary>
        /// Compare missing fields inside one table row
        /// </summary>
        /// <param name="refCell"> single field inside a row </param>
        /// <param name="trainCell"> single field isinde to another row</param>
        /// <param name="docOffsets"> cell offsets </param>
        /// <returns>
        /// - CompIsBetter if trainCell corrects refCell
        /// - RefIsBetter if trainCell is misplaced and not marked as corrector
        /// - otherwise Equal
        /// </returns>
        private static SampleCompareValue CompareCells(Field refCell, Field trainCell, Point docOffsets)
        {
            SampleCompareValue result = SampleCompareValue.Equal;
            
            if (trainCell != null)
            {
                if (LearnerHelper.IsFixedFieldCorrection(refCell, trainCell))
                {
                    result = SampleCompareValue.CompIsBetter;
                }
                else if (AlgorithmicHelper.FieldsMisplaced(refCell, trainCell, docOffsets))
                {
                    // A misplaced train cell wins only when its Misplace annotation is Corrector.
                    if (trainCell.Annotations["Misplace"] == null)
                    {
                        result = SampleCompareValue.RefIsBetter; // misplace set in a later learning process, but never resolved
                    }
                    else if (trainCell.Annotations["Misplace"].Value == "Corrector")
                    {
                        result = SampleCompareValue.CompIsBetter; // no later correction resolved this issue
                    }
                    else
                    {
                        result = SampleCompareValue.RefIsBetter; // never resolved
                    }
                }
                // check if field geometrically equal, so obsolete misplace flag can be removed
                else if (trainCell.Annotations["Misplace"] != null
                    && AlgorithmicHelper.FieldsGeometricEqual(refCell, trainCell, ReplaceConfidenceThreshhold, docOffsets))
                {
                    // This changes the train cell's annotation; the comparison result is still
                    // Equal.
                    trainCell.Annotations["Misplace"].Value = "Corrector";
                }
            }

            return result;
        }

        /// <summary>
        /// Compare one single field
        /// </summary>
        /// <param name="refField"></param>
        /// <param name="trainField"></param>
        /// <param name="docOffsets"></param>
        private static SampleCompareValue CompareFields(Field refField, Field trainField, Point docOffsets)
        {
            SampleCompareValue result = SampleCompareValue.Equal;

            // A fixed-field correction takes precedence over all validity checks.
            if (LearnerHelper.IsFixedFieldCorrection(refField, trainField))
            {
                result = SampleCompareValue.CompIsBetter;
            }

            else if (!LearnerHelper.IsValid(refField))
            {
                if (LearnerHelper.IsValid(trainField))
                {
                    result = SampleCompareValue.CompIsBetter;
                }
            }

            else if (!LearnerHelper.IsValid(trainField))
            {
                if (LearnerHelper.IsValid(refField))
                {
                    result = SampleCompareValue.RefIsBetter;
                }
            }

            else if (AlgorithmicHelper.FieldsMisplaced(refField, trainField, docOffsets))
            {
                // A misplaced train field wins only when it is marked as a corrector.
                if (trainField.Annotations["Misplace"] != null && trainField.Annotations["Misplace"].Value == "Corrector")
                {
                    result = SampleCompareValue.CompIsBetter;
                }
                else
                {
                    result = SampleCompareValue.RefIsBetter;
                }
            }

            return result;
        }

        private static int GetValidSubFieldCount(IField field)
        {
            return GetValidSubFields(field).Count;
        }

        /// <summary>
        /// Returns list filled with the indices of all valid subfields of the field
        /// </summary>
        /// <param name="field">the field</param>
        /// <returns>List of indices of the valid subfields of the field</returns>
        private static List<int> GetValidSubFields(IField field)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < field.Fields.Count; i++)
            {
                if (LearnerHelper.IsValid(field.Fields[i]))
                {
                    result.Add(i);
                }
            }
            return result;
        }
        #endregion replace sample static methods

        private bool TryReplaceWorseSamples(List<int> worseSamples, DocumentData inputDocument)
        {
            // first try to learn the input document
            int learnedId = trainDocumentOptimizer.LearnOneDocument(inputDocument);
            if (learnedId < 0)
            {
                return false;
            }
            int counter = 0;
            foreach (int id in worseSamples)
            {
                DocumentData repDoc = artEngine.FetchDocument(id);
				if (repDoc != null && repDoc.Doc != null)
				{
					// The baseline trial extraction runs while the old sample is still active.
					ResultCharacteristic repSampleTrialResult = LearnerHelper.EvaluateResultDocument(trainDocumentOptimizer.PerformTrialExtraction(repDoc));
					// set the review flag in the repository, for trialextraction
					string state = ArtDataPoolHelper.GetState(repDoc.Doc);
					// Excluding the sample simulates removing it; the second trial shows how the
					// repository does without it.
					artEngine.UpdateState(id, "excluded");
					ResultCharacteristic newSampleTrialResult = LearnerHelper.EvaluateResultDocument(trainDocumentOptimizer.PerformTrialExtraction(repDoc));
					// if the new document has the same or a better result, then remove the old one
					// previously rEv == true was needed, but it was removed because of observed problems for customer data
					// for some samples the combination of combineEvaluation and evaluateFieldSequence amounted to a strictly worse
					// result as compared to single trial extractions for those samples
					// Take care that the results of average confidence, number of index fields and number of table rows don't get
					// worse in the repository compared to the single sample result
					if (newSampleTrialResult.AverageConfidence >= ReplaceConfidenceThreshhold * repSampleTrialResult.AverageConfidence &&
						newSampleTrialResult.NumIndexFields >= repSampleTrialResult.NumIndexFields &&
						newSampleTrialResult.NumTableRows >= repSampleTrialResult.NumTableRows)
					{
						artEngine.RemoveDocument(id);
						trace.WriteFine(string.Format("  Learn document is better: Replaced sample {0} in repository.", id));
						counter++;
					}
					else
					{
						// restores the previous state in the repository
						trace.WriteFiner(string.Format("  Learn document is not better than sample {0}.", id));
						// Puts back the state read before the exclusion, so a rejected candidate
						// stays active.
						artEngine.UpdateState(id, state);
					}
				}
				else
				{
					trace.WriteInfo(string.Format("Sample with ID {0} does not exist anymore in repository!", id));
				}
            }
            if (counter > 0)
            {
                // leave the learned document in the repository
                //  - sum up learning result
                string learnresult = String.Format("Learned {0} and replaced {1} samples", learnedId, counter);
                // add artannotation learning
                LearnerHelper.AddLearnResultAnnotation(inputDocument.Doc, learnresult, learnerParameters.ArtModuleName);
            }
            else
            {
                // remove the learned document from the repository
                artEngine.RemoveDocument(learnedId);
            }
            return counter > 0;
        }

        private bool TryReplaceEqualSamples(List<int> equalSamples, DocumentData inputDocument, Document resultDoc, bool alreadyLearned)
        {
            // keep or learn this sample, if better than equal sample
            int newResultAverageConfidence = LearnerHelper.GetAverageConfidence(resultDoc, new LearnerHelper.GetConfDelegate(LearnerHelper.GetOcrConfidence));
            bool learned = alreadyLearned;

            int counter = 0;
            List<int> refreshedIds = new List<int>();
            foreach (int id in equalSamples)
            {
                DocumentData outputDoc = artEngine.FetchDocument(id);
				if (outputDoc != null && outputDoc.Doc != null)
				{
					bool refresh = false;
					// A different document type name always replaces the sample, without a
					// confidence comparison.
					if (inputDocument.Doc.Name != outputDoc.Doc.Name)
					{
						refresh = true;
						trace.WriteFine(string.Format("  Learn document corrects document type from {0} to {1}: Replaced sample {2} in repository.", outputDoc.Doc.Name, inputDocument.Doc.Name, id));
					}
					else
					{
						int sampleResultAverageConfidence = LearnerHelper.GetAverageConfidence(trainDocumentOptimizer.PerformTrialExtraction(outputDoc), new LearnerHelper.GetConfDelegate(LearnerHelper.GetOcrConfidence));
						// A strictly higher confidence is needed; a tie keeps the stored sample.
						if (newResultAverageConfidence > sampleResultAverageConfidence)
						{
							refresh = true;
							trace.WriteFine(string.Format("  Learn document is cleaner: Replaced sample {0} in repository.", id));
						}
						else
						{
							trace.WriteFiner(string.Format("  Learn document is not cleaner than sample {0}.", id));
						}
					}

					// replace the document in the repository if input document is better than output doc in list
					if (refresh)
					{
						// The equal sample is removed only once the input document is learned.
						refreshedIds.Add(id);
						counter++;
					}
				}
				else
				{
					trace.WriteInfo(string.Format("Sample with ID {0} does not exist anymore in repository!", id));
				}
            }

            // learn the input document, if it is better than some existing ones
            if (counter > 0 && !learned)
            {
                // first try to learn the input document
                int learnedId = trainDocumentOptimizer.LearnOneDocument(inputDocument);
                if (learnedId < 0)
                {
                    return learned;
                }
                // sum up learning result
                string learnresult = String.Format("Learned {0} and replaced {1} samples", learnedId, counter);
                // add artannotation learning
                LearnerHelper.AddLearnResultAnnotation(inputDocument.Doc, learnresult, learnerParameters.ArtModuleName);
                learned = true;
            }
            foreach (int id in refreshedIds)
            {
                artEngine.RemoveDocument(id);
            }

            return learned;

        }

    }
}
