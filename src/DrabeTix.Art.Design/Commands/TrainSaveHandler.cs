/*
 * Trains the sample shown in the client from the current document and its page images, then
 * refreshes the candidate list. Run checks Available and calls Save with the current candidate and
 * the session of the candidate data source. Save picks one of two paths from the sitemap settings.
 * One is a self-learner pass over a separate pool built by CreateLearnPool, whose learned id
 * GetLearnedId reads back. The other trains an ArtDocument directly from the document's pool and
 * page images. Both paths record the resulting id on the candidate, and the direct path passes
 * that id back in on the next save.
 */
using System;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Art.Design;
using DrabeTix.Art.Design.Providers;
using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Design;
using DrabeTix.Data.Transformation;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Art.SelfLearner;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;
using BELRAVEL.Imaging;
using BELRAVEL.Xml;
using DrabeTix.Modules.Art;
using DrabeTix.Modules.Transformers;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Design;
using Document=DrabeTix.Data.Xml.Document;
using Exception=System.Exception;
using Source=DrabeTix.Data.Xml.Source;
// The document manager control is the sample list of the client (124's AllSamplesControl, left out),
// known to the train command by its interface.
using DocumentManagerControl = DrabeTix.ArtClient.Design.IDocumentManager;

namespace DrabeTix.Art.Design.Commands
{
    internal class TrainSaveHandler : SaveDocumentHandler
    {
        /// <summary>
        /// May be null; then Save skips the session reassignment at the end.
        /// </summary>
        private DocumentManagerControl manager;

        public TrainSaveHandler(DocumentManagerControl manager)
        {
            this.manager = manager;
        }
        public override void Run()
        {
            if (!Available)
                return;

            Save(DocumentDataSource, CandidateDataSource.CurrentCandidate, CandidateDataSource.Session, true);
        }

        public override void UpdateUI()
        {
        }

        public override bool Available
        {
            get
            {
                // The image count check matters because Save reads the first image binding without
                // checking the count itself.
                if (DocumentDataSource != null && 
                    CandidateDataSource != null &&
                    CandidateDataSource.CurrentCandidate != null && 
                    DocumentDataSource.ImageBindingSource.Count > 0)
                {
                    return !(DocumentDataSource is ISupportModified) || ((ISupportModified)DocumentDataSource).Modified;
                }
                return false;
            }
        }

        public void Save(IDocumentDataSource documentDataSource, CandidateBindingViewProxy candidate, ISession session, bool refresh)
        {
            // Listeners receive the candidate's training document, not the one passed in. Setting
            // Cancel leaves everything untouched, including the modified flag.
            ArtDocumentSavingEventData evdata = new ArtDocumentSavingEventData(candidate.DocumentDataSourceTraining.Document.Document, session.Schema, false);
            ArtClientEvents.Instance.FireArtDocumentDataSourceSavingEvent(this, evdata);
            if (evdata.Cancel)
                return;

            var imageBindingProxy = (ImageBindingProxy) documentDataSource.ImageBindingSource[0];
            // The source name is the image source id plus the extension of its URL, e.g. id 42
            // with URL scan.tif gives 42.tif.
            string sourceName = imageBindingProxy.ImageSource.Id + System.IO.Path.GetExtension(imageBindingProxy.ImageSource.Url);
            string documentName = documentDataSource.DocumentType;

            // if document not longer exists..
            if (!session.DataAccess.DocumentExists(candidate.TrainedArtDocumentId))
                candidate.TrainedArtDocumentId = -1;

            var settingsProvider = new SettingsProvider();
            ArtSelfLearnerSettings artSelfLearnerSettings = null;
            ArtTransformerSettings transformerSettings = null;
            string trainingModuleName = string.Empty;
            // Scans every sitemap component, so if several match, the last one of each type wins.
            // The training module name starts as the transformer component's name.
            foreach (IComponentDescriptor cd in session.Sitemap.Components)
            {
                if (cd.Src == typeof (ArtSelfLearner).FullName)
                {
                    artSelfLearnerSettings = (ArtSelfLearnerSettings)settingsProvider.GetComponentSettings(cd);
                }
                else if (cd.Src == typeof (ArtTransformer).FullName)
                {
                    transformerSettings = (ArtTransformerSettings) settingsProvider.GetComponentSettings(cd);
                    trainingModuleName = cd.Name;
                }
            }
            // A configured self learner overrides that name with its ArtModuleName. Without one,
            // default settings with MaxSampleCount 0 are handed to the learner.
            if (artSelfLearnerSettings!=null)
                trainingModuleName = artSelfLearnerSettings.ArtModuleName;
            else
            {
                artSelfLearnerSettings = new ArtSelfLearnerSettings();
                artSelfLearnerSettings.MaxSampleCount = 0;
            }

            // Without an ArtTransformer component in the sitemap transformerSettings stays null and
            // the sample is trained directly.
            if (transformerSettings != null && transformerSettings.TrainWithSelfLearner)
            {
                // The inserted event follows only when learning succeeds and yields a non-negative
                // id.
                ArtClientEvents.Instance.FireDocumentInsertingEvent(this, new DocumentInsertingEventData(session));
                DataPool dataPool = CreateLearnPool(documentDataSource.Document.Document, trainingModuleName);
                var learner = new DrabeTix.Art.Engine.Learner();
                learner.Configure(artSelfLearnerSettings, transformerSettings, session.Schema);
                DrabeTix.Art.Engine.DocumentData documentData =
                    new DrabeTix.Art.Engine.DocumentData(dataPool.RootNode.Documents[0], null);
                if (learner.TryLearnOneDocument(documentData))
                {
                    int id = GetLearnedId(documentData.Doc);
                    if (id >= 0)
                    {
                        candidate.TrainedArtDocumentId = id;
                        ArtClient.DocumentInfo documentInfo = new DocumentInfo(id, sourceName, documentName);
                        ArtClientEvents.Instance.FireDocumentInsertedEvent(this, new DocumentInsertedEventData(session, documentInfo));
                    }
                }
            }
            else
            {
                // Passes the stored id, which is -1 when there is no trained document yet, then
                // keeps the id the document reports after training.
                ArtDocument document = new ArtDocument(session, candidate.TrainedArtDocumentId, sourceName, documentName);
                BELRAVEL.Data.Xml.Document.IPages sp = documentDataSource.BELRAVELDocument.Pages;
                var lStuff = new System.Collections.Generic.List<BELRAVEL.Imaging.Image>(sp.Count);

                foreach (BELRAVEL.Data.Xml.Document.Page stuff in sp)
                {
                    lStuff.Add(new BELRAVEL.Imaging.Image(stuff.Image.Data.Data));
                }
                document.TrainFromDataPool(documentDataSource.Document.Document.OwnerDataPool, lStuff);
                candidate.TrainedArtDocumentId = document.DocumentId;
            }

            // Drops the art provider and resets every candidate's art result, so results from
            // before this training are cleared.
            if (refresh && CandidateDataSource != null)
            {
                CandidateDataSource.ArtProvider = null;
                foreach (CandidateBindingViewProxy cbp in CandidateDataSource.CandidateBindingSource)
                {
                    cbp.ResetArtResult();
                }
                if (manager != null)
                    manager.Session = manager.Session;
            }

            // This is done last, so a cancelled save or an exception leaves the document marked as
            // modified.
            if (documentDataSource is ISupportModified)
            {
                ISupportModified im = (ISupportModified) documentDataSource;
                im.Modified = false;
            }
        }

