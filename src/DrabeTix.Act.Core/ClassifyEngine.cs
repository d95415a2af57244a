/*
 * Trains and runs a text classifier over an inverted index of documents, categories and features.
 * Training adds documents one at a time: each text goes through the text transformer and the
 * feature generator before being stored, and FinishTraining then prunes, packs and, when tuned,
 * scores each category by leave-one-out classification. Classification runs the same
 * transform-and-feature pipeline and hands the features to a fresh TextClassifier configured from
 * this engine's fields. Documents are switched off and on in the index to leave one out or to
 * apply a category filter. The whole engine is saved and loaded with BinaryFormatter, so fields
 * marked NonSerialized come back null and are rebuilt lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace DrabeTix.Act.Core
{
	/// <summary>
	/// Implements training, classification, parameter access and reporting on one object; all of
	/// them share the same inverted index, so training and classification calls on one instance act
	/// on the same document set.
	/// </summary>
	[Serializable]
	public class ClassifyEngine: ITraining, IClassification, IBase, IInternal
	{
                /// <summary>
                /// Table handed to every TextClassifier in Classify; the constructor leaves it null
                /// and only FinishTraining fills it, picking the words or n-gram table by the
                /// feature mode in force at that time.
                /// </summary>
                private float[] confidenceTransformation;
                /// <summary>
                /// Active words table; starts as the default and can be replaced through
                /// SetParameter("ConfidenceTransformationWords").
                /// </summary>
                private float[] confidenceTransformationWords;
                private float[] confidenceTransformation10Grams;
                /// <summary>
                /// When true, FinishTraining also computes category Quality and Trust; toggled
                /// through SetParameter("tuned").
                /// </summary>
                private bool tuned = false;
                /// <summary>
                /// Maps document name to document ID for diagnose lookups; set to null whenever
                /// documents are added or removed and rebuilt by InitializeDocumentsHash.
                /// </summary>
                [NonSerialized]
                private Dictionary<string, int> DocumentsHash;
                /// <summary>
                /// Exists only while a diagnose pass runs in ClassifyText; when non-null it is
                /// handed to TextClassifier, which fills it in.
                /// </summary>
                [NonSerialized]
                private DiagnoseInformation diagnoseInformation;
                /// <summary>
                /// Not serialized, so after Load it is null until SetTracer is called or the tracer
                /// property creates a default one.
                /// </summary>
                [NonSerialized]
                private ITracing tracer_;
		#region Classifier-Components

		/// <summary>
		/// Training and classification must both use this same generator and transformer, or stored
		/// features and query features would not match.
		/// </summary>
		internal FeatureGenerator featureGenerator = new FeatureGenerator();
                internal TextTransformer textTransformer = new TextTransformer();
		private InvertedIndex invertedIndex = new InvertedIndex();

                /// <summary>
                /// Creates a DefaultTracer on first use because the backing field is not serialized
                /// and is null after deserialization.
                /// </summary>
                private ITracing tracer
                {
                    get
                    {
                        if (tracer_ == null)
                        {
                            tracer_ = new DefaultTracer();
                        }
                        return tracer_;
                    }
                }
		#endregion

		#region Classifier-Para
		/// <summary>
		/// When false, ReduceClassifierSize does nothing and FinishTraining skips selecting a
		/// confidence table and the quality computation.
		/// </summary>
		internal bool ClassifyMatch = true;
                private int ocrQualityThreshold = 50;
                private string poorOcrQualityClassName = "";
                /// <summary>
                /// Feature count at which FinishTraining starts pruning in ReduceClassifierSize.
                /// </summary>
                private int maxNoOfFeatures = 2000000;
                //confidence value transformation(min-100%, max-100%)
                private float[] defaultConfidenceTransformation10Grams =
			new float[] {0.000000f, 0.011127759f, 0.022255518f, 0.026872287f, 0.032724872f, 0.03991524f, 0.047535025f, 
					0.06275124f, 0.074337035f, 0.090519704f, 0.10621167f, 0.12723707f, 0.15696017f, 0.19444175f, 
					0.21664658f, 0.23962805f, 0.25082967f, 0.2807733f, 0.30289724f, 0.41719744f, 0.98039216f};
                /// <summary>
                /// Both default tables have 21 entries rising from 0; they are kept as fields so
                /// SetParameter can fall back to them.
                /// </summary>
                private float[] defaultConfidenceTransformationWords =
			new float[] {0.000000f, 0.007761050f, 0.012194132f, 0.014644499f, 0.016358490f, 0.018446082f, 0.022371003f, 
					0.025414601f, 0.029509591f, 0.034795360f, 0.039573330f, 0.046714354f, 0.055673200f, 0.065926850f, 
					0.073628090f, 0.082179270f, 0.088276940f, 0.097518980f, 0.120590010f, 0.165644230f, 0.980392160f};
		#endregion

		#region ITraining
		/// <summary>
		/// Only the two tables are set here; confidenceTransformation stays null until
		/// FinishTraining runs.
		/// </summary>
		public ClassifyEngine()
		{
			confidenceTransformationWords = defaultConfidenceTransformationWords;
			confidenceTransformation10Grams = defaultConfidenceTransformation10Grams;
			tuned = false;
		}

		internal int OcrQualityThreshold
		{
			get
			{
				return this.ocrQualityThreshold;
			}
			set
			{
				this.ocrQualityThreshold = value;
			}
		}

                internal string PoorOcrQualityClassName
                {
                    get
                    {
                        return this.poorOcrQualityClassName;
                    }
                    set
                    {
                        this.poorOcrQualityClassName = value;
                    }
                }

                internal InvertedIndex InvertedIndex
                {
                    get { return invertedIndex; }
                }

                public int NoOfDocuments
                {
                    // Counts every stored document, including any that are deactivated at the
                    // moment.
                    get { return invertedIndex.Documents.Count; }
                }

                public int CategoryCount
                {
                    get { return invertedIndex.Categories.Count; }
                }

                public void StartTraining()
                {
                    // Clears the whole index, so documents and categories trained before are
                    // dropped.
                    invertedIndex.Clear();

                }

                /// <summary>
                /// Names are trimmed before lookup, so " Invoice " and "Invoice" give the same
                /// category ID.
                /// </summary>
                public int AddCategory(string categoryName)
                {
                    if (categoryName == null)
                        throw new ArgumentNullException(nameof(categoryName));

                    categoryName = categoryName.Trim();

                    if (categoryName.Length < 1)
                        throw new ArgumentOutOfRangeException(nameof(categoryName), "Empty categoryName is not allowed.");

                    return invertedIndex.AddCategory(categoryName);
                }

                /// <summary>
                /// Wraps the raw text in a ClassificationInput and leaves the doublet check off.
                /// </summary>
                public int AddDocument(string categoryName, string documentName, string content)
                {
                    if (content == null)
                        throw new ArgumentNullException(nameof(content));

                    return AddDocument(categoryName, documentName, new ClassificationInput(content));
                }

                /// <summary>
                /// Validates and trims names, converts the content to features with the same
                /// pipeline Classify uses, and stores the document with its features in the index.
                /// </summary>
                public int AddDocument(string categoryName, string documentName, ClassificationInput classificationInput, bool checkForDoublets = false)
                {
                    string transText;
                    List<FeatureStart> features;
                    int doc_id;
                    if (categoryName == null)
                        throw new ArgumentNullException(nameof(categoryName));
                    categoryName = categoryName.Trim();
                    if (categoryName.Length < 1)
                        throw new ArgumentOutOfRangeException("Empty categoryName is not allowed.");

                    if (documentName == null)
                        throw new ArgumentNullException(nameof(documentName));
                    documentName = documentName.Trim();
                    if (documentName.Length < 1)
                        throw new ArgumentOutOfRangeException("Empty documentName is not allowed.");

                    if (classificationInput == null)
                        throw new ArgumentNullException(nameof(classificationInput));
                    // Throws when the current count is 65534 or more, so the index never holds
                    // more than 65534 documents; for example, at 65533 the add goes through and at
                    // 65534 it is refused.
                    if (invertedIndex.Documents.Count + 1 >= ushort.MaxValue)
                        throw new InvalidOperationException(string.Format("More than {0} documents cannot be trained.", ushort.MaxValue));

                    transText = textTransformer.TransformContent(classificationInput.Content);
                    features = featureGenerator.GetFeatures(transText);
                    doc_id = invertedIndex.AddDocument(categoryName, documentName, classificationInput, features, checkForDoublets);

                    //optimize every now and then...
                    if (invertedIndex.Documents.Count % 50000 == 0)
                    {
                        invertedIndex.Features.PackIndex();
                    }
                    // Document IDs and names have changed, so the name-to-ID cache must be rebuilt
                    // on the next diagnose call.
                    DocumentsHash = null;
                    return doc_id;
                }

                /// <summary>
                /// Call once after the last AddDocument; order matters because pruning must finish
                /// before packing, and the confidence table must be in place before the quality
                /// pass classifies documents.
                /// </summary>
                public void FinishTraining()
                {
                    ReduceClassifierSize(maxNoOfFeatures);
                    invertedIndex.Features.PackIndex();
                    if (ClassifyMatch)
                    {
                        if (featureGenerator.UseNGrammFeatures)
                            this.confidenceTransformation = confidenceTransformation10Grams;
                        else
                            this.confidenceTransformation = confidenceTransformationWords;

                        // The quality pass classifies every trained document once, so its cost
                        // grows with the size of the training set.
                        if (tuned)
                        {
                            DetermineClassQualities();
                        }
                    }

                }

		private void ResetClassQualities()
		{
			foreach (CategoryReference category in invertedIndex.Categories)
			    category.Reset();
		}

                /// <summary>
                /// Classifies each trained document with itself left out and derives two numbers
                /// per category. Quality is the average signed confidence of its own documents,
                /// clamped to 0..1; Trust is the share of votes for the category that were correct,
                /// smoothed by adding one to both counts.
                /// </summary>
                private void DetermineClassQualities()
                {
                    ResetClassQualities();
                    int[] allClassVotesCount = new int[invertedIndex.Categories.Count];
                    int[] truePositivesCount = new int[invertedIndex.Categories.Count];
                    double[] accumulatedConfidences = new double[invertedIndex.Categories.Count];

                    foreach (DocumentReference doc in invertedIndex.Documents)
                    {
                        int catId = doc.CategoryId;

                        // The lookup is by name, case-insensitive; a document whose classification
                        // gives no result adds nothing to any count.
                        DocumentResult tResult = ClassifyTextLeaveOneOut(doc.Name);
                        if (tResult.ResultCount > 0)
                        {
                            ClassificationResult primeResult = tResult.PrimeResult;
                            int voteClassId = invertedIndex.GetCategoryID(primeResult.CategoryName);
                            // On a correct vote the voting class and the document's class are the
                            // same ID, so both arrays are indexed by the same category here.
                            if (primeResult.CategoryName == doc.CategoryName)
                            {
                                accumulatedConfidences[catId] += primeResult.Confidence;
                                truePositivesCount[voteClassId]++;
                            }
                            else
                            {
                                // A wrong prime result subtracts its confidence from the true
                                // category's total, pulling its Quality down.
                                accumulatedConfidences[catId] -= primeResult.Confidence;
                            }

                            allClassVotesCount[voteClassId]++;
                        }
                    }

                    // Dividing by 1.0 leaves the clamped average unchanged.
                    double maxAvgConf = 1.0;
                    foreach (CategoryReference category in invertedIndex.Categories)
                    {
                        var catId = invertedIndex.GetCategoryID(category.Name);
                        if (category.DocumentCount == 0)
                        {
                            category.Quality = 0.0;
                        }
                        else if (category.DocumentCount == 1)
                        {
                            // A single-document category cannot be tested by leaving its only
                            // document out, so it gets full Quality.
                            category.Quality = maxAvgConf;
                        }
                        else
                        {
                            // Example: four documents scoring +0.8, +0.6, -0.3 and +0.5 give 1.6 /
                            // 4 = 0.4.
                            double avgRelevantConf = accumulatedConfidences[catId] / category.DocumentCount;

                            if (avgRelevantConf < 0)
                                avgRelevantConf = 0;
                            else if (avgRelevantConf > 1)
                                avgRelevantConf = 1;

                            category.Quality = avgRelevantConf / maxAvgConf;
                        }

                        //No votes given for this category.
                        if (allClassVotesCount[catId] == 0)
                        {
                            // Unvoted categories get neutral trust 0.5, or 1 when they hold no
                            // documents.
                            if (category.DocumentCount == 0)
                                category.Trust = 1;
                            else
                                category.Trust = 0.5;
                        }
                        else
                        {
                            // Example: 8 votes of which 6 are correct gives (6 + 1) / (8 + 1) ≈
                            // 0.78; a single correct vote gives 2 / 2 = 1.
                            category.Trust = ((double)truePositivesCount[catId] + 1) / ((double)allClassVotesCount[catId] + 1);
                        }
                    }// for category
                }

                /// <summary>
                /// Moves a document to another category; both names are trimmed and must not be
                /// empty.
                /// </summary>
                public void ModifyDocument(string documentName, string newCategoryName)
                {
                    if (documentName == null)
                        throw new ArgumentNullException(nameof(documentName));
                    documentName = documentName.Trim();
                    if (documentName.Length < 1)
                        throw new ArgumentOutOfRangeException("Empty documentName is not allowed.");

                    if (newCategoryName == null)
                        throw new ArgumentNullException(nameof(newCategoryName));
                    newCategoryName = newCategoryName.Trim();
                    if (newCategoryName.Length < 1)
                        throw new ArgumentOutOfRangeException(nameof(newCategoryName), "Empty newCategoryName is not allowed.");

                    invertedIndex.ModifyDocument(documentName, newCategoryName);
                }

                /// <summary>
                /// Drops the document from the index and clears the name cache.
                /// </summary>
                public void RemoveDocument(string documentName)
                {
                    if (documentName == null)
                        throw new ArgumentNullException(nameof(documentName));
                    documentName = documentName.Trim();
                    if (documentName.Length < 1)
                        throw new ArgumentOutOfRangeException("Empty documentName is not allowed.");

                    invertedIndex.RemoveDocument(documentName);
                    DocumentsHash = null;
                }

                /// <summary>
                /// Removes every document whose category name equals the trimmed name exactly
                /// (case-sensitive).
                /// </summary>
                public void RemoveCategory(string categoryName)
                {
                    if (categoryName == null)
                        throw new ArgumentNullException(nameof(categoryName));
                    categoryName = categoryName.Trim();
                    if (categoryName.Length < 1)
                        throw new ArgumentOutOfRangeException("Empty categoryName is not allowed.");

                    //slow but proof (maybe one can save some time, but i am paranoid)
                    for (int i = 0; i < invertedIndex.Documents.Count; i++)
                    {
                        DocumentReference documentReference = invertedIndex.Documents[i];
                        if (documentReference.CategoryName == categoryName)
                        {
                            RemoveDocument(documentReference.Name);
                            // After a removal the next document appears at the same index, so
                            // stepping back makes the loop look at it.
                            i--; //paranoid...
                        }
                    }
                }

                /// <remarks>
                /// workaround for the classifier-overflow-problem
                /// you guess it...
                /// </remarks>
		public void PreventClassifierOverflow()
		{
			// Above 65000 documents, removes those at odd indices, going from the highest index
			// down so each removal cannot move the lower indices still to be visited; e.g. 65002
			// documents lose indices 65001, 64999, ..., 1 and keep 32501.
			if (NoOfDocuments > 65000)
			{
				// remove every second document
				for (int i = NoOfDocuments - 1; i > 0; i--)
				{
					if ((i % 2) == 1)
					{
						invertedIndex.RemoveDocument(i);
					}
				}
			}
		}

                /// <summary>
                /// Including aggressive Pruning
                /// </summary>
                private void ReduceClassifierSize(int MaxNoOfFeatures)
                {
                    // Prunes in two stages: first it thins out overlarge categories, then, if
                    // still needed, it keeps only the features that score highest across
                    // categories.
                    double maxClassSizeFactor = 3.0; //if feature_size is bigger than n-times mean_class_size class must get pruned
                    if (!ClassifyMatch)
                        return;
                    if (invertedIndex.Features.Count < MaxNoOfFeatures)
                        return;
                    // The volume-per-feature ratio measured before thinning sets a volume budget;
                    // after thinning the feature limit is worked out again from that budget.
                    // Example: limit 2,000,000, volume 10,000,000, features 4,000,000 give a
                    // budget of 5,000,000; if thinning leaves volume 8,000,000 and 3,800,000
                    // features, the new limit is 3,800,000 × 5,000,000 / 8,000,000 = 2,375,000.
                    long oldvolume = invertedIndex.getVolume();
                    long anz = invertedIndex.Features.Count;

                    // Multiplication is done in long so the product of limit and volume does not
                    // overflow int.
                    long maxVolume = ((long)MaxNoOfFeatures) * oldvolume / anz;

                    ThinOutThickClasses(maxClassSizeFactor);

                    oldvolume = invertedIndex.getVolume();
                    anz = invertedIndex.Features.Count; //NoOfFeatures may have changed after pruning

                    MaxNoOfFeatures = (int)(anz * maxVolume / oldvolume);
                    if (anz > MaxNoOfFeatures)
                    {
                        // Scores each feature by the highest confidence part it gives any
                        // category; the classifier is built without a confidence table and without
                        // diagnose data, because only raw parts are needed.
                        TextClassifier textClassifier = new TextClassifier(this.invertedIndex, null, null);
                        Dictionary<int, ClassificationResult> confidenceParts = new Dictionary<int, ClassificationResult>();
                        List<FeatureSort> minConfForPartialResults = new List<FeatureSort>();

                        int hist = 0;
                        int noOfNonEmptyCategorys = invertedIndex.GetNonEmptyCategoryCount();
                        for (int featureIndex = 0; featureIndex < anz; featureIndex++)
                        {
                            float maxConf = 0.0f;
                            confidenceParts.Clear();
                            textClassifier.AddConfidenceParts(featureIndex, confidenceParts, noOfNonEmptyCategorys, ref hist);
                            foreach (ClassificationResult cr in confidenceParts.Values)
                            {
                                if (cr.Confidence > maxConf)
                                    maxConf = cr.Confidence;
                            }
                            FeatureSort pr = new FeatureSort();
                            pr.FeatureIndex = featureIndex;
                            pr.SortValue = maxConf;
                            minConfForPartialResults.Add(pr);
                        }
                        // After sorting and reversing, the first MaxNoOfFeatures entries are taken
                        // off the list; the features left in it are the ones to delete.
                        minConfForPartialResults.Sort();
                        minConfForPartialResults.Reverse();
                        minConfForPartialResults.RemoveRange(0, MaxNoOfFeatures);
                        // Orders the deletions by feature index from highest to lowest, so each
                        // removal leaves the indices still queued untouched.
                        minConfForPartialResults.Sort(new FeatureSortIndex());
                        minConfForPartialResults.Reverse();
                        foreach (FeatureSort fs in minConfForPartialResults)
                        {
                            invertedIndex.Features.RemoveAt(fs.FeatureIndex);
                        }
                    }
                }

                /// <summary>
                /// A category is thick when it holds more than the mean documents per category
                /// times the factor; e.g. 1000 documents in 10 categories with factor 3 allow 300,
                /// so a 420-document category loses its 120 lowest-indexed documents.
                /// </summary>
                private void ThinOutThickClasses(double maxClassSizeFactor)
                {
                    //find "thick" classes and remove some docs
                    //class with more documents than average times MaxClassSizeFactor is "thick"
                    int maxClassSize = (int)(((double)NoOfDocuments / (double)CategoryCount) * maxClassSizeFactor);
                    foreach (CategoryReference category in invertedIndex.Categories)
                    {
                        if (category.DocumentCount > maxClassSize)
                        {
                            // NoOfDocuments is read again on each pass because every removal
                            // shortens the list.
                            for (int docId = 0; docId < NoOfDocuments; docId++)
                            {
                                if (invertedIndex.Documents[docId].CategoryId == category.ID)
                                {
                                    invertedIndex.RemoveDocument(docId);
                                    docId--; //dont't underestimate this ;(
                                    if (category.DocumentCount <= maxClassSize)
                                        break;
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Writes one tab-separated line per list entry: position, the value of the feature
                /// at that same position in the index, and the entry's sort value.
                /// </summary>
                private void WriteFeatureSortArray(List<FeatureSort> featureSorts, string filePath)
                {
                    var w = new StreamWriter(filePath, false);
                    var i = 0;
                    foreach (FeatureSort fs in featureSorts)
                    {
                        string featureValue = invertedIndex.Features[i].Value;
                        w.WriteLine("{0}\t{1}\t{2}", i, featureValue, fs.SortValue);
                        i++;
                    }
                    w.Close();
                }
                #endregion

                #region IClassification
                /// <summary>
                /// Uses default settings: no filter and no diagnose data.
                /// </summary>
                public DocumentResult ClassifyText(ClassificationInput classificationInput)
                {
                    return ClassifyText(classificationInput, new ClassifySettings());
                }

                /// <summary>
                /// Applies the optional category-prefix filter, classifies, and when diagnosing is
                /// requested classifies a second time to collect feature details; the filter is
                /// lifted again before returning.
                /// </summary>
                public DocumentResult ClassifyText(ClassificationInput classificationInput, ClassifySettings settings)
                {
                    if (classificationInput == null)
                        throw new ArgumentNullException("ClassifyText: classificationInput");
                    if (settings == null)
                        throw new ArgumentNullException("ClassifyText: settings");
                    // The filter deactivates every document whose category name does not start
                    // with the filter text.
                    if (!string.IsNullOrEmpty(settings.Filter))
                        SetClassificationFilter(settings.Filter);

                    var docResult = new DocumentResult();
                    docResult.ClassificationInput = classificationInput;

                    docResult.ClassificationResults = Classify(classificationInput, settings.ByDocument);

                    // The first pass only finds the winning category; the second pass runs with
                    // reference and found categories set so TextClassifier can record which
                    // features separate them.
                    if (DiagnoseOn(settings) && docResult.ResultCount > 0)
                    {
                        string foundCategory = docResult.PrimeResult.CategoryName;
                        SetReferenceCategory(settings.ReferenceClass, settings.ByDocument);  // references are always based on category names
                        SetFoundCategory(foundCategory, settings.ByDocument);
                        this.textTransformer.DiagoseInfoEnabled = true;
                        docResult.ClassificationResults = Classify(classificationInput, settings.ByDocument);
                        docResult.DiagnoseInfo = GetDiagnoseInformation();
                        this.textTransformer.DiagoseInfoEnabled = false;
                        // Clearing the field keeps later plain classifications from filling in
                        // diagnose data.
                        this.diagnoseInformation = null;
                    }

                    // Lifting the filter reactivates every document in the index.
                    if (!string.IsNullOrEmpty(settings.Filter))
                        SetClassificationFilter(string.Empty);

                    return docResult;
                }

                public DocumentResult ClassifyTextLeaveOneOut(string documentName)
                {
			return ClassifyTextLeaveOneOut(documentName, new ClassifySettings());
                }

                /// <summary>
                /// Names are compared case-insensitively; if several documents match, the result of
                /// the last one is returned, and a name with no match throws.
                /// </summary>
                public DocumentResult ClassifyTextLeaveOneOut(string documentName, ClassifySettings settings)
                {
                    if (documentName == null)
                        throw new ArgumentNullException("ClassifyTextLeaveOneOut: documentName");
                    documentName = documentName.Trim();
                    if (documentName.Length < 1)
                        throw new ArgumentOutOfRangeException("ClassifyTextLeaveOneOut: Empty documentName is not allowed.");

                    if (settings == null)
                        throw new ArgumentNullException("ClassifyTextLeaveOneOut: settings");

                    DocumentResult docResult = null;

                    foreach (DocumentReference doc in invertedIndex.Documents)
                    {
                        if (doc.Name.ToLower(CultureInfo.InvariantCulture) == documentName.ToLower(CultureInfo.InvariantCulture))
                        {
                            docResult = ClassifyLeaveOneOut(doc, settings);
                        }
                    }

                    if (docResult == null)
                    {
                        throw new ArgumentOutOfRangeException("DocumentName " + documentName + " is not in Trainingset");
                    }

                    return docResult;
                }

                /// <summary>
                /// Indexes the document list by position directly; negatives are refused here and
                /// too-large IDs fail in the list indexer.
                /// </summary>
                public DocumentResult ClassifyTextLeaveOneOut(int docId, ClassifySettings settings)
                {
						if (docId < 0)
							throw new ArgumentOutOfRangeException("Negative documentId is not allowed.");
						if (settings == null)
							throw new ArgumentNullException("ClassifyTextLeaveOneOut: settings");

                        DocumentReference foundDocument = invertedIndex.Documents[docId];
                        DocumentResult docResult = ClassifyLeaveOneOut(foundDocument, settings);

                    return docResult;
                }
                #endregion

                #region IBase
                /// <summary>
                /// Names are trimmed and matched case-sensitively; unknown names throw.
                /// </summary>
                public object GetParameter(string parameterName)
		{
			if (parameterName == null)
				throw new ArgumentNullException(nameof(parameterName));

			parameterName = parameterName.Trim();
			if (parameterName.Length < 1)
				throw new ArgumentOutOfRangeException("parameterName must not be empty.");

			switch (parameterName)
			{
				case "NumTrainedDocuments": return invertedIndex.Documents.Count;
				case "tuned": return tuned;
				case "UseNGrammFeatures": return featureGenerator.UseNGrammFeatures;
				case "nGramLength": return featureGenerator.NGramLength;
				case "nGramIgnoreBlanks": return textTransformer.NGramIgnoreBlanks;
				case "doFuzzyLookup": return invertedIndex.doFuzzyLookup;
				case "maxNoOfFeatures": return maxNoOfFeatures;
				case "textTransformations": return textTransformer.ReplaceList;
				case "defaultTextTransformations": return textTransformer.GetDefaultReplaceList();
				case "textTransformationsHash": return textTransformer.GetTransformationsHash();
				case "ConfidenceTransformationWords": return confidenceTransformationWords;
				case "ConfidenceTransformation10Grams": return confidenceTransformation10Grams;
				case "OcrQualityThreshold": return OcrQualityThreshold;
				case "PoorOcrQualityClassName": return PoorOcrQualityClassName;
				default:
					throw new ArgumentOutOfRangeException("wrong parameterName: " + parameterName);
			}
		}

		/// <summary>
		/// Most values are parsed from their ToString form, so both true and "true" work;
		/// OcrQualityThreshold and PoorOcrQualityClassName are cast instead and need an int and a
		/// string.
		/// </summary>
		public void SetParameter(string parameterName, object value)
		{
			if (parameterName == null)
				throw new ArgumentNullException(nameof(parameterName));

			parameterName = parameterName.Trim();
			if (parameterName.Length < 1)
				throw new ArgumentOutOfRangeException("parameterName must not be empty.");

			if (value == null)
				throw new ArgumentNullException(nameof(value));

			switch (parameterName)
			{
				// Turning tuned on runs FinishTraining, which now also computes qualities; turning
				// it off only resets them, and setting the current value again does nothing.
				case "tuned":
					bool templock = bool.Parse(value.ToString());
					if (templock != tuned)
					{
						tuned = templock;
						if (tuned)
						    FinishTraining();
						else
						    ResetClassQualities();
					}
				return;
				case "UseNGrammFeatures":
					featureGenerator.UseNGrammFeatures = bool.Parse(value.ToString());
					return;
				case "nGramLength":
					featureGenerator.NGramLength = int.Parse(value.ToString(), CultureInfo.InvariantCulture);
					return;
				case "nGramIgnoreBlanks":
					textTransformer.NGramIgnoreBlanks = bool.Parse(value.ToString());
					return;
				case "IgnoreRegularExpression":
					textTransformer.IgnoreRegularExpression = (string)value;
					return;
				case "doFuzzyLookup":
					invertedIndex.doFuzzyLookup = bool.Parse(value.ToString());
					return;
				case "maxNoOfFeatures":
					maxNoOfFeatures = int.Parse(value.ToString(), CultureInfo.InvariantCulture);
					return;
				case "textTransformations":
					// The runtime type must be exactly List<string[]>; a derived type is refused.
					if (value.GetType() != typeof(List<string[]>))
						throw new FormatException("textTransformations must be ArrayList");
					textTransformer.ReplaceList = (List<string[]>)value;
					return;
				case "ConfidenceTransformationWords":
					if (value == null)
						confidenceTransformationWords = defaultConfidenceTransformationWords;
					else
						confidenceTransformationWords = (float[])value;
					return;
				case "ConfidenceTransformation10Grams":
					if (value == null)
						confidenceTransformation10Grams = defaultConfidenceTransformation10Grams;
					else
						confidenceTransformation10Grams = (float[])value;
					return;
				case "OcrQualityThreshold":
					if (value == null)
						throw new ArgumentNullException(nameof(OcrQualityThreshold));
					// A boxed int is required; a string such as "50" raises an invalid cast here.
					OcrQualityThreshold = (int)value;
					break;
				case "PoorOcrQualityClassName":
					if (value == null)
						throw new ArgumentNullException(nameof(PoorOcrQualityClassName));
					this.PoorOcrQualityClassName = (string)value;
					break;
				default:
					throw new ArgumentOutOfRangeException("wrong parameterName: " + parameterName);
			}
		}

                /// <summary>
                /// Passing null makes the tracer property create a DefaultTracer on next use.
                /// </summary>
                public void SetTracer(ITracing tracer)
                {
                    this.tracer_ = tracer;
                }

                #endregion

		#region IInternal
		/// <summary>
		/// Returns one of several named reports; names are trimmed and matched case-sensitively,
		/// and unknown names throw.
		/// </summary>
		public object CreateReport(string parameterName, object parameters)
		{
			if (parameterName == null)
				throw new ArgumentNullException(nameof(parameterName));

			parameterName = parameterName.Trim();
			if (parameterName.Length < 1)
				throw new ArgumentOutOfRangeException(nameof(parameterName), "parameterName must not be empty.");

			if (parameterName == "ClassifierSummaryInfo")
			{
				StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
				// Rough size estimate: two bytes per character of names and content, eight per
				// category or document entry, and four per document ID stored in a feature; e.g. a
				// category named "Invoice" counts 7 × 2 + 8 = 22 bytes.
				long usedBytes = 0;
				foreach (CategoryReference category in invertedIndex.Categories)
					usedBytes += category.Name.Length * 2 + 8;
				foreach (DocumentReference doc in invertedIndex.Documents)
				{
					usedBytes += doc.CategoryName.Length * 2 + doc.Name.Length * 2 + 8;
					if (doc.ClassificationInput.Content != null)
						usedBytes += doc.ClassificationInput.Content.Length * 2;
				}
				foreach (Feature feature in invertedIndex.Features)
				{
					usedBytes += feature.Documents.Length * 4 + feature.Value.Length * 2;
				}
				sw.WriteLine("Classifier with {0} Categories, {1} Documents and {2} Features {3} used Bytes",
					invertedIndex.Categories.Count, invertedIndex.Documents.Count, invertedIndex.Features.Count, usedBytes);
				if (featureGenerator.UseNGrammFeatures)
					sw.Write("Feature: NGrams Length {0} IgnoreBlanks {1}", featureGenerator.NGramLength, textTransformer.NGramIgnoreBlanks);
				else
					sw.Write("Feature: Words");
				sw.WriteLine("; use FuzzyLookup: {0}", invertedIndex.doFuzzyLookup);
				return sw.ToString();
			}
			else if (parameterName == "ClassificationDetails")
			{
				throw new ArgumentException("ClassificationDetails not supported any more");
			}
			else if (parameterName == "GetDiscriminatingConfusionFeatures")
			{
				if (parameters == null)
					throw new ArgumentNullException(nameof(parameters));
				// Expects an object array holding two category names and optionally an int count,
				// which defaults to 10; indices come from AddCategory, which returns the ID for
				// each name.
				object[] param = ((object[])parameters);
				int NoOfFeatures = 10;
				string cat1 = param[0].ToString();
				string cat2 = param[1].ToString();
				if (param.Length > 2)
					NoOfFeatures = (int)param[2];
				List<FeatureSort> res = new List<FeatureSort>();
				for (int i = 0; i < invertedIndex.Features.Count; i++)
				{
					FeatureSort cr = new FeatureSort();
					cr.FeatureIndex = i;
					res.Add(cr);
				}
				int cat1Index = AddCategory(cat1);
				int cat2Index = AddCategory(cat2);
				int cat1DocumentCount = invertedIndex.Categories[cat1Index].DocumentCount;
				int cat2DocumentCount = invertedIndex.Categories[cat2Index].DocumentCount;
				// Each feature gains 1/n1 for every document of the first category and loses 3/n2
				// for every one of the second; e.g. a feature in 4 of 10 first-category documents
				// and 1 of 5 second-category documents scores 0.4 − 0.6 = −0.2.
				foreach (FeatureSort cr in res)
				{
					cr.SortValue = 0.0f;
					foreach (int docId in invertedIndex.Features[cr.FeatureIndex].Documents)
					{
						int catId = invertedIndex.Documents[docId].CategoryId;
						if (catId == cat1Index)
							cr.SortValue += 1f / (float)cat1DocumentCount;
						else if (catId == cat2Index)
							cr.SortValue -= 3f / ((float)cat2DocumentCount);
					}
				}
				res.Sort();
				res.Reverse();
				// If there are fewer features than requested, the trailing array slots stay null.
				object[] results = new object[NoOfFeatures];
				int resultIndex = 0;
				foreach (FeatureSort cr in res)
				{
					if (resultIndex >= NoOfFeatures)
						break;
					Feature f = invertedIndex.Features[cr.FeatureIndex];
					// Maps document frequency to 1 − (e^(df/N) − 1)/(e − 1): a feature in no
					// document gives 1, one in every document gives 0, and one in half of them
					// gives about 0.62.
					float interpretationLvl = 1f - (float)((Math.Exp(((double)f.Documents.Length) / (double)invertedIndex.Documents.Count) - 1) / (Math.E - 1));
					object[] part = { f.Value, cr.SortValue, interpretationLvl };
					results[resultIndex] = part;
					resultIndex++;
				}
				return results;
			}
			else if (parameterName == "StopFeatures")
			{
				// Lists the 500 features that occur in the most documents, each with its count and
				// the running share of all occurrences; e.g. with 1000 occurrences in total,
				// counts 120 and 80 give shares 0.12 and 0.20.
				int NoOfStopFeatures = 500;
				List<FeatureSort> res = new List<FeatureSort>();

				int i = 0;
				long docOccureCountSum = 0;
				foreach (Feature f in invertedIndex.Features)
				{
					FeatureSort cr = new FeatureSort();
					cr.FeatureIndex = i++;
					cr.SortValue = (float)f.Documents.Length;
					res.Add(cr);
					docOccureCountSum += (long)cr.SortValue;
				}
				res.Sort();
				res.Reverse();
				int resultIndex = 0;
				long docOccureCount = 0;
				List<object[]> results = new List<object[]>();
				foreach (FeatureSort cr in res)
				{
					if (resultIndex >= NoOfStopFeatures)
						break;
					docOccureCount += (long)cr.SortValue;
					Feature f = invertedIndex.Features[cr.FeatureIndex];
					object[] part = { f.Value, cr.SortValue, (float)docOccureCount / (float)docOccureCountSum };
					results.Add(part);
					resultIndex++;
				}
				return results.ToArray();
			}
			else if (parameterName == "GetDiscriminatingCategoryFeatures")
			{
				if (parameters == null)
					throw new ArgumentNullException(nameof(parameters));
				// Takes the category name from the parameter and returns the top 30 features.
				// Other categories' documents subtract 3 divided by this category's own document
				// count, not by their own category's count.
				int NoOfDiscCategoryFeatures = 30;
				string cat = parameters.ToString();
				int catIndex = AddCategory(cat);
				int catDocumentCount = invertedIndex.Categories[catIndex].DocumentCount;
				List<FeatureSort> res = new List<FeatureSort>();
				for (int i = 0; i < invertedIndex.Features.Count; i++)
				{
					FeatureSort cr = new FeatureSort();
					cr.FeatureIndex = i;
					res.Add(cr);
				}
				foreach (FeatureSort cr in res)
				{
					cr.SortValue = 0.0f;
					foreach (int docId in invertedIndex.Features[cr.FeatureIndex].Documents)
					{
						if (invertedIndex.Documents[docId].CategoryId == catIndex)
							cr.SortValue += 1f / (float)catDocumentCount;
						else
							cr.SortValue -= 3f / (float)catDocumentCount;
					}
				}
				res.Sort();
				res.Reverse();
				object[] results = new object[NoOfDiscCategoryFeatures];
				int resultIndex = 0;
				foreach (FeatureSort cr in res)
				{
					if (resultIndex >= NoOfDiscCategoryFeatures)
						break;
					Feature f = invertedIndex.Features[cr.FeatureIndex];
					float interpretationLvl = 1f - (float)((Math.Exp(((double)f.Documents.Length) / (double)invertedIndex.Documents.Count) - 1) / (Math.E - 1));
					object[] part = { f.Value, cr.SortValue, interpretationLvl };
					results[resultIndex] = part;
					resultIndex++;
				}
				return results;
			}
			else if (parameterName == "CategoryInfo")
			{
				// One name and document-count pair per category, in index order.
				object[] results = new object[invertedIndex.Categories.Count];
				int resultIndex = 0;
				foreach (CategoryReference cat in invertedIndex.Categories)
				{
					object[] part = { cat.Name, cat.DocumentCount };
					results[resultIndex++] = part;
				}
				return results;
			}
			else if (parameterName == "ClassToDocumentName")
			{
				// Returns the category of the first document whose name matches
				// case-insensitively, or null if none does.
				string filename = parameters.ToString();
				foreach (DocumentReference doc in invertedIndex.Documents)
				{
					if (doc.Name.ToLower(CultureInfo.InvariantCulture) == filename.ToLower(CultureInfo.InvariantCulture))
						return doc.CategoryName;
				}
				return null;
			}
			else if (parameterName == "DocumentExists")
			{
				// Same case-insensitive name match as ClassToDocumentName, returning only whether
				// a match exists.
				string filename = parameters.ToString();
				foreach (DocumentReference doc in invertedIndex.Documents)
				{
					if (doc.Name.ToLower(CultureInfo.InvariantCulture) == filename.ToLower(CultureInfo.InvariantCulture))
						return true;
				}
				return false;
			}
			else
				throw new ArgumentOutOfRangeException("Report " + parameterName + " is not available");
		}

                /// <summary>
                /// Inserts the PoorOcrQualityClass into the classification result if the given based on ocrQuality classification failed.
                /// </summary>
                public void InsertPoorOcrQualityClass(int ocrQualityThreshold, string poorOcrQualityClassName, int ocrQuality, 
                    List<ClassificationResult> classificationResults)
                {
			// Passes the arguments through to the static TextClassifier helper with its flag
			// argument fixed to true.
			TextClassifier.InsertPoorOcrQualityClass(ocrQualityThreshold, poorOcrQualityClassName, true, ocrQuality, classificationResults);
                }

                /// <summary>
                /// classifies the given input and returns the classification results.
                /// </summary>
                public List<ClassificationResult> Classify(ClassificationInput classificationInput, bool byDocument)
                {
                    List<ClassificationResult> results = new List<ClassificationResult>();

                    // A new classifier is built per call from the engine's current settings, so
                    // parameter changes take effect on the next classification.
                    TextClassifier textClassifier = new TextClassifier(this.invertedIndex, this.confidenceTransformation, this.diagnoseInformation);
                    textClassifier.ClassifyMatch = this.ClassifyMatch;
                    textClassifier.DocumentMatch = byDocument;
                    textClassifier.PoorOcrQualityClassName = this.poorOcrQualityClassName;
                    textClassifier.OcrQualityThreshold = this.ocrQualityThreshold;

                    // Content must go through the same transformer and feature generator as in
                    // AddDocument so the features line up with the index.
                    string transText = textTransformer.TransformContent(classificationInput.Content);
                    List<FeatureStart> features = featureGenerator.GetFeatures(transText);

                    textClassifier.ClassifyText(features, classificationInput.OcrQuality, results);

                    return results;
                }

                /// <summary>
                /// Switches the document off so it cannot match itself, classifies its stored
                /// input, then switches it back on. The expected class is the reference class if
                /// one is given, else the document name when matching by document, else its
                /// category.
                /// </summary>
                private DocumentResult ClassifyLeaveOneOut(DocumentReference doc, ClassifySettings settings)
                {
                    // deactivate document during classification
                    this.invertedIndex.DeactivateDocument(doc.ID);
                    DocumentResult docResult = this.ClassifyText(doc.ClassificationInput, settings);
                    this.invertedIndex.ActivateDocument(doc.ID); // reactivate document after classification

                    docResult.DocumentName = doc.Name;
                    if (!string.IsNullOrEmpty(settings.ReferenceClass))
                        docResult.CategoryName = settings.ReferenceClass;
                    else if (settings.ByDocument)
                        docResult.CategoryName = doc.Name;
                    else
                        docResult.CategoryName = doc.CategoryName;
                    docResult.SetCorrectAndClassifiedFlags();

                    return docResult;
                }

                private void SetClassificationFilter(string classificationFilter)
                {
                    // A null or empty filter switches every document back on, including ones that
                    // were off before the filter was set.
                    if (classificationFilter == null || classificationFilter.Length == 0)
                    {
                        //reactivate everything
                        foreach (DocumentReference doc in this.invertedIndex.Documents)
                        {
                            this.invertedIndex.ActivateDocument(doc.ID);
                        }
                    }
                    else
                    {
                        foreach (DocumentReference doc in this.invertedIndex.Documents)
                        {
                            // Uses the culture-sensitive StartsWith overload and compares against
                            // category names only.
                            if (!doc.CategoryName.StartsWith(classificationFilter))
                                this.invertedIndex.DeactivateDocument(doc.ID);
                        }
                    }
                }

                /// <summary>
                /// set the reference category for diagnosing
                /// </summary>
                private void SetReferenceCategory(string referenceCategory, bool documentMatch)
                {
                    // IDs are stored one higher than the document or category ID; e.g. category ID
                    // 0 is stored as 1. In document mode the name must be an exact, case-sensitive
                    // key in the cache, or the lookup throws.
                    if (this.diagnoseInformation == null)
                        diagnoseInformation = new DiagnoseInformation();
                    if (documentMatch)
                    {
                        this.InitializeDocumentsHash();
                        diagnoseInformation.ReferenceCategory = this.DocumentsHash[referenceCategory] + 1;
                    }
                    else
                        diagnoseInformation.ReferenceCategory = invertedIndex.GetCategoryID(referenceCategory) + 1;
                }

                /// <summary>
                /// An empty found name leaves the diagnose data unchanged.
                /// </summary>
                private void SetFoundCategory(string foundCategory, bool documentMatch)
                {
                    if (foundCategory.Length > 0)
                    {
                        if (this.diagnoseInformation == null)
                            this.diagnoseInformation = new DiagnoseInformation();
                        if (documentMatch)
                        {
                            this.InitializeDocumentsHash();
                            this.diagnoseInformation.FoundCategory = this.DocumentsHash[foundCategory] + 1;
                        }
                        else
                            this.diagnoseInformation.FoundCategory = this.invertedIndex.GetCategoryID(foundCategory) + 1;
                    }
                }

                /// <summary>
                /// Computes each feature's difference between result and reference, maps its
                /// position back into the original text, sorts descending, and returns rows of
                /// index, original text, mapped feature, both normed values, difference, start and
                /// length.
                /// </summary>
                private object[] GetDiagnoseInformation()
                {
                    if (diagnoseInformation != null)
                    {
                        foreach (RelevantFeature d in diagnoseInformation.RelevantFeatures)
                        {
                            d.Difference = d.ResultNormed - d.ReferenceNormed;
                            OriginalFeature p = this.textTransformer.BackTransformPosition(d.TransformedStart, d.FeatureMappedTo.Length);
                            d.OriginalStart = p.Start;
                            d.OriginalLength = p.Length;
                            d.FeatureOriginal = p.Value;
                        }
                        diagnoseInformation.RelevantFeatures.Sort();
                        diagnoseInformation.RelevantFeatures.Reverse();

                        List<object[]> results = new List<object[]>();
                        int resultIndex = 0;
                        foreach (RelevantFeature relF in diagnoseInformation.RelevantFeatures)
                        {
                            object[] part = { resultIndex, relF.FeatureOriginal, relF.FeatureMappedTo, relF.ReferenceNormed, relF.ResultNormed, relF.Difference, relF.OriginalStart, relF.OriginalLength };
                            results.Add(part);
                            resultIndex++;
                        }
                        object[] retval = results.ToArray();
                        return retval;
                    }
                    else
                        return null;
                }

                /// <summary>
                /// Rebuilds the name-to-ID map when it is missing or its size differs from the
                /// document count; Add throws if two documents share a name.
                /// </summary>
                private void InitializeDocumentsHash()
                {
                    if (this.DocumentsHash == null || invertedIndex.Documents.Count != this.DocumentsHash.Count)
                    {
                        this.DocumentsHash = new Dictionary<string, int>();
                        foreach (DocumentReference dr in invertedIndex.Documents)
                        {
                            this.DocumentsHash.Add(dr.Name, dr.ID);
                        }
                    }
                }
                #endregion

		/// <summary>
		/// Diagnose data is gathered only when it is enabled and a reference class is given.
		/// </summary>
		private bool DiagnoseOn(ClassifySettings settings)
                {
			return settings.DiagnoseEnabled && !string.IsNullOrEmpty(settings.ReferenceClass);
                }

                public List<string> GetCategoryNames()
                {
			// jedes Category-Objekt durchsuchen und deren Namen ausgeben
                    return invertedIndex.Categories.Select(x => x.Name).ToList();
                }

                /// <summary>
                /// Resolves the name to an ID, then lists the names of the documents the index
                /// reports as members of that category.
                /// </summary>
                public List<string> GetMemberNames(string categoryName)
                {
			int id = invertedIndex.GetCategoryID(categoryName);
			var category = invertedIndex.Categories[id];

			// alle DocumenReferences im Dokument.index durchsuchen
			// wenn deren CategoryId gleich der ID des übergebenen namens --> Name ausgeben
                    return invertedIndex.GetMembers(category).Select(x => x.Name).ToList();
                }

                public int GetMemberCount(string categoryName)
                {
			int id = invertedIndex.GetCategoryID(categoryName);
			return invertedIndex.Categories[id].DocumentCount;
                }

                /// <summary>
                /// Reads a file that holds only the engine, with ClassifierBinder tied to this
                /// assembly resolving the serialized types.
                /// </summary>
                public static ClassifyEngine Load(string fileName)
                {
			var fileAccessHelper = new FileAccessHelper();
			object readHeader = null;
			ClassifyEngine retval = null;
			using (FileStream dataStream = fileAccessHelper.GetInputStream(fileName, ref readHeader))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ClassifierBinder(typeof(ClassifyEngine).Assembly, null);
				retval = (ClassifyEngine)formatter.Deserialize(dataStream);
			}
			return retval;
                }

                /// <summary>
                /// Reads the header object first and deserializes the engine only if it equals the
                /// expected header; otherwise it returns null and the caller can inspect
                /// readHeader.
                /// </summary>
                public static ClassifyEngine Load(string fileName, object header, IWaitDialog iWaitDialog, out object readHeader)
                {
			var fileAccessHelper = new FileAccessHelper();
			object fileHeader = null;
			readHeader = null;
			ClassifyEngine retval = null;
			using (FileStream dataStream = fileAccessHelper.GetInputStream(fileName, ref fileHeader))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ClassifierBinder(typeof(ClassifyEngine).Assembly, header);
				readHeader = formatter.Deserialize(dataStream);
				if (readHeader.Equals(header))
				{
					try
					{
						if (iWaitDialog != null)
						{
							iWaitDialog.SetLabel("Loading classifier from " + Path.GetFileNameWithoutExtension(fileName) + " ...");
							iWaitDialog.Show();
							iWaitDialog.Refresh();
						}
						retval = (ClassifyEngine)formatter.Deserialize(dataStream);
					}
					finally
					{
						if (iWaitDialog != null)
							iWaitDialog.Hide();
					}
				}
			}
			return retval;
                }

                /// <summary>
                /// Writes only the engine, the layout the one-argument Load reads.
                /// </summary>
                public void Save(string fileName)
                {
			var fileAccessHelper = new FileAccessHelper();
			object version = FileAccessHelper.GetCurrentVersion(fileName);
			using (FileStream dataStream = fileAccessHelper.GetOutputStream(fileName, version))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(dataStream, this);
			}
                }

                /// <summary>
                /// Writes the header before the engine, the order the header-checking Load expects.
                /// </summary>
                public void Save(string fileName, object header)
                {
			var fileAccessHelper = new FileAccessHelper();
			object version = FileAccessHelper.GetCurrentVersion(fileName);
			using (FileStream dataStream = fileAccessHelper.GetOutputStream(fileName, version))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(dataStream, header);
				formatter.Serialize(dataStream, this);
			}
                }

                /// <summary>
                /// In-memory form without the file framing of FileAccessHelper; FromByte reads it
                /// back.
                /// </summary>
                public byte[] ToByte()
                {
			byte[] serializedClassifier = null;
			using (MemoryStream dataStream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(dataStream, this);
				serializedClassifier = dataStream.ToArray();
			}
			return serializedClassifier;
                }

                /// <summary>
                /// The parameter holds the bytes produced by ToByte, not an index; types are
                /// resolved through ClassifierBinder as in Load.
                /// </summary>
                public static ClassifyEngine FromByte(byte[] invertedIndex)
                {
			ClassifyEngine ClassifierEngine_ = null;
			using (MemoryStream dataStream = new MemoryStream(invertedIndex))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ClassifierBinder(typeof(ClassifyEngine).Assembly, null);
				ClassifierEngine_ = (ClassifyEngine)formatter.Deserialize(dataStream);
			}
			return ClassifierEngine_;
                }

	}
}
