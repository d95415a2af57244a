/*
 * Trains a classifier by turning table rows into features and adding them to an IInvertedIndex,
 * and saves or loads the trained state. Training runs BeginInit, which gives the index its own
 * parameter copy and clears it, then AddRecord for each row, then EndInit, which packs the index
 * and finishes training. The CoreParameters setter pushes the replace strings into the shared
 * TextTransformer and the temp path into the index, so the index must exist before it is set. Save
 * and Load share one layout: header length, version string, parameters, confidence table, then the
 * index; both skip indexes that are not InvertedIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// SnapMatchEngine is a kind of high performance classificator that searches matches based
    /// on special inverted index structure
    /// </summary>
    [Serializable]
    public class SnapMatchEngine : IInitialization, IDisposable, IPersistence  {
        /// <summary>
        /// Written by Save; LoadParametersInternal accepts this or "IndexVersion203", both 15
        /// characters long.
        /// </summary>
        private const string streamHeaderVersion = "IndexVersion204";
        private IInvertedIndex invertedIndex;
        internal TextTransformer textTransformer = new TextTransformer();
        private int maximumDocumentCountForAddingRecords;
        private int maximumResultCount;
        private int createdRecordsCount;
        /// <summary>
        /// Only read and written in ReadWrite here, ahead of the index data.
        /// </summary>
        private float[] confidenceTransformation;
        /// <summary>
        /// Left out of binary serialization of the engine, so a deserialized instance has it null.
        /// </summary>
        [NonSerialized]
        private CoreParameters coreParameters;

        /// <summary>
        /// Constructs a new instance of SnapMatchEngine
        /// </summary>
        public SnapMatchEngine() {
            // The index is created before CoreParameters is assigned, because the setter writes to
            // it.
            invertedIndex = new InvertedIndex();
            CoreParameters = new CoreParameters();
            // Assigned through the property so textTransformer receives the replace strings.
            CoreParameters.ReplaceStrings.SetDefault();
            // The index's document adaption works with this engine's TextTransformer.
            InvertedIndex.DocumentsAdaption.TextTransformer = textTransformer;
        }

         /// <summary>
        /// Constructor used for using SQLDB memory technology inverted index
       /// </summary>
       /// <param name="connectionString"></param>
       /// <param name="applicationName"></param>
        public SnapMatchEngine(string connectionString, string applicationName) {
            string path = GetType().Assembly.Location;
            // The index implementation is loaded from a DLL expected next to this assembly and
            // created by type name, with the two strings as constructor arguments.
            path = Path.Combine(Path.GetDirectoryName(path), "DrabeTix.SnapMatch.Core.Index.dll");

            Console.WriteLine(path);
            Type indexType = Assembly.LoadFile(path).GetType("DrabeTix.SnapMatch.Core.Index.InvIndex");
            invertedIndex = Activator.CreateInstance(indexType, new object[] { connectionString, applicationName }) as IInvertedIndex;

            // Wrapped in InvertedIndexStopWatch, so every index call the engine makes goes through
            // the wrapper.
            invertedIndex = new InvertedIndexStopWatch(invertedIndex);
            CoreParameters = new CoreParameters();
            CoreParameters.ReplaceStrings.SetDefault();
            InvertedIndex.DocumentsAdaption.TextTransformer = textTransformer;
        }

        /// <summary>
        /// Memory container for parameters that define the training process and the classification process
        /// </summary>
        public CoreParameters CoreParameters {
            get { return coreParameters; }
            set {
                coreParameters = value;
                textTransformer.ReplaceStrings = coreParameters.ReplaceStrings;

                // Without a temp path the index keeps its own TempFileRoot.
                if(coreParameters.TempImportFilePath != null) {
                    invertedIndex.TempFileRoot = coreParameters.TempImportFilePath;
                }
            }
        }

        /// <summary>
        /// The inversed index created by the training process
        /// </summary>
        public IInvertedIndex InvertedIndex {
            get { return invertedIndex; }
        }

        /// <summary>
        /// specifies the maxium document count before you should not insert more documents
        /// </summary>
        public int MaximumDocumentCountForAddingRecords {
            get {
                // 0 means not computed yet: the value comes from TextClassifier and is replaced by
                // the MaximumDocumentCountForAddingRecords diagnose setting when that parses as an
                // int; a result of 0 is computed again on the next read.
                if(maximumDocumentCountForAddingRecords == 0) {
                    maximumDocumentCountForAddingRecords = TextClassifier.DetermineMaximumDocumentCountForAddingRecords(invertedIndex);

                    string value = Configuration.DiagnoseSetting("MaximumDocumentCountForAddingRecords");
                    int iValue;

                    if(value != null && int.TryParse(value, out iValue)) {
                        maximumDocumentCountForAddingRecords = iValue;
                    }
                }
                return maximumDocumentCountForAddingRecords;
            }
        }

        /// <summary>
        /// specifies the maximum document count for want-you-like results from findMatches
        /// </summary>
        public int MaximumResultCount {
            get {
                // Defaults to 100 unless the MaximumResultCount diagnose setting parses as an int;
                // setting 0 brings back this lazy lookup.
                if(maximumResultCount == 0) {
                    maximumResultCount = 100;

                    string value = Configuration.DiagnoseSetting("MaximumResultCount");
                    int iValue;

                    if(value != null && int.TryParse(value, out iValue)) {
                        maximumResultCount = iValue;
                    }
                }
                return maximumResultCount;
            }
            set {
                maximumResultCount = value;
            }
        }

        /// <summary>
        /// Start the init procedure of the SnapMatchEngine
        /// </summary>
        public void BeginInit() {
            // The index gets its own CoreParameters instance filled by CopyTo, not the engine's
            // object.
            CoreParameters cloneParameters = new CoreParameters();
            coreParameters.CopyTo(cloneParameters);
            
            invertedIndex.CoreParameters = cloneParameters;
            // Clears any earlier training, so this must run before AddRecord.
            invertedIndex.Clear();
        }

        /// <summary>
        /// Add the content of one table row to the index as a new searchable document
        /// </summary>
        /// <param name="recordName"></param>
        /// <param name="cells"></param>
        /// <returns></returns>
        public int AddRecord(string recordName, long recordId, string[] cells) {
            if(cells == null) {
                throw new ArgumentNullException("cells");
            }

            if(cells.Length == 0) {
                throw new ArgumentException("No cells to Add, cell.Length is 0");
            }

            if(recordName == null) {
                throw new ArgumentNullException("recordName");
            }

            recordName = recordName.Trim();

            if(recordName.Length < 1) {
                throw new ArgumentOutOfRangeException("Empty recordName is not allowed.");
            }

            // Cell i is read with column definition i, so the cells must line up with
            // CoreParameters.Columns.
            if(cells.Length != CoreParameters.Columns.Count) {
                throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture,
                                      "Expected {0} cells but found {1} cells in record",
                                      CoreParameters.Columns.Count, cells.Length));
            }

            List<FeatureStart> allFeatureStarts = new List<FeatureStart>(100);

            for(int i = 0; i < cells.Length; i++) {
                if(CoreParameters.Columns[i].ToMatch) {
                    // Columns with ToMatch false contribute no features.
                    string text = textTransformer.TransformContent(cells[i]);
                    // Per-word features are unique within a cell, while per-line features keep
                    // repeats; lists from different cells are appended, so a value may occur once
                    // per cell, each with positions relative to its own cell.
                    if(CoreParameters.Columns[i].PerWord) {
                        allFeatureStarts.AddRange(FeatureGenerator.GetWordFeatures(text, coreParameters.MinimumFeatureLength));
                    } else {
                        allFeatureStarts.AddRange(FeatureGenerator.GetLineFeatures(text, coreParameters.MinimumFeatureLength));
                    }
                }
            }

            int documentId = invertedIndex.AddRecord(recordName, recordId, allFeatureStarts);
            
            // Packs the index at every 50000th record this engine has added; BeginInit does not
            // reset the counter.
            if(++createdRecordsCount % 50000 == 0) {
                invertedIndex.Pack();
            }
            
            return documentId;
        }

        /// <summary>
        /// Finish the init procedure
        /// </summary>
        public void EndInit() {
            EndInit(null);
        }

        /// <summary>
        /// Finish the init procedure
        /// </summary>
        public void EndInit(IProgressDialog progressDialog) {
            // Packs the remaining records before training is finished.
            invertedIndex.Pack();

            // Covers an index that never got parameters from BeginInit.
            if(invertedIndex.CoreParameters == null) {
                invertedIndex.CoreParameters = new CoreParameters();
                CoreParameters.CopyTo(invertedIndex.CoreParameters);
            }

            invertedIndex.FinishTraining(progressDialog);
        }

        /// <summary>
        /// Load / Save
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="write"></param>
        public void ReadWrite(Stream stream, bool write) {
            // confidenceTransformation comes before the index in both directions.
            Persistence.ReadWrite(stream, write, ref confidenceTransformation);
            invertedIndex.ReadWrite(stream, write);
        }

        /// <summary>
        /// dispose should be called on exit
        /// </summary>
        public void Dispose() {
            invertedIndex.Dispose();
        }

        /// <summary>
        /// Load the parameter from the index and the serialized index
        /// </summary>
        /// <param name="stream"></param>
        public CoreParameters Load(Stream stream) {
            // For other index types nothing is read from the stream and the index's own parameters
            // are returned, even for a null stream.
            if(!(invertedIndex is InvertedIndex)) {
                return invertedIndex.CoreParameters;
            }

            if(stream == null) {
                throw new ArgumentNullException("stream");
            }

            string canReadIndex;
            CoreParameters tempParameters = LoadParametersInternal(stream, out canReadIndex);
            if(canReadIndex != "") {
                throw new InvalidDataException(canReadIndex);
            }

            // Reads the rest of the stream, which must be positioned right behind the header and
            // parameters.
            ReadWrite(stream, false);
            // Applied through the setter only after the index has loaded, which updates
            // textTransformer and TempFileRoot.
            CoreParameters = tempParameters;
            return tempParameters;
        }

        /// <summary>
        /// Load the parameter from the index, but not the serialized index
        /// </summary>
        /// <param name="stream"></param>
        public CoreParameters LoadParameters(Stream stream) {
            if(!(invertedIndex is InvertedIndex)) {
                return invertedIndex.CoreParameters;
            }

            if(stream == null) {
                throw new ArgumentNullException("stream");
            }

            string canReadIndex;
            // Leaves the stream positioned after the parameters; the index itself is not read.
            CoreParameters tempParameters = LoadParametersInternal(stream, out canReadIndex);

            // no check of canReadIndex here
            return tempParameters;
        }

        /// <summary>
        /// auxiliary Method
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="canReadIndex"></param>
        /// <returns></returns>
        private CoreParameters LoadParametersInternal(Stream stream, out string canReadIndex) {
            CoreParameters tempParameters = new CoreParameters();

            canReadIndex = "";

            ushort length = (ushort)streamHeaderVersion.Length;
            // The length read replaces the initial value and must equal 15.
            Persistence.ReadWrite(stream, false, ref length);

            if(length != streamHeaderVersion.Length) {
                throw new InvalidDataException(
                        string.Format(CultureInfo.InvariantCulture,
                                      "Invalid Index Cache - Stream Header Length: expected {0} found {1}",
                                      streamHeaderVersion.Length, length));
            }

            string header = "";
            Persistence.ReadWrite(stream, false, ref header);

            if(header != streamHeaderVersion && header != "IndexVersion203") {
                throw new InvalidDataException(
                        string.Format(CultureInfo.InvariantCulture,
                                      "Invalid Index Cache - Stream Header : expected {0} found {1}",
                                      streamHeaderVersion, header));
            }

            // The header is passed on so the parameter block is read according to its format
            // version.
            tempParameters.ReadWrite(stream, false, header);
            return tempParameters;
        }

        /// <summary>
        /// saves the training result to a file
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream) {
            // Nothing is written for other index types.
            if (!(invertedIndex is InvertedIndex)) {
                return;
            }

            if(stream == null) {
                throw new ArgumentNullException("stream");
            }

            // Mirrors LoadParametersInternal and ReadWrite: length, header, parameters, confidence
            // table, then the index.
            ushort length = (ushort)streamHeaderVersion.Length;
            Persistence.ReadWrite(stream, true, ref length);
            string header = streamHeaderVersion;
            Persistence.ReadWrite(stream, true, ref header);

            coreParameters.ReadWrite(stream, true);
            ReadWrite(stream, true);
        }

        /// <summary>
        /// write some Summary info about the classifier and its status
        /// </summary>
        /// <returns></returns>
        public string GetClassifierSummaryInfo() {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);

            long docsource = 0;
            try {
                IEnumerable records = invertedIndex.GetRecords();
                if(records != null) {
                    foreach(RecordReference rec in records) {
                        // Estimated bytes per record are two per name character plus 4 + 4 + 1, so
                        // a 10-character name counts 29. Any exception while listing records is
                        // ignored and the partial sum kept.
                        docsource += rec.DocumentName.Length * sizeof(char) + 4 + sizeof(int) + sizeof(bool);
                    }

                    if(records is IDisposable) {
                        (records as IDisposable).Dispose();
                    }
                }
            } catch { }

            int featurecompresssource = 0;

            long featurelink = 0;
            IEnumerable features = invertedIndex.GetFeatures();

            if(features != null) {
                foreach(Feature feat in features) {
                    featurelink += feat.Documents.Length;
                    // Estimated as four bytes per document id plus two per value character, summed
                    // in an int.
                    featurecompresssource += feat.Documents.Length * sizeof(int) + feat.Value.Length * sizeof(char);
                }

                if(features is IDisposable) {
                    (features as IDisposable).Dispose();
                }
            }

            // Calc of memory use
            int featurealllocSize = 0;
            // featalloc is always reported as 0, so the total equals the record estimate.
            sw.WriteLine("Classifier with {0} Documents and {1} Features {2} DocumentLinks used Bytes: docs {3} feat {4} featalloc {5} total {6}",
                         invertedIndex.RecordCount,
                         invertedIndex.FeatureCount,
                         featurelink,
                         docsource,
                         featurecompresssource,
                         featurealllocSize,
                         featurealllocSize + docsource);

            sw.WriteLine("; use FuzzyLookup: {0}", true);

            // GetTotalMemory(true) forces a collection; the difference between two such readings
            // goes to the console, not into the returned text.
            long memOld = GC.GetTotalMemory(true);
            Console.WriteLine("reduce {0} by {1} bytes\n", "StartTraining", memOld - GC.GetTotalMemory(true));

            return sw.ToString();
        }

    }
}
