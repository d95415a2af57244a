using System;
using System.IO;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;

using RecoStar;
using RecoStar.Parameter.Recognition;
using RecoStar.Runtime;

namespace DrabeTix.Modules.ImageToPdf
{
    /// <summary>
    /// Implements a full page recognition using RecoStar Fpr.
    /// </summary>
    internal class FprEngine : IFprEngine, IDisposable
    {
        /// <summary>
        /// Runs once per AppDomain before first use. The shutdown hook is tied to the domain's
        /// lifetime: process exit for the default domain, unload for any other.
        /// </summary>
        static FprEngine()
        {
            // Init assembly resolving
            AssemblyResolver.Instance.Initialize();

            // Terminate logic
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                AppDomain.CurrentDomain.ProcessExit += new EventHandler(RecostarTerminationHandler);
            }
            else
            {
                AppDomain.CurrentDomain.DomainUnload += new EventHandler(RecostarTerminationHandler);
            }

            // Init RsoEngine so that RecoStar knows where to search for batches, e.g. RsoLoadBatch("LX_420")
            // In Recostar 5.1 it can find it by itself but the search order changed; Batches can be found in the stars configured by RsoEngine.SetAdditionalBatchDirectory()
            RsoApi.RsoEngine.SetRecoLibraryPath(null);
        }

        /// <summary>
        /// Finalizer path: the project is never terminated or disposed from here; only its
        /// reference is dropped.
        /// </summary>
        ~FprEngine()
        {
            Dispose(false);
        }

