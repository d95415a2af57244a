/*
 * Runs DSE recognition page by page with the user.ipj project of a recognition base directory, and
 * stores each page's result XML in the pageResults and pageState arrays inherited from DSEEngine.
 * Prepare makes sure the project file exists, or turns autorotate on in an existing one.
 * InitDocument resolves the project path, gets the server once and resets the per-page arrays.
 * RunPage then recognizes a page only once and can write a .waf file beside the image first.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using ProjectBaseIEE;
using DrabeTix.IdsKernel;
namespace Bob {
    public enum BobOcrClassifierType {
        international,
        el,
        he,
        ja,
        ko,
        zh,
        th,
        cy,
        vi,
        ChinaForms,
        Inspector
    };

    public class UserDSEEngine : DSEEngine, IDisposable {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(UserDSEEngine));
        private BobDSEServer bobDSEServer;
        private BobContext bobContext;

        private string ActWafString;

        /// <summary>
        /// Empty after the parameterless constructor; InitDocument fills it only if nothing has set
        /// it yet.
        /// </summary>
        string userIpj = "";

        public UserDSEEngine() {
        }

        /// <summary>
        /// Resolves the file name against the folder of the executing assembly.
        /// </summary>
        public UserDSEEngine(string ipjFileName) {
            string currentPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            userIpj = System.IO.Path.Combine(currentPath, ipjFileName);
        }

        public static String GetUserIpj(String recognitionBaseDir) {
            return Path.Combine(recognitionBaseDir, "extraction", "user.ipj");
        }

        public override void Prepare(BobContext bobContext)
        {
            this.bobContext = bobContext;

            userIpj = GetUserIpj(bobContext.BobRecognitionBaseDir);
            if (!File.Exists(userIpj)) {
                // create a copy
                string currentPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                BobDSEServer.EmptyIpj(userIpj, System.IO.Path.Combine(currentPath, "pluginsBob", "BobTemplates", "bob.ipj"));
            } else {
                using (SafeItem<IProject> safeProject = new SafeItem<IProject>(ApplicationManager.Application.LoadProject(this.userIpj))) {
                    // The project is saved only when ControlAutorotate returns true, so an
                    // unchanged file is not rewritten; the using block disposes the loaded
                    // project.
                    if (BobServerManager.ControlAutorotate(safeProject, true)) {
                        trace.WriteInfo("activating autoRotation for " + userIpj);
                        safeProject.Item.Save(userIpj);
                    }
                }
            }
        }

        public override void InitRuntime(ApplicationData applicationData) {
            // no extra preparation necessary
        }

        /// <summary>
        /// The other overload leaves ActWafString unchanged, so it keeps the value from the
        /// previous call.
        /// </summary>
        public void InitDocument(BobRuntimeDocument doc, string wafString) {
            ActWafString = wafString;
            InitDocument(doc);
        }

        public override void InitDocument(BobRuntimeDocument doc)
        {
            if (string.IsNullOrEmpty(userIpj)) {
                this.userIpj = GetUserIpj(doc.EngineBaseDir);
            }

            if (this.bobDSEServer == null) {
                // Created once for the project path current at that moment; a later change to
                // userIpj does not replace it.
                this.bobDSEServer = BobServerManager.GetDSEServer(this.userIpj);
            }

            // New arrays for each document, so results from the previous document are dropped.
            this.pageResults = new XmlDocument[doc.PoolDoc.Sources.Count];
            this.pageState = new DSEEngineState[doc.PoolDoc.Sources.Count];
            this.runtimeDoc = doc;
        }

        protected override void RunPage(int pageNo)
        {
            if (this.pageState[pageNo] == DSEEngineState.Executed)
                return;

            ImageSource tSource = this.runtimeDoc.PoolDoc.Sources[pageNo] as ImageSource;
            if (tSource == null) {
                return;
            }

            // ChangeExtension adds the dot, so p1.tif gives p1.user.xml, which differs from the
            // .xml used by FulltextEngine.
            string imageFileName = Path.ChangeExtension(tSource.Url, "user.xml");

            // check for Waf file
            if (!String.IsNullOrEmpty(ActWafString)) {
                // Without a string no file is written, and any existing .waf stays.
                WafFileHandling(ActWafString,tSource.Url);
            }

            this.bobDSEServer.RecognizeLocal(tSource.Url, pageNo, imageFileName, this.runtimeDoc.DseCacheDir);

            XmlDocument resultContainer = new XmlDocument();
            resultContainer.Load(imageFileName);
            this.pageResults[pageNo] = resultContainer;
            // Marked Executed only after the result loads, so a failure leaves the page able to
            // run again.
            this.pageState[pageNo] = DSEEngineState.Executed;
        }

        private void WafFileHandling(string wafString, string imageFileName)
        {
            // Writes the string as given, with no wrapper element.
            File.WriteAllText(Path.ChangeExtension(imageFileName, ".waf"), wafString);
        }

        #region IDisposable Members

        public override void Dispose() {
            // Base cleanup runs first; unlike FulltextEngine, this engine disposes its DSE server.
            base.Dispose();

            if (this.bobDSEServer != null) {
                this.bobDSEServer.Dispose();
                this.bobDSEServer = null;
            }

            this.bobContext = null;
        }

        #endregion
    }
}
