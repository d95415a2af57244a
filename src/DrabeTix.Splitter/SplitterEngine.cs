using System;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;
using RecoStar.Parameter.Imaging;
using RecoStar.Parameter.Recognition;
using RecoStar.Runtime;
using RsoApi;

namespace DrabeTix.Splitter
{
    /// <summary>
    /// Harmonized image processing for splitting
    /// </summary>
    public class SplitterEngine : IDisposable
    {
        #region Private member

        /// <summary>
        /// The tracer
        /// </summary>
        private static readonly ITrace trace;

        /// <summary>
        /// The image reader
        /// </summary>
        private ImageReader imageReader;

        /// <summary>
        /// Project used for image processing of reference image
        /// </summary>
        private PProject refImgProject = null;

        /// <summary>
        /// Project used for image processing of upright image
        /// </summary>
        private PProject uprightImgProject = null;

        /// <summary>
        /// Project used for image processing of output image
        /// </summary>
        private PProject outImgProject = null;

        /// <summary>
        /// Project used for compress to jpeg
        /// </summary>
        private PProject compressToJpegProject = null;

        /// <summary>
        /// Set if surrogate image should be used in case of errors
        /// </summary>
        private bool onErrorUseSurrogateImage;

        /// <summary>
        /// Use auto double mode
        /// </summary>
        private bool useAutoDouble;

