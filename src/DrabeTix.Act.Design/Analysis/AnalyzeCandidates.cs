/*
 * Shows the classifier's analysis of candidate documents that were handed over as training
 * resources, keyed by their origin file names. The constructor copies the resources into a
 * dictionary, switches the map to candidate analysis and subscribes to engine events that mark the
 * map as modified. AnalyzeClassifier passes the collected documents to the engine's candidate
 * analysis, while AnalyzeClassifierWaitDialog classifies each text itself behind an optional wait
 * dialog. Documents later reported as trained or deleted leave the analysis and are remembered,
 * and EditorClosed offers to delete their origin files. Rows the user selects are copied into new
 * resources and passed on through SelectedDocumentsEvent.
 */
namespace DrabeTix.Act.Design.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Globalization;

    using DrabeTix.Act.Core;
    using DrabeTix.Act.Engine;
    using DrabeTix.Act.Design;
    using DrabeTix.Act.Design.Training;
    using DrabeTix.Act.Design.StartTraining;
    using DrabeTix.Data.Xml;
    using System.IO;
    using DrabeTix.Diagnostics.Tracing;

    public class AnalyzeCandidates : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Its DocumentResults list is edited directly by DocumentTrainedDeleted, outside
        /// ShowResults.
        /// </summary>
        private ClassificationMap classificationMap;
        private ActEngine engine;
        /// <summary>
        /// May be null; both uses in AnalyzeClassifierWaitDialog check for that.
        /// </summary>
        private IWaitDialog waitDialog;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Candidates still under analysis, keyed by origin file name; a duplicate origin name
        /// makes Dictionary.Add throw while it is being filled.
        /// </summary>
        private Dictionary<String, ActTrainDocumentResource> trainDocuments;
        /// <summary>
        /// Used as a set of origin paths waiting for deletion; the int value is always 0 and never
        /// read.
        /// </summary>
        private Dictionary<String, int> trainedDeletedOriginFileNames;
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(AnalyzeCandidates));

        public AnalyzeCandidates(ActEngine engine, bool administrationMode, ActTrainResources actTrainResources,
          IWaitDialog waitDialog)
        {
            InitializeComponent();
            this.waitDialog = waitDialog;
            SetActTrainResources(actTrainResources);
            classificationMap.AdministrationMode = administrationMode;
            // Must follow InitializeComponent, which sets this flag to false.
            classificationMap.AnalyzeCandidates = true;
            classificationMap.SelectedDocumentsEvent += classificationMap_SelectedDocuments;
            classificationMap.DemandRefresh += new EventHandler(classificationMap_DemandRefresh);
            this.engine = engine;
            classificationMap.Thresholds = engine.Parameters.Thresholds;
            engine.ParameterChanged += new EventHandler<ParameterEventArgs>(AnalyzeCandidates_ParameterChanged);
            engine.DataChanged += new EventHandler<DataChangedEventArgs>(AnalyzeCandidates_DataChanged);
        }

        /// <summary>
        /// Steps through the collection's selection cursor, starting at First and moving Next once
        /// per document, so the collection's selected document is moved as a side effect. Every
        /// entry must be an ActTrainDocumentResource or the cast throws.
        /// </summary>
        private void SetActTrainResources(ActTrainResources actTrainResources)
        {
            // build a dictionary of documents that have been added for training
            // and seem to be candidates
            trainDocuments = new Dictionary<string, ActTrainDocumentResource>();
            trainedDeletedOriginFileNames = new Dictionary<string, int>();

            actTrainResources.MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.First);
            for (int i = 0; i < actTrainResources.DocumentCount; i++)
            {
                ActTrainDocumentResource actTrainDocumentResource =
                    (ActTrainDocumentResource)actTrainResources.ActiveExistingDocument();
                trainDocuments.Add(actTrainDocumentResource.OriginFileName, actTrainDocumentResource);
                actTrainResources.MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Next);
            }
        }

        /// <summary>
        /// Each selected row name must still be a key of trainDocuments, otherwise the lookup
        /// throws. The copies belong to a new collection, and TrainedClass is set separately
        /// because the constructor does not take it.
        /// </summary>
        private void classificationMap_SelectedDocuments(object sender, SelectedDocumentsEventArgs e)
        {
            ActTrainResources actTrainResources = new ActTrainResources(engine);
            foreach (var item in e.SelectedDocumentNames)
            {
                ActTrainDocumentResource actTrainDocumentResource =
                    trainDocuments[item];
                ActTrainDocumentResource actTrainDocumentResourceNew =
                    new ActTrainDocumentResource(actTrainDocumentResource.FileName, 
                    actTrainDocumentResource.OriginFileName, 
                    actTrainDocumentResource.OcrQuality, 
                    actTrainResources);
                actTrainDocumentResourceNew.TrainedClass = actTrainDocumentResource.TrainedClass;
                actTrainResources.Add(actTrainDocumentResourceNew);
            }
            OnDocumentsSelected(this, new ResourcesEventArgs(actTrainResources));
        }

        public event EventHandler<ResourcesEventArgs> SelectedDocumentsEvent;

        protected virtual void OnDocumentsSelected(object sender, ResourcesEventArgs e)
        {
            if (SelectedDocumentsEvent != null)
                SelectedDocumentsEvent(this, e);
        }

        /// <summary>
        /// For each origin name reported as trained or deleted: remember it for later deletion
        /// (once, even if reported again), drop it from the analysis, and remove the first map row
        /// with that name. Example: names "a" and "b" where only "a" has a row remove that row and
        /// set the flag, and then both names go to RemoveTrainedDeletedOriginFilenames. When no row
        /// was removed the collection is not told anything.
        /// </summary>
        internal void DocumentTrainedDeleted(ActTrainResources actTrainResources)
        {
            bool removeTrainedDeleted = false;
            List<String> docNames = actTrainResources.GetTrainedDeletedOriginFilenames();
            foreach (String item in docNames)
            {
                // mark origin file for removal
                if (!trainedDeletedOriginFileNames.ContainsKey(item))
                {
                    trainedDeletedOriginFileNames.Add(item, 0);
                }
                // remove document from analysis
                if (trainDocuments.ContainsKey(item))
                {
                    trainDocuments.Remove(item);
                }
                // remove classification map row
                for (int i = 0; i < classificationMap.DocumentResults.Count; i++)
                {
                    if (classificationMap.DocumentResults[i].DocumentName == item)
                    {
                        classificationMap.DocumentResults.RemoveAt(i);
                        removeTrainedDeleted = true;
                        break;
                    }
                }
            }
            // remove docs from dictionary
            if (removeTrainedDeleted)
            {
                actTrainResources.RemoveTrainedDeletedOriginFilenames(docNames);
            }
        }

        /// <summary>
        /// Meant to run once the editor is closed, after DocumentTrainedDeleted has collected the
        /// names.
        /// </summary>
        public void EditorClosed()
        {
            RemoveOriginFiles();
        }

        /// <summary>
        /// The keys are copied into a list before the loop. The question defaults to No, and its
        /// count is formatted with the invariant culture, so 3 names read "3 candidates...". The
        /// set is cleared only after every delete succeeds; after an IOException the files already
        /// deleted stay gone but all names stay listed, so the next call asks again, and
        /// File.Delete does not fail for files that no longer exist. Exceptions other than
        /// IOException propagate.
        /// </summary>
        private void RemoveOriginFiles()
        {
            List<String> docNames = new List<String>(trainedDeletedOriginFileNames.Keys);
            if (docNames.Count > 0)
            {
                if (MessageBox.Show(String.Format(CultureInfo.InvariantCulture, "{0} candidates have been trained or deleted.\n"+
                    "Do you want to remove their origins, so that they won't be imported in the training in the future?", docNames.Count), "DrabeTix ACT Analyze Candidates",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    try
                    {
                        foreach (String item in docNames)
                        {
                            File.Delete(item);
                        }
                        trainedDeletedOriginFileNames = new Dictionary<string, int>();
                    }
                    catch (IOException e)
                    {
                        trace.WriteError("Couldn't remove origin files", e);
                        MessageBox.Show("Couldn't remove origin files: " + e.Message, 
                            "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// For every candidate, DisplayClass is reset and TrainedClass is read from the ClassName
        /// annotation of the first document under its data pool's root; a NullReferenceException
        /// anywhere in that chain leaves TrainedClass as it was. The results carry the content and
        /// origin name, go through the engine's candidate analysis and then replace the map's rows;
        /// with no candidates an empty list is shown.
        /// </summary>
        public void AnalyzeClassifier()
        {
            List<DocumentResult> analyzeResult = new List<DocumentResult>();
            foreach (var item in trainDocuments.Values)
            {
                DocumentResult documentResult = new DocumentResult();

                item.DisplayClass = "Not trained";
                try
                {
                    item.TrainedClass = ((DataNode)(((Field)(((Field)(((DataNode)(item.Value)).OwnerDataPool.RootNode)).Documents[0]))).
                        Annotations["ClassName"]).Value;
                }
                catch (NullReferenceException)
                {
                }
                documentResult.CategoryName = item.DisplayClass;
                documentResult.ClassificationInput = item.GetContent();
                documentResult.DocumentName = item.OriginFileName;
                analyzeResult.Add(documentResult);
            }
            engine.Analysis.RunCandidatesAnalysis(analyzeResult);
            classificationMap.ShowResults(analyzeResult);
        }

        /// <summary>
        /// The classifier is checked and initialized before the try block, so this happens before
        /// the wait dialog is shown and its failures skip the finally. Refresh lets the dialog
        /// paint before the loop blocks the UI thread. Each result comes from ClassifyText, so name
        /// and category are set afterwards, and SetCorrectAndClassifiedFlags runs after the
        /// category is in place. The finally block hides the dialog even when classification
        /// throws.
        /// </summary>
        public void AnalyzeClassifierWaitDialog()
        {
            engine.SetClassifierNeeded(true);
            if (!engine.EngineIsUpToDate())
            {
                engine.InitializeClassifier();
            }
            try
            {
                if (waitDialog != null)
                {
                    waitDialog.SetLabel("Analyzing candidates ...");
                    waitDialog.Show();
                    waitDialog.Refresh();
                }
                ClassifySettings classifySettings =
                    new ClassifySettings(false, "", "a", true);
                List<DocumentResult> analyzeResult = new List<DocumentResult>();
                foreach (var item in trainDocuments.Values)
                {
                    DocumentResult documentResult;

                    item.DisplayClass = "Not trained";
                    try
                    {
                        item.TrainedClass = ((DataNode)(((Field)(((Field)
                            (((DataNode)(item.Value)).OwnerDataPool.RootNode)).Documents[0]))).
                            Annotations["ClassName"]).Value;
                    }
                    catch (NullReferenceException)
                    {
                    }
                    documentResult =
                        engine.ClassifyText(item.GetContent(), classifySettings);
                    documentResult.DocumentName = item.OriginFileName;
                    documentResult.CategoryName = item.DisplayClass;
                    documentResult.SetCorrectAndClassifiedFlags();
                    analyzeResult.Add(documentResult);
                }
                classificationMap.ShowResults(analyzeResult);
            }
            finally
            {
                if (waitDialog != null)
                {
                    waitDialog.Hide();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the subscriptions the constructor added, so the engine no longer holds
                // this control.
                engine.ParameterChanged -= new EventHandler<ParameterEventArgs>(AnalyzeCandidates_ParameterChanged);
                engine.DataChanged -= new EventHandler<DataChangedEventArgs>(AnalyzeCandidates_DataChanged);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalyzeCandidates));
            this.classificationMap = new DrabeTix.Act.Design.Analysis.ClassificationMap();
            this.SuspendLayout();
            // 
            // classificationMap
            // 
            this.classificationMap.AnalyzeCandidates = false;
            this.classificationMap.BackColor = System.Drawing.SystemColors.Control;
            this.classificationMap.CreatedSince = new System.DateTime(2011, 11, 9, 17, 13, 46, 860);
            this.classificationMap.DataModified = false;
            resources.ApplyResources(this.classificationMap, "classificationMap");
            this.classificationMap.HideOptimize = false;
            this.classificationMap.Name = "classificationMap";
            this.classificationMap.Since = false;
            // 
            // AnalyzeCandidates
            // 
            this.Controls.Add(this.classificationMap);
            this.Name = "AnalyzeCandidates";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Unlike the analysis control, a class filter change is not handled here.
        /// </summary>
        private void AnalyzeCandidates_ParameterChanged(object sender, ParameterEventArgs e)
        {
            if (e.ClassifierComputed)
            {
                classificationMap.DataModified = true;
            }
            if (e.ThresholdsChanged)
            {
                classificationMap.thresholds_ThresholdsChangedEvent(sender, EventArgs.Empty);
            }
            if (e.ThresholdsResultSelected)
            {
                classificationMap.thresholds_SelectedClassEvent(sender, EventArgs.Empty);
            }
            classificationMap.SetPoorOcrQualityClassName(engine.Parameters.PoorOcrQualityClassName);
        }

        private void AnalyzeCandidates_DataChanged(object sender, DataChangedEventArgs e)
        {
            classificationMap.DataModified = true;
        }

        /// <summary>
        /// Reruns AnalyzeClassifier, not the wait-dialog variant; SQL errors are traced and shown,
        /// others propagate.
        /// </summary>
        private void classificationMap_DemandRefresh(object sender, EventArgs e)
        {
            try
            {
                AnalyzeClassifier();
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                string msg = "Could not update classifier.";
                trace.WriteError(msg, ex);
                MessageBox.Show
                (
                  msg +
                  " Reason:" + Environment.NewLine +
                  ex.Message,
                  "DrabeTix ACT",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error
                );
            }
        }


    }
}
