using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using DrabeTix.Act.Core;
using DrabeTix.Art.Repository;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Document handling engine with document management and Document Classification respectively Document Clustering features
    /// </summary>
    public class ActEngine
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ActEngine));
        private int insufficientFulltextCount = 0;
        private bool throwsSingleUserExceptions;

        private IndexHolder indexHolder = new IndexHolder();
        private Analysis analysis;
        private EngineClassTree engineClassTree; // May be null. engineClassTree == null is not the same as engineClassTree.Root == null.
        private ClassOverview classOverview;
        private RepositoryAccess repositoryAccess; // may be null. 

        private bool classifierNeeded = true;

        private IWaitDialog iWaitDialog;
        private IProgressDialog progressDialog;

        /// <summary>
        /// Notifies that the Engine's Parameters have been changed. Previous references to the ParameterSerializer have to be updated, to
        /// ensure that they are still valid
        /// </summary>
        public event EventHandler<ParameterEventArgs> ParameterChanged;

        /// <summary>
        ///  Notifies that the Document data changed in the engine. Other objects should update their Document Data to retain the consistence.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DataChanged;

        private DataChangedEventArgs dataChangedEventArgs = new DataChangedEventArgs();

        /// <summary>
        ///  Notifies that the folder of documents to train should be cleared. 
        /// </summary>
        public event EventHandler ClearMyDocumentsToTrainFolder;

        /// <summary>
        ///  Creates an ActEngine object.
        /// </summary>
        public ActEngine()
        {
            analysis = new Analysis(this);
            classOverview = new ClassOverview(this);

            // Single-user exception mode is off unless the diagnose setting is present; a value
            // other than "true" or "false" makes bool.Parse throw here.
            string dss = Configuration.DiagnoseSetting("SingleUserExceptions");
            if (dss != null)
            {
                throwsSingleUserExceptions = bool.Parse(dss);
            }
        }

        /// <summary>
        /// Creates an ActEngine object.
        /// </summary>
        /// <returns>created ActEngine object</returns>
        public static ActEngine CreateEngine()
        {
            return new ActEngine();
        }

        /// <summary>
        /// cleanup engine.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// This proterty gets a reference to the ACT Engine's Index Holder.
        /// This property must not be null, as the Act Engine's IndexHolder is
        /// needed every time.
        /// </summary>
        public IndexHolder IndexHolder
        {
            get {return indexHolder;}
        }

        /// <summary>
        /// This property gets a reference to the engine's class tree.
        /// May be null, if the tree hasn't been set yet.
        /// </summary>
        public EngineClassTree EngineClassTree => engineClassTree;

        /// <summary>
        /// This method sets the Schema 
        /// </summary>
        /// <param name="dataSchema">new Schema</param>
        public void SetDataSchema(DataSchema dataSchema)
        {
            // A null schema leaves the existing class tree in place.
            if (dataSchema == null)
            {
                return;
            }
            engineClassTree = new EngineClassTree(dataSchema, this);
        }

        /// <summary>
        /// This property gets a reference to the ACT Engine's Analysis object
        /// This property must not be null, as the accompanying Analysis object
        /// is needed every time.
        /// </summary>
        public Analysis Analysis
        {
            get {return analysis;}
        }

        /// <summary>
        /// This property gets a reference to the ACT Engine's ClassOverview object
        /// This property must not be null, as the accompanying ClassOverview object
        /// is needed every time.
        /// </summary>
        public ClassOverview ClassOverview
        {
            get {return classOverview;}
        }

        /// <summary>
        /// This property gets a reference to the ACT Engine's ParameterSerializer
        /// this is a convenience property for easier access
        /// </summary>
        public ParameterSerializer Parameters
        {
            get {return indexHolder.Parameters;}
        }

        internal IWaitDialog IWaitDialog
        {
            get {return iWaitDialog;}
        }

        internal IProgressDialog ProgressDialog
        {
            get {return progressDialog;}
        }

        /// <summary>
        /// returns the Number of Documents indexed in the Classification Index
        /// </summary>
        public int NoOfDocuments
        {
            get
            {
                return indexHolder.NoOfDocuments;
            }
        }

        /// <summary>
        /// Provides access to the underlying ACT core
        /// </summary>
        public ClassifyEngine ClassifyEngine
        {
            get { return indexHolder.ClassifyEngine; }
        }

        /// <summary>
        /// Initializes the ActEngine with new parameters. 
        /// </summary>
        /// <param name="sender">reference to parameter object which sent the event</param>
        /// <param name="parameterEventArgs">the parameterEventArgs that contain flags that tell what parts of the configuration tree changed.
        ///  This method will set the rest of their values correctly. ParameterEventArgs.SendingObject will usually be null - it is set by the event sender
        /// to tell the event reciever who the originator is.</param>
        public void SetParameters(object sender, ParameterEventArgs parameterEventArgs)
        {
            ParameterSerializer parameters = (ParameterSerializer) sender;

            bool needToInitialize = false;

            // A different serializer instance means every setting may differ, so all change flags
            // are raised and a full initialization is forced.
            if (parameters != Parameters)
            {
                // the ParameterSerializer has changed: all values are different
                parameterEventArgs.EngineParameterChanged = true;
                parameterEventArgs.ClassNamesChanged = true;
                parameterEventArgs.ThresholdsChanged = true;
                parameterEventArgs.ThresholdsResultSelected = true;
                parameterEventArgs.ClassTreeChanged = true;

                needToInitialize = true;
            }
            else if (Parameters == null ||
                Parameters.ComputerConnection.InstanceName != parameters.ComputerConnection.InstanceName
                || Parameters.ComputerConnection.DatabaseName != parameters.ComputerConnection.DatabaseName
                || Parameters.ComputerName != parameters.ComputerName
                || Parameters.RepositoryName != parameters.RepositoryName
                || Parameters.LoginUser != parameters.LoginUser
                || Parameters.LoginPassword != parameters.LoginPassword
                || Parameters.Tuned != parameters.Tuned)
            {
                // several cfg values have changed
                needToInitialize = true;
            }

            // Page limit, classifier mode and ignore pattern change how documents become training
            // text, so the index is restarted and must be rebuilt from scratch.
            if (Parameters == null ||
                Parameters.StopReadingAfterPage != parameters.StopReadingAfterPage ||
                Parameters.ClassifierMode != parameters.ClassifierMode ||
                Parameters.IgnoreRegularExpression != parameters.IgnoreRegularExpression)
            {
                ClassifyEngine.StartTraining();
                needToInitialize = true;
            }

            // Assigned only after the comparisons above, because those read the previous values
            // through Parameters.
            indexHolder.Parameters = parameters;
            if (parameters.TextTransformations != null)
            {
                // Setting any text transformations always forces reinitialization, whether or not
                // they differ from the current ones.
                List<string[]> trafos = new List<string[]>(parameters.TextTransformations);
                if (trafos != null)
                {
                    ClassifyEngine.SetParameter("textTransformations", trafos);
                }

                needToInitialize = true;
            }

            // The class tree root follows the parameters only once a schema has been set.
            if (engineClassTree != null
                && parameters.CurrentClassTreeRoot != engineClassTree.CurrentRoot)
            {
                engineClassTree.CurrentRoot = parameters.CurrentClassTreeRoot;
                parameterEventArgs.ClassTreeChanged = true;
            }

            // perform database logon & construct repository access

            repositoryAccess = new RepositoryAccess(parameters);

            // While classifierNeeded is off, parameter changes do not rebuild the classifier;
            // SetClassifierNeeded(true) catches up later if the index was never initialized.
            if (classifierNeeded && needToInitialize)
            {
                parameterEventArgs.ClassifierComputed = Initialize();
            }

            OnParameterChanged(parameterEventArgs);
        }

        /// <summary>
        /// (re)Initialize the engine.
        /// </summary>
        public void InitializeClassifier()
        {
            ParameterEventArgs parameterEventArgs = new ParameterEventArgs();

            parameterEventArgs.ClassifierComputed = Initialize();

            OnParameterChanged(parameterEventArgs);
        }

        /// <summary>
        /// Returns the current Text transformations, possibly retrieving the default list, if UseTextTransformations is false.
        /// </summary>
        /// <returns></returns>
        public List<string[]> GetTextTransformations()
        {
            List<string[]> textTransformations;

            // When custom transformations are off, the defaults are written back into the engine
            // so that later training uses the same list that is returned here.
            if (Parameters.UseTextTransformations)
            {
                textTransformations = (List<string[]>) ClassifyEngine.GetParameter("textTransformations");
            }
            else
            {
                textTransformations = (List<string[]>) ClassifyEngine.GetParameter("defaultTextTransformations");
                ClassifyEngine.SetParameter("textTransformations", textTransformations);
            }

            return textTransformations;
        }

        /// <summary>
        /// checks if the current state of the repository matches the status checked on last logon.
        /// </summary>
        /// <returns>true, if the engine is up to date, i.e. no modification took place.</returns>
        public bool EngineIsUpToDate()
        {
            // An uninitialized index has no header to compare, so it is reported as up to date.
            if (!indexHolder.ClassifierInitialized)
            {
                // no need to check if engine is not initialized.
                return true;
            }

            // Another client writing to the same repository raises its modification count or
            // changes the number of active documents; either mismatch means the cached index no
            // longer reflects the data.
            if (indexHolder.ActHeader.ModificationCount !=
                repositoryAccess.Data.GetModificationCount())
            {
                trace.WriteWarning("Another user is modifying the Repository. The modification count differs.");
                return false;
            }

            if (indexHolder.ActHeader.NoOfDocuments !=
                repositoryAccess.Data.GetAllIDsOfActiveDocuments().Length)
            {
                trace.WriteWarning("Another user is modifying the Repository. The document count differs.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set class classifierNeeded. Computing a classifier can be switched off
        /// to speed up certain operations (at cost of inconsistency).
        /// </summary>
        /// <param name="classifierNeeded"></param>
        public void SetClassifierNeeded(bool classifierNeeded)
        {
            this.classifierNeeded = classifierNeeded;			
            if( classifierNeeded && !indexHolder.ClassifierInitialized)
            {
                this.InitializeClassifier();
            }
        }

        /// <summary>
        /// This method inserts a new document into the document repository.
        /// </summary>
        /// <param name="doc">XML document data</param>
        /// <param name="className">name of the class to wich document should be added</param>
        /// <returns>the document ID of the Document that has been inserted</returns>
        public int InsertDocument(Document doc, string className)
        {
            return InsertDocument(doc,null,className);
        }
		

        public int InsertDocument(Document doc, int[] orientations, string className)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            if (className == null)
            {
                throw new ArgumentNullException("className");
            }

            ActDocument actDoc = TransformToActDocument(doc,orientations);
            // Pages from a Document are stored as text lines with confidences, the format
            // GetPageText reads as type 2.
            const int fulltextType = 2; // text lines with confidences

            int documentID = 0;
            try
            {
                documentID = InsertDocument(actDoc,fulltextType,className);
            }
            finally
            {
                // The ActDocument is closed even when the insert throws.
                actDoc.Close();
            }
            return documentID;
        }

        /// <summary>
        /// This method inserts a new document into the document repository.
        /// </summary>
        /// <param name="actDoc">to be inserted (not declared readonly for the single user tests)</param>
        /// <param name="fulltextType"></param>
        /// <param name="className">name of the class to wich document should be added</param>
        /// <returns>the document ID of the Document that has been inserted</returns>
        public int InsertDocument(ActDocument actDoc, int fulltextType, string className)
        {
            actDoc.Fill(fulltextType);
            CheckRepositoryAccess();
            DocumentV3 document = new DocumentV3();
            document.Name = actDoc.Name;
            document.State = "active";

            // The "s" pattern gives a sortable, culture-independent timestamp such as
            // 2000-01-02T03:04:05.
            const string datePattern = "s";
            document.CreationDate = DateTime.Now.ToString(datePattern,
                                                          CultureInfo.InvariantCulture);
            FieldV3_2 field = new FieldV3_2();
            field.Name = "Class"; field.RawValue = className; document.AddField(field);
            field = new FieldV3_2();
            field.Name = "Creator"; field.RawValue = Environment.UserName; document.AddField(field);
            field = new FieldV3_2();
            field.Name = "Modification"; field.RawValue = document.CreationDate; document.AddField(field);
            field = new FieldV3_2();
            field.Name = "Modifier"; field.RawValue = Environment.UserName; document.AddField(field);
            List<FulltextV3> fulltexts = new List<FulltextV3>();
            List<ImageV3> images = new List<ImageV3>();
            short fulltextIndex = 0;
            short imageIndex = 0;
            foreach (ActPage actPage in actDoc.Pages)
            {
                if (actPage.FulltextData != null)
                {
                    FulltextV3 fulltext = new FulltextV3();
                    fulltext.FulltextIndex = fulltextIndex;
                    fulltext.FulltextType = fulltextType;
                    fulltext.Data = actPage.FulltextData;
                    fulltexts.Add(fulltext);
                    ++fulltextIndex;
                }
                ImageV3 image = new ImageV3();
                image.ImageIndex = imageIndex;
                image.ImageType = "orientation_tif";
                image.Data = actPage.ImageData;
                images.Add(image);
                ++imageIndex;
            }

            // Pads the fulltext list with nulls so that both arrays have one entry per page. A
            // page without fulltext does not shift the indices of later pages in the images array,
            // but it does in the fulltexts array, since fulltextIndex only counts pages that had
            // text.
            while (images.Count > fulltexts.Count)
            {
                // add zerolength fulltexts to ensure same number of fulltexts and images
                // those empty fulltexts are not stored into the database.
                fulltexts.Add(null);
            }
			
            // The document is stored before the classifier is updated, so the new ID can serve as
            // the index document name. If the index rejects it with InvalidOperationException, the
            // stored row is deleted again. The header's modification count is then reread from the
            // repository, because the insert and delete have both changed it there.
            int docID = repositoryAccess.Data.PutDocument(document, images.ToArray(), fulltexts.ToArray());

            try
            {
                // if document has been added to classifier
                if (indexHolder.ClassifierInitialized)
                {
                    string documentName = docID.ToString(CultureInfo.InvariantCulture);
                    this.ClassifyEngine.AddDocument(className, documentName, GetContent(docID), false);
                    // The document count is taken from the classifier rather than incremented, so
                    // it stays right even when AddDocument did not add a new entry.
                    indexHolder.ActHeader.NoOfDocuments = this.ClassifyEngine.NoOfDocuments;
                    // Modification counts on the header are kept in step by hand with the
                    // repository's own counter: one step for an insert or delete, three for a
                    // change of class or state, matching the three field or state writes done per
                    // document. CheckConsistency compares the two and throws in single-user
                    // exception mode when they drift.
                    indexHolder.ActHeader.ModificationCount++;
                }
            }
            catch (InvalidOperationException e)
            {
                repositoryAccess.Data.DeleteDocument(docID);
                indexHolder.ActHeader.ModificationCount = this.GetModificationCount();
                throw new ActException(e.Message, e);
            }
			
            trace.WriteFine(string.Format(CultureInfo.InvariantCulture,
                                          "Inserted documentName [{0}], classname[{1}] -> documentID {2}",
                                          new object[] {actDoc.Name, className, docID}));
		
            CheckConsistency();
            this.dataChangedEventArgs.InsertedDocumentIDs.Add(docID);		
            return docID;
        }

        /// <summary>
        /// update a document class in the Data Base and in the training data
        /// </summary>
        /// <param name="sampleIDs"></param>
        /// <param name="newClassName"></param>
        public void UpdateDocuments(int[] sampleIDs, string newClassName)
        {
            if (sampleIDs == null)
            {
                throw new ArgumentNullException("sampleIDs");
            }
            if (newClassName == null)
            {
                throw new ArgumentNullException("newClassName");
            }
            if (newClassName.Length == 0)
            {
                throw new ArgumentOutOfRangeException("newClassName is empty");
            }
            CheckRepositoryAccess();
            const string datePattern = "s";
            string datum = DateTime.Now.ToString(datePattern,
                                                  CultureInfo.InvariantCulture);
            repositoryAccess.Data.ChangeFieldValue(sampleIDs,
                                                   "Class", newClassName);
            repositoryAccess.Data.ChangeFieldValue(sampleIDs,
                                                   "Modification", datum);
            repositoryAccess.Data.ChangeFieldValue(sampleIDs,
                                                   "Modifier", Environment.UserName);

            if (indexHolder.ClassifierInitialized)
            {
                foreach (int documentID in
                         sampleIDs)
                {
                    string documentName = documentID.ToString(CultureInfo.InvariantCulture);
                    // Only documents the index already holds are moved to the new class; for the
                    // others only the repository changes.
                    if ((bool) (this.ClassifyEngine.CreateReport("DocumentExists", documentName)))
                    {
                        this.ClassifyEngine.ModifyDocument(documentName, newClassName);
                    }
                    // Counts three modifications per ID, matching the three ChangeFieldValue
                    // calls, even when the document is not in the index.
                    indexHolder.ActHeader.ModificationCount += 3;
                }
            }
            this.dataChangedEventArgs.UpdatedDocumentIDs.AddRange(sampleIDs);
        }

        /// <summary>
        /// This method deactivates documents in the document repository.
        /// </summary>
        /// <param name="sampleIDs">The samples to be deactivated</param>
        public void DeactivateDocuments(int[] sampleIDs)
        {
            if (sampleIDs == null)
            {
                throw new ArgumentNullException("sampleIDs");
            }
            CheckRepositoryAccess();

            List<int> updatedSampleIDs = new List<int>();
            foreach (int docID in sampleIDs)
            {
                // Only documents whose state actually changes are collected, so that repeated IDs
                // or IDs that are already inactive do not alter the index or the header counts
                // twice.
                DocumentV3 document = repositoryAccess.Data.GetDocument(docID, true);
                if (document.State == "active")
                {
                    document.State = "inactive";
                    repositoryAccess.Data.PutDocument(document);
                    updatedSampleIDs.Add(docID);
                }
            }

            const string datePattern = "s";
            string datum = DateTime.Now.ToString(datePattern,
                                                  CultureInfo.InvariantCulture);
            int[] relevantIDs = updatedSampleIDs.ToArray();
            repositoryAccess.Data.ChangeFieldValue(relevantIDs, "Modification", datum);
            repositoryAccess.Data.ChangeFieldValue(relevantIDs, "Modifier", Environment.UserName);

            // if classifier exists, remove stuff from classifier.
            if (indexHolder.ClassifierInitialized)
            {
                foreach (int docID in updatedSampleIDs)
                {
                    string documentName = docID.ToString(CultureInfo.InvariantCulture);
                    this.ClassifyEngine.RemoveDocument(documentName);
                    indexHolder.ActHeader.ModificationCount += 3;
                    // Decremented per removed document instead of reread from the classifier,
                    // unlike in Delete.
                    indexHolder.ActHeader.NoOfDocuments--;
                }
            }

            this.dataChangedEventArgs.UpdatedDocumentIDs.AddRange(updatedSampleIDs);
        }

        /// <summary>
        /// This method activates documents in the document repository.
        /// </summary>
        /// <param name="sampleIDs">The samples to be activated</param>
        public void ActivateDocuments(int[] sampleIDs)
        {
            if (sampleIDs == null)
            {
                throw new ArgumentNullException("sampleIDs");
            }
            CheckRepositoryAccess();

            List<int> updatedSampleIDs = new List<int>();
            foreach (int docID in sampleIDs)
            {
                DocumentV3 document = repositoryAccess.Data.GetDocument(docID, true);
                if (document.State != "active")
                {
                    document.State = "active";
                    repositoryAccess.Data.PutDocument(document);
                    updatedSampleIDs.Add(docID);
                }
            }
            const string datePattern = "s";
            string datum = DateTime.Now.ToString(datePattern,
                                                  CultureInfo.InvariantCulture);
            int[] relevantIDs = updatedSampleIDs.ToArray();
            repositoryAccess.Data.ChangeFieldValue(relevantIDs, "Modification", datum);
            repositoryAccess.Data.ChangeFieldValue(relevantIDs, "Modifier", Environment.UserName);

            if (indexHolder.ClassifierInitialized)
            {
                foreach (int docID in updatedSampleIDs)
                {
                    ClassificationInput classificationInput = GetContent(docID);
                    // Reloaded after the state change so that the class comes from the stored
                    // fields; GetDocumentClassFromDocumentV3 may also migrate and rewrite the
                    // document here.
                    DocumentV3 document = repositoryAccess.Data.GetDocument(docID, true);
                    string docClass = GetDocumentClassFromDocumentV3(document);
                    string documentName = docID.ToString(CultureInfo.InvariantCulture);
                    // The class may be null when the document has neither a "Class" nor a
                    // "Classification" field.
                    ClassifyEngine.AddDocument(docClass, documentName, classificationInput, false);
                    indexHolder.ActHeader.ModificationCount += 3;
                    indexHolder.ActHeader.NoOfDocuments++;
                }
            }

            this.dataChangedEventArgs.UpdatedDocumentIDs.AddRange(updatedSampleIDs);
        }

        /// <summary>
        /// Complete the training. In case of modified documents, all model specific recomputations will be performed.
        /// </summary>
        public void FinishTraining()
        {
            FinishTraining(true);
        }

        /// <summary>
        /// get data for a given document
        /// </summary>
        /// <param name="documentID"></param>
        /// <returns>sample data for given identifier.</returns>
        public DocumentData GetDocumentData(int documentID)
        {
            // Missing documents or missing classes are only traced; the data is returned unchanged
            // and the caller must check for empty names.
            DocumentData ret = repositoryAccess.GetDocumentData(documentID);

            if (string.IsNullOrEmpty(ret.DocumentName))
            {
                trace.WriteError("Trying to query a not existing document " + documentID + ". No action.");
            }
            else if (string.IsNullOrEmpty(ret.ClassName))
            {
                // should only happen for broken documents, that ware inserted and stored in the DB, 
                // before the web application checked for a name.
                trace.WriteWarning("ClassificationField Class didn't exist in repository. Returning empty string.");
            }
            return ret;
        }

        /// <summary>
        /// Get fulltext (a list of strings) for a given document. 
        /// </summary>
        /// <param name="documentID">DocumentID</param>
        /// <returns>Fulltext</returns>
        public ClassificationInput GetContent(int documentID)
        {
            int fulltextCount = repositoryAccess.Data.GetFulltextCount(documentID);
            int imagesCount = repositoryAccess.Data.GetImageCount(documentID);
            int ignorePageIndex = indexHolder.Parameters.StopReadingAfterPage;
            // Counts a document as short of fulltext only when it has at least
            // StopReadingAfterPage images but fewer fulltexts. With StopReadingAfterPage 3, five
            // images and two fulltexts warn; two images and one fulltext do not.
            if (imagesCount >= ignorePageIndex && fulltextCount < ignorePageIndex)
            {
                trace.WriteWarning(string.Format(CultureInfo.InvariantCulture,
                                                 "Sample with DocumentID {0} contains only for {1} of {2} pages fulltexts. fulltexts for {3} pages required.",
                                                 documentID, fulltextCount, imagesCount, ignorePageIndex));
                ++insufficientFulltextCount;
            }
            StringBuilder documentContent = new StringBuilder();			
            int ocrQuality = 100;
            // Reads at most StopReadingAfterPage pages in their stored order. With a limit of 0 or
            // less the loop breaks at once and the content is empty with quality 100.
            for (int j = 0; j < fulltextCount; ++j)
            {
                if (j >= ignorePageIndex)
                {
                    break;
                }

                FulltextV3 fulltext = repositoryAccess.Data.GetFulltext(documentID, j);
                string page = GetPageText(fulltext.Data, fulltext.FulltextType, ref ocrQuality);
                documentContent.Append(page);
            }				
            return new ClassificationInput(documentContent.ToString(), ocrQuality);
        }

        public ClassificationInput GetContent(Document doc)
        {
            return ContentProvider.GetContentProvider().ContentFromFulltext(doc, Parameters.StopReadingAfterPage);
        }

        /// <summary>
        /// Get fulltext (a list of strings) for a given document. 
        /// </summary>
        /// <param name="actDoc">actDocument where fulltexts will not be cleared. ActPage fulltexts may be empty or incomplete.</param>
        /// <param name="fulltextType"></param>
        /// <returns>Fulltext</returns>

        public ClassificationInput GetContent(ActDocument actDoc, int fulltextType)
        {
            actDoc.Fill(fulltextType);
            StringBuilder documentContent = new StringBuilder();
            int ocrQuality = 100;
            for (int j = 0; j < actDoc.Pages.Count; ++j)
            {
                ActPage actPage = actDoc.Pages[j];
                if (j >= indexHolder.Parameters.StopReadingAfterPage)
                {
                    break;
                }

                string page = GetPageText(actPage.FulltextData, fulltextType, ref ocrQuality);
                documentContent.Append(page);
            }

            return new ClassificationInput(documentContent.ToString(), ocrQuality);
        }

        /// <summary>
        /// Save images of a document to disk
        /// </summary>
        /// <param name="documentIDs">document IDs</param>
        /// <param name="saveDir">root dir to save images, with repository structure</param>
        public void SaveImages(int[] documentIDs, string saveDir)
        {			
            foreach (int documentID in documentIDs)
            {
                // Only the first page's image is saved, as a file named by the ID padded to five
                // digits, such as 00042.tif. Write failures are traced and the loop moves on to
                // the next document.
                if (repositoryAccess.Data.DocumentExists(documentID))
                {
                    ImageV3 image = repositoryAccess.Data.GetImage(documentID, 0);
                    string fileName = Path.Combine(saveDir,
                                                   String.Format("{0}.tif", documentID.ToString("00000")));
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    try
                    {
                        using (BinaryWriter bwImage = new BinaryWriter(File.Open(fileName, FileMode.Create)))
                        {
                            bwImage.Write(image.Data);
                        }
                    }
                    catch (Exception e)
                    {
                        trace.WriteError("Exception in writing image from sample " + documentID, e);
                    }
                }
                else
                {
                    trace.WriteError("trying to save the image of a not existing document " + documentID + ". No action.");
                }
            }
        }

        /// <summary>
        /// Write cached classifier to file
        /// </summary>
        public void SaveClassifierToCacheFileIfDirty()
        {			
            // Without a complete connection description there is no repository to check the cache
            // against, so nothing is written.
            if (Parameters == null ||
                Parameters.RepositoryName == null ||
                String.IsNullOrEmpty(Parameters.ComputerName) ||
                Parameters.ComputerConnection.InstanceName == null ||
                String.IsNullOrEmpty(Parameters.ComputerConnection.DatabaseName))
            {
                return;
            }

            try
            {
                repositoryAccess.Data.TestConnection();
            }
            catch (SqlException)
            {
                trace.WriteError("No connection to repository established. " + Parameters.RepositoryName + " on " + Parameters.ComputerName + @"\" + Parameters.ComputerConnection.InstanceName + "#" + Parameters.ComputerConnection.DatabaseName);
                // An unreachable repository only skips the cache write and is not reported to the
                // caller.
                return; // Connection via TCP failed -> close failure is not dangerous                
            }

            int[] activeDocIDs = repositoryAccess.Data.GetAllIDsOfActiveDocuments();
            // Stores the modification count and active document count along with the index;
            // LoadClassifier compares them on the next start to decide whether the cache is still
            // valid.
            indexHolder.SaveClassifierToCacheFileIfDirty(GetModificationCount(),activeDocIDs.Length,iWaitDialog);
        }

        /// <summary>
        /// Delete a given document. If document doesn't exist no error occurs.
        /// </summary>
        /// <param name="documentIDs">to be deleted</param>
        /// <returns>number of documents not existing in repository (and in index)</returns>
        public int DeleteDocuments(int[] documentIDs)
        {
            if (documentIDs == null)
            {
                throw new ArgumentNullException("documentIDs");
            }

            DateTime start = DateTime.Now;
            CheckRepositoryAccess();
            int countErrors = 0;
            foreach (int docID in documentIDs)
            {
                if (!Delete(docID))
                {
                    ++countErrors;
                }
            }
            trace.WriteFine(string.Format("Deleting {0} documents takes {1} ms", documentIDs.Length, DateTime.Now.Subtract(start).TotalMilliseconds));

            return countErrors;
        }

        /// <summary>
        /// Clear the entire repository
        /// </summary>
        public void ClearRepository()
        {
            repositoryAccess.Data.ClearAllTables();
            if (indexHolder.ClassifierInitialized)
            {
                ParameterSerializer oldParams = Parameters;
                // Clearing the tables invalidates the index, so a fresh holder is set up and
                // parameters are applied again with the old serializer. Because this is now a
                // different instance from the new holder's parameters, SetParameters treats every
                // setting as changed and retrains on the empty repository.
                indexHolder = new IndexHolder();
                indexHolder.ActHeader = null;
                SetParameters(oldParams, new ParameterEventArgs());
            }
        }

        /// <summary> /// Set the WaitDialog used for Initialize / Loading  </summary>
        public void SetWaitDialog(IWaitDialog waitDialog)
        {
            iWaitDialog = waitDialog;
        }

        public void SetProgressDialog(IProgressDialog progressDialog)
        {
            this.progressDialog = progressDialog;
        }

        /// <summary>
        /// checks if a given documentID exists
        /// </summary>
        /// <param name="documentID"></param>
        public bool DocumentExists(int documentID)
        {
            return (repositoryAccess.DocumentExists(documentID));
        }

        /// <summary>
        /// returns the number of pages of a given document.
        /// </summary>
        /// <param name="documentID">id of document</param>
        /// <returns>number of pages</returns>
        public int GetPageCount(int documentID)
        {
            return (repositoryAccess.GetPageCount(documentID));
        }

        /// <summary>
        /// returns the modification count
        /// </summary>
        /// <returns>modification count</returns>
        public int GetModificationCount()
        {
            return (repositoryAccess.GetModificationCount());
        }

        /// <summary>
        /// get scanned image of a document as a bitmap.
        /// </summary>
        /// <param name="documentID">identifier of document</param>
        /// <param name="pageNumber">pageNumber of images. first page has pageNuber 0.</param>
        /// <returns>image in bitmap format</returns>
        public Source GetImage(int documentID, int pageNumber)
        {
            return repositoryAccess.GetImage(documentID, pageNumber);
        }

        /// <summary>
        /// get Repository Content as an object array.
        /// </summary>
        /// <returns>Binary array with the image</returns>
        public object[] GetRepositoryContent()
        {
            return repositoryAccess.GetRepositoryContent();
        }

        /// <summary>
        /// counts the number of documents  in the repository.
        /// </summary>
        /// <returns>size</returns>
        public int GetRepositorySize()
        {
            return (repositoryAccess.GetRepositoryContent().Length);
        }

        /// <summary>
        /// get statistic of class distribution for active documents in repository.
        /// </summary>
        /// <returns>hashtable with list of different class names, and number of documents associated.</returns>
        public Dictionary<string, int> GetClassStatistic()
        {
            return (repositoryAccess.GetClassStatistic());
        }

        /// <summary>
        /// get Document classes for active documents in repository.
        /// </summary>
        /// <returns>hashtable with list of document Id and its claassName.</returns>
        public Dictionary<int, string> GetDocumentClasses()
        {
            return (repositoryAccess.GetDocumentClasses());
        }

        /// <summary>
        /// Gets the number of different classes in the Repository
        /// </summary>
        /// <returns></returns>
        public int GetClassCount()
        {
            return (repositoryAccess.GetClassStatistic().Count);
        }

        /// <summary>
        ///  queries the DocIDs of all active Documents.
        /// </summary>
        /// <returns></returns>
        public int[] GetActiveDocuments()
        {
            return repositoryAccess.GetActiveDocuments();
        }

        /// <summary>
        /// Given classification input, get a classifier result. 
        /// This method will check that the text transformations in the ClassifyEngine match the settings' textTransformations.
        /// </summary>
        /// <param name="classificationInput"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public DocumentResult ClassifyText(ClassificationInput classificationInput, ClassifySettings settings)
        {
            return ClassifyEngine.ClassifyText(classificationInput, settings);
        }

        /// <summary>
        /// In a non-destructive way, check of leave-one-out classifier of a giveen document would return the correct category.
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="settings"></param>
        public DocumentResult ClassifyTextLeaveOneOut(string documentName, ClassifySettings settings)
        {
            return ClassifyEngine.ClassifyTextLeaveOneOut(documentName, settings);
        }

        public DocumentResult ClassifyImage(string imagePath, string filter)
        {
            return indexHolder.ClassifyImage(imagePath, filter);
        }

        public DocumentResult ClassifyImageLeaveOneOut(string documentName, string category)
        {
            return indexHolder.ClassifyImageLeaveOneOut(documentName, category);
        }

        protected virtual void OnParameterChanged(ParameterEventArgs parameterEventArgs)
        {
            if (ParameterChanged != null)
            {
                ParameterChanged(this, parameterEventArgs);
            }
        }

        protected virtual void OnDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged(this, dataChangedEventArgs);
            }
            // A fresh args object is created after each event, so every notification carries only
            // the IDs changed since the one before it.
            dataChangedEventArgs = new DataChangedEventArgs();
        }

        public void OnClearMyDocumentsToTrainFolder()
        {
            if (ClearMyDocumentsToTrainFolder != null)
            {
                ClearMyDocumentsToTrainFolder(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// perform the initialization of the Classifier core. Creates Index for document classification
        /// either by loading from cached file on disk or by classifing all documents of the actual
        /// document repository.
        /// </summary>
        /// <returns>
        /// true for successfull initialization of the engine, false otherwise
        /// </returns>
        private bool Initialize()
        {
            classifierNeeded = true;
            trace.WriteFine("Initialize with " + Parameters.RepositoryName + " on " + Parameters.ComputerName + @"\" + Parameters.ComputerConnection.InstanceName + "#" + Parameters.ComputerConnection.DatabaseName);
            if (!repositoryAccess.Data.TestConnection())
            {
                trace.WriteError("No connection to repository established. " + Parameters.RepositoryName + " on " + Parameters.ComputerName + @"\" +
                                 Parameters.ComputerConnection.InstanceName + "#" + Parameters.ComputerConnection.DatabaseName);
            }
		
            DateTime timestamp = DateTime.Now; // needed for progress-display
            int[] activeDocIDs = repositoryAccess.Data.GetAllIDsOfActiveDocuments();

            // Reuses the disk cache only when it matches the repository's current modification
            // count and active document count; otherwise every active document is retrained.
            if (!indexHolder.LoadClassifier(GetModificationCount(),activeDocIDs.Length,IWaitDialog))
            {
                trace.WriteFine("No classifier loaded from file " + Parameters.CacheFileName + " -> training");

                // create new Classifier and insert Profile vectors for each document
                try
                {
                    if (ProgressDialog != null)
                    {
                        ProgressDialog.Maximum = activeDocIDs.Length;
                        ProgressDialog.SetLabel("Computing classifier ...");
                        ProgressDialog.Show();
                        ProgressDialog.Refresh();
                    }

                    insufficientFulltextCount = 0;
                    this.ClassifyEngine.StartTraining();
                    string documentName;
                    int trainedDocCount = 0;
                    foreach (int docID in
                             activeDocIDs)
                    {
                        // Optimization: Inactive Documents wouldn't be added to the index anyway
                        // This way we can avoid a lot of unnecessary Fulltext-queries.
                        DocumentV3 document = repositoryAccess.Data.GetDocument(docID, true);
                        if (document.State != "active")
                        {
                            continue;
                        }

                        // The value is the class name, not the document's name. The category is
                        // added before the document so that the first document of a class creates
                        // it.
                        documentName = GetDocumentClassFromDocumentV3(document);
                        ClassificationInput classificationInput = GetContent(docID);
                        this.ClassifyEngine.AddCategory(documentName);
                        this.ClassifyEngine.AddDocument(documentName, docID.ToString(CultureInfo.InvariantCulture), classificationInput, false);
				
                        // update progress display
                        if (trainedDocCount % 10 == 0 && ProgressDialog != null)
                        {
                            ProgressDialog.Value = trainedDocCount;
                        }
                        ++trainedDocCount;
                    }
                    // Passes false because a rebuild from the repository changes no document data,
                    // so no DataChanged event is raised.
                    FinishTraining(false);

                    if (insufficientFulltextCount > 0 &&
                        indexHolder.Parameters.ClassificationType != ClassificationType.Image) // warning only required for FulltextClassification
                    {
                        string warning = string.Format(CultureInfo.InvariantCulture,
                                                        "{0} of {1} samples contain fulltext for less than {2} pages.",
                                                        insufficientFulltextCount, activeDocIDs.Length,
                                                        Parameters.StopReadingAfterPage);
                        trace.WriteWarning(warning);
                        // Recorded in the header so that the warning travels with the cached
                        // index.
                        indexHolder.ActHeader.WarningText = warning;
                    }

                    double milliseconds = DateTime.Now.Subtract(timestamp).TotalMilliseconds;
                    if (trainedDocCount < activeDocIDs.Length)
                    {
                        trace.WriteWarning("Only " + trainedDocCount + " of " + activeDocIDs.Length + " documents trained.");
                    }
                    else
                    {
                        trace.WriteFine(string.Format("{0} documents trained successfully in {1} s average {2} ms {3} TextTransformations hash {4}", trainedDocCount,
                                                      (milliseconds / 1000).ToString("0.00"),
                                                      trainedDocCount > 0 ? (milliseconds / trainedDocCount).ToString("0.00") : "0.0",
                                                      ((List<string[]>) ClassifyEngine.GetParameter("textTransformations")).Count,
                                                      ClassifyEngine.GetParameter("textTransformationsHash")));
                    }
                    // Set only after training completed without an exception; the finally block
                    // still hides the progress dialog if training fails.
                    indexHolder.ClassifierInitialized = true;
				
                }

                finally
                {
                    if (ProgressDialog != null)
                    {
                        ProgressDialog.Hide();
                    }
                }
			
                // write classifier to file
                SaveClassifierToCacheFileIfDirty();
            }
		
            // One is enough.
            var classifierAvailable = indexHolder.ClassifierInitialized;
            if (indexHolder.Parameters.ClassificationType != ClassificationType.Text)
                classifierAvailable |= indexHolder.InitializeImageClassification();

            return classifierAvailable;
        }

        /// <summary>
        /// Delete a given document. Do not call this method, if document had been deleted before. Use DeleteDocuments instead.
        /// </summary>
        /// <param name="documentID">id of sample to be deleted</param>
        /// <returns>true for success, false for failure</returns>
        private bool Delete(int documentID)
        {
            bool exists = repositoryAccess.Data.DocumentExists(documentID);
            if (exists)
            {
                // Deleting from the repository first and then from the index keeps the header
                // counts in step with the repository's counter, as in insert.
                repositoryAccess.Data.DeleteDocument(documentID);
                if (indexHolder.ClassifierInitialized)
                {
                    ClassifyEngine.RemoveDocument(documentID.ToString(CultureInfo.InvariantCulture));
                    indexHolder.ActHeader.NoOfDocuments = this.ClassifyEngine.NoOfDocuments;
                    indexHolder.ActHeader.ModificationCount++;
                }
                trace.WriteFine("Deleted document " + documentID);
            }
            else if (indexHolder.ClassifierInitialized) // allow deletion from index.
            {
                if ((bool) (this.ClassifyEngine.CreateReport("DocumentExists", documentID.ToString(CultureInfo.InvariantCulture))))
                {
                    this.ClassifyEngine.RemoveDocument(documentID.ToString(CultureInfo.InvariantCulture));
                    indexHolder.ActHeader.NoOfDocuments = this.ClassifyEngine.NoOfDocuments;
                    trace.WriteFine("Deleted document " + documentID + " from index only.");
                }
                else
                {
                    trace.WriteError("trying to delete not existing document " + documentID + ". No action.");
                }
            }
            else
            {
                trace.WriteError("trying to delete not existing document " + documentID + ". No action.");
            }
            // Every requested ID is reported as deleted, including those that did not exist, and
            // the return value tells the caller whether it was really in the repository.
            this.dataChangedEventArgs.DeletedDocumentIDs.Add(documentID);
            return exists; // user may want to ignore failure
        }

        /// <summary>
        /// Finish the training. Requires to run cross-validation for decision threshold computation if classifier is inductive,
        /// thus it may take upt to several seconds
        /// </summary>
        private void FinishTraining(bool dataModified)
        {
            // Passing true raises DataChanged, which hands out and resets the IDs gathered by the
            // insert, update, activate, deactivate and delete calls since the last event.
            this.ClassifyEngine.FinishTraining();
            if (dataModified)
            {
                OnDataChanged();
            }
            trace.WriteFine("Finished training.");
            CheckConsistency();
        }

        /// <summary>
        /// Tranform DrabeTix XML Document into an ActDocument.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="orientations"></param>
        /// <returns>ActDocument</returns>
        private ActDocument TransformToActDocument(Document doc, int[] orientations)
        {
			
            ActDocument actDocument = new ActDocument();
            IContentProvider contentProvider = ContentProvider.GetContentProvider();
            int i = 0;
            foreach (DataNode dataNode in doc.Sources)
            {
                if (dataNode is ImageSource)
                {
                    ActPage actPage = new ActPage();
                    ImageSource imageSource = (ImageSource) dataNode;
                    // The document takes the name of the first image page, or of that page's
                    // parent instance when there is one.
                    if (i == 0)
                    {
                        ImageSourceInstance sourceInstance = imageSource.Instance.ParentInstance as ImageSourceInstance;
                        if (sourceInstance != null)
                        {
                            actDocument.Name = sourceInstance.Id;
                        }
                        else
                        {
                            actDocument.Name = imageSource.Id;							
                        }
                    }
                    actPage.Source = new Source(new MemoryStream(imageSource.ReadBytes()));
                    if (orientations != null)
                    {
                        // orientations must have an entry for every image page when it is given; a
                        // shorter array throws IndexOutOfRangeException.
                        actPage.Source.Orientation = orientations[i];
                    }
                    // A page whose fulltext cannot be read is still added with its image and
                    // without text, so page and image indices stay aligned.
                    try
                    {
                        actPage.Fulltext = contentProvider.GetFulltextStream(imageSource);
                    }
                    catch (ActException e)
                    {
                        trace.WriteWarning(string.Format(CultureInfo.InvariantCulture, "Couldn't find fulltext for page {0} of document {1}, ACT error:", i, actDocument.Name), e);
                    }
                    catch (IOException e) // this might be a symlink which couldn't be opened.
                    {
                        trace.WriteWarning(string.Format(CultureInfo.InvariantCulture, "Couldn't find fulltext for page {0} of document {1}, IO error:", i, actDocument.Name), e);
                    }
                    catch (UnauthorizedAccessException e) // if permissions don't allow to open symlink?
                    {
                        trace.WriteWarning(string.Format(CultureInfo.InvariantCulture, "Couldn't find fulltext for page {0} of document {1}, Unauthorized access error:", i, actDocument.Name), e);
                    }
					
                    actDocument.Pages.Add(actPage);
                    ++i;
                }
            }
            return actDocument;
        }

        /// <summary>
        /// Extracs the text from page data, depending on the fulltext type of the page.
        /// Also gets Aggregated OCR-Quality in percent confidence (0..100).
        /// </summary>
        /// <param name="pageData">Fulltext bytes for page</param>
        /// <param name="fulltextType">fulltext type, see DocumentV3</param>
        /// <param name="ocrQuality">Aggregated OCR-Quality in percent confidence (0..100)</param>
        /// <returns></returns>
        private string GetPageText(byte[] pageData, int fulltextType, ref int ocrQuality)
        {
            string page = string.Empty;
            Encoding fulltextEncoding = new UTF8Encoding();

            // Any fulltext type other than 0 to 3 yields an empty page and leaves ocrQuality
            // unchanged.
            switch (fulltextType)
            {
                // word by word xml result
                case 0:
                    // Type 0 is OCR XML: each line's "value" text becomes one output line. A line
                    // node without a "value" child throws a NullReferenceException.
                    XmlDocument fulltext = new XmlDocument();
                    fulltext.Load(new MemoryStream(pageData));
                    XmlNodeList xmlLines = fulltext.SelectNodes("/drabetix/result/belravel/ocr/line");
                    StringBuilder sb = new StringBuilder();
                    foreach (XmlNode xmlLine in xmlLines)
                    {
                        sb.Append(xmlLine.SelectSingleNode("value").InnerText + Environment.NewLine);
                    }
                    page = sb.ToString();
                    break;

                // plain text
                case 1:
                    page = fulltextEncoding.GetString(pageData);
                    break;

                // striped text with tabs containing ocr confidences in [#]# decimal format in percent confidence
                case 2:
                    // Fulltext type 2 carries the page's OCR confidence in its first byte and the
                    // text after it; an empty byte array would throw here. Each type-2 page
                    // overwrites ocrQuality, so the value returned for a document is that of the
                    // last type-2 page read, not an aggregate.
                    ocrQuality = pageData[0];
                    // skip first conf tag
                    page = fulltextEncoding.GetString(pageData, 1, pageData.Length - 1);
                    break;

                // multiline text string, without confidences
                case 3:
                    page = fulltextEncoding.GetString(pageData, 0, pageData.Length);
                    break;
            }
            return page;
        }

        /// <summary>
        /// compares the modification count and the number of documents of the cached model
        /// with the values of database.
        /// </summary>
        private void CheckConsistency()
        {
            if (!indexHolder.ClassifierInitialized) // this check doesn't make sense unless classifier exists.
            {
                return;
            }

            int numActive = repositoryAccess.Data.GetAllIDsOfActiveDocuments().Length;
            int modificationCount = GetModificationCount();

            // The counts are checked only in single-user exception mode, where any drift means
            // this engine's own bookkeeping is wrong; with several users, differences are expected
            // and are detected by EngineIsUpToDate.
            if (throwsSingleUserExceptions)
            {
                if (indexHolder.ActHeader.NoOfDocuments != numActive)
                {
                    throw new ActException(
                        string.Format(CultureInfo.InvariantCulture, "No of Documents differ: actHeader.NoOfDocuments  {0} != numActive {1}",
                                      indexHolder.ActHeader.NoOfDocuments, numActive));
                }
			
                if (indexHolder.ActHeader.ModificationCount != modificationCount)
                {
                    throw new ActException(
                        string.Format(CultureInfo.InvariantCulture, "ModificationCount differs: actHeader.ModificationCount  {0} != modificationCount() {1}",
                                      indexHolder.ActHeader.ModificationCount, modificationCount));
                }
            }
        }

        /// <summary>
        /// get class from document.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private string GetDocumentClassFromDocumentV3(DocumentV3 document)
        {
            string documentName = null;
            foreach (FieldV3_2 field in document.Fields)
            {
                if (field.Name == "Class")
                {
                    documentName = field.RawValue;
                    break;
                }
            }
            // The "Class" field is preferred. Documents that have only a "Classification" field
            // are migrated: all their fields are replaced by a single "Class" field and the
            // document is written back. This drops other fields such as Creator and Modifier.
            if (documentName == null)
            {
                trace.WriteWarning("Document with Id " + document.Name + " has no Class set. It won't be trained.");
                foreach (FieldV3_2 field in document.Fields)
                {
                    if (field.Name == "Classification")
                    {
                        documentName = field.RawValue;
                        break;
                    }
                }

                if (documentName == null )
                {
                    trace.WriteWarning("Document with Id " + document.Name + " has no Classification Value set. It won't be trained.");
                }
                else
                {
                    trace.WriteWarning("Migrating Document with Id " + document.Name);
                    // migration for old style documents.
                    document.Fields.Clear();
                    FieldV3_2 field = new FieldV3_2();
                    field.Name = "Class";
                    field.RawValue = documentName;
                    document.AddField(field);
                    repositoryAccess.Data.PutDocument(document);
                }
            }
            return documentName;
        }

        /// <summary>
        /// Checks if RepositoryAccess is initialized correctly.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">if repositoryAccess is not initialized.</exception>
        private void CheckRepositoryAccess()
        {
            if (repositoryAccess == null)
            {
                throw new ArgumentOutOfRangeException("Engine is not initialized.");
            }
            // Every write path goes through this check, so a read-only repository fails before
            // anything is changed.
            if (repositoryAccess.Data.GetReadOnly())
            {
                throw new RepositoryIsReadOnlyException();
            }
        }

        /// <summary>
        /// Provides access to the underlying DataAccess (this enables queries that dont fit the Act.Engine API)
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">if repositoryAccess is not initialized.</exception>
        internal IDataAccessV3_3 GetIDataAccess()
        {
            if (repositoryAccess == null)
            {
                throw new ArgumentOutOfRangeException("Engine is not initialized.");
            }
            return repositoryAccess.Data;
        }
    }
}