        /// <summary>
        /// Set if the instance is already disposed
        /// </summary>
        private bool disposed;
        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Initializes static members of the class.
        /// </summary>
        static SplitterEngine()
        {
            // The tracer is created once for the type and is shared by every instance and by every
            // RecoMessageHandler opened here.
            trace = TraceManager.GetTracer(typeof(SplitterEngine));

            // The RecoStar shutdown is registered once per domain, not per instance. The default
            // domain never unloads, so it hooks ProcessExit. Any other domain hooks DomainUnload
            // so the engine is shut down before that domain goes away.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            if (currentDomain.IsDefaultAppDomain())
            {
                currentDomain.ProcessExit += RecostarTerminationHandler;
            }
            else
            {
                currentDomain.DomainUnload += RecostarTerminationHandler;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SplitterEngine"/> class.
        /// </summary>
        public SplitterEngine()
        {
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SplitterEngine"/> class.
        /// </summary>
        ~SplitterEngine()
        {
            // The finalizer path passes false, so no RecoStar project is touched here; only the
            // references are dropped.
            this.Dispose(false);
        }

        #endregion Constructor and destructor

        #region Disposable pattern

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        public virtual void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls do nothing.
            if (!this.disposed)
            {
                // Projects are terminated only on an explicit Dispose. From the finalizer, other
                // managed objects may already be finalized.
                if (disposing)
                {
                    // The handler scope collects engine messages raised while the projects are
                    // terminated.
                    using (new RecoMessageHandler(trace))
                    {
                        DisposeProject(refImgProject);
                        DisposeProject(uprightImgProject);
                        if (!ReferenceEquals(outImgProject, refImgProject))
                        {
                            DisposeProject(outImgProject);
                        }
                        DisposeProject(compressToJpegProject);
                    }
                }

                // References are nulled on both paths, so later use meets null instead of a
                // terminated project.
                this.refImgProject = null;
                this.uprightImgProject = null;
                this.outImgProject = null;
                this.compressToJpegProject = null;

                this.disposed = true;
            }
        }

        #endregion Disposable pattern

        #region Public functions

        /// <summary>
        /// Initialize image processing
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <exception cref="FileLoadException">
        /// Initialization of image processing failed: License is invalid. " + messageHandler.LastErrorMessage
        /// or
        /// Initialization of image processing failed: License is invalid. " + messageHandler.LastErrorMessage
        /// </exception>
        public void Initialize(SplitterSettings settings)
        {
            // Process reads this flag. LoadImage takes its own flag on each call instead.
            this.onErrorUseSurrogateImage = settings.OnErrorUseSurrogateImage;
            // Auto double resolution needs preprocessing on and an upright image wanted.
            // ChangeProject reads this value, so it must be set before any ActivateProject call
            // below.
            this.useAutoDouble = (settings.IppMode != ImagingMode.IPP_NO) && (settings.CreateUprightImage == true);

            var dir = SplitterHelper.GetAssemblyDir();

            // The library path is set before LoadLibrary so the engine binaries in DSE\bin beside
            // the assembly are found. Without that folder the default search path applies.
            var dsedir = Path.Combine(dir, "DSE\\bin");
            if (Directory.Exists(dsedir))
            {
                InternalFunctions.SetLibraryPath(dsedir, false);
            }

            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                // load the image processing for splitter
                InternalFunctions.LoadLibrary("BatchProcess");

                // The license is loaded once per process; later calls skip the load when it is
                // already in place.
                if (!RSOLicense.IsLoaded && !RSOLicense.LoadFromFile(System.IO.Path.Combine(dir, "str408.txt")))
                {
                    throw new FileLoadException("Initialization of image processing failed: License is invalid. " + messageHandler.LastErrorMessage);
                }

                // The reference, upright and output projects are all loaded from the same project
                // file and differ only in their init, binarize and autorotate flags.
                string refImgFile = SplitterHelper.GetIppFileUrl(settings.ProjectName, settings.BaseDir);
                string jpegFile = SplitterHelper.GetIppFileUrl(SplitterHelper.JpegCompressRecoStarProjectName, settings.BaseDir);
                string countryString = LanguageKnowledge.Instance.GetTechnicalIdsString(settings.Countries);

                // Reference: initialized, with color filter and binarization removed. Upright:
                // binarized and autorotated. JPEG: not initialized here, because CompressToJpeg
                // calls Init and Term on every call.
                this.refImgProject = this.ActivateProject(countryString, refImgFile, true, false, false, messageHandler);
                this.uprightImgProject = this.ActivateProject(countryString, refImgFile, true, true, true, messageHandler);
                this.compressToJpegProject = this.ActivateProject(countryString, jpegFile, false, true, true, messageHandler);

                // Example: CreateUprightImage true and IsUprightImage true gives false, so an
                // IPP_CUSTOM output project keeps the page orientation.
                bool autorotate = settings.CreateUprightImage && !settings.IsUprightImage;           
                // This must run after refImgProject is assigned, because IPP_NO reuses that
                // project.
                SetOutImgProject(countryString, refImgFile, settings.IppMode, autorotate, messageHandler);
            }
        }

        /// <summary>
        /// Clears the intermediate results of the used RecoStar projects
        /// </summary>
        public void ClearIntermediateResults()
        {
            using (new RecoMessageHandler(trace))
            {
                this.refImgProject.ClearIntermediateResult();
                this.uprightImgProject.ClearIntermediateResult();
                this.compressToJpegProject.ClearIntermediateResult();
            }
        }

        /// <summary>
        /// Compress a image to jpeg
        /// </summary>
        /// <param name="inputImage">The input image.</param>
        /// <param name="usedSurrogate">if set to <c>true</c> [used surrogate].</param>
        /// <returns>
        /// The Jpeg image or the given image if exception
        /// </returns>
        public PImageWorkItem CompressToJpeg(PImageWorkItem inputImage, out bool usedSurrogate)
        {
            PImageWorkItem resultImg = null;

            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                // The JPEG project holds engine resources only for the length of one compression;
                // the finally block terminates it.
                InitProject(this.compressToJpegProject, messageHandler);
                // Tracing is silenced during compression and restored in finally, even when
                // processing fails.
                Tracer tracerEx = trace as Tracer;
                TraceLevel previousTraceLevel = tracerEx.Level;
                tracerEx.Level = TraceLevel.Off;
                try
                {
                    // Process never substitutes a surrogate in this mode, so an engine failure
                    // throws and ends up in the catch block.
                    resultImg = this.Process(ImageProcessMode.CompressToJpeg, inputImage, null, null, out usedSurrogate);
                }
                catch (Exception)
                {
                    // Compression is best effort: on any failure the input image is returned
                    // unchanged and usedSurrogate is false.
                    resultImg = inputImage;
                    usedSurrogate = false;
                }
                finally
                {
                    this.compressToJpegProject.Term();
                    tracerEx.Level = previousTraceLevel;
                }
            }

            return resultImg;
        }

        /// <summary>
        /// Opens the image file
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        /// <param name="onErrorUseSurrogateImage">if set to <c>true</c> [on error use surrogate image].</param>
        /// <returns>
        /// Number of pages in the file
        /// </returns>
        public int LoadImage(string imagePath, bool onErrorUseSurrogateImage)
        {
            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                // Each call replaces the reader used by GetPageImage and CloseImage. The surrogate
                // flag applies only to this file.
                this.imageReader = new ImageReader(onErrorUseSurrogateImage, imagePath, trace);
            }

            return this.imageReader.PageCount;
        }

        /// <summary>
        /// Gets the page image of the page with the given page index
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="useSurrogateForPage">Surrogate was used or not, business logic might delete these files</param>
        /// <returns>
        /// The found image or null
        /// </returns>
        public PImageWorkItem GetPageImage(int pageIndex, out bool useSurrogateForPage)
        {
            PImageWorkItem imgPage = null;

            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                // LoadImage must have run first. The reader decides whether a surrogate stands in
                // for the page.
                imgPage = this.imageReader.ReadPageImage(pageIndex, out useSurrogateForPage);
            }