        ///<summary>Releases all resources used by this object.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ///<summary>Releases all resources used by this object.
        ///<param name="disposing">true to dispose all disposable fields.</param></summary>
        public virtual void Dispose(bool disposing) // Use virtual if you do not intend to mark the whole class as sealed
        // this functionality can be extended in inheriting classes
        {
            if (!this.disposed)
            {
                // The project is terminated before it is disposed, and only on an explicit
                // Dispose, since the finalizer must not call into other managed objects.
                if (disposing)
                {
                    // Set new recomessagehandler in order to intercept messages which would otherwise be printed to std.out
                    using (RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
                    {
                        // Release the managed resources you added in this class here.
                        if (this.project != null)
                        {
                            // Cleaning up dynamic project
                            this.project.Term();
                            this.project.Dispose();
                        }
                    }
                }

                // Release the native unmanaged resources you added in this class here.
                this.project = null;
            }
        }

        /// <summary>
        /// Must run before any other member, since it creates project and formOperator. The license
        /// is loaded only when not already loaded and is looked up next to this assembly.
        /// LoadProject must precede ChangeProject, which edits the loaded form operator.
        /// CheckRequirements comes last so it validates the changed settings.
        /// </summary>
        public void Initialize(string projectPath, string country, FprColumnLayout layout, bool useFontDetection, FprETextProcessingMode eTextProcessingMode)
        {
            // Set new recomessagehandler in order to intercept messages which would otherwise be printed to std.out
            using (RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
            {
                // Load library "BatchProcess" -> no license warnings
                InternalFunctions.LoadLibrary("BatchProcess");

                // Check and load license
                if (!RecoStar.Runtime.RSOLicense.IsLoaded)
                {
                    if (!RecoStar.Runtime.RSOLicense.LoadFromFile(Path.Combine(ImageToPdfHelper.GetAssemblyDir(), "str408.txt")))
                    {
                        throw new Exception("Initialising ImageToPdf module failed: License is invalid. " + recoMessageHandler.LastErrorMessage);
                    }
                }

                LoadProject(projectPath, recoMessageHandler);
                ChangeProject(country, layout, useFontDetection, eTextProcessingMode);

                if (!project.CheckRequirements())
                {
                    throw new Exception("Initializing ImageToPdf module (Project) failed. " + recoMessageHandler.LastErrorMessage);
                }
            }
        }

        /// <summary>
        /// Requires Initialize. Starts the project so Recognize can run Work on it.
        /// </summary>
        public void InitializeProject()
        {
            // Set new recomessagehandler in order to intercept messages which would otherwise be printed to std.out
            using(RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
            {
                if (!project.Init())
                {
                    throw new Exception("Initializing Recognition project failed. " + recoMessageHandler.LastErrorMessage);
                }
            }
        }

        /// <summary>
        /// Any exception from Term is swallowed, so termination never fails the caller.
        /// </summary>
        public void TerminateProject()
        {
            // Set new recomessagehandler in order to intercept messages which would otherwise be printed to std.out
            using (new RecoMessageHandler(trace))
            {
                try
                {
                    project.Term();
                }
                catch
                {
                    // Whatever happens, ignore potential problems when releasing resources
                }
            }
        }

        /// <summary>
        /// Sets WorkItem and starts RecoStar project. The result is saved
        /// in a rso tag workitem, which is copied to a result buffer.
        /// </summary>
        /// <returns></returns>
        public PTagWorkItem Recognize(string imagePath, bool empty)
        {
            // Set new recomessagehandler in order to intercept messages which would otherwise be printed to std.out
            using (RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
            {
                PTagWorkItem tagItem = null;

                using (PImageWorkItem image = PImageWorkItem.LoadFromFile(imagePath, ""))
                {
                    if (image == null)
                    {
                        throw new Exception("Module ImageToPdf: Loading image failed. " + recoMessageHandler.LastErrorMessage);
                    }

                    if (empty)
                    {
                        // Create dummy result
                        tagItem = this.CreateDummyTagWorkItemToImage(image, recoMessageHandler);
                    }
                    else
                    {
                        // Recognize
                        this.RunRecognition(image, recoMessageHandler);
                        tagItem = project.OutputWorkItem as PTagWorkItem;
                    }
                }

                // Return result
                if (tagItem == null)
                {
                    throw new Exception("Module ImageToPdf: Invalid recognition result. " + recoMessageHandler.LastErrorMessage);
                }

                return tagItem;
            }
        }

        /// <summary>
        /// Ignored when Initialize has not run or the project's operator is not a FormOperator.
        /// </summary>
        public void SetFormType(string formType)
        {
            // Set new recomessagehandler in order to intercept messages which would otherwise be printed to std.out
            using (new RecoMessageHandler(trace))
            {
                if (this.formOperator != null)
                {
                    this.formOperator.ExternalFormType = formType;
                }
            }
        }

        #region private methods

        private void LoadProject(string projectPath, RecoMessageHandler recoMessageHandler)
        {
            // Test file
            if (!File.Exists(projectPath))
            {
                throw new Exception(
                    string.Format("Configuring ImageToPdf module failed, RecoStar project file '{0}' doesn't exist!", projectPath));
            }
            
            // Load project
            this.project = PProject.LoadFromFile(projectPath);
            if (this.project == null)
            {
                throw new Exception("Initializing ImageToPdf module failed: Cannot load project file. " + recoMessageHandler.LastErrorMessage);
            }

            // Get parameter
            this.formOperator = this.project.Operator as FormOperator;
        }

        private void ChangeProject(string country, FprColumnLayout layout, bool useFontDetection, FprETextProcessingMode eTextProcessingMode)
        {
            // Change settings
            this.formOperator.Country = country;
            foreach (FormRecoOperator formOperator in this.formOperator.Forms)
            {
                // The layout operator is inserted only for multi-column layout and only if
                // missing, so a repeated ChangeProject does not add it twice.
                if (layout == FprColumnLayout.Multi && formOperator.ImageProcessing.LayoutOperator == null)
                {
                    formOperator.ImageProcessing.InsertMember("LayoutOperator","LayoutOperator");
                }

                FullPageField fullPageField = formOperator.RecoOperators.get_PRecoOperator("FullPageField") as FullPageField;

                if (fullPageField != null)
                {
                    if (useFontDetection && eTextProcessingMode != FprETextProcessingMode.ETextOrOcr)
                    {
                        // RecoStar expects an ETextOptions structure for this mode. As we don't want to pass results from the Crl1 at
                        // the current moment, which can be optained by this ETextOptions structure, we enforce the FontModeOnly. 
                        fullPageField.FontFamilyRecognition = FullPageField.EFontFamilyRecognition.FontModeOnly;
                    }
                    else
                    {
                        fullPageField.FontFamilyRecognition = FullPageField.EFontFamilyRecognition.NoRecognition;
                    }
                }

                if (fullPageField == null)
                {
                    continue;
                }

                // Set on every form with a full page field; a mode not listed here keeps the project's own setting.
                switch (eTextProcessingMode)
                {
                    case FprETextProcessingMode.OcrOnly:
                        fullPageField.ProcessingMode = FullPageField.EProcessingMode.OCROnly;
                        break;
                    case FprETextProcessingMode.ETextOnly:
                        fullPageField.ProcessingMode = FullPageField.EProcessingMode.ETextOnly;
                        break;
                    case FprETextProcessingMode.Vote:
                        fullPageField.ProcessingMode = FullPageField.EProcessingMode.Vote;
                        break;
                    case FprETextProcessingMode.ETextOrOcr:
                        fullPageField.ProcessingMode = FullPageField.EProcessingMode.ETextOrOCR;
                        break;
                }

                // Produce all characters
                fullPageField.RestrictOutputToCharacterSet = FullPageField.ERestrictOutputToCharacterSet.Off;
            }
        }

        private void RunRecognition(PImageWorkItem image, RecoMessageHandler recoMessageHandler)
        {
            // Run project using image
            trace.WriteFiner(string.Format("Start ImageToPdf work on image {0} ...", image.FileName));

            // A failed Work is treated as an error only when the last RecoStar message is in the
            // Error category. Warnings alone let the call continue.
            if (!project.Work(image, false))
            {
                if (recoMessageHandler.LastMessageCategory == EMessageCategory.Error)
                {
                    throw new Exception("Module ImageToPdf: Recognizing image failed. " + recoMessageHandler.LastErrorMessage);
                }
            }

            trace.WriteFiner("RecoStar ended work.");
        }

        /// <summary>
        /// Builds, runs, terminates and disposes a throw-away project per call, so blank pages get a valid
        /// result independent of the main project's settings except its country. The resource name
        /// must match the embedded Empty.rsp; a missing resource gives a null stream, and the
        /// reader then throws. Initialize must have run, since the country is taken from
        /// formOperator.
        /// </summary>
        private PTagWorkItem CreateDummyTagWorkItemToImage(PImageWorkItem image, RecoMessageHandler recoMessageHandler)
        {
            // Get dummy project's RSP data
            string rsp = "";
            using (Stream stream = this.GetType().Assembly.GetManifestResourceStream("DrabeTix.Modules.ImageToPdf.Empty.rsp"))
            using (StreamReader streamReader = new StreamReader(stream))
            {
                rsp = streamReader.ReadToEnd();
            }

            // Create project
            PProject project = PProject.FromString(rsp);
            if (project == null)
            {
                throw new Exception("Module ImageToPdf: Can not load empty project from resource. " + recoMessageHandler.LastErrorMessage);
            }
            PTagWorkItem tagItem = null;
            try
            {
                (project.Operator as RecoStar.Parameter.Recognition.FullPageOperator).Country = this.formOperator.Country;

                if (!project.CheckRequirements() || !project.Init())
                {
                    throw new Exception("Module ImageToPdf: Initializing empty project failed. " + recoMessageHandler.LastErrorMessage);
                }

                // Recognize
                if (!project.Work(image, false))
                {
                    if (recoMessageHandler.LastMessageCategory == EMessageCategory.Error)
                    {
                        throw new Exception("Module ImageToPdf: Recognizing empty image failed. " + recoMessageHandler.LastErrorMessage);
                    }
                }
                tagItem = project.OutputWorkItem as PTagWorkItem;
            }
            finally
            {
                // Free resources, on the error paths too
                project.Term();
                project.Dispose();
            }
            project = null;

            return tagItem;
        }

        private static void RecostarTerminationHandler(object sender, EventArgs e)
        {
            GlobalFunctions.Shutdown();
        }

        #endregion

        #region private attributes

        private static readonly ITrace trace = TraceManager.GetTracer(typeof(FprEngine));

        private PProject project;
        private FormOperator formOperator;

        private bool disposed = false;

        #endregion
    }
}
