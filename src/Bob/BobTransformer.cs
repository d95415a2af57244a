/*
 * Runs a document-processing step that extracts invoice data from a single input image, runs a
 * project script over the result and exports the normalized data to SAP. Configure must run first:
 * it loads the project found beside the sitemap, wraps up to three named scripts in script hosts
 * and keeps the application strategy in the bobApp field. Each transform call then reads the image
 * from the pool's first source, either from SAP or from the source itself, and passes it through
 * BobTransform, which extracts, runs the Indexing script and exports. Failures are logged and
 * turned into an IcError annotation on an untouched copy of the input, except in design mode or
 * when the innermost error is OutOfMemoryException.
 */
namespace Bob
{
    #region

    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;
    using DrabeTix.Licensing.Ticket;
    using DrabeTix.Runtime;
    using DrabeTix.Runtime.Link;
    using DrabeTix.Runtime.Link.Connectors.SAP;
    using DrabeTix.Runtime.Processor;
    using DrabeTix.Runtime.ScriptingHost;
    using DrabeTix.Runtime.Sitemap;
    using IXRARIX.Base;
    using InvoiceCENTER.Data;
    using Repository;
    using DalmeVia.Common;
    using ProjectBaseBCC;
    using DbConnection = DalmeVia.Common.DatabaseConnection;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    #endregion

    /// <summary>
    /// Registers the class as a transformer component and names BobTransformerSettings as the
    /// settings type passed to Configure.
    /// </summary>
    [ComponentDescription("BobTransformer", "Transformer", "DSP entry for Bob", "AlraVia")]
    [ComponentSettings(typeof(BobTransformerSettings))]
    public class BobTransformer : BaseTransformer, IConfigurable2<BobTransformerSettings>
    {
        #region Fields

        /// <summary>
        /// Set by Configure and cleared by Dispose; no other shown code reads it.
        /// </summary>
        private BobTransformerSettings settings;

        // Stores the global tracer for this class.
        private static ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Project loaded in Configure; it supplies the scripts, the application strategy, the job
        /// class id and the output channel settings.
        /// </summary>
        private Project RDA_project;
        /// <summary>
        /// Stays null unless the project's application strategy is a BCCApplication; __transform
        /// and BobTransform dereference it, so that case must hold before transform is called.
        /// </summary>
        private BCCApplication bobApp;
        /// <summary>
        /// Each of the three hosts stays null when the project has no script of that name, and
        /// callScripting then skips that entry point.
        /// </summary>
        private ScriptHost hostClassification;
        private ScriptHost hostPreInvoiceLogic;
        private ScriptHost hostIndexing;
        /// <summary>
        /// Holds the parameters of the latest transform call.
        /// </summary>
        private IParameters parameters;

        #endregion

        #region transform

        #region Constructors

        #endregion

        #region Methods

