/*
 * Classifies the documents of a data pool, writes the result into a configured field and may
 * rename each document after it. Configure must run first, either directly or through the settings
 * constructor, because Settings and Transform both read the index holder that Configure stores.
 * Transform walks the root's child documents. TransformDocument recurses into children first, may
 * write a training copy, then creates the result field, classifies by text or by image and applies
 * the SetDocumentType rule. Messages pile up in monitorMessage, which each Transform call resets.
 */
using System;
using System.Globalization;
using System.IO;
using DrabeTix.Act.Core;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Drawing;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Represents the static interface to start engine interactive.
    /// </summary>
    public class ActTransformerEngine : IActTransformerEngine
    {
        /// <summary>
        /// One tracer shared by all instances of the class.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ActTransformerEngine));

        /// <summary>
        /// Created in both constructors; Dispose only drops the reference.
        /// </summary>
        private ActEngine engine;

        private IndexHolder indexHolder;

        /// <summary>
        /// Counts the documents that got past every skip check during the current Transform call;
        /// zero triggers the warning at its end.
        /// </summary>
        private int documentsToProcess;

        /// <summary>
        /// Built up by OnWriteMonitorMessage; texts from successive documents are joined with no
        /// separator between them.
        /// </summary>
        private string monitorMessage = string.Empty;

        public ActTransformerEngine()
        {
            engine = ActEngine.CreateEngine();
        }

        public ActTransformerEngine(ParameterSerializer settings)
        {
            engine = ActEngine.CreateEngine();
            // Configures at construction, so this instance can call Transform right away.
            this.Configure(settings);
        }

        public ParameterSerializer Settings
        {
            get
            {
                // Throws a NullReferenceException if Configure has not run yet, because
                // indexHolder is still null.
                return indexHolder.Parameters;
            }
        }

        public string MonitorMessage
        {
            get
            {
                return monitorMessage;
            }
        }

        public void Configure(ParameterSerializer settings)
        {
            engine.SetParameters(settings, new ParameterEventArgs());

            // The holder is read only after SetParameters has applied the settings.
            indexHolder = engine.IndexHolder;
        }

        public void Transform(DataPool pool)
        {
            if (!this.indexHolder.ClassifierInitialized)
            {
                throw new ClassifierNotInitializedException();
            }

            // Runs after the initialization check, so a holder that was never initialized fails
            // before any reload is tried.
            indexHolder.ReloadClassifierFromCacheIfModified();

            // Both are per-call state, so results from an earlier Transform do not leak into this
            // one.
            documentsToProcess = 0;
            monitorMessage = string.Empty;

            // A root with no child documents gets one "Unknown" child holding its image sources.
            // If the root has no sources either, nothing is added, the loop below does nothing and
            // the warning fires.
            if (pool.RootNode.Documents.Count == 0)
            {
                CreateOneSubDocument(pool.RootNode);
            }

            // The root itself is never classified, only its children and, through recursion, their
            // descendants.
            for (int i = 0; i < pool.RootNode.Documents.Count; i++)
            {
                Document doc = pool.RootNode.Documents[i];
                TransformDocument(doc);
            }

            if (documentsToProcess == 0)
            {
                trace.WriteWarning(string.Format("No documents for processing by ACT Modul: '{0}'", this.Settings.ModuleName));
            }
        }

        /// <summary>
        /// Releases the engine.
        /// </summary>
        public void Dispose()
        {
            if (this.engine != null)
            {
                this.engine = null;
            }
        }

        /// <summary>
        /// Take care about the recursive transformation of the pages.
        /// </summary>
        /// <param name="doc">Document to process</param>
        private void TransformDocument(Document doc)
        {
            // handle documents recursively
            DataPool pool = doc.OwnerDataPool;
            // Children are handled before their parent, so for root > A > B the order is B, then
            // A.
            for (int i = 0; i < doc.Documents.Count; i++)
            {
                Document c = doc.Documents[i];
                TransformDocument(c);
            }

            // if classify unknowns only but not unknown return
            if (this.Settings.ClassifyUnknownsOnly && doc.Name != "Unknown")
            {
                OnWriteMonitorMessage("Skipped.");
                trace.WriteFine(string.Format(CultureInfo.InvariantCulture, "Found Unknown and ClassifyUnknownsOnly not set. No classification by ACT required.", Settings.ResultField));
                return;
            }

            // Runs before the result-field check, so a training copy is written even for a
            // document that is skipped below because it was already classified.
            CreateTrainableCopy(doc);

            // If the result field already exists, the document is treated as classified and left
            // unchanged. Otherwise a new empty field is added and filled in by ClassifyDocument.
            Field newFld = (Field)doc.Fields[this.Settings.ResultField];
            if (newFld == null)
            {
                newFld = new Field(pool, this.Settings.ResultField);
                doc.Fields.Add(newFld);
            }
            else
            {
                OnWriteMonitorMessage("Skipped.");
                trace.WriteFine(string.Format(CultureInfo.InvariantCulture, "Field {0} already exists. No classification by ACT required.", Settings.ResultField));
                return;
            }

            // Stays empty when no filter field is configured or the document lacks that field.
            string filter = "";

            if (!string.IsNullOrEmpty(this.Settings.ClassFilterField))
            {
                Field filterField = (Field)doc.Fields[this.Settings.ClassFilterField];
                if (filterField != null)
                {
                    filter = filterField.Value;
                }
                trace.WriteFine("using classificationfilter " + filter);
            }

            // Counted only here, after both skip checks have passed.
            ++documentsToProcess;

            ClassifyDocument(doc, newFld, filter);

            // Kept so that a rename can be reported after the switch.
            string oldDocName = doc.Name;

            // ActSucceeded needs the field state to be Correct, meaning the thresholds did not
            // reject it. FoundUnknown needs only the name "Unknown". Always also renames when
            // classification produced "Unknown". Never leaves the name alone.
            switch (this.Settings.SetDocumentType)
            {
                case SetDocumentType.FoundUnknown:
                    if (doc.Name == "Unknown")
                    {
                        this.Rename(doc, newFld);
                    }
                    break;
                case SetDocumentType.ActSucceeded:
                    if (newFld.State == DataState.Correct)
                    {
                        this.Rename(doc, newFld);
                    }
                    break;
                case SetDocumentType.Always:
                    this.Rename(doc, newFld);
                    break;
                case SetDocumentType.FoundUnknownAndActSucceeded:
                    if (newFld.State == DataState.Correct && doc.Name == "Unknown")
                    {
                        this.Rename(doc, newFld);
                    }
                    break;
                case SetDocumentType.Never:
                    break;
            }

            string monitorMessage;
            string traceMessage;

            // ClassifyDocument writes "Unknown" when there are no results, so this text appears
            // only when the top category name itself is empty.
            if (string.IsNullOrEmpty(newFld.Value))
            {
                traceMessage = monitorMessage = "Not classified.";
            }
            else
            {
                // Confidence is the percentage from ClassifyDocument, for example 87 for a raw
                // 0.874.
                traceMessage = string.Format(CultureInfo.InvariantCulture, "Classified to {0}, Confidence {1}, State {2} ", newFld.Value, newFld.Confidence, newFld.State);
                monitorMessage = string.Format(CultureInfo.InvariantCulture, "Result {0}\nConfidence {1}", newFld.Value, newFld.Confidence);

            }

            // True only when one of the Rename calls above actually changed the name.
            if (oldDocName != doc.Name)
            {
                monitorMessage += Environment.NewLine + "DocType changed";
            }

            OnWriteMonitorMessage(monitorMessage);
            trace.WriteFine(traceMessage);
        }

        /// <summary>
        /// Resets the field, classifies the document and fills in the field's value, state,
        /// confidence and alternatives.
        /// </summary>
        private void ClassifyDocument(Document doc, Field fld, string classificationFilter)
        {
            fld.Alternatives.Clear();
            fld.Value = "";
            fld.Confidence = 0;

            string ignoreTrainDocument = null;
            // The first root annotation keyed "IgnoreTrainDocument" decides the mode. When it is
            // present, text classification goes through the leave-one-out call, using that value
            // instead of the document's content.
            foreach (Annotation o in fld.OwnerDataPool.RootNode.Annotations)
            {
                if (o.Key == "IgnoreTrainDocument")
                {
                    ignoreTrainDocument = o.Value;
                    break;
                }
            }

            ClassifySettings classifySettings = new ClassifySettings();
            classifySettings.Filter = classificationFilter;
            DocumentResult result = Classify(doc, classifySettings, ignoreTrainDocument);

            // Any threshold result other than Reject keeps Correct. Reject turns into Modified,
            // and without thresholds the state is always Correct.
            DataState state = DataState.Correct;

            if (Settings.Thresholds != null && Settings.Thresholds.GetDocumentState(result) == State.Reject)
            {
                state = DataState.Modified;
            }

            // Results are taken in their given order: the first sets the field's own value, and
            // every later one becomes an alternative with the same state. Confidence is truncated
            // to a whole percent, so 0.874 gives 87.
            if (result.ResultCount > 0)
            {
                int i = 0;
                foreach (ClassificationResult res in result.ClassificationResults)
                {
                    if (i == 0)
                    {
                        fld.Value = res.CategoryName;
                        fld.State = state;
                        fld.Confidence = (int)(res.Confidence * 100);
                    }
                    else
                    {
                        Field alternative = new Field(fld.OwnerDataPool, this.Settings.ResultField,res.CategoryName);
                        alternative.Confidence = (int)(res.Confidence * 100);
                        alternative.State = state;
                        fld.Alternatives.Add(alternative);
                    }
                    ++i;
                }
            }
            else
            {
                // No results gives the literal value "Unknown" at confidence 0, which
                // SetDocumentType.Always would then use as the new name.
                fld.Value = "Unknown";
                fld.Confidence = 0;
                fld.State = state;
            }

            // Added on every call, marking the field as produced by ACT.
            fld.Annotations.Add(new Annotation(fld.OwnerDataPool, "origin", "ACT"));
        }

        private DocumentResult Classify(Document doc, ClassifySettings classifySettings, string ignoreTrainDocument)
        {
            DocumentResult result = new DocumentResult();
            // Any other type, such as Vote, returns an empty result, which ClassifyDocument
            // turns into "Unknown".
            switch (Settings.ClassificationType)
            {
                case ClassificationType.Text:
                    result = this.ClassifyViaContent(doc, classifySettings, ignoreTrainDocument);
                    break;
                case ClassificationType.Image:
                    result = this.ClassifyViaImage(doc, classifySettings);
                    break;
            }
            return result;
        }

        private DocumentResult ClassifyViaContent(Document doc, ClassifySettings classifySettings, string ignoreTrainDocument)
        {
            // Text comes from the document's fulltext, limited by the StopReadingAfterPage
            // setting.
            ClassificationInput content = ContentProvider.GetContentProvider().ContentFromFulltext(doc, this.Settings.StopReadingAfterPage);

            // Empty content is only traced; classification still goes ahead with it.
            if (content.Content == null || string.IsNullOrEmpty(content.Content))
            {
                trace.WriteFine(doc.Name + " content is empty");
            }

            // This local shadows the engine field; classification uses the holder's
            // ClassifyEngine.
            ClassifyEngine engine = indexHolder.ClassifyEngine;
            DocumentResult result;

            // Leave-one-out mode passes the name of the ignored training document and does not
            // pass the extracted content.
            if (ignoreTrainDocument == null)
            {
                result = engine.ClassifyText(content, classifySettings);
            }
            else
            {
                trace.WriteFine("Ignoring document " + ignoreTrainDocument);
                result = engine.ClassifyTextLeaveOneOut(ignoreTrainDocument, classifySettings);
            }

            return result;
        }

        private DocumentResult ClassifyViaImage(Document doc, ClassifySettings classifySettings)
        {
            // Only the document's first image source is used; later images are ignored.
            string imagePath = "";
            foreach (Data.Xml.Source source in doc.Sources)
            {
                if (source is ImageSource)
                {
                    imagePath = source.Url;
                    break;
                }
            }

            // With no image source, an empty result comes back, and ClassifyDocument turns it into
            // "Unknown".
            if (imagePath.Length > 0)
            {
                return indexHolder.ClassifyImage(imagePath, classifySettings.Filter);
            }

            return new DocumentResult();
        }

        private void CreateTrainableCopy(Document doc)
        {
            // Acts only when the root's "ACTModuleName" annotation equals this module's name. In
            // that case the root must also carry a "TempTrainingFolder" annotation, whose value is
            // dereferenced without a check.
            if (doc.OwnerDataPool.RootNode.Annotations["ACTModuleName"] != null &&
                doc.OwnerDataPool.RootNode.Annotations["ACTModuleName"].Value == Settings.ModuleName)
            {
                // A new GUID subfolder per call keeps each training copy apart from the others.
                string folder = System.IO.Path.Combine(doc.OwnerDataPool.RootNode.Annotations["TempTrainingFolder"].Value, Guid.NewGuid().ToString());
                System.IO.Directory.CreateDirectory(folder);

                DataPool pool = doc.OwnerDataPool;

                // The root normally has children at this point, because Transform creates an
                // "Unknown" child when there were none.
                if (pool.RootNode.Documents.Count > 0)
                {
                    int imgCnt = 0;
                    foreach (Data.Xml.Source source in doc.Sources)
                    {
                        if (source is ImageSource)
                        {
                            ++imgCnt;
                        }
                    }
                    // A document with no image sources gets no training copy.
                    if (imgCnt == 0)
                    {
                        return;
                    }
                    // The root's annotations are copied onto the document before it is exported,
                    // so the saved copy carries them.
                    CloneRootAttributes(pool.RootNode, doc);

                    string cacheFolder = "";
                    var src1 = GetFirstImageSource(doc);
                    if (src1 != null)
                    {
                        // The training files are taken from the folder of the first image.
                        cacheFolder = Path.GetDirectoryName(src1.Url);
                    }
                    else
                    {
                        trace.WriteError("Document does not contain ImageSources.");
                    }

                    string newDataFile = CopyToTrainFolder(doc, cacheFolder, folder);
                    // The root keeps one "ACTTrainingDocuments" annotation that collects the paths
                    // of all saved copies.
                    Annotation ann = doc.OwnerDataPool.RootNode.Annotations["ACTTrainingDocuments"];
                    if (ann == null)
                    {
                        ann = new Annotation(doc.OwnerDataPool, "ACTTrainingDocuments", "");
                        doc.OwnerDataPool.RootNode.Annotations.Add(ann);
                    }
                    // The attribute name comes from the current attribute count: with two
                    // attributes already present, the new path is stored as "_2".
                    ann.SetAttribute("_" + ann.Attributes.Length.ToString(CultureInfo.InvariantCulture), newDataFile);
                }
            }
        }

        private static void CloneRootAttributes(Document root, Document doc)
        {
            foreach (Annotation n in root.Annotations)
            {
                if (n.Name != "ACTTrainingDocuments" && n.Name != "TempTrainingFolder")
                {
                    Annotation newann = new Annotation(root.OwnerDataPool, n.Key, n.Value);
                    doc.Annotations.Add(newann);
                }
            }
        }

        /// <summary>
        /// Copies the necessary source data (the cached images) to the train folder. Also creates a subfolder to split pages for training.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="cachefolder"></param>
        /// <param name="trainfolder"></param>
        /// <returns>Full path to the new data file.</returns>
        private static string CopyToTrainFolder(Document doc, string cachefolder, string trainfolder)
        {
            // Any IOException while creating a folder is rethrown as an ActException that keeps
            // the original as its inner exception.
            if (!Directory.Exists(trainfolder))
            {
                try
                {
                    Directory.CreateDirectory(trainfolder);
                }
                catch (IOException e)
                {
                    throw new ActException("Cannot create trainfolder.", e);
                }
            }

            var splittedFolder = System.IO.Path.Combine(trainfolder, "splitted");
            if (!Directory.Exists(splittedFolder))
            {
                try
                {
                    Directory.CreateDirectory(splittedFolder);
                }
                catch (IOException e)
                {
                    throw new ActException("Cannot create splitted folder.", e);
                }
            }

            // Copies every .tif in the cache folder, not only this document's pages, and
            // overwrites files of the same name.
            foreach (string imgfile in Directory.GetFiles(cachefolder, "*.tif"))
            {
                File.Copy(imgfile, Path.Combine(splittedFolder, Path.GetFileName(imgfile)), true);
                // The zones file has the image's base name with ".xml", so C:\cache\p1.tif pairs
                // with C:\cache\p1.xml.
                var zonesFile = Path.Combine(Path.GetDirectoryName(imgfile), Path.GetFileNameWithoutExtension(imgfile)) + ".xml";
                if (File.Exists(zonesFile))
                {
                    File.Copy(zonesFile, Path.Combine(splittedFolder, Path.GetFileNameWithoutExtension(imgfile)) + ".xml", true);
                }
            }

            DataPool pool = new DataPool();

            // The imported node, not doc, gets its image paths rewritten to the splitted folder
            // before saving.
            IDataNode newnode = pool.ImportNode(doc);

            pool.RootNode.Documents.Add((Document)newnode);

            ResolveImagesRefsInData((Document)newnode, splittedFolder);

            string newDataFile = "";
            // The data file is named after the first image, so p1.tif gives p1.data in the train
            // folder; a GUID name is the fallback.
            var src1 = GetFirstImageSource(doc);
            if (src1 != null)
            {
                string name = Path.GetFileNameWithoutExtension(src1.Url);
                newDataFile = Path.Combine(trainfolder, name + ".data");
            }
            else
            {
                newDataFile = Path.Combine(trainfolder, Guid.NewGuid().ToString() + ".data");
            }

            pool.Save(newDataFile);

            return newDataFile;
        }

        /// <summary>
        /// Points every image source, and any non-embedded fulltext instance it has, at a file of
        /// the same name in destFolder.
        /// </summary>
        private static void ResolveImagesRefsInData(Document doc, string destFolder)
        {
            foreach (Data.Xml.Source source in doc.SelectNodes("//sources/image"))
            {
                var imgSrc = source as ImageSource;
                if (imgSrc != null)
                {
                    string name = System.IO.Path.GetFileName(imgSrc.Url);
                    string newpath = System.IO.Path.Combine(destFolder, name);
                    imgSrc.Url = newpath;

                    PageInstance inst = imgSrc.PageInstance;
                    if (inst != null)
                    {
                        var fulltextInst = inst.SelectInstance("fulltext");
                        if (fulltextInst != null && !fulltextInst.IsEmbedded)
                        {
                            fulltextInst.Url = System.IO.Path.Combine(destFolder, System.IO.Path.GetFileName(fulltextInst.Url));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the document has no sources, so the caller may still see zero child
        /// documents afterwards.
        /// </summary>
        private static void CreateOneSubDocument(Document doc)
        {
            if (doc.Sources.Count > 0)
            {
                // The name "Unknown" lets this child pass the ClassifyUnknownsOnly and
                // FoundUnknown checks.
                Document subdoc = new Document(doc.OwnerDataPool, "Unknown");
                subdoc.Producer = "ACT";
                MoveSources(doc, subdoc);
                doc.Documents.Add(subdoc);
            }
        }

        private static void MoveSources(Document sourceDoc, Document destinDoc)
        {
            // The index is stepped back after each add, so the loop relies on adding a source to
            // another document removing it from sourceDoc.Sources. Non-image sources stay where
            // they are.
            for (int i = 0; i < sourceDoc.Sources.Count; i++)
            {
                Data.Xml.Source src = sourceDoc.Sources[i];
                if (src is ImageSource)
                {
                    destinDoc.Sources.Add(src);
                    --i;
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can observe or redirect messages; the base version appends them to
        /// monitorMessage.
        /// </summary>
        protected virtual void OnWriteMonitorMessage(string message)
        {
            monitorMessage += message;
        }

        /// <summary>
        /// Renames the document to the field's value and copies over the field's state and
        /// confidence. An empty value only logs a warning and leaves the document unchanged.
        /// </summary>
        private void Rename(Document doc, Field fld)
        {
            string newName = fld.Value;
            if (!string.IsNullOrEmpty(newName))
            {
                trace.WriteFine(string.Format(CultureInfo.InvariantCulture, "set documenttype from {0} to {1} ", doc.Name, newName));
                doc.Rename(newName);
                doc.State = fld.State;
                doc.Confidence = fld.Confidence;
            }
            else
            {
                trace.WriteWarning("Cannot set empty DocumentType");
            }
        }

        /// <summary>
        /// Returns the first ImageSource in source order, or null when the document has none.
        /// </summary>
        private static ImageSource GetFirstImageSource(Document doc)
        {
            foreach (Data.Xml.Source src in doc.Sources)
            {
                if (src is ImageSource)
                {
                    return (ImageSource)src;
                }
            }

            return null;
        }
    }
}
