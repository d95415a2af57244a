/*
 * Client-side handle to an extraction server that runs as a separate process. It builds on the
 * Proxy base class, which starts that process and returns its remote object. Each file-based
 * Extract call gets the server through GetServer and pushes the directive and project only when
 * updateProject is set. It then runs the remote extraction while the base class's kill timer is
 * armed. Failures are sorted into timeout, crash and other errors, and only the last kind is
 * retried, with a fresh process and a reloaded project. After ResetCycle successful calls the
 * process is discarded on purpose, and DsePath resolves the folder that holds the server
 * executable.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using DrabeTix.Extraction.Server;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Provides access to a DrabeTix Extraction server.
    /// </summary>
    public class ExtractionProxy : Proxy, IExtractionServer
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ExtractionProxy));

        /// <summary>
        /// Defines the timeout until which the server process has to call back that is ready
        /// </summary>
        private static TimeSpan serverReadyTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Project data to use. *.ddd file as result of semantic engine compilation.
        /// </summary>
        private string project = string.Empty;

        /// <summary>
        /// Starts true so the first extraction loads the project into the freshly started server.
        /// It is set again whenever Project changes or the server process is discarded, because a
        /// new process holds no project.
        /// </summary>
        private bool updateProject = true;
        private bool idsinfo = false;
        /// <summary>
        /// Added to the server's command line only when it is non-empty.
        /// </summary>
        private string extractorType = null;

        /// <summary>
        /// Parameters used to call server process.
        /// </summary>
        protected override string ProcessParameters
        {
            get
            {
                // Builds the extra command-line text that GetServer appends when it starts the
                // process. With idsinfo false and no extractor type the result is
                // "-idsInfo:False", since bool.ToString yields "False".
                string parameters = string.Format("-idsInfo:{0}", idsinfo.ToString());
                if(!string.IsNullOrEmpty(extractorType))
                    parameters += string.Format(" -extractorType:{0}", extractorType);
                return parameters;
            }
        }

        /// <summary>
        /// Gets the path to extraction server.
        /// </summary>
        protected override string ServerProcessPath
        {
            get
            {
                // Reading DsePath resolves and caches the server folder on first use, so the
                // executable is looked up there and not in the current directory.
                string fileName = "DrabeTixExtractionServer.exe";
                return Path.Combine(DsePath, fileName);
            }
        }

        /// <summary>
        /// The time that was spent to initialize a project.
        /// </summary>
        private TimeSpan initTime = TimeSpan.Zero;
        public TimeSpan InitTime
        {
            // Measured from the start of the last file-based Extract call to the end of the
            // project load, so it includes launching the server process when GetServer had to
            // start one. It is zero when the call reused an already loaded project, and the
            // byte-array overload leaves it unchanged.
            get { return initTime; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtractionProxy()
            : this(false)
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="idsInfo"></param>
        [Obsolete]
        public ExtractionProxy(bool idsInfo)
            : this(idsInfo, 1)
        { }

        /// <summary>
        /// The directive to use for project initialization and extraction.
        /// </summary>
        private string directive = string.Empty;

        /// <summary>
        /// Construct an extraction object instance, also starts a extraction server instance.
        /// </summary>
        /// <param name="idsInfo">Indicates whether to include IDS informations.</param>
        /// <param name="retries">Number of extraction retries in case of server crashed.</param>
        [Obsolete]
        public ExtractionProxy(bool idsInfo, int retries)
            : base(retries)
        {
            // Read by ProcessParameters, so it only takes effect when GetServer starts a server
            // process. base(retries) has already checked retries against 0 to 10 through the
            // Retries setter.
            this.idsinfo = idsInfo;
            trace.WriteFine(string.Format("Extraction initialized: idsInfo={0} retries={1}", idsInfo, retries));
        }

        /// <summary>
        /// Gets or sets the project to use.
        /// </summary>
        /// <see cref="IExtractionServer.Project"/>
        public string Project
        {
            get { return project; }
            set
            {
                project = value;
                // Only flags the change; the new project reaches the server at the start of the
                // next Extract call, right after the directive.
                updateProject = true;
            }
        }

        /// <summary>
        /// Sets the extraction directive.
        /// </summary>
        /// <param name="directive">OCR configuration in WAF format.</param>
        /// <see cref="IExtractionServer.Directive"/>
        public void Directive(string directive)
        {
            // Stored only, and sent to the server together with the project when updateProject is
            // set. A directive changed after the project is loaded reaches the server only after
            // the next Project change, retry or reset.
            this.directive = directive;
        }

        /// <summary>
        /// Extract from the image file or file list.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <param name="resultFile">File to store (XML) results to.</param>
        /// <seealso cref="IExtractionServer.Extract(string, string)"/>
        public void Extract(string imageFile, string resultFile)
        {
            // Page 0 requests all pages.
            Extract(imageFile, 0, resultFile);
        }

        /// <summary>
        /// Extract from a single page of a given image file.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <param name="pageNo">Page number within file to extract. Default is 0, which means all pages.</param>
        /// <param name="resultFile">File to store (XML) results to.</param>
        /// <seealso cref="IExtractionServer.Extract(string, int, string)"/>
        public void Extract(string imageFile, int pageNo, string resultFile)
        {
            // Times server start-up and project load for InitTime; it is stopped just before the
            // extraction itself.
            System.Diagnostics.Stopwatch stopp = new System.Diagnostics.Stopwatch();
            stopp.Start();

            // Gives retries + 1 attempts in total. With retries = 1 the loop test sees 1, then 0,
            // so one more attempt follows the first failure, after which retryCount is -1 and the
            // error is thrown. A negative field value is treated as 0, giving a single attempt.
            retryCount = (retries >= 0) ? retries : 0;
            while (retryCount-- >= 0)
            {
                // Starts the server process and waits for its ready callback when none is running;
                // otherwise returns the remote object of the running one.
                IExtractionServer extractionServer = (IExtractionServer)GetServer();
                try
                {
                    // The directive is sent before the project so the project load already sees
                    // it; only the project load is covered by the timeout timer.
                    if (updateProject)
                    {
                        // Update only new project
                        extractionServer.Directive(directive);
                        SetTimer(true);
                        extractionServer.Project = project;
                        // Cleared only after the remote call returned, so a failed load leaves the
                        // flag set and the next attempt loads again.
                        updateProject = false;
                        SetTimer(false);
                        trace.WriteFine("Project updated.");
                        initTime = stopp.Elapsed;
                    }
                    else
                    {
                        initTime = TimeSpan.Zero;
                    }

                    // SetTimer also clears timeoutOccured, so a flag left from an earlier call
                    // cannot misclassify a failure of this one.
                    SetTimer(true);
                    stopp.Stop();
                    extractionServer.Extract(imageFile, pageNo, resultFile);
                    // Disarms the kill timer. If Extract throws, this line is skipped and the
                    // timer stays armed until the next SetTimer call.
                    SetTimer(false);

                    trace.WriteFine(string.Format("Extract({0}, page {1}, {2}) succeeded.", imageFile, pageNo, resultFile));

                    // check if cleanup is necessary
                    if (resetCycle > 0)
                    {
                        // Counts successful calls, not pages inside a file: a multi-page file with
                        // pageNo 0 counts as one. With ResetCycle 100, the 100th success disposes
                        // the process, and the next call starts a new one and reloads the project.
                        pagesSinceLastReset++;
                        if (pagesSinceLastReset >= resetCycle)
                        {
                            trace.WriteFiner(string.Format("Resetting extraction server after {0} pages.", pagesSinceLastReset));
                            DisposeServer();
                            updateProject = true;
                            pagesSinceLastReset = 0;
                        }
                    }

                    return;
                }
                catch (Exception exc)
                {
                    stopp.Stop();

                    // Set by the timer callback after it killed the process; a timeout is reported
                    // at once and never retried.
                    if (timeoutOccured)
                    {
                        Exception exception = new TimeoutException(string.Format("Extraction timeout ({0}) occured. Extracting image {1}, page {2} failed.", "" + Timeout.ToString(), imageFile, pageNo), exc);
                        trace.WriteError(exception.Message, exception);
                        throw exception;
                    }
                    // A remoting failure after the process has exited means the server ended on
                    // its own; this is also thrown without a further attempt.
                    if (exc is System.Runtime.Remoting.RemotingException && serverProcess != null && serverProcess.HasExited)
                    {
                        Exception exception = new Exception(string.Format("Extraction process crashed. Extracting image {0}, page {1} failed.", imageFile, pageNo), exc);
                        trace.WriteError(exception.Message, exc);
                        throw exception;
                    }

                    // retryCount was already decremented by the loop test, so a negative value
                    // means this was the last permitted attempt.
                    if (retryCount < 0)
                    {
                        Exception exception = new Exception(string.Format("{0}. Extracting image {1}, page {2} failed.", exc.Message, imageFile, pageNo), exc);
                        trace.WriteError(exception.Message, exception);
                        throw exception;
                    }
                    else
                    {
                        trace.WriteWarning(string.Format("Extracting image {0}, page {1} failed. Retry extraction...", imageFile, pageNo), exc);
                        // Discarding the process and flagging the project makes the next attempt
                        // start a fresh server and send directive and project again.
                        DisposeServer();
                        updateProject = true;
                    }
                }
            }
        }

        /// <summary>
        /// Extract from a single page of a given image file.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <param name="pageNo">Page number within file to extract. Default is 0, which means all pages.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        /// <seealso cref="IExtractionServer.Extract(string, int)"/>
        public byte[] Extract(string imageFile, int pageNo)
        {
            // Same attempt count, timing, error classification and reset logic as the result-file
            // overload, except that the XML comes back as bytes instead of being written to a file
            // by the server.
            System.Diagnostics.Stopwatch stopp = new System.Diagnostics.Stopwatch();
            stopp.Start();

            retryCount = (retries >= 0) ? retries : 0;
            while (retryCount-- >= 0)
            {
                IExtractionServer extractionServer = (IExtractionServer)GetServer();
                    try
                    {
                        if (updateProject)
                        {
                            // Update only new project
                            extractionServer.Directive(directive);
                            SetTimer(true);
                            extractionServer.Project = project;
                            updateProject = false;
                            SetTimer(false);
                            trace.WriteFine("Project updated.");
                            initTime = stopp.Elapsed;
                        }
                        else
                        {
                            initTime = TimeSpan.Zero;
                        }

                        SetTimer(true);
                        stopp.Stop();
                        byte[] result = extractionServer.Extract(imageFile, pageNo);
                        SetTimer(false);

                        trace.WriteFine(string.Format("Extract({0}, page {1}) succeeded.", imageFile, pageNo));

                        // check if cleanup is necessary
                        if (resetCycle > 0)
                        {
                            pagesSinceLastReset++;
                            if (pagesSinceLastReset >= resetCycle)
                            {
                                trace.WriteFiner(string.Format("Resetting extraction server after {0} pages.", pagesSinceLastReset));
                                DisposeServer();
                                updateProject = true;
                                pagesSinceLastReset = 0;
                            }
                        }

                        return result;
                    }
                    catch (Exception exc)
                    {
                        stopp.Stop();

                        if (timeoutOccured)
                        {
                            Exception exception = new TimeoutException(string.Format("Extraction timeout ({0}) occured. Extracting image {1}, page {2} failed.", "" + Timeout.ToString(), imageFile, pageNo), exc);
                            trace.WriteError(exception.Message, exception);
                            throw exception;
                        }
                        if (exc is System.Runtime.Remoting.RemotingException && serverProcess != null && serverProcess.HasExited)
                        {
                            Exception exception = new Exception(string.Format("Extraction process crashed. Extracting image {0}, page {1} failed.", imageFile, pageNo), exc);
                            trace.WriteError(exception.Message, exc);
                            throw exception;
                        }

                        if (retryCount < 0)
                        {
                            Exception exception = new Exception(string.Format("{0}. Extracting image {1}, page {2} failed.", exc.Message, imageFile, pageNo), exc);
                            trace.WriteError(exception.Message, exception);
                            throw exception;
                        }
                        else
                        {
                            trace.WriteWarning(string.Format("Extracting image {0}, page {1} failed. Retry extraction...", imageFile, pageNo), exc);
                            DisposeServer();
                            updateProject = true;
                        }
                    }

            }

            // No path reaches this line: each iteration returns, throws or moves on to a further
            // attempt, and the failed last attempt throws. The statement exists because C# cannot
            // prove that the loop never finishes.
            return null;
        }

        /// <summary>
        /// Extract from a single page of a given image file.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        /// <seealso cref="IExtractionServer.Extract(string)"/>
        public byte[] Extract(string imageFile)
        {
            // Page 0 requests all pages.
            return Extract(imageFile, 0);
        }

        /// <summary>
        /// Extract from memory.
        /// </summary>
        /// <param name="image">Memory where the TIFF-Image is stored.</param>
        /// <param name="waf">OCR configuration in WAF format.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        /// <seealso cref="IExtractionServer.Extract(byte[], string)"/>
        public byte[] Extract(byte[] image, string waf)
        {
            return Extract(image, 0, waf);
        }
        /// <summary>
        /// Extract from a single page of a given image in memory.
        /// </summary>
        /// <param name="image">Memory where the TIFF-Image is stored.</param>
        /// <param name="pageNo">Page number within file to extract. Default is 0, which means all pages.</param>
        /// <param name="waf">OCR configuration in WAF format.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        /// <seealso cref="IExtractionServer.Extract(byte[], int, string)"/>
        public byte[] Extract(byte[] image, int pageNo, string waf)
        {

            // Unlike the file-based overloads, this path makes one attempt and sends no directive,
            // because the waf argument travels with each call. It also leaves InitTime untouched
            // and does not count toward ResetCycle.
            IExtractionServer extractionServer = (IExtractionServer)GetServer();
            try
            {
                if (updateProject)
                {
                    // Update only new project
                    SetTimer(true);
                    extractionServer.Project = project;
                    updateProject = false;
                    SetTimer(false);
                    trace.WriteFine("Project updated.");
                }

                SetTimer(true);
                byte[] result = extractionServer.Extract(image, pageNo, waf);
                SetTimer(false);

                trace.WriteFine(string.Format("Extract(image, {0}, {1}) succeeded.", pageNo, waf));
                return result;
            }
            catch (Exception exc)
            {
                // Errors are classified as in the file-based overloads, but every case ends in an
                // exception and nothing is retried.
                if (timeoutOccured)
                {
                    Exception exception = new TimeoutException(string.Format("Extraction timeout ({0}) occured. Extracting image failed.", "" + Timeout.ToString()), exc);
                    trace.WriteError(exception.Message, exception);
                    throw exception;
                }
                if (exc is System.Runtime.Remoting.RemotingException && serverProcess != null && serverProcess.HasExited)
                {
                    Exception exception = new Exception("Extraction process crashed. Extracting image failed.", exc);
                    trace.WriteError(exception.Message, exc);
                    throw exception;
                }

                {
                    Exception exception = new Exception(string.Format("{0}. Extracting image failed.", exc.Message), exc);
                    trace.WriteError(exception.Message, exception);
                    throw exception;
                }
            }

        }

        #region Properties

        /// <summary>
        /// If null or empty, then ".", else path where DSE data is lying
        /// </summary>
        private static string serverPath = null;

        /// <summary>
        /// Gets or sets the extraction server path.
        /// </summary>
        public static string DsePath
        {
            get
            {
                // The first read resolves "." through the setter, which yields the assembly's
                // directory unless the config file names another path.
                if (serverPath == null) DsePath = ".";
                return serverPath;
            }
            set
            {
                // An empty string is accepted and, after Path.Combine, also resolves to the
                // assembly's directory.
                if (value == null) throw new ArgumentNullException();

                string tmpPath = null;
                string configFileName = string.Empty;
                // read config file
                try
                {
                    // The config file is looked up next to the executing assembly as its path plus
                    // ".config". It is the same dsePath application setting that the Settings
                    // class exposes.
                    configFileName = Assembly.GetExecutingAssembly().Location + ".config";
                    if (File.Exists(configFileName))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(configFileName);
                        // Selects the text of the dsePath setting; a missing file or node leaves
                        // tmpPath null, so the argument is used.
                        XmlNode node = doc.SelectSingleNode("/configuration/applicationSettings/DrabeTix.Extraction.Server.Properties.Settings/setting[@name='dsePath']/value/text()");
                        if (node != null) tmpPath = node.Value;
                    }
                }
                catch (Exception exc)
                {
                    // A broken config file is only logged, and the given argument is used instead.
                    trace.WriteWarning(string.Format("Reading extraction server configuration file '{0}' failed.", configFileName), exc);
                }

                // if the configuration file gives no path, use the given path
                if (string.IsNullOrEmpty(tmpPath)) tmpPath = value;

                // if given path is absolute, use it.
                // if given path is relativ, interpret relativ to executable path.
                tmpPath = Path.IsPathRooted(tmpPath) ? tmpPath : Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), tmpPath);

                // make sure there's no doubled DSE\bin in the path, make sure there's no slash at the end
                tmpPath = tmpPath.TrimEnd('\\');
                // Example: "C:\App\DSE\bin\DSE\bin\" loses its trailing backslash, and then the
                // last 8 characters, "\DSE\bin", are cut, giving "C:\App\DSE\bin". Only one repeat
                // is removed.
                if (tmpPath.EndsWith(@"DSE\bin\DSE\bin", StringComparison.CurrentCultureIgnoreCase))
                    tmpPath = tmpPath.Substring(0, tmpPath.Length - 8);

                // Stored in a static field, so all instances share the resolved path and
                // ServerProcessPath reuses it. A process that is already running is not affected.
                serverPath = tmpPath;
            }
        }

        #endregion
    }
}