            return imgPage;
        }

        /// <summary>
        /// Closes the image.
        /// </summary>
        public void CloseImage()
        {
            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                this.imageReader.CloseImage();
            }
        }

        /// <summary>
        /// Process the the image with the given process mode
        /// </summary>
        /// <param name="processMode">Process mode</param>
        /// <param name="inputImage">Input image</param>
        /// <param name="refImg">The reference image</param>
        /// <param name="uprightImg">The upright image</param>
        /// <param name="usedSurrogate">Surrogate was used</param>
        /// <returns>
        /// The processed image
        /// </returns>
        public PImageWorkItem Process(ImageProcessMode processMode, PImageWorkItem inputImage, PImageWorkItem refImg, PImageWorkItem uprightImg, out bool usedSurrogate)
        {
            // An unknown mode yields a null project.
            PProject project = GetProjectFromProcessMode(processMode);
            PImageWorkItem imgProcessed = null;

            usedSurrogate = false;

            using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
            {
                // Images already produced are returned instead of running the project again. Under
                // IPP_NO outImgProject is the same object as refImgProject, so an Output request
                // with a valid refImg returns refImg itself.
                if (refImg != null && refImg.IsValid && project == refImgProject)
                {
                    imgProcessed = refImg;
                    return imgProcessed;
                }

                if (uprightImg != null && uprightImg.IsValid && project == uprightImgProject)
                {
                    imgProcessed = uprightImg;
                    return imgProcessed;
                }

                // On engine failure a surrogate is returned only when enabled and not in JPEG
                // mode. JPEG failures always throw, so CompressToJpeg can fall back to its input.
                if (!project.Work(inputImage, false))
                {
                    if (this.onErrorUseSurrogateImage && processMode != ImageProcessMode.CompressToJpeg)
                    {
                        PImageWorkItem surrogateImage = ImageReader.CreateSurrogateImage();
                        usedSurrogate = true;
                        return surrogateImage;
                    }
                    else
                    {
                        throw new Exception("Image processing failed! " + messageHandler.LastErrorMessage);
                    }
                }

                // Success with no image output is still treated as an error.
                imgProcessed = project.OutputWorkItem as PImageWorkItem;
                if (imgProcessed == null)
                {
                    throw new Exception("Image processing returned no result!");
                }
            }

            return imgProcessed;
        }

        #endregion Public functions

        #region Private functions

        /// <summary>
        /// Sets the output image project
        /// </summary>
        /// <param name="country">Landcodes</param>
        /// <param name="projectPath">Path to project</param>
        /// <param name="ippMode">Processingmode</param>
        /// <param name="autorotate">if set to <c>true</c> [autorotate].</param>
        /// <param name="recoMessageHandler">Reco message handler</param>
        private void SetOutImgProject(string country, string projectPath, ImagingMode ippMode, bool autorotate, RecoMessageHandler recoMessageHandler)
        {
            // IPP_NO loads no extra project; the output is produced by the reference project.
            // IPP_BIN binarizes without autorotation, and IPP_CUSTOM autorotates as requested. Any
            // other value leaves outImgProject as it was.
            switch (ippMode)
            {
                case ImagingMode.IPP_NO:
                    this.outImgProject = this.refImgProject;
                    break;

                case ImagingMode.IPP_BIN:
                    this.outImgProject = this.ActivateProject(country, projectPath, true, true, false, recoMessageHandler);
                    break;

                case ImagingMode.IPP_CUSTOM:
                    this.outImgProject = this.ActivateProject(country, projectPath, true, true, autorotate, recoMessageHandler);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Create RecoStar project and initialize it
        /// </summary>
        /// <param name="country">Landcodes</param>
        /// <param name="projectPath">Path to project</param>
        /// <param name="bInit">Should project be initialized</param>
        /// <param name="binarize">Should project be binarized</param>
        /// <param name="autorotate">if set to <c>true</c> [autorotate].</param>
        /// <param name="recoMessageHandler">Reco message handler</param>
        /// <returns>The project</returns>
        /// <exception cref="FileNotFoundException">Loading failed, file not found</exception>
        /// <exception cref="System.IO.FileLoadException">Initialization of image processing failed: Cannot load project file. </exception>
        private PProject ActivateProject(string country, string projectPath, bool bInit, bool binarize, bool autorotate, RecoMessageHandler recoMessageHandler)
        {
            // Operators are changed before the requirement check and Init, so both see the
            // adjusted configuration. A failed check throws a plain Exception.
            PProject fileProject = LoadProject(projectPath, recoMessageHandler);

            this.ChangeProject(country, binarize, autorotate, fileProject);

            if (!fileProject.CheckRequirements())
            {
                throw new Exception("Licensing of image processing failed: " + recoMessageHandler.LastErrorMessage);
            }

            if (bInit)
            {
                this.InitProject(fileProject, recoMessageHandler);
            }

            return fileProject;
        }

        /// <summary>
        /// Loads the project.
        /// </summary>
        /// <param name="projectPath">The project path.</param>
        /// <param name="recoMessageHandler">The message handler.</param>
        /// <returns>The loaded project</returns>
        private static PProject LoadProject(string projectPath, RecoMessageHandler recoMessageHandler)
        {
            // A missing file reports its path. A null from LoadFromFile is reported with the last
            // engine message.
            if (!File.Exists(projectPath))
            {
                throw new FileNotFoundException(string.Format("Initialization of image processing failed: RecoStar project file '{0}' doesn't exist!", projectPath));
            }

            PProject fileProject = PProject.LoadFromFile(projectPath);

            if (fileProject == null)
            {
                throw new FileLoadException("Initialization of image processing failed: Cannot load project file. " + recoMessageHandler.LastErrorMessage);
            }

            return fileProject;
        }

        /// <summary>
        /// Changes the project.
        /// </summary>
        /// <param name="country">The country.</param>
        /// <param name="binarize">if set to <c>true</c> [binarize].</param>
        /// <param name="autorotate">if set to <c>true</c> [autorotate].</param>
        /// <param name="project">The project.</param>
        private void ChangeProject(string country, bool binarize, bool autorotate, PProject project)
        {
            // Only full-page operator projects are adjusted; projects with any other operator keep
            // the settings from their file.
            FullPageOperator fullPageOp = project.Operator as FullPageOperator;
            if (fullPageOp != null)
            {
                fullPageOp.Country = country;
                ImageSequence2Operator imgSeqOp = fullPageOp.ImageProcessing;
                if (imgSeqOp != null)
                {
                    // Binarize with autorotate: the binary sequence is kept and double resolution
                    // follows useAutoDouble. Binarize without autorotate: the binary sequence is
                    // emptied and double resolution is forced on.
                    if (binarize)
                    {
                        bool doubleResolution;
                        if (autorotate)
                        {
                            doubleResolution = this.useAutoDouble;
                        }
                        else
                        {
                            if (imgSeqOp.BinaryImageSequence != null)
                            {
                                imgSeqOp.BinaryImageSequence.RemoveAllItems();
                            }

                            doubleResolution = true;
                        }

                        BinarizeTextOperator binTextOp = imgSeqOp.BinarizeOperator as BinarizeTextOperator;
                        if (binTextOp != null)
                        {
                            binTextOp.DoubleResolution = doubleResolution ? BinarizeTextOperator.EDoubleResolution.deodTrue : BinarizeTextOperator.EDoubleResolution.deodFalse;
                        }
                    }
                    else
                    {
                        // Without binarization the color filter and binarize members are removed
                        // and the binary sequence is emptied, so the project produces an
                        // unbinarized image.
                        imgSeqOp.RemoveMember("ColorFilterOperator");
                        imgSeqOp.RemoveMember("BinarizeOperator");

                        if (imgSeqOp.BinaryImageSequence != null)
                        {
                            imgSeqOp.BinaryImageSequence.RemoveAllItems();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inits the project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="recoMessageHandler">The message handler.</param>
        private void InitProject(PProject project, RecoMessageHandler recoMessageHandler)
        {
            if (!project.Init())
            {
                throw new Exception("Initialization of image processing failed! " + recoMessageHandler.LastErrorMessage);
            }
        }

        /// <summary>
        /// Disposes the project.
        /// </summary>
        /// <param name="project">The project.</param>
        private static void DisposeProject(PProject project)
        {
            // Null is accepted for projects that were never activated. Order: clear results,
            // terminate, then dispose.
            if (project != null)
            {
                project.ClearIntermediateResult();
                project.Term();
                project.Dispose();
            }
        }

        /// <summary>
        /// Gets the project from the given processing mode
        /// </summary>
        /// <param name="processMode">Mode of the process.</param>
        /// <returns>
        /// The selected project
        /// </returns>
        private PProject GetProjectFromProcessMode(ImageProcessMode processMode)
        {
            PProject project = null;

            switch (processMode)
            {
                case ImageProcessMode.Reference:
                    project = refImgProject;
                    break;

                case ImageProcessMode.Upright:
                    project = uprightImgProject;
                    break;

                case ImageProcessMode.Output:
                    project = outImgProject;
                    break;

                case ImageProcessMode.CompressToJpeg:
                    project = compressToJpegProject;
                    break;

                default:
                    break;
            }

            return project;
        }

        #endregion Private functions

        #region Event handler

        /// <summary>
        /// Eventhandler for RecoStars Shutdown on process exit
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void RecostarTerminationHandler(object sender, EventArgs e)
        {
            // This shuts the engine down for the whole process or domain; afterwards no project of
            // any instance can be used.
            GlobalFunctions.Shutdown();
        }

        #endregion Event handler
    }
}
