using DrabeTix.Act.Core;
using DrabeTix.Art.Repository;
using DrabeTix.ImageClassification;
using System;
using System.IO;
using System.Threading;

namespace DrabeTix.Act.Engine
{
	/// <summary>
	/// Image Classifier (IC) determines the image class of an image.
	/// </summary>
	public class ImageClassification
	{
		private ImageClassifier classifier;
		private static Mutex mutex;

        /// <summary>
		/// Initializes a new instance of the <see cref="ImageClassification"/> class.
		/// </summary>
		public ImageClassification()
		{
			classifier = new ImageClassifier();
		}

		/// <summary>
		/// Gets a value that indicates whether the <see cref="ImageClassification" />
		/// is trained.
		/// </summary>
		/// <value><c>true</c> if trained; otherwise, <c>false</c>.</value>
		public bool Trained
        {
            get { return classifier.State == ImageClassifierState.ClassifierReady; }
        }

        /// <summary>
		/// Gets a value that indicates whether the <see cref="ImageClassification" />
        /// has no templates to analyze.
		/// </summary>
		/// <value><c>true</c> if there are no templates to analyze; otherwise, <c>false</c>.</value>
		public bool HasNoTemplates
		{
            get { return classifier.HasFolders && (classifier.TemplateCount == 0); }
		}