        // This method configures the Transformer.
        public void Configure(BobTransformerSettings settings)
        {
            // Store the settings for later use.
            this.settings = settings;

            // The project folder is the directory that holds the sitemap file.
            String projectPath = Path.GetDirectoryName(Descriptor.Sitemap.BasePath);
            String projectFolder = Path.GetFileName(projectPath);
            // Drops the last six characters of the folder name, so a folder named "InvoicesABCDEF"
            // gives the project name "Invoices"; a name shorter than six characters makes
            // Substring throw.
            String projectName = projectFolder.Substring(0, projectFolder.Length - 6);

            // Copy of Project.LoadProject without copy/restore database.connection, which can be DBNull at this point
            RDA_project = new Project(new ProjectDescriptor(projectName, projectPath), true);

            // Read here but not used later in this method.
            DbConnection dbConnection = ProjectManager.Instance.DatabaseConnection;

            // Create the script host based on the script. The scripthost is able to cache the compiled code.
            Script script = RDA_project.ScriptingManager.GetScript("Classification");
            // We need to wrap the script in the scripthost.
            // We can configure the host here, but it does not seem to be needed.
            if (script != null)
            {
                // Each script host is built once per Configure and reused for every document.
                hostClassification = new ScriptHost(script);
                trace.WriteFine(string.Format("Script host for script '{0}' created.", "Classification"));
            }
            else
            {
                trace.WriteWarning(string.Format("No script found for {0}", "Classification"));
            }

            Script scriptPreInvoiceLogic = RDA_project.ScriptingManager.GetScript("preInvoiceLogic");
            // We need to wrap the script in the scripthost.
            // We can configure the host here, but it does not seem to be needed.
            if (scriptPreInvoiceLogic != null)
            {
                hostPreInvoiceLogic = new ScriptHost(scriptPreInvoiceLogic);
                trace.WriteFine(string.Format("Script host for script '{0}' created.", "preInvoiceLogic"));
            }
            else
            {
                trace.WriteWarning(string.Format("No script found for {0}", "preInvoiceLogic"));
            }

            Script scriptIndex = RDA_project.ScriptingManager.GetScript("Indexing");
            // We need to wrap the script in the scripthost.
            // We can configure the host here, but it does not seem to be needed.
            if (scriptIndex != null)
            {
                hostIndexing = new ScriptHost(scriptIndex);
                trace.WriteFine(string.Format("Script host for script '{0}' created.", "Indexing"));
            }
            else
            {
                trace.WriteWarning(string.Format("No script found for {0}", "Indexing"));
            }

            // Runs after the scripts have been fetched and before the application strategy is read
            // below.
            RDA_project.Descriptor.ReloadProject();

            // This local is separate from the bobApp field; the field is set only inside
            // BobConfigure.
            BCCApplication bobApp = RDA_project.ApplicationStrategy as BCCApplication;
            if (bobApp != null)
            {
                // Builds the norm field manager from the first output channel, so the project
                // needs at least one channel, and this must happen before BobConfigure initializes
                // the application.
                ProjectManager.Instance.NormFieldManager =
                    new NormFieldManager(RDA_project.OutputChannels[0].NormFieldComponents, false);
                // BobConfigure stores the strategy in the field and initializes it from the
                // project; without this call transform fails on a null bobApp.
                BobConfigure();
            }
            else
            {
                // Only when no project is current: the norm field manager is saved, the project
                // manager closed, and the same manager set back, so closing does not lose it.
                if (ProjectManager.Instance.CurrentProject == null)
                {
                    NormFieldManager normFieldManager = ProjectManager.Instance.NormFieldManager;
                    ProjectManager.Instance.Close();
                    ProjectManager.Instance.NormFieldManager = normFieldManager;
                    bobApp?.BobApplication.InitNormFieldManager(normFieldManager.CreateConfigurationXml());
                }
            }
            // Static flag, so it is set for every instance in the process once any transformer has
            // been configured.
            IcExportHelpers.init = true;
        }

        private void ExportToSAP(BobRuntimeDocument bDoc, BobFieldRuleTransform norm, bool DesignMode,
            string sitemapPath, string cachePath, XmlDocument confdoc, string cultures,
            System.Net.SecurityProtocolType securityProtcolType)
        {
            trace.WriteFine("Start processing: ExportDataPool");
            IcExportHelpers helpers = new IcExportHelpers(sitemapPath);

            // A "Design" annotation on the pool root has the same effect as the DesignMode flag
            // below.
            Annotation designAnno =
                bDoc.PoolDoc.OwnerDataPool.RootNode.Annotations["Design"];

            // Shared status object that the export helpers fill in; it starts as Waiting.
            IcExportHelpers.IcExportHelpersSAPObject sapExportInfo =
                new IcExportHelpers.IcExportHelpersSAPObject(SAPExportStatus.Waiting, "", "", true);
            // Normalization runs on a cloned pool, so the ExpSAP rules do not change the
            // runtime document's own pool.
            DataPool pool = new DataPool((XmlDocument)bDoc.PoolDoc.OwnerDataPool.XmlDocument.Clone());
            // Normalization runs with the ExpSAP action point on the clone's first document, so
            // the pool must hold at least one document.
            norm.Transform(pool.RootNode.Documents[0], NormActionPoint.ExpSAP);

            // if we are in DesignMode, we create no export
            if (DesignMode || designAnno != null)
            {
                trace.WriteFine("No export, because we are in DesignMode, but checking export data.");
                // Dry run: the SAP field result is built from the normalized clone but nothing is
                // sent.
                helpers.createSAPFieldResult(pool, "", true, sapExportInfo);
                trace.WriteFine("End processing: transform");
            }
            else
            {
                try
                {
                    IExtractionActivity activity;
                    if (bDoc.PoolDoc != null)
                    {
                        // The extraction activity is read from the runtime document's own pool,
                        // while the data sent is the normalized clone.
                        activity =
                            ExtractionLink.DeserializeFromDataPool(bDoc.PoolDoc.OwnerDataPool, securityProtcolType);
                        // Sends the normalized pool through the activity's link and records the
                        // outcome in sapExportInfo.
                        helpers.exportToBOBfromExtraction(activity, pool, sapExportInfo);
                        var xmlString = new DataPool().RootNode.InnerXmlNode.OwnerDocument.OuterXml;
                        var xmlOutput = new XmlDocument();
                        xmlOutput.LoadXml(xmlString);
                        trace.WriteFine("End processing: transform");
                    }
                    else
                    {
                        trace.WriteFine("No document available!");
                        trace.WriteFine("End processing: transform");
                    }
                }
                catch (Exception ex)
                {
                    // Only the first inner exception's message is appended; the error is logged
                    // and not rethrown, so export failures never reach the catch in transform.
                    string message = ex.Message;
                    if (ex.InnerException != null)
                    {
                        message = message + " (" + ex.InnerException.Message + ")";
                    }

                    trace.WriteError(message);
                    trace.WriteFine("End processing: transform");
                }
            }
        }

