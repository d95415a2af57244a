/*
 * Splits image sources in a data pool into per-page sources. For each page it writes a reference,
 * upright and output TIFF variant into a work directory. Transform walks every document, writes
 * embedded sources out to files, and hands each image source that is not already a page to
 * SplitImage. SplitImage loads the file into the shared SplitterEngine, picks which pages to keep
 * and calls CreateImageVariants for each kept page. CreateImageVariants builds the reference
 * image, derives the upright image and its transformation from it, then produces the output
 * variant from both. Configure must run before Transform, because it supplies the settings and the
 * engine that every other method reads; Transform itself sets the settings' CacheDir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RecoStar;
using DrabeTix.Data.Xml;
using DrabeTix.Data.ImgTransformation;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Splitter
{
    public class Splitter : IDisposable
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Splitter));

        /// <summary>
        /// Null until Configure runs and set to null again by Dispose; every engine call assumes
        /// Configure has already been called.
        /// </summary>
        private SplitterEngine engine;
        private SplitterSettings settings;
        private bool disposed;

        /// <summary>
        /// The finalizer path passes false, so it only drops the engine reference and does not call
        /// engine.Dispose.
        /// </summary>
        ~Splitter() { Dispose(false); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes any second call do nothing, so Dispose and the finalizer cannot
        /// release the engine twice.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (engine != null)
                    {
                        engine.Dispose();
                    }
                }

                engine = null;
                disposed = true;
            }
        }

        #region Public Methods

        #region Wizard Support Methods

        /// <summary>
        /// Stores the settings object itself rather than a copy, so later changes to it, such as
        /// CacheDir in Transform, are shared with the caller.
        /// </summary>
        public void Configure(SplitterSettings inputSettings)
        {
            settings = inputSettings;
            engine = new SplitterEngine();
            engine.Initialize(settings);
        }
        #endregion

        public void Transform(DataPool pool, string workPath)
        {
            int numberOfProcessedImages = 0;
            // The variant methods read CacheDir when they build page file names, so it must hold
            // the work path before any splitting begins.
            settings.CacheDir = workPath;

            // only documents, not resources are interesting.
            // they have to keep their image sources, thus any resource will be ignored here.
            foreach (DrabeTix.Data.Xml.Document theDocument in pool.SelectNodes("//*[@baseType='documentType']"))
            {
                // Used only as the upper bound for the numeric suffixes that CheckSourceId tries
                // when two sources share an id.
                int numberOfDoubles = theDocument.Sources.Count;

                List<Source> newSources = new List<Source>();
                // Collects ids per document, so the same id in two different documents is not
                // renamed.
                List<string> presentSourceIds = new List<string>();

                for (int k = 0; k < theDocument.Sources.Count; k++)
                {
                    Source theSource = theDocument.Sources[k];

                    if (theSource.IsEmbedded == true)
                    {
                        // In this case, it is the data part that belongs to a database interface module.
                        // The source cannot be used yet, the data must be stored into a temporary file to be read by RS.
                        string newFileName = theSource.Id + "." + theSource.SourceType;
                        // The name is built from the id and source type, then shortened for the
                        // work path before the data is written there.
                        newFileName = SplitterHelper.AbbreviateFileName(workPath, newFileName);
                        theSource.MakeDeembedded(workPath, newFileName);
                        trace.WriteFine(String.Format("Embedded source found. Save source '{0}' into cache '{1}'.", theSource.Name, theSource.Url));
                    }

                    // only images are of interest, others are handed through
                    if ((theSource is ImageSource) && (!(theSource.Instance is PageInstance)))
                    {
                        // Sources whose instance is already a PageInstance are left in place, so
                        // sources that are already split pass through unchanged.
                        ImageSource imgSource = (ImageSource)theSource;
                        ImageSourceInstance imgInst = (ImageSourceInstance)(theSource.Instance);

                        // Renaming duplicates before splitting keeps the per-page file names,
                        // which are built from this id, apart.
                        CheckSourceId(imgInst, presentSourceIds, numberOfDoubles);

                        if (settings.BackupImageBeforeSplit) // make a backup of the image
                        {
                            string bakName = Path.Combine(workPath, "bak_" + Path.GetFileName(imgSource.Url));
                            // Strips the file URL prefix to get a plain path; an existing backup
                            // with the same name is overwritten.
                            File.Copy(imgSource.Url.Replace("file://", ""), bakName, true);
                            trace.WriteFine(String.Format("Backup '{0}' into cache '{1}'.", imgSource.Name, bakName));
                        }

                        SplitImage(imgInst);

                        // SplitImage has added one page instance per kept page to imgInst.Pages,
                        // so this count is the number of new sources.
                        int numberOfSubImages = imgInst.Pages.Count;
                        numberOfProcessedImages += numberOfSubImages;

                        // check number of sub-images: 
                        if (numberOfSubImages == 0)
                        {
                            // An empty result aborts the whole Transform, and documents already
                            // changed stay changed.
                            throw new Exception(string.Format("Splitting image with id {0} failed. File {1} contains no images!", imgSource.Id, imgSource.Url));
                        }

                        foreach (PageInstance pageInst in imgInst.Pages)
                        {
                            // Annotations go onto the page's last variant, and each page gets its
                            // own clone, so later edits on one page do not reach another.
                            VariantSourceInstance viInst = pageInst.Variants[pageInst.Variants.Count - 1];

                            // transfer annotations of the origin source 
                            foreach (Annotation a in imgSource.Annotations)
                            {
                                viInst.Annotations[a.Key] = (Annotation)a.Clone();
                            }

                            // New sources are collected apart from theDocument.Sources so the
                            // indexed loop over that list is not disturbed.
                            newSources.Add(pageInst.GetSource());
                        }

                        theDocument.Sources.Remove(theDocument.Sources[k]);
                        // Example: with sources [A, B], A is split at k = 0 and removed, k becomes
                        // -1, and the loop increment brings it back to 0, which now holds B.
                        k -= 1; // when one item is removed, all behind have to be shifted to the front
                    }
                }

                // The page sources are appended after all remaining sources, so they end up behind
                // any non-image sources.
                foreach (ImageSource newSource in newSources)
                {
                    theDocument.Sources.Add(newSource);
                }
            }

            // Resources are cleared only after every document has been processed.
            pool.RootNode.Resources.Clear();
        }
        #endregion

        #region Private Methods

        private void SplitImage(ImageSourceInstance sourceInst)
        {
            DataPool dataPool = sourceInst.OwnerDataPool;

            string sourceURL = sourceInst.Url.Replace("file://", "");
            try
            {
                // LoadImage returns the page count; the image stays open in the engine until the
                // finally block closes it.
                int numberOfPages = engine.LoadImage(sourceURL, settings.OnErrorUseSurrogateImage);

                int splitStart = settings.StopSplitPage;
                // splitStart is the number of leading pages and splitStop the number of trailing
                // pages to keep; zero for both keeps every page.
                int splitStop = settings.SplitLastPages;

                // calculate count of selected pages to process
                int selectedPages = numberOfPages;
                if ((splitStart > 0) || (splitStop > 0))
                {
                    // Example: 10 pages with 2 leading and 3 trailing gives 5. With 4 pages and 3
                    // + 3 the sum of 6 is capped at 4, because the two ranges overlap.
                    selectedPages = splitStart + splitStop;
                    if (selectedPages > numberOfPages)
                    {
                        selectedPages = numberOfPages;
                    }
                }
                
                // The case-insensitive match on "tif" or "tiff" decides whether ETEXT removal can
                // apply to this input.
                bool isOriginTiff = (String.Compare(sourceInst.SourceType, "tif", true) == 0) ||
                                    (String.Compare(sourceInst.SourceType, "tiff", true) == 0);

                // Counts only kept pages. It numbers the new page instances from 1 and the output
                // files from 0, so the numbers have no gaps even when middle pages are skipped.
                int currentPageIndex = 0;
                for (int pageIndex = 0; pageIndex < numberOfPages; pageIndex++)
                {
                    if ((splitStart > 0) || (splitStop > 0))
                    {
                        bool firstPages = (splitStart > 0) && (splitStart > pageIndex);
                        // Example: with 10 pages and 3 trailing pages kept, pageIndex 7 passes
                        // because 3 >= 10 - 7, while pageIndex 6 fails because 3 < 4.
                        bool lastPages = (splitStop > 0) && (splitStop >= (numberOfPages - pageIndex));
                        if (!(firstPages || lastPages))
                        {
                            continue;
                        }
                    }

                    UpdateProgressView(sourceURL, currentPageIndex + 1, selectedPages);

                    PageInstance pageInst = sourceInst.CreatePageInstance(currentPageIndex + 1);
                    // pageIndex addresses the page inside the loaded file, while currentPageIndex
                    // names the output files.
                    CreateImageVariants(pageIndex, currentPageIndex, pageInst, isOriginTiff);
                    currentPageIndex++;
                }
                return;
            }
            catch (Exception e)
            {
                // Wraps any failure with the source id and path; the finally block still runs
                // first.
                throw new Exception(string.Format("Splitting image with id {0} (file {1}) failed.", sourceInst.Id, sourceURL), e);
            }
            finally
            {
                // Runs on success and on failure, so the next source starts with no image open in
                // the engine.
                engine.CloseImage();
            }
        }

        /// <summary>
        /// The order matters: the reference variant comes first, the upright image is derived from
        /// it, and the output needs both of them plus the upright transformation.
        /// </summary>
        private void CreateImageVariants(int pageIndex, int runningIndex, PageInstance pageInst, bool isOriginTiff)
        {
            bool wasReplacedBySurrogate = false;
            using (PImageWorkItem originImg = engine.GetPageImage(pageIndex, out wasReplacedBySurrogate))
            {
                // Unter bestimmten Voraussetzungen wird der ETEXT entfernt
                if ( isOriginTiff && settings.RemoveETextfromTiffInput)
                {
                    // ETEXT is removed only when the input is a TIFF and the setting asks for it.
                    originImg.RemoveEText();
                }

                // Handle parameter surrogates of page instance
                if (wasReplacedBySurrogate)
                {
                    // A page that got a surrogate from the engine stays marked, and later steps
                    // can only add marks, never clear them.
                    pageInst.MarkedAsSurrogate = true;
                }
                PageInformation pageInfo = new PageInformation(runningIndex, pageInst, originImg);

                using (PImageWorkItem refImg = CreateReferenceImageVariant(pageInfo))
                {
                    // The reference variant's orientation is set from UprightTransformation, which
                    // CreateUprightImageVariant has just filled in.
                    using (PImageWorkItem uprightImg = CreateUprightImageVariant(pageInfo, refImg))
                    {
                        ((ImageVariantInstance)pageInst.Variants[ImageSourceInstance.DefaultVariantName_Reference]).Orientation = Transformation.GetOrientation((Transformation)pageInst.UprightTransformation);
                        CreateCustomImageVariant(pageInfo, refImg, uprightImg);
                        // Intermediate results are cleared only once all three variants of this
                        // page are done.
                        engine.ClearIntermediateResults();
                    }
                }
            }
        }

        private PImageWorkItem CreateReferenceImageVariant(PageInformation page)
        {
            // Reference processing has no earlier images to use, so both inputs are null.
            PImageWorkItem refImage = ProcessImage(ImageProcessMode.Reference, page, null, null);

            string refFileName = SplitterHelper.CreateSplittedFileName(((ImageSourceInstance)page.Inst.ParentInstance).Id, ImageSourceInstance.DefaultVariantName_Reference, settings.CacheDir, page.Index, "TIFF");
            ImageVariantInstance refVariant = SplitterHelper.CreatePageImageVariant(page.Inst, refFileName, ImageSourceInstance.DefaultVariantName_Reference, "TIFF", settings.ModuleName);
            // Marks the reference as untransformed, with the size of the processed reference
            // image.
            refVariant.Transformation = new TransformationData(1, 0, 0, 1, 0, 0, refImage.PixelWidth, refImage.PixelHeight);

            TransferImageParameters(refImage, refVariant);

            bool wasReplacedBySurrogate = page.Inst.MarkedAsSurrogate;
            // Passing the page's current surrogate flag stops SaveImage from adding a second
            // surrogate; changes to the local copy are not written back.
            SaveImage(refVariant, refImage, ref wasReplacedBySurrogate);

            return refImage;
        }

        private PImageWorkItem CreateUprightImageVariant(PageInformation page, PImageWorkItem refImage)
        {
            PImageWorkItem uprightImage;
            // When the input is already upright, the reference image object is reused and the
            // transformation is the identity.
            if (!settings.IsUprightImage)
            {
                uprightImage = ProcessImage(ImageProcessMode.Upright, page, refImage, null);
                page.Inst.Transformation = ImageTransformation.CreateImageTransformation(refImage, uprightImage);
            }
            else
            {
                uprightImage = refImage;
                page.Inst.Transformation = new TransformationData(new Transformation(), refImage.PixelWidth, refImage.PixelHeight);
            }

            TransformationData transData = page.Inst.Transformation;
            // UprightTransformation gets its own TransformationData, so later changes to
            // Transformation do not alter it.
            page.Inst.UprightTransformation = new TransformationData(transData.Trafo, transData.Width, transData.Height);
            return uprightImage;
        }

        private void CreateCustomImageVariant(PageInformation page, PImageWorkItem refImage, PImageWorkItem uprightImage)
        {
            ImageSourceInstance imgInst = (ImageSourceInstance)page.Inst.ParentInstance;
            string outputFileName = SplitterHelper.CreateSplittedFileName(imgInst.Id, settings.OutputImage, settings.CacheDir, page.Index, "TIFF");
            ImageVariantInstance outputVariant = SplitterHelper.CreatePageImageVariant(page.Inst, outputFileName, settings.OutputImage, "TIFF", settings.ModuleName);

            // An upright output is made only when requested and when the input is not already
            // upright.
            bool createUprightImage = settings.CreateUprightImage && !settings.IsUprightImage;

            if (!createUprightImage && (settings.IppMode == ImagingMode.IPP_NO))
            {
                string refFileName = SplitterHelper.CreateSplittedFileName(imgInst.Id, ImageSourceInstance.DefaultVariantName_Reference, settings.CacheDir, page.Index, "TIFF");
                // Without IPP and without an upright output, the reference file is copied as is;
                // File.Copy throws if outputFileName already exists.
                File.Copy(refFileName, outputFileName);

                outputVariant.Transformation = new TransformationData(1, 0, 0, 1, 0, 0, refImage.PixelWidth, refImage.PixelHeight);

                TransferImageParameters(refImage, outputVariant);
            }
            else
            {
                using (PImageWorkItem outputImage = ProcessImage(ImageProcessMode.Output, page, refImage, uprightImage))
                {
                    // The delivered image is either the upright transform applied to the output or
                    // the output itself.
                    using (PImageWorkItem deliveredImage = createUprightImage ? uprightImage.Transform(outputImage) : outputImage)
                    {
                        outputVariant.Transformation = ImageTransformation.CreateImageTransformation(refImage, deliveredImage);
                        TransferImageParameters(deliveredImage, outputVariant);

                        bool wasReplacedBySurrogate = false;
                        // Only images with more than one bit per pixel whose transformation is not
                        // the identity are JPEG-compressed; bitonal or untransformed images are
                        // saved unchanged.
                        if ((deliveredImage.BitsPerPixel > 1) && (!outputVariant.Transformation.Trafo.IsIdentity()))
                        {
                            using (PImageWorkItem jpegImage = engine.CompressToJpeg(deliveredImage, out wasReplacedBySurrogate))
                            {
                                SaveImage(outputVariant, jpegImage, ref wasReplacedBySurrogate);
                            }
                        }
                        else
                        {
                            SaveImage(outputVariant, deliveredImage, ref wasReplacedBySurrogate);
                        }

                        // The flag may have been set by the compression or by SaveImage's
                        // fallback, and either one marks the page.
                        if (wasReplacedBySurrogate)
                        {
                            page.Inst.MarkedAsSurrogate = true;
                        }
                    }
                }
            }

            // Is it possible to rotate the delivered image so that it looks upright?
            Transformation newTransformation = outputVariant.Transformation.Trafo.GetInverted() * page.Inst.UprightTransformation.Trafo;
            // The inverse of the output's transformation composed with the upright transformation
            // maps the delivered image to upright, and its orientation says how to rotate it.
            outputVariant.Orientation = Transformation.GetOrientation(newTransformation);
        }

        /// <summary>
        /// On a failed save, writes one surrogate image to the same URL if surrogates are enabled
        /// and none was used yet. Any other failure throws with the last message the handler
        /// captured.
        /// </summary>
        private void SaveImage(ImageVariantInstance imageVariant, PImageWorkItem image, ref bool usedSurrogate)
        {
            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                if (!image.SaveToFile(imageVariant.Url, "TIFF"))
                {
                    if (!usedSurrogate && settings.OnErrorUseSurrogateImage)
                    {
                        using (PImageWorkItem surrogateImage = ImageReader.CreateSurrogateImage())
                        {
                            usedSurrogate = true;
                            if (!surrogateImage.SaveToFile(imageVariant.Url, "TIFF"))
                            {
                                throw new Exception("Cannot save surrogate image as: " + imageVariant.Url + " . \nReason: " + messageHandler.LastErrorMessage);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Cannot save image: " + imageVariant.Url + " . \nReason: " + messageHandler.LastErrorMessage);
                    }
                }
            }
        }

        private PImageWorkItem ProcessImage(ImageProcessMode processMode, PageInformation page, PImageWorkItem refImg, PImageWorkItem uprightImg)
        {
            bool wasReplacedBySurrogate;
            // The engine reports whether it substituted a surrogate, and that is recorded on the
            // page.
            PImageWorkItem outputImage = engine.Process(processMode, page.Image, refImg, uprightImg, out wasReplacedBySurrogate);

            if (wasReplacedBySurrogate)
            {
                page.Inst.MarkedAsSurrogate = true;
            }
            return outputImage;
        }

        /// <summary>
        /// Example: with ids [a, a_1] present and maxDoubles 3, a second a becomes a_2. If every
        /// suffix from 1 to maxDoubles - 1 is taken, the id stays unchanged and is added again.
        /// </summary>
        private void CheckSourceId(ImageSourceInstance sourceInst, List<string> presentSourceIds, int maxDoubles)
        {
            if (presentSourceIds.Contains(sourceInst.Id))
            {
                for (int k = 1; k < maxDoubles; k++)
                {
                    string replacementSourceId = string.Format("{0}_{1}", sourceInst.Id, k);

                    if (!presentSourceIds.Contains(replacementSourceId))
                    {
                        sourceInst.Id = replacementSourceId;
                        break;
                    }
                }
            }
            presentSourceIds.Add(sourceInst.Id);
        }

        private void TransferImageParameters(PImageWorkItem image, ImageVariantInstance variantInst)
        {
            // Copies resolution and pixel size from the image actually saved, so the variant
            // metadata matches its file.
            variantInst.XResolution = image.ResolutionX;
            variantInst.YResolution = image.ResolutionY;

            variantInst.Width = image.PixelWidth;
            variantInst.Height = image.PixelHeight;
        }

        private void UpdateProgressView(string inputImageName, int pageNo, int imageCount)
        {
            string imageNameOnly = Path.GetFileNameWithoutExtension(inputImageName);
            if (imageNameOnly.Length > 10)
            {
                // Example: "scanbatch_north" has 15 characters and is shown as "scanbatch_...".
                imageNameOnly = imageNameOnly.Substring(0, 10) + "...";
            }
            // Produces text such as "scanbatch_... - 3/5", where 3 is the kept-page number and 5
            // is the number of selected pages.
            OnSendUpdate(String.Format("{0} - {1}/{2}", imageNameOnly, pageNo, imageCount));
        }

        #region Event Handling

        public event EventHandler<StringEventArgs> SendUpdate;

        /// <summary>
        /// Raises the <see cref="SendUpdate"/> event.
        /// </summary>
        /// <param name="message">Message to send</param>
        protected virtual void OnSendUpdate(String message)
        {
            // Verify event invocation
            if (this.SendUpdate != null)
            {
                // Handlers run synchronously on the splitting thread, so a slow handler slows the
                // split.
                this.SendUpdate(this, new StringEventArgs(message));
            }
        }
        #endregion

        #endregion
    }
}
