/*
 * Matches a query record against the engine's inverted index and turns the classifier's hits into
 * named, ranked MatchResults. FindData brackets the work with StartExtraction and
 * FinishExtraction. FindDataRecordNumbers transforms the input and extracts line features, then
 * matches them and maps feature positions back to the original text. With a callback set, it also
 * rebuilds per-cell results and computes page zones. ReadReverse then attaches names, applies the
 * result cap and sorts. The diagnostic overload keeps a DiagnoseInformation in a field for one
 * call, and textTransformer keeps the query's transformation so positions can be back-transformed
 * afterwards.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Contains the implementation of the classification algorithm.
    /// </summary>
    public class RunImplementation : IRun, IDisposable
    {
        /// <summary>
        /// The engine to work with.
        /// </summary>
        private SnapMatchEngine engine;

        /// <summary>
        /// Contains the implementation of the classification (matching) algorithm.
        /// </summary>
        private TextClassifier textClassifier;

        /// <summary>
        /// Contains the callback for the delegate object which is responsible for 
        /// getting the cell contents of a posted record.
        /// </summary>
        private GetCellsToRecordId getCellsToRecordId;

        /// <summary>
        /// Non-null only during the diagnostic FindData overload, which sets it before matching and
        /// clears it afterwards.
        /// </summary>
        [NonSerialized]
		private DiagnoseInformation diagnoseInformation;

        /// <summary>
        /// contains the algorithm for text transformation (no backtransformation)
        /// </summary>
        public TextTransformer textTransformer = new TextTransformer();

        /// <summary>
        /// Constructs a Classifier.
        /// </summary>
        public RunImplementation(SnapMatchEngine engine)
        {
            this.engine = engine;
            // The transformer takes the engine's replace rules before it transforms any query.
            textTransformer.ReplaceStrings = engine.CoreParameters.ReplaceStrings;
            // The classifier works on the engine's inverted index and takes its limit for adding
            // records from the engine.
            this.textClassifier = new TextClassifier(engine.InvertedIndex);
            this.textClassifier.MaximumDocumentCountForAddingRecords = engine.MaximumDocumentCountForAddingRecords;
        }

        /// <summary>
        ///  Sets or gets the callback for the delegate object which is responsible for 
        /// getting the cell contents of a posted record.
        /// </summary>
        public GetCellsToRecordId GetCellsToRecordIdCallBack
        {
            get {return this.getCellsToRecordId;}
            set {this.getCellsToRecordId = value;}
        }

        /// <summary>
        /// Specifies, how much results we're looking for.
        /// Must be a value between 0.0 and 1.0 (including both).
        /// </summary>
        public double MinimalConfidence
        {
            get { 
                return this.textClassifier.MinimalConfidence; 
            }
            set 
            { 
                // The bounds allow a tolerance of 1e-8, so 1.000000005 is accepted and stored
                // unchanged, while -0.0001 throws.
                if (value < -0.00000001) {
                    throw new ArgumentOutOfRangeException("MinimalConfidence", value, "MinimalConfidence < 0.0");
                }
                if (value > 1.00000001) {
                    throw new ArgumentOutOfRangeException("MinimalConfidence", value, "MinimalConfidence > 1.0");
                }
                if (this.textClassifier.MinimalConfidence != value) {
                    this.textClassifier.MinimalConfidence = value;
                }
            }
        }

        /// <summary>
        /// Value specifiying whether all Features in the reference have to occur
        /// or only a minimum of them.
        /// </summary>
        public bool AllOccurences
        {
            get {
                return this.textClassifier.AllOccurences; 
            }
            set {
                this.textClassifier.AllOccurences = value;
            }
        }

        /// <summary>
        /// Restricts the count of returned similarities.
        /// </summary>
        public int MaximumResultCount
        {
            // Kept on the engine rather than here, so changing it changes the engine's value.
            get { 
                return this.engine.MaximumResultCount;
            }
            set {
                this.engine.MaximumResultCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameter for compaction
        /// </summary>
        public CompactnessParameters CompactParams
        {
            get {
                return this.textClassifier.CompactParams;
            }
            set {
                this.textClassifier.CompactParams = value;
            }
        }

     	public List<MatchResult> FindData(MatchInput matchInput, string referenceRecordName, out object[] diagnoseInformation) 
		{
			diagnoseInformation = null;

			if( referenceRecordName == null )
			{
				throw new ArgumentNullException("referenceRecordName");
			}

			DiagnoseInformation d;
			// Held in a field so that FindDataRecordNumbers can hand it to the classifier and fill
			// in its counts.
			this.diagnoseInformation = d = new DiagnoseInformation();
			d.ReferenceRecordName = referenceRecordName;

			var ret = FindData(matchInput);

			// Must run before the field is cleared, because GetDiagnoseInformation reads the
			// field.
			diagnoseInformation = GetDiagnoseInformation();

			// Undoes the transformer diagnostics switched on in FindDataRecordNumbers and clears
			// the field, so a later plain FindData call collects nothing.
			textTransformer.DiagoseInfoEnabled = false;
			this.diagnoseInformation = null;

			return ret;
		}

        /// <summary>
        /// Searches for similar records to the query record (matchInput).
        /// This is the 'thing' that makes us special.
        /// </summary>
        /// <param name="matchInput">The record to compare the records with.</param>
        /// <returns>List of found records.</returns>
        public
        virtual
        List<MatchResult> FindData(MatchInput matchInput)
        {
			if( matchInput == null )
			{
				throw new ArgumentNullException( "matchInput" );
			}
			try
			{
				// The try/finally makes FinishExtraction run even when matching or naming throws.
				this.engine.InvertedIndex.StartExtraction();


				List<MatchResult> matchResults = FindDataRecordNumbers(matchInput);
				// Attaches names, caps the list at MaximumResultCount and sorts the results.
				List<MatchResult> res = ReadReverse(matchResults);
				return res;
			}
			finally
			{
				this.engine.InvertedIndex.FinishExtraction();
			}
        }


        public List<MatchResult> FindDataRecordNumbers(MatchInput matchInput)
        {
			// Null unless the call came through the diagnostic overload.
			this.textClassifier.DiagnoseInformation = this.diagnoseInformation;

			// Switched on for every query; only the diagnostic overload switches it off again.
			textTransformer.DiagoseInfoEnabled = true;

			// The input passes through the replace rules, and the result is cut into line features
			// using the engine's minimum feature length.
			var lineFeatures = FeatureGenerator.GetLineFeatures(textTransformer.TransformContent(matchInput.GetContent()), engine.CoreParameters.MinimumFeatureLength);
			var extendedMatchResults = this.textClassifier.MatchText(lineFeatures);

            // Must follow MatchText and use the same transformer that transformed the input, since
            // it maps the classifier's feature positions from transformed text back into the
            // original input.
            this.BackTransformFeatures();

            if (GetCellsToRecordIdCallBack != null) {
                //  need to recover cell values and value per word
                var altTextTransformer = new TextTransformer();
                // A second transformer with a copy of the replace rules transforms the cell
                // values, so the main transformer keeps the query's state that
                // GetDiagnoseInformation later back-transforms.
                altTextTransformer.ReplaceStrings = new ReplaceStrings();
                textTransformer.ReplaceStrings.CopyTo(altTextTransformer.ReplaceStrings);



                for (int i = 0; i < extendedMatchResults.Count; i++) {
                    // Only the first MaximumResultCount entries get cell results; i also counts
                    // rows inserted below, so inserted rows use up part of the cap.
                    if (i >= this.MaximumResultCount) {
                        break;
                    }
                    ExtendedMatchResult emr = extendedMatchResults[i];
                    emr.MatchCellResults = new List<MatchCellResult>();

                    string[] cells = null;
                    // With the concrete InvertedIndex the callback supplies cells by the record's
                    // RecordID; any other index returns its own stored cells.
                    if ((engine.InvertedIndex as InvertedIndex) != null) {
						InvertedIndex invertedIndex = (InvertedIndex)engine.InvertedIndex;

                        long recordId = invertedIndex.GetRecord(emr.RecordIndex).RecordID;
                        cells = GetCellsToRecordIdCallBack(recordId);
                    } else {
                        cells = this.engine.InvertedIndex.GetCells(emr.RecordIndex);
                    }

                    List<CellMatch> cellMatches = new List<CellMatch>();
                    for (int j = 0; j < cells.Length; j++) {
                        // Columns are taken by cell position, so the cells must come in column
                        // order and number no more than the configured columns.
                        Column col = this.engine.CoreParameters.Columns[j];
                        string cell = cells[j];
                        CellMatch cm = null;
                        MatchCellResult matchCellResult = null;
                        if (col.ToMatch == true) {
                            List<FeatureStart> featureStarts = new List<FeatureStart>();
                            string cell2 = altTextTransformer.TransformContent(cell);
                            // Per-word columns give word features; other columns lose their spaces
                            // first, so "AB 12" is matched as the single line "AB12".
                            if (col.PerWord == true) {
                                featureStarts = FeatureGenerator.GetWordFeatures(cell2, 1);
                            } else {
                                cell2 = cell2.Replace(" ", "");
                                featureStarts = FeatureGenerator.GetLineFeatures(cell2, 1);
                            }
                            cm = new CellMatch(col.Name);
                            foreach (FeatureStart fs in featureStarts) {
                                cm.MatchedCellFeatureStarts.Add(new MatchedCellFeatureStart(fs));
                            }
                            // A match distance is recorded only when the transformed cell equals
                            // the value of the constellation's first feature match; otherwise the
                            // plain result below is used.
                            if (emr.FeatureConstellation != null && emr.FeatureConstellation.FeatureMatches != null &&
                                emr.FeatureConstellation.FeatureMatches[0] != null && emr.FeatureConstellation.FeatureMatches[0].FeatureValue == cell2) {
                                matchCellResult = new MatchCellResult(cell, emr.FeatureConstellation.FeatureMatches[0].MatchDistance);
                            }
                        }
                        if (matchCellResult == null) {
                            matchCellResult = new MatchCellResult(cell);
                        }
                        emr.MatchCellResults.Add(matchCellResult);
                        // cellMatches stays aligned with the cells and holds null for columns not
                        // marked ToMatch.
                        cellMatches.Add(cm);
                    }

					List<ExtendedMatchResult> inserted;
                    // If the result is accepted, extra results are inserted in front of it. With
                    // emr at index 2 and two extras, they land at 2 and 3, emr moves to 4, and the
                    // loop goes on at 5. A rejected result is removed and i is stepped back, so
                    // the element that moves into its slot is not skipped.
                    if (this.textClassifier.InsertFoundValues(emr, cellMatches, matchInput, out inserted) == true) {
						if( inserted != null )
						{
							foreach (ExtendedMatchResult item in inserted)
							{
								extendedMatchResults.Insert(i++, item);
							}
						}
					} else {
                        extendedMatchResults.RemoveAt(i);
                        i--;
                    }
                }

            }
            //  convert ExtendedMatchResult to MatchResult
            var matchResults = new List<MatchResult>(extendedMatchResults.Count);
            foreach (ExtendedMatchResult extendedMatchResult in extendedMatchResults)
            {
                MatchResult matchResult = new MatchResult(extendedMatchResult);
                matchResults.Add(matchResult);
            }
            // Zones come from the cells' text positions, so a result without cell results gets no
            // zone here.
            this.DetermineZones(matchResults, matchInput);

			if( diagnoseInformation != null )
			{
				if( matchResults.Count > 0 )
				{
					// Categories are 1-based: record index 0 is reported as category 1.
					diagnoseInformation.FoundCategory = matchResults[0].RecordIndex + 1;
				}

				for( int i = 0; i < matchResults.Count; i++ )
				{
					MatchResult matchResult = matchResults[ i ];
					int index = matchResult.RecordIndex;
					// Same naming rule as ReadReverse: the document name, or the first cell value
					// when the name is empty.
					string name = engine.InvertedIndex.GetRecord( index ).DocumentName;
					if( name == "" )
					{
						if( matchResult.MatchCellResults != null ) 
						{
							name = matchResult.MatchCellResults[0].RecordValue; 
						}
						else
						{
							name = engine.InvertedIndex.GetCells( index )[0];
						}
					}
					// The first result named like the reference sets the reference category; if
					// none matches, it is not set here.
					if( name == diagnoseInformation.ReferenceRecordName )
					{
						diagnoseInformation.ReferenceCategory = index + 1;
						break;
					}
				}

				diagnoseInformation.FeaturesCount = lineFeatures.Count;
				// The matched feature count is read from the classifier after MatchText has run.
				diagnoseInformation.MatchedFeaturesCount = textClassifier.nMatchedFeatures;
				diagnoseInformation.ResultsCount = matchResults.Count;
			}

			return matchResults;
        }


        /// <summary>
        ///  Gets features and values of the most similar records to the matchinput.
        /// </summary>
        /// <param name="matchResults"></param>
        /// <param name="maximalCount"></param>
        /// <param name="matchInput"></param>
        /// <returns></returns>
        public List<MatchResult> GetMatchedFeaturesResults(List<MatchResult> matchResults, int maximalCount, MatchInput matchInput)
        {
			// Zero or negative counts are rejected before the classifier is asked.
			if( maximalCount <= 0 )
			{
				throw new ArgumentException("maximal Count must be > 0", "maximalCount");
			}

            var matchedResults = textClassifier.GetMatchedFeaturesResults(matchResults, maximalCount);

            foreach (MatchResult mr in matchedResults)
            {
                if (mr.MatchCellResults != null)
                {
                    foreach (MatchCellResult mcr in mr.MatchCellResults)
                    {
                        // Each cell's RecordValue is replaced by its FoundValue before zones are
                        // computed.
                        mcr.RecordValue = mcr.FoundValue;
                    }
                }
            }

            this.DetermineZones(matchedResults, matchInput);

            return matchedResults;
        }


        /// <summary>
        /// Transforms record numbers to record names.
        /// </summary>
        /// <param name="matchResults"></param>
        /// <returns></returns>
        public List<MatchResult> ReadReverse(List<MatchResult> matchResults)
        {
            List<MatchResult> resultRecords = new List<MatchResult>();
            foreach (MatchResult matchResult in matchResults)
            {
                //  build name from record
                string recordName = engine.InvertedIndex.GetRecord(matchResult.RecordIndex).DocumentName;
                // An empty document name falls back to the first cell, taken from the result's
                // cells when present, else from the index.
                if (recordName == "") {
					if (matchResult.MatchCellResults != null) {
						recordName = matchResult.MatchCellResults[0].RecordValue;
					} else {
						recordName = engine.InvertedIndex.GetCells(matchResult.RecordIndex)[0];
					}
				}

                matchResult.RecordName = recordName;
                resultRecords.Add(matchResult);
                // The cap is checked after adding, so a cap of 0 or less still keeps one result.
                if (resultRecords.Count >= MaximumResultCount)
                {
                    break;
                }
            }
            // Sorts by MatchResult's own ordering; FeaturesCollectionIndex is then numbered from 0
            // in that sorted order.
            resultRecords.Sort();
            for (int i = 0; i < resultRecords.Count; i++)
            {
                resultRecords[i].FeaturesCollectionIndex = i;
            }
            return resultRecords;
        }


		public void  Dispose()
		{
            if (textTransformer != null)
            {
				textTransformer.Dispose();
            }
		}



        private void DetermineZones(List<MatchResult> matchResults, MatchInput matchInput)
        {
            foreach (MatchResult mr in matchResults)
            {
                if (mr.MatchCellResults != null)
                {
                    Rectangle rect = Rectangle.Empty;
                    // Starts high so that the lowest page index among the cell zones wins.
                    int pageIndex = 100000;
                    foreach (MatchCellResult mcr in mr.MatchCellResults)
                    {
                        if (mcr.TextPositions.Count > 0)
                        {
                            Zone zone = this.DetermineZone(mcr, matchInput);
                            // The first zone seeds the rectangle and later ones are united with
                            // it: (0,0,10,10) and (20,0,10,10) give (0,0,30,10). Zones from
                            // different pages are united as well, while the page kept is the
                            // smallest.
                            if (rect.IsEmpty == true)
                            {
                                rect = zone.Rect;
                            }
                            else
                            {
                                rect = Rectangle.Union(rect, zone.Rect);
                            }
                            if (zone.PageIndex < pageIndex)
                            {
                                pageIndex = zone.PageIndex;
                            }
                        }
                    }
                    // A result whose cells have no text positions keeps the zone it had.
                    if (rect.IsEmpty == false)
                    {
                        mr.Zone = new Zone(rect, pageIndex);
                    }
                }
            }
        }


        private Zone DetermineZone(MatchCellResultAlternative matchCellResultAlternative, MatchInput matchInput)
        {
            Rectangle rect = Rectangle.Empty;
            int pageIndex = -1;
            foreach (TextPosition textPosition in matchCellResultAlternative.TextPositions)
            {
                Zone z = matchInput.GetZone(textPosition);
                // The first position fixes the page, and positions on other pages are left out, so
                // only rectangles on that first page are united.
                if (pageIndex < 0)
                {
                    pageIndex = z.PageIndex;
                    rect = z.Rect;
                }
                else if (pageIndex == z.PageIndex)
                {
                    rect = Rectangle.Union(rect, z.Rect);
                }
            }
            // The zone is also stored on the cell result, and the caller gets a separate Zone with
            // the same values.
            matchCellResultAlternative.Zone = new Zone(rect, pageIndex);

            return new Zone(rect, pageIndex);
        }


		private object[] GetDiagnoseInformation()
        {
			if( diagnoseInformation != null )
			{
				foreach( RelevantFeature rf in diagnoseInformation.RelevantFeatures )
				{
					// Difference is the result normed value minus the reference normed value. Each
					// feature's transformed start and mapped length are then back-transformed to
					// text and positions in the original input.
					rf.Difference = rf.ResultNormed - rf.ReferenceNormed;
                    TextPosition textPosition = new TextPosition(rf.TransformedStart, rf.FeatureMappedTo.Length);
                    FeatureStart featureStart = this.textTransformer.BackTransformPosition(textPosition);
                    rf.OriginalStart = featureStart.Start;
                    rf.OriginalLength = featureStart.Length;
                    rf.FeatureOriginal = featureStart.Value;
				}

				// Sort then Reverse gives descending order under RelevantFeature's comparison.
				diagnoseInformation.RelevantFeatures.Sort();
				diagnoseInformation.RelevantFeatures.Reverse();

				List<object[]> list = new List<object[]>();

				// The first row holds three counts: features, matched features and results. Each
				// later row has eight columns: rank, original text, mapped feature, reference
				// normed, result normed, difference, original start and original length.
				object[] arr = new object[] { diagnoseInformation.FeaturesCount,
					diagnoseInformation.MatchedFeaturesCount,
					diagnoseInformation.ResultsCount };
				list.Add( arr );

				int i = 0;
				foreach( RelevantFeature rf in diagnoseInformation.RelevantFeatures )
				{
					object[] arr2 = new object[ 8 ];
					arr2[ 0 ] = i++;
					arr2[ 1 ] = rf.FeatureOriginal;
					arr2[ 2 ] = rf.FeatureMappedTo;
					arr2[ 3 ] = rf.ReferenceNormed;
					arr2[ 4 ] = rf.ResultNormed;
					arr2[ 5 ] = rf.Difference;
					arr2[ 6 ] = rf.OriginalStart;
					arr2[ 7 ] = rf.OriginalLength;
					list.Add( arr2 );
				}

				return list.ToArray();
			}

			return null;
		}


        private void BackTransformFeatures()
        {
            foreach (FeatureMatch fm in this.textClassifier.FeatureMatches)
            {
                foreach (FeatureStart fs in fm.FeatureStarts)
                {
                    // Each feature start is rewritten in place with its position and text in the
                    // untransformed input.
                    FeatureStart fs2 = textTransformer.BackTransformPosition(fs.Pos);
                    fs.Value = fs2.Value;
                    fs.Pos = fs2.Pos;
                }
            }
        }
	}
}
