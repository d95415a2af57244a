/*
 * Represents a document waiting to be trained, backed by a data pool file on disk whose first
 * document's ImageSource nodes are its pages. Images are read either embedded or from the
 * referenced file, with a fallback to a 'splitted' folder beside the data file. TrainDocument
 * inserts the document into the engine with one loaded orientation per page and replaces itself in
 * ActResources with the new ActSampleResource. SaveForActSelfLearner writes a self-contained copy
 * labelled with the display class.
 */
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;


namespace DrabeTix.Act.Design.Training
{
    public class ActTrainDocumentResource : ActResource, IActTrainResource
    {
        private ActDocumentResourceResults resourceResults;
        private string fileName;
        private string originFileName;

        public ActTrainDocumentResource(string fileName, string originFileName, int ocrQuality, ActTrainResources actResources)
            : base(actResources, ocrQuality)
        {
            resourceResults = new ActDocumentResourceResults(this);

            this.fileName = fileName;
            this.originFileName = originFileName;
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string OriginFileName
        {
            get { return originFileName; }
        }

        public bool IsInMyDocumentsToTrainFolder
        {
            get { return fileName.IndexOf("MyDocumentsToTrain") >= 0; }
        }

        public override string Name
        {
            get
            {
                if (base.Name == null)
                {
                    // Fills the name lazily from the first source's parent, which the cast
                    // requires to be an ImageSourceInstance.
                    ImageSourceInstance imageSourceInstance = (ImageSourceInstance)Value.Sources[0].Instance.ParentInstance;
                    base.Name = imageSourceInstance.Id;
                }
                return base.Name;
            }
        }

        /// <summary>
        /// Each get loads the file into a new DataPool and returns its first document, so every
        /// access rereads the file and edits to one returned document are not seen through the next
        /// get.
        /// </summary>
        public Document Value
        {
            get
            {
                var dataPool = new DataPool();
                dataPool.Load(fileName);
                return dataPool.RootNode.Documents[0];
            }
        }

        public ActResourceResults ResourceResults
        {
            get { return resourceResults; }
        }

        public override int GetPageCount()
        {
            // Only ImageSource nodes count as pages, matching the OfType<ImageSource>() indexing
            // used for images and orientations.
            int count = 0;
            foreach (DataNode node in Value.Sources)
            {
                if (node as ImageSource != null)
                {
                    count += 1;
                }
            }
            return count;
        }

        private void UpdateLoadedOrientation(int page)
        {
            if (SourceInformations[page].OrientationLoaded)
            {
                return; //once is sufficient
            }

            // The page index counts ImageSource nodes only, so page 1 is the second image source
            // even if other nodes lie between them.
            ImageSource source = Value.Sources.OfType<ImageSource>().ElementAt(page);
            int loadedOrientation = 0;
            // Argument, access and I/O failures are logged and leave the orientation at 0, while
            // other exceptions propagate.
            try
            {
                loadedOrientation = ContentProvider.GetContentProvider().GetImageSourceOrientation(source); 
            }
            catch (ArgumentException e)
            {
                TraceManager.GetTracer(GetType().Name).WriteError(GetOrientationErrorMessage(source, page), e);
            }
            catch (UnauthorizedAccessException e)
            {
                TraceManager.GetTracer(GetType().Name).WriteError(GetOrientationErrorMessage(source, page), e);
                // Cannot read file
            }
            catch (IOException e)
            {
                TraceManager.GetTracer(GetType().Name).WriteWarning(GetOrientationErrorMessage(source, page), e);
                // file not found
            }

            SourceInformations[page].LoadedOrientation = loadedOrientation;
        }

        public override System.IO.Stream GetImageStream()
        {
            // Page must be below the page count; the orientation for that page is cached after its
            // stream is opened.
            var source = Value.Sources.OfType<ImageSource>().ElementAt(Page);
            var src = new Act.Engine.Source();
            src.Image = GetImageStream(source);
            UpdateLoadedOrientation(Page);
            return src.Image;
        }


        private Stream GetImageStream(ImageSource imageSource)
        {
            // A new stream is created on each call and is left for the caller to dispose.
            if (imageSource.IsEmbedded)
            {
                return new MemoryStream(imageSource.ReadBytes());
            }
            else
            {
                return new FileStream(GetExistingImageFilename(imageSource), FileMode.Open, FileAccess.Read);
            }

        }

        public override DrabeTix.Act.Core.ClassificationInput GetContent()
        {
            Document document = Value;
            return ActResources.Engine.GetContent(document);
        }

        public override void Delete()
        {
            // The origin name is read before the resource is removed, then recorded as trained or
            // deleted, and the training view is refreshed.
            var originFileName = OriginFileName;
            ActResources.RemoveActiveResource();
            ActResources.AddTrainedDeletedOriginFileName(originFileName);
            ActResources.OnRefreshTraining();
        }

        private string GetExistingImageFilename(ImageSource imageSource)
        {
            // Uses the stored URL if that file exists, otherwise tries the same file name in a
            // 'splitted' folder next to the data file; if neither exists, the stored URL is
            // returned unchanged.
            string imageFileName = imageSource.Url;
            if (!File.Exists(imageFileName))
            {
                // try old file - when ACT files still stored the filenames of
                // imagefiles in 'resources/MyDocuments'-folder

                string splittedFileName = Path.Combine(Path.GetDirectoryName(fileName), @"splitted\" + Path.GetFileName(imageFileName));

                if (File.Exists(splittedFileName))
                {
                    imageFileName = splittedFileName;
                }
            }
            return imageFileName;
        }

        public void TrainDocument()
        {
            // Value is read once because each get reloads the file, so the URL and name edits
            // below land on the same document that is inserted.
            var document = Value;
            var loadedOrientations = new List<int>();
            foreach (DataNode node in document.Sources)
            {
                var source = node as DrabeTix.Data.Xml.ImageSource;
                if (source != null)
                {
                    // Only the first image source names the resource, using its parent
                    // image-source instance when there is one.
                    if (loadedOrientations.Count == 0)
                    {
                        ImageSourceInstance imageSourceInstance = source.Instance.ParentInstance as ImageSourceInstance;
                        if (imageSourceInstance != null)
                        {
                            Name = imageSourceInstance.Id;
                        }
                        else
                        {
                            // Page Sources are not in Image Sources
                            Name = source.Id;
                        }
                    }
                    // Writes the resolved path back so the engine receives it, including the
                    // 'splitted' fallback.
                    source.Url = GetExistingImageFilename(source);
                    // loadedOrientations.Count is the current page index among image sources, e.g.
                    // the third image source reads page 2, so the array ends with one orientation
                    // per page.
                    UpdateLoadedOrientation(loadedOrientations.Count);
                    int loadedOrientation = SourceInformations[loadedOrientations.Count].LoadedOrientation;
                    loadedOrientations.Add(loadedOrientation);
                }
            }
            string originFileName = OriginFileName; // store fileName before add
            // InsertDocument stores the document under DisplayClass with the per-page orientations
            // and returns the new sample ID; the new sample keeps this view's orientation and page
            // and becomes the active resource before training is finished.
            var resource = new ActSampleResource(ActResources.Engine.InsertDocument(document, loadedOrientations.ToArray(), DisplayClass), ActResources);
            resource.Orientation = Orientation;
            resource.Page = Page;
            ActResources.SetActiveResource(resource);
            ActResources.Engine.FinishTraining();
            ActResources.AddTrainedDeletedOriginFileName(originFileName);
        }

        public override void Train()
        {
            string message = "";
            try
            {
                // Same flow as ActSampleResource.Train, except that training means inserting the
                // document: every document but the last advances to the next one, and the last
                // throws the summary.
                if ((ActResources.ActiveResource + 1) < ActResources.DocumentCount)
                {
                    ActResources.ShowDocumentPending = true;
                    this.TrainDocument();
                    ActResources.ShowDocumentPending = false;

                    ActResources.MoveSelectedDocument(Move.Next);
                    return;
                }
                else
                {
                    this.TrainDocument();
                    if (ActResources.DocumentToTrainCount > 0)
                        message = string.Format(CultureInfo.InvariantCulture,
                            "All documents have been viewed. {0} documents are not trained.",
                            ActResources.DocumentToTrainCount);
                    else
                        message = "All documents have been trained.";
                    throw new MessageBoxException(message);
                }
            }
            finally
            {
                ActResources.ShowDocumentPending = false;
            }
        }

        public void SaveForActSelfLearner(string path)
        {
            DataPool dataPool = new DataPool();
            // Marks the pool, and later the class field, with a 'Learn' annotation of value ACT,
            // adding each only if missing.
            if (dataPool.RootNode.Annotations["Learn"] == null)
            {
                dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "Learn", "ACT"));
            }
            Document targetDocument = (Document)dataPool.ImportNode(Value);
            dataPool.RootNode.Documents.Add(targetDocument);
            const string classFieldSourceID = "ACT";
            // The label is the user's DisplayClass rather than the engine's TrainedClass, with
            // confidence set to 100.
            Field classField = new Field(dataPool, classFieldSourceID, DisplayClass);
            if (classField.Annotations["Learn"] == null)
            {
                classField.Annotations.Add(new Annotation(dataPool, "Learn", "ACT"));
            }
            classField.Confidence = 100;
            targetDocument.Fields.Add(classField);
            foreach (SourceInstance instance in dataPool.RootNode.GetAllSourceInstances())
            {
                // Variant source instances are embedded so that the saved file carries its own
                // source data.
                if (instance is VariantSourceInstance)
                {
                    instance.MakeEmbedded();
                }
            }
            dataPool.Save(path);
        }

        private static string GetOrientationErrorMessage(ImageSource source, int page)
        {
            var parentInstance = source.Instance.ParentInstance as ImageSourceInstance;
            // Names the image by its parent instance ID when there is one, else by the source ID,
            // the same choice TrainDocument makes for Name.
            return string.Format(CultureInfo.InvariantCulture, "Couldn't read orientation from for image {0} page {1}",
                             parentInstance != null ? parentInstance.Id : source.Id, page);
        }
    }
}