        /// <summary>
        /// Performs the training.
        /// </summary>
        /// <param name="parameters">Current parameters used to configure <see cref="ActEngine"/>.</param>
        public void Train(ParameterSerializer parameters)
        {
            // The named mutex is system-wide, so training is serialised across processes that
            // share this name. Each call replaces the static field without disposing the previous
            // instance.
            mutex = new Mutex(false, "ICTrainMutex");
            bool acquired = false;
            try
            {
                acquired = mutex.WaitOne();
                // The order matters: the image tree must exist before templates are built from it,
                // and the templates before the classifier is built.
                bool hasToTrain = HasToTrain(parameters);
                BuildImageTree(parameters, hasToTrain);
                BuildTemplates(parameters, hasToTrain);
                BuildClassifier(parameters);
            }
            finally
            {
                if (acquired)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Performs the classification on <paramref name="imagePath"/>
        /// It's also possible to configure <see cref="ParameterSerializer.ClassFilter" />
        /// using a string forwarded by <paramref name="filter"/>.
        /// E.g. filter = "B123" might return a result with class "B123.xy" but not "Y999.xy"
        /// </summary>
        /// <param name="imagePath">Path for image that should be classified.</param>
        /// <param name="filter">String for securement of a special class.</param>
        /// <returns><see cref="DocumentResult" /></returns>
        public DocumentResult Classify(string imagePath, string filter)
        {
            ImageClassificationResult icResult = classifier.Classify(imagePath, filter);
            DocumentResult documentResult = this.ConvertToDocumentResult(icResult);
            return documentResult;
        }

        /// <summary>
        /// Performs the leave-one-out classification on <paramref name="documentName"/>.
        /// It's also possible to configure <see cref="ParameterSerializer.ClassFilter" />
        /// using a string forwarded by <paramref name="filter"/>.
        /// E.g. filter = "B123" might return a result with class "B123.xy" but not "Y999.xy"
        /// </summary>
        /// <param name="documentName">Name of document.</param>
        /// <param name="category"><c>ImageClass</c> of document.</param>
        /// <param name="filter">String for securement of a special class.</param>
        /// <returns><see cref="DocumentResult" /></returns>
        public DocumentResult ClassifyLeaveOneOut(string documentName, string category, string filter)
        {
            ImageClassificationResult icResult = classifier.ClassifyLeaveOneOut(documentName, category, filter);
            DocumentResult documentResult = this.ConvertToDocumentResult(icResult);
            documentResult.DocumentName = documentName;
            documentResult.CategoryName = category;
            return documentResult;
        }        

        /// <summary>
        /// The first line of head.txt holds the repository modification count used at the last
        /// training. Retraining is needed whenever the current count differs, and -1 forces it when
        /// the file is absent.
        /// </summary>
        private bool HasToTrain(ParameterSerializer parameters)
		{
			string icDir = GetICDirectory(parameters.CacheFileName, "");
			string headFileName = Path.Combine(icDir, "head.txt");
			int originalModificationCount = -1;

			if (File.Exists(headFileName))
			{
				using (StreamReader reader = new StreamReader(headFileName))
				{
					// A head.txt file that is empty or not numeric throws here and aborts
					// training.
					originalModificationCount = int.Parse(reader.ReadLine());
				}
			}
			
			RepositoryAccess repAccess = new RepositoryAccess(parameters);
			int modificationCount = repAccess.GetModificationCount();

			bool hasToTrain = modificationCount != originalModificationCount;
			if (hasToTrain)
			{
				if (!Directory.Exists(icDir))
				{
					Directory.CreateDirectory(icDir);
				}

				// The new count is recorded before the rebuild itself; if a later step fails, the
				// next run will skip retraining even though the cache is incomplete.
				using (StreamWriter writer = new StreamWriter(headFileName))
				{
					writer.WriteLine(modificationCount);
				}
			}

			return hasToTrain;
        }

		private void BuildImageTree(ParameterSerializer parameters, bool hasToTrain)
		{
			string icDir = GetICDirectory(parameters.CacheFileName, "ImageTree");

			if (CleanedICDirectory(icDir, hasToTrain))
			{
				RepositoryAccess repAccess = new RepositoryAccess(parameters);
				var repDocuments = repAccess.Data.GetAllDocuments(true);
				if ((repDocuments != null) && (repDocuments.Length > 0))
				{
					foreach (DocumentV3 repDocument in repDocuments)
					{
						DocumentData docData = repAccess.GetDocumentData(repDocument.DocumentId);
						// Only page 0 of each document is used for image classification.
						var repImage = repAccess.Data.GetImage(repDocument.DocumentId, 0);

						// Each class gets one folder, and a document's image is saved as
						// <DocumentName>.tif inside it. Duplicate names within a class overwrite
						// each other.
						string classifyDir = Path.Combine(icDir, docData.ClassName);
						if (!Directory.Exists(classifyDir))
						{
							Directory.CreateDirectory(classifyDir);
						}

						// save image
						using (BinaryWriter writer = new BinaryWriter(File.Open(string.Format(@"{0}\{1}.tif", classifyDir, docData.DocumentName), FileMode.Create)))
						{
							writer.Write(repImage.Data);
						}
					}
				}
			}

			classifier.Initialize(icDir);
		}

		private void BuildTemplates(ParameterSerializer parameters, bool hasToTrain)
		{
            // The classifier is reset to the Initialized state so that templates are rebuilt on
            // top of the freshly initialised tree.
            classifier.ClearToState(ImageClassifierState.ImageTreeReady);
            string icDir = GetICDirectory(parameters.CacheFileName, "Templates");
			if (CleanedICDirectory(icDir, hasToTrain))
			{
				classifier.BuildTemplates(icDir);
			}
		}

		private void BuildClassifier(ParameterSerializer parameters)
		{
            classifier.ClearToState(ImageClassifierState.ImageTreeReady);
            string icDir = GetICDirectory(parameters.CacheFileName, "Templates");
			classifier.BuildClassifier(icDir);
        }

		private DocumentResult ConvertToDocumentResult(ImageClassificationResult icResult)
		{
			DocumentResult result = new DocumentResult();
            // Without hits, a default result is returned with the Classified and Correct flags
            // left unset.
            if (icResult.HasHits)
			{
				result.Classified = icResult.Ok;
				result.Correct = icResult.Correct;
				foreach (ImageClassificationHit hit in icResult.Hits)
				{
					ClassificationResult newHit = new ClassificationResult();
					newHit.CategoryName = hit.Category;
					newHit.Confidence = (float)hit.Confidence;
					result.ClassificationResults.Add(newHit);
				}
			}

			return result;
		}

        /// <summary>
        /// The directory is wiped and recreated when retraining is requested, when it is missing,
        /// or when it holds at most one entry; in those cases true is returned. Otherwise the
        /// existing cache is reused and false is returned.
        /// </summary>
        private static bool CleanedICDirectory(string icDir, bool hasToTrain)
        {
            // delete all tree files - but only if ...
            if (hasToTrain || !Directory.Exists(icDir) || (Directory.GetFileSystemEntries(icDir).Length <= 1))
            {
                if (Directory.Exists(icDir))
                {
                    Directory.Delete(icDir, true);
                }

                Directory.CreateDirectory(icDir);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// For a cache file at C:\x\cache.db, the result is C:\x\IC\cache, with any subDir added as
        /// a further folder.
        /// </summary>
        private static string GetICDirectory(string cachePath, string subDir)
        {
            if (string.IsNullOrEmpty(cachePath))
            {
                throw new ActException("PrepareICDirectory: CachePath not set!");
            }

            string path = Path.GetDirectoryName(cachePath);
            string name = Path.GetFileNameWithoutExtension(cachePath);

            if (string.IsNullOrEmpty(subDir))
            {
                return Path.Combine(path, "IC", name);
            }

            return Path.Combine(path, "IC", name, subDir);
        }
    }
}