        /// <summary>
        /// Works on data in place and returns the same instance; the license ticket is present only
        /// while BobTransform runs.
        /// </summary>
        private XmlDocument __transform(XmlDocument data)
        {
            // Add license ticket
            addLicenseTicket(data);

            DataPool pool = new DataPool(data);

            string dseCache = null;
            // The optional AmcCacheDir annotation gives the cache directory passed to extraction;
            // without it dseCache stays null.
            if (pool.RootNode.Annotations["AmcCacheDir"] != null)
            {
                dseCache = ((DataNode)pool.RootNode.Annotations["AmcCacheDir"]).Value;
            }

            Content inputImage = new Content();

            // -- we need to know the format before proceeding, because we want to limit the conversions...
            Source sourceImg = pool.RootNode.Sources[0];
            // The first source decides how the image is read, so the pool must have at least one
            // source.
            if (sourceImg.SourceType == "URI")
            {
                // A URI source is resolved through the SAP link stored in the pool, using the
                // security protocol of the configured application.
                SAPLink sapLink =
                    ((SAPLinkActivity)((Activity)ExtractionLink.DeserializeFromDataPool(pool, bobApp.SecurityProtocolType)).CustomActivity).CustomLink;
                // configure secutityprotocol
                sapLink.config.SecurityProtocolType = bobApp.SecurityProtocolType;
                // Reloads the SAP connection so the protocol set on the line above takes effect
                // before the image is loaded.
                sapLink.ReloadSAPConnection(true);
                String mime;
                inputImage.BinaryData = sapLink.LoadImageByInputUri(pool, out mime);
                // The MIME string returned by SAP also becomes the file name's extension on the
                // next line.
                inputImage.MimeType = mime;
                inputImage.FileName = Path.ChangeExtension(sourceImg.Id, mime);
            }
            else
            {
                // For any other source the bytes come straight from the source, its SourceType is
                // used as the MIME type and its URL as the file name.
                inputImage.BinaryData = sourceImg.ReadBytes();
                inputImage.MimeType = sourceImg.SourceType;
                inputImage.FileName = sourceImg.Url;
            }

            // Fix extensions that are not lowercase (especially .TIF)
            var extension = Path.GetExtension(inputImage.FileName).ToLower();
            // Only the extension is lowercased, for example "Scan01.TIF" becomes "Scan01.tif"; the
            // rest of the name keeps its case.
            inputImage.FileName = Path.ChangeExtension(inputImage.FileName, extension);

            // remove the original input source (there is only one anyways)
            while (pool.RootNode.Sources.Count > 0)
            {
                // Always removes index 0 because each removal shifts the rest down; the loop ends
                // when the pool has no sources left.
                pool.RemoveSourceTotally(pool.RootNode.Sources[0]);
            }

            // Extraction writes its results into this pool, whose XML is data itself, so they show
            // up in the returned document.
            BobTransform(pool, inputImage, dseCache);

            // Remove license ticket
            removeLicenseTicket(data);

            return data;
        }

        /// <summary>
        /// Entry point for each document: on success it returns the processed input; on a handled
        /// failure it returns a copy of the input with an IcError annotation.
        /// </summary>
        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            trace.WriteFine("Start processing: " + Assembly.GetExecutingAssembly().FullName);
            trace.WriteFine("@mes@ in BobTransformer");

            this.parameters = parameters;

            // The copy is taken before any change, so the error path can return the document as it
            // was when it arrived.
            XmlDocument returnData = (XmlDocument)data.Clone();