        /// <summary>
        /// Builds a standalone pool for the self learner. A root Learn annotation carries the
        /// module name, the document is imported into the pool, and fields that hold values are
        /// marked for learning. The document gets Learn=true only when at least one field was
        /// marked. An existing Learn annotation is never overwritten.
        /// </summary>
        public static DataPool CreateLearnPool(Document document, string artModuleName)
        {
            DataPool result = new DataPool();
            if (result.RootNode.Annotations["Learn"] == null)
                result.RootNode.Annotations.Add(new Annotation(result, "Learn", artModuleName));
            document = (Document) result.ImportNode(document);
            result.RootNode.Documents.Add(document);
            bool modified = false;
            foreach (IField subfield in document.Fields)
            {
                if (InsertLearnAnnotations(subfield))
                    modified = true;
            }
            if (modified && document.Annotations["Learn"] == null)
                document.Annotations.Add(new Annotation(result, "Learn", "true"));

            // learning is done only when data contains no variant data!
            foreach (SourceInstance si in result.RootNode.GetAllSourceInstances())
            {
                if (si is VariantSourceInstance)
                    si.MakeEmbedded();
            }
            return result;
        }

        /// <summary>
        /// A non-table field counts when its value is not empty. A table counts when any field in
        /// any of its rows counts, recursing into nested tables. Each counting field and table gets
        /// Learn=ART unless it already has a Learn annotation, and the return value says whether
        /// anything counted.
        /// </summary>
        private static bool InsertLearnAnnotations(IField field)
        {
            if (field is Table)
            {
                var table = (Table) field;
                bool result = false;
                foreach (IField r in table.Rows)
                {
                    foreach (IField subfield in r.Fields)
                    {
                        if(InsertLearnAnnotations(subfield))
                            result = true;
                    }
                }
                if (result && ((Field)table).Annotations["Learn"] == null)
                    table.Annotations.Add(new Annotation(field.OwnerDataPool, "Learn", "ART"));
                return result;
            }
            if (field.Value != String.Empty)
            {
                if (field.Annotations["Learn"] == null)
                    field.Annotations.Add(new Annotation(field.OwnerDataPool, "Learn", "ART"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the LearnResult annotation on whitespace and parses the second word when the
        /// first starts with Learned, e.g. "Learned 17" gives 17. It returns -1 when the annotation
        /// is missing, empty or in another form, and a non-numeric second word makes Int32.Parse
        /// throw.
        /// </summary>
        private int GetLearnedId(Document doc)
        {
            int id = -1;
            DataNode node = doc.Annotations["LearnResult"];
            if (node != null)
            {
                string v = node.Value;
                if (!String.IsNullOrEmpty(v))
                {
                    string[] vParts = v.Split();
                    if (vParts.Length > 1 && vParts[0].StartsWith("Learned"))
                    { 
                        id = Int32.Parse(vParts[1]);
                    }
                }
            }
            return id;
        }
    }
}
