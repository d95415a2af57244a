/*
 * Wraps another IInvertedIndex and forwards calls to it, surrounding most of them with Start and
 * Stop on a StopWatch reserved for that member, so time spent per operation can be read
 * afterwards. A caller builds it around an existing index and then uses it in that index's place;
 * the wrapped index does the real work and keeps the data, while this class keeps only the timers.
 * ToString gathers the watches into a text report ending in a grand total.
 */
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
    internal class InvertedIndexStopWatch : IInvertedIndex
    {
        /// <summary>
        /// The index that does the actual work; the members below hand their arguments to it and
        /// return its results unchanged.
        /// </summary>
        IInvertedIndex invertedIndex;

        /// <summary>
        /// Takes the index to be measured; the watches already exist at this point because the
        /// field initializers create them before the constructor body runs.
        /// </summary>
        public InvertedIndexStopWatch(IInvertedIndex invertedIndex)
        {
            this.invertedIndex = invertedIndex;
        }

        /// <summary>
        /// One public watch per measured member, named after that member; being public fields, they
        /// can be read or reset one by one by a caller besides the summary from ToString.
        /// </summary>
        public StopWatch DocumentsAdaptionStopWatch = new StopWatch();
        public StopWatch ActivateDocumentStopWatch = new StopWatch();
        public StopWatch ActiveDocumentCountStopWatch = new StopWatch();
        public StopWatch AddRecordStopWatch = new StopWatch();
        public StopWatch ClearStopWatch = new StopWatch();
        public StopWatch DeactivateDocumentStopWatch = new StopWatch();
        public StopWatch DisposeStopWatch = new StopWatch();
        public StopWatch FinishTrainingStopWatch = new StopWatch();
        public StopWatch MatchFeatureStopWatch = new StopWatch();
        public StopWatch ReadWriteStopWatch = new StopWatch();
        public StopWatch TempFileRootStopWatch = new StopWatch();
        public StopWatch RecordCountStopWatch = new StopWatch();
        public StopWatch GetRecordStopWatch = new StopWatch();
        public StopWatch GetRecordsStopWatch = new StopWatch();
        public StopWatch FeatureCountStopWatch = new StopWatch();
        public StopWatch GetFeaturesStopWatch = new StopWatch();
        public StopWatch PackStopWatch = new StopWatch();
        public StopWatch SetCorrelationsStopWatch = new StopWatch();
        public StopWatch InsertDocumentLinksStopWatch = new StopWatch();
        public StopWatch CoreParametersStopWatch = new StopWatch();
        public StopWatch StartExtractionStopWatch = new StopWatch();
        public StopWatch FinishExtractionStopWatch = new StopWatch();
        public StopWatch GetCellsStopWatch = new StopWatch();
        public StopWatch GetRecordIdsStopWatch = new StopWatch();
        public StopWatch CreateMatchResultStopWatch = new StopWatch();
        public StopWatch InsertDocumentCountStopWatch = new StopWatch();

        /// <summary>
        /// Produces one line per watch in declaration order, then an empty line and the sum, each
        /// line ended with CRLF.
        /// </summary>
        public override string ToString()
        {
            // Adds up totalMilliSeconds of the 26 watches; for example 12.5 in the MatchFeature
            // watch, 3 in the AddRecord watch and 0 elsewhere give 15.5.
            double totalTimeSum = DocumentsAdaptionStopWatch.totalMilliSeconds
                              + ActivateDocumentStopWatch.totalMilliSeconds
                              + ActiveDocumentCountStopWatch.totalMilliSeconds
                              + AddRecordStopWatch.totalMilliSeconds
                              + ClearStopWatch.totalMilliSeconds
                              + DeactivateDocumentStopWatch.totalMilliSeconds
                              + DisposeStopWatch.totalMilliSeconds
                              + FinishTrainingStopWatch.totalMilliSeconds
                              + MatchFeatureStopWatch.totalMilliSeconds
                              + ReadWriteStopWatch.totalMilliSeconds
                              + TempFileRootStopWatch.totalMilliSeconds
                              + RecordCountStopWatch.totalMilliSeconds
                              + GetRecordStopWatch.totalMilliSeconds
                              + GetRecordsStopWatch.totalMilliSeconds
                              + FeatureCountStopWatch.totalMilliSeconds
                              + GetFeaturesStopWatch.totalMilliSeconds
                              + PackStopWatch.totalMilliSeconds
                              + SetCorrelationsStopWatch.totalMilliSeconds
                              + InsertDocumentLinksStopWatch.totalMilliSeconds
                              + CoreParametersStopWatch.totalMilliSeconds
                              + StartExtractionStopWatch.totalMilliSeconds
                              + FinishExtractionStopWatch.totalMilliSeconds
                              + GetCellsStopWatch.totalMilliSeconds
                              + GetRecordIdsStopWatch.totalMilliSeconds
                              + CreateMatchResultStopWatch.totalMilliSeconds
                              + InsertDocumentCountStopWatch.totalMilliSeconds;

            // Placeholders 0 to 25 receive each watch's own ToString text in the same order as the
            // field list, and 26 receives the sum; a new watch has to be added to the sum, the
            // format text and the argument list at matching positions, or labels and values no
            // longer line up.
            return string.Format("DocumentsAdaptionStopWatch {0}                \r\n"
            + "ActivateDocumentStopWatch {1}                                   \r\n"
            + "ActiveDocumentCountStopWatch {2}                                \r\n"
            + "AddRecordStopWatch {3}\r\n"
            + "ClearStopWatch {4}\r\n"
            + "DeactivateDocumentStopWatch {5}\r\n"
            + "DisposeStopWatch {6}\r\n"
            + "FinishTrainingStopWatch {7}\r\n"
            + "MatchFeatureStopWatch {8}\r\n"
            + "ReadWriteStopWatch {9}\r\n"
            + "TempFileRootStopWatch {10}\r\n"
            + "RecordCountStopWatch {11}\r\n"
            + "GetRecordStopWatch {12}\r\n"
            + "GetRecordsStopWatch {13}\r\n"
            + "FeatureCountStopWatch {14}\r\n"
            + "GetFeaturesStopWatch {15}\r\n"
            + "PackStopWatch {16}\r\n"
            + "SetCorrelationsStopWatch {17}\r\n"
            + "InsertDocumentLinksStopWatch {18}\r\n"
            + "CoreParametersStopWatch {19}\r\n"
            + "StartExtractionStopWatch {20}\r\n"
            + "FinishExtractionStopWatch {21}\r\n"
            + "GetCellsStopWatch {22}\r\n"
            + "GetRecordIdsStopWatch {23}\r\n"
            + "CreateMatchResultStopWatch {24}\r\n"
            + "InsertDocumentCountStopWatch {25}\r\n"
            + "\r\n"
            + "totalTimeSum {26}\r\n"
            , DocumentsAdaptionStopWatch.ToString(), ActivateDocumentStopWatch.ToString(), ActiveDocumentCountStopWatch.ToString(), AddRecordStopWatch.ToString()
            , ClearStopWatch.ToString(), DeactivateDocumentStopWatch.ToString(), DisposeStopWatch.ToString(), FinishTrainingStopWatch.ToString()
            , MatchFeatureStopWatch.ToString(), ReadWriteStopWatch.ToString(), TempFileRootStopWatch.ToString(), RecordCountStopWatch.ToString()
            , GetRecordStopWatch.ToString(), GetRecordsStopWatch.ToString(), FeatureCountStopWatch.ToString(), GetFeaturesStopWatch.ToString()
            , PackStopWatch.ToString(), SetCorrelationsStopWatch.ToString(), InsertDocumentLinksStopWatch.ToString(), CoreParametersStopWatch.ToString()
            , StartExtractionStopWatch.ToString(), FinishExtractionStopWatch.ToString(), GetCellsStopWatch.ToString(), GetRecordIdsStopWatch.ToString()
            , CreateMatchResultStopWatch.ToString(), InsertDocumentCountStopWatch.ToString(), totalTimeSum);
        }

        #region IInvertedIndex Members

        /// <summary>
        /// Getter and setter charge their time to the same watch, so its total mixes reads and
        /// writes of this property.
        /// </summary>
        public DocumentsAdaption DocumentsAdaption
        {
            get
            {
                DocumentsAdaptionStopWatch.Start();
                // The result is held in a local so that Stop runs before returning; the other
                // timed getters and methods with results follow the same pattern.
                DocumentsAdaption result = invertedIndex.DocumentsAdaption;
                DocumentsAdaptionStopWatch.Stop();

                return result;
            }
            set
            {
                DocumentsAdaptionStopWatch.Start();
                invertedIndex.DocumentsAdaption = value;
                DocumentsAdaptionStopWatch.Stop();
            }
        }

        /// <summary>
        /// Activation and deactivation have separate watches, so the time of each direction can be
        /// told apart.
        /// </summary>
        public void ActivateDocument(int documentId)
        {
            ActivateDocumentStopWatch.Start();
            invertedIndex.ActivateDocument(documentId);
            ActivateDocumentStopWatch.Stop();
        }

        public int ActiveDocumentCount
        {
            get
            {
                ActiveDocumentCountStopWatch.Start();
                int result = invertedIndex.ActiveDocumentCount;
                ActiveDocumentCountStopWatch.Stop();

                return result;
            }
        }

        /// <summary>
        /// Name, id and feature list go through unchanged, and the int the wrapped index returns is
        /// passed back as is.
        /// </summary>
        public int AddRecord(string recordName, long recordId, List<FeatureStart> features)
        {
            AddRecordStopWatch.Start();
            int result = invertedIndex.AddRecord(recordName, recordId, features);
            AddRecordStopWatch.Stop();

            return result;
        }

        public void Clear()
        {
            ClearStopWatch.Start();
            invertedIndex.Clear();
            ClearStopWatch.Stop();
        }

        public void DeactivateDocument(int documentId)
        {
            DeactivateDocumentStopWatch.Start();
            invertedIndex.DeactivateDocument(documentId);
            DeactivateDocumentStopWatch.Stop();
        }

        /// <summary>
        /// Disposes the wrapped index while timing it; the watches are separate objects and can
        /// still be read through ToString afterwards.
        /// </summary>
        public void Dispose()
        {
            DisposeStopWatch.Start();
            invertedIndex.Dispose();
            DisposeStopWatch.Stop();
        }

        public void FinishTraining(IProgressDialog progressDialog)
        {
            FinishTrainingStopWatch.Start();
            invertedIndex.FinishTraining(progressDialog);
            FinishTrainingStopWatch.Stop();
        }

        /// <summary>
        /// Both out values are filled by the wrapped call and reach the caller directly; the watch
        /// covers the whole match call.
        /// </summary>
        public FeatureMatch MatchFeature(string feature, List<string> usedFeaturesForWordStart
            , out InvertedIndex.MatchState matchState, out string startFeatureValue)
        {
            MatchFeatureStopWatch.Start();
            var result = invertedIndex.MatchFeature(feature, usedFeaturesForWordStart, out matchState, out startFeatureValue);
            MatchFeatureStopWatch.Stop();

            return result;
        }

        /// <summary>
        /// The same watch covers writing and reading, so its total cannot separate the two
        /// directions.
        /// </summary>
        public void ReadWrite(System.IO.Stream stream, bool write)
        {
            ReadWriteStopWatch.Start();
            invertedIndex.ReadWrite(stream, write);
            ReadWriteStopWatch.Stop();
        }

        public string TempFileRoot
        {
            get
            {
                return invertedIndex.TempFileRoot;
            }
            set
            {
                invertedIndex.TempFileRoot = value;
            }
        }

        public int RecordCount
        {
            get
            {
                RecordCountStopWatch.Start();
                int result = invertedIndex.RecordCount;
                RecordCountStopWatch.Stop();

                return result;
            }
        }

        public RecordReference GetRecord(int index)
        {
            GetRecordStopWatch.Start();
            RecordReference result = invertedIndex.GetRecord(index);
            GetRecordStopWatch.Stop();

            return result;
        }

        /// <summary>
        /// Only the call that hands back the enumerable is timed; if the sequence is produced
        /// lazily, the work done while the caller iterates it falls outside the watch.
        /// </summary>
        public System.Collections.IEnumerable GetRecords()
        {
            GetRecordsStopWatch.Start();
            System.Collections.IEnumerable result = invertedIndex.GetRecords();
            GetRecordsStopWatch.Stop();

            return result;
        }

        public int FeatureCount
        {
            get
            {
                FeatureCountStopWatch.Start();
                int result = invertedIndex.FeatureCount;
                FeatureCountStopWatch.Stop();

                return result;
            }
        }

        /// <summary>
        /// As with GetRecords, iterating the returned sequence later is not part of the measured
        /// time.
        /// </summary>
        public System.Collections.IEnumerable GetFeatures()
        {
            GetFeaturesStopWatch.Start();
            System.Collections.IEnumerable result = invertedIndex.GetFeatures();
            GetFeaturesStopWatch.Stop();

            return result;
        }

        public void Pack()
        {
            PackStopWatch.Start();
            invertedIndex.Pack();
            PackStopWatch.Stop();
        }

        /// <summary>
        /// Returns the double computed by the wrapped index; only the time of that call is
        /// recorded.
        /// </summary>
        public double SetCorrelations(FeatureMatch[] featureMatches)
        {
            SetCorrelationsStopWatch.Start();
            double result = invertedIndex.SetCorrelations(featureMatches);
            SetCorrelationsStopWatch.Stop();

            return result;
        }

        public void InsertDocumentLinks(FeatureMatch bestFeature)
        {
            InsertDocumentLinksStopWatch.Start();
            invertedIndex.InsertDocumentLinks(bestFeature);
            InsertDocumentLinksStopWatch.Stop();
        }

        /// <summary>
        /// As with DocumentsAdaption, reads and writes of the parameters share one watch.
        /// </summary>
        public CoreParameters CoreParameters
        {
            get
            {
                CoreParametersStopWatch.Start();
                CoreParameters result = invertedIndex.CoreParameters;
                CoreParametersStopWatch.Stop();

                return result;
            }
            set
            {
                CoreParametersStopWatch.Start();
                invertedIndex.CoreParameters = value;
                CoreParametersStopWatch.Stop();
            }
        }

        /// <summary>
        /// Start and finish of the extraction are timed separately, so each watch holds only its
        /// own call and not the span between the two calls.
        /// </summary>
        public void StartExtraction()
        {
            StartExtractionStopWatch.Start();
            invertedIndex.StartExtraction();
            StartExtractionStopWatch.Stop();
        }

        public void FinishExtraction()
        {
            FinishExtractionStopWatch.Start();
            invertedIndex.FinishExtraction();
            FinishExtractionStopWatch.Stop();
        }

        public string[] GetCells(long recordId)
        {
            GetCellsStopWatch.Start();
            string[] result = invertedIndex.GetCells(recordId);
            GetCellsStopWatch.Stop();

            return result;
        }

        /// <summary>
        /// Explicit interface implementation, so this member is reachable only through an
        /// IInvertedIndex reference; the finally block stops the watch after the wrapped call has
        /// returned or thrown, so no local is needed for the result.
        /// </summary>
        System.Collections.IEnumerable IInvertedIndex.GetRecordIds()
        {
            try
            {
                GetRecordIdsStopWatch.Start();

                // The return expression is evaluated before the finally block runs, which keeps
                // the call itself inside the measured span.
                return invertedIndex.GetRecordIds();
            }
            finally
            {
                GetRecordIdsStopWatch.Stop();
            }
        }

        /// <summary>
        /// The dictionary is the caller's own object handed through, so entries the wrapped index
        /// writes into it are seen by the caller; the same try/finally pattern stops the watch on
        /// return or exception.
        /// </summary>
        public bool CreateMatchResult(FeatureMatch[] featureMatches,
            Dictionary<int, ExtendedMatchResult> matchResultDictionary)
        {
            try
            {
                CreateMatchResultStopWatch.Start();

                return invertedIndex.CreateMatchResult(featureMatches, matchResultDictionary);
            }
            finally
            {
                CreateMatchResultStopWatch.Stop();
            }
        }

        #endregion
    }

}