            try
            {
                __transform(data);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                Exception exc = ex;
                // Appends every inner exception's message in turn; exc ends as the innermost
                // exception, which is the one tested for OutOfMemoryException below.
                while (exc.InnerException != null)
                {
                    message = message + " (" + exc.InnerException.Message + ")";
                    exc = exc.InnerException;
                }

                // The Design annotation is read from the unchanged copy, since data may have been
                // partly modified when the error occurred.
                DataPool pool = new DataPool(returnData);
                Annotation designAnno = pool.RootNode.Annotations["Design"];
                // rethrow exception in design mode or if out of memory
                if (processor.DesignMode || designAnno != null || exc is OutOfMemoryException)
                {
                    // A bare throw rethrows the original exception with its stack trace.
                    throw; // exception shall be bubbled up in design mode or out of memory
                }

                trace.WriteError(message);

                // add error annotation for downstream usage
                Annotation errorAnno = new Annotation(pool, "IcError");
                // The IcError annotation carries no value; downstream steps only test whether it
                // exists.
                pool.RootNode.Annotations.Add(errorAnno);

                data = returnData;

                // Drops a ticket only if the input already carried one, since the copy was made
                // before addLicenseTicket ran.
                removeLicenseTicket(data);
            }

            trace.WriteFine("@mes@ out BobTransformer");
            return data;
        }

        #endregion

        /// <summary>
        /// Adds new license ticket to data document as annotation to root node.
        /// </summary>
        /// <param name="data">Current data document.</param>
        public static void addLicenseTicket(XmlDocument data)
        {
            // Wraps data rather than copying it, so the added annotation ends up in the caller's
            // document.
            DataPool pool = new DataPool(data);
            // add a license ticket only if there is none yet
            if (pool.RootNode.Annotations["LicenseTicket"] == null)
            {
                LicenseTicket ticket = new LicenseTicket();
                // Calling this twice adds one ticket, because of the check above.
                pool.RootNode.Annotations.Add(new Annotation(pool, "LicenseTicket", ticket.Serialize()));
            }
        }

        /// <summary>
        /// Removes license ticket from data document remove license ticket.
        /// </summary>
        /// <param name="data">Current data document.</param>
        public static void removeLicenseTicket(XmlDocument data)
        {
            // Doing nothing when no ticket exists, so calling it twice is harmless.
            DataPool pool = new DataPool(data);
            Annotation licenseTicketAnnotation = pool.RootNode.Annotations["LicenseTicket"];
            if (licenseTicketAnnotation != null)
            {
                pool.RootNode.Annotations.Remove(licenseTicketAnnotation);
            }
        }


        /// <summary>
        /// Matches entryPoint against the three script names; an unknown name or a missing host
        /// runs nothing and only writes the trace lines.
        /// </summary>
        private void callScripting(DataPool pool, string entryPoint)
        {
            trace.WriteFine("Start scripting at " + entryPoint);

            if (entryPoint == "Classification" && hostClassification != null)
            {
                // Snapshots go to the processor's cache directory; the after snapshot is written
                // only when Execute returns true.
                SavePool(pool, processor.Cache.CacheDirectory, "beforeScripting." + entryPoint + ".xml");
                if (hostClassification.Execute(0, pool, entryPoint))
                {
                    SavePool(pool, processor.Cache.CacheDirectory, "afterScripting." + entryPoint + ".xml");
                }
            }

            if (entryPoint == "preInvoiceLogic" && hostPreInvoiceLogic != null)
            {
                SavePool(pool, processor.Cache.CacheDirectory, "beforeScripting." + entryPoint + ".xml");
                if (hostPreInvoiceLogic.Execute(0, pool, entryPoint))
                {
                    SavePool(pool, processor.Cache.CacheDirectory, "afterScripting." + entryPoint + ".xml");
                }
            }

            if (entryPoint == "Indexing" && hostIndexing != null)
            {
                SavePool(pool, processor.Cache.CacheDirectory, "beforeScripting." + entryPoint + ".xml");
                if (hostIndexing.Execute(0, pool, entryPoint))
                {
                    SavePool(pool, processor.Cache.CacheDirectory, "afterScripting." + entryPoint + ".xml");
                }
            }

            trace.WriteFine("End scripting at " + entryPoint);
        }

        /// <summary>
        /// Saves pool to directory with given file name. This will not throw an exception!
        /// </summary>
        /// <param name="pool">Pool we want to save.</param>
        /// <param name="pathName">Absolute path name to directory where the file should be saved in.</param>
        /// <param name="fileNameWithExtension">Name of the file (right now without relative path-stuff). Extension needed in input!</param>
        public static void SavePool(DataPool pool, string pathName, string fileNameWithExtension)
        {
            try
            {
                // A directory of 248 characters or more is skipped with a warning and nothing is
                // written.
                if (pathName.Length >= 248)
                {
                    trace.WriteWarning(String.Format(
                        "SavePool: path too long: can't write DataPool file '{0}' to directory '{1}'",
                        fileNameWithExtension, pathName));
                    return;
                }

                // When directory plus name reach 259 characters the name is shortened by cutting
                // out its middle and putting '#' there.
                if ((pathName.Length + fileNameWithExtension.Length) >= 259)
                {
                    var extension = Path.GetExtension(fileNameWithExtension);
                    var fileName = Path.GetFileNameWithoutExtension(fileNameWithExtension);
                    // For example, with a 200-character directory and a 66-character name plus
                    // ".xml": charsLeft = 259 - 201 - 5 = 53, the lower part gets 26 and the upper
                    // part 53 - 26 - 1 = 26, giving a 57-character name and a full path of 258
                    // characters.
                    var charsLeft = 259 - (pathName.Length + 1) - (extension.Length + 1);
                    // we cut out some character in the middle of the string so we split it into 2 parts
                    var charsLeftLower = charsLeft / 2;
                    var charsLeftUpper = charsLeft - charsLeftLower - 1;

                    var fileNameNew = $"{fileName.Substring(0, (int)charsLeftLower)}#{fileName.Substring(fileName.Length - (int)charsLeftUpper, (int)charsLeftUpper)}{extension}";
                    pool.Save(Path.Combine(pathName, fileNameNew));
                    trace.WriteFinest(String.Format("SavePool: filename too long, shortened from '{0}' to directory '{1}'", fileNameWithExtension, fileNameNew));
                }
                else
                {
                    pool.Save(Path.Combine(pathName, fileNameWithExtension));
                }
            }
            catch
            {
                trace.WriteWarning(String.Format("SavePool: error writing DataPool file '{0}' to directory '{1}'", fileNameWithExtension, pathName));
            }
        }

        /// <summary>
        /// Needs the application strategy to be a BCCApplication; otherwise the second line throws
        /// on null.
        /// </summary>
        private void BobConfigure()
        {
            bobApp = RDA_project.ApplicationStrategy as BCCApplication;
            bobApp.InitializeFromProject(RDA_project);
        }

        public void BobTransform(DataPool pool, Content inputImage, String dseCache)
        {
            // Document parameters are looked up from the input file name, so the extension
            // lowercasing done before this call changes the name seen here.
            XmlDocument parameters = BobApplication.LoadDocumentParams(inputImage.FileName);

            // The local repository uses the SQL connection of the current project manager's
            // database connection.
            IRepo repo = RepoFactory.CreateLocalRepo(ProjectManager.Instance.DatabaseConnection.SqlConnection);
            // jobClass from project e.g. Invoice-C360
            String jobClass = RDA_project.Id.Replace("JobClass", "").Trim();
            String zone = null;
            String color = null;

            // Zone and color are left null, so extraction does not filter by either.
            var runtimeDocument = bobApp.Extract(new[] { inputImage }, repo, jobClass, color, zone, processor.Sitemap.BasePath, dseCache, pool, processor, parameters, true);
            trace.WriteFine("starting scripting");
            // Indexing is the script entry point run here, on the pool of the extracted runtime
            // document.
            callScripting(runtimeDocument.PoolDoc.OwnerDataPool, "Indexing");
            trace.WriteFine("ending scripting");

            trace.WriteFine("starting ExportToSAP");
            // Export runs after the script so that any changes the script makes to the pool are
            // exported.
            ExportToSAP(bobApp, runtimeDocument, Descriptor.Sitemap.BasePath,
                processor.Cache.CacheDirectory); //Cache mit angeben
            trace.WriteFine("ending ExportToSAP");
        }

        // Export results to SAP
        public void ExportToSAP(BCCApplication bobApp, BobRuntimeDocument bobDoc, String sitemapPath, String cachePath)
        {
            // Normalization settings come from the application's norm field manager.
            XmlDocument normParams = bobApp.GetNormFieldManager().CreateConfigurationXml();
            BobFieldRuleTransform normalizer = bobApp.BobApplication.FieldNormalizer;

            // DesignMode is always false from this overload, so the dry run depends only on the
            // Design annotation in the pool.
            ExportToSAP(bobDoc, normalizer, false, sitemapPath, cachePath, normParams,
                RDA_project.OutputChannels[0].Strategy.Cultures, bobApp.SecurityProtocolType);
        }

        /// <summary>
        /// Only the BobApplication is disposed; the project and script hosts are just released, and
        /// the instance needs Configure again before reuse.
        /// </summary>
        public void Dispose()
        {
            settings = null;
            RDA_project = null;
            if (bobApp != null)
            {
                bobApp.BobApplication.Dispose();
                bobApp = null;
            }

            hostClassification = null;
            hostPreInvoiceLogic = null;
            hostIndexing = null;
        }

        #endregion
    }
}
