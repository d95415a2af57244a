/*
 * Builds export pipelines in a sitemap from an RDA project. Execute checks the project passed as
 * parameter[0] and the sitemap set by the typed Init, then creates one main export pipeline and
 * one pipeline per output channel of the project. Each creation method leaves an existing pipeline
 * of the same name untouched, seals a new one through the guidance settings when those are
 * present, and stores the new pipeline's id in a field that NewPipelineID returns. The typed Init
 * overload must run before Execute, because the object-typed overload sets nothing and Execute
 * throws when no sitemap is set.
 */
using System;
using System.Reflection;
using System.Xml.XPath;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Transformers;

using ProjectBaseIEE;
using ProjectBaseBCC;
using DrabeTix.Modules.Transformers;
using DrabeTix.SharePoint.Adapter;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Modules.Matchers.Design;
using DalmeVia.Common;
using System.Data.SqlClient;


namespace DrabeTix.Runtime.Design.Guidance
{
    [PackageDescriptionAttribute("RDAExport", "ISitemapExtension", "RDAExport", "Larsen")]
    public class RdaExportPackage : IGuidancePackage, IGuidanceSitemap
    {
        /// <summary>
        /// The log object.
        /// </summary>
        static private readonly ITrace trace = TraceManager.GetTracer(typeof(RdaExportPackage));

        /// <summary>
        /// reference to the project
        /// </summary>
        private ProjectBaseBCC.Project mProject;

        /// <summary>
        /// The sitemap the package uses.
        /// </summary>
        private SitemapProject sitemapProject = null;

        /// <summary>
        /// The guidance manager settings to use.
        /// </summary>
        private IGuidanceSitemapSettings guidanceSitemapSettings = null;

        /// <summary>
        /// The id of the newly created pipeline
        /// </summary>
        private string newPipelineID = null;
        
        /// <summary>
        /// Initialisiert das Guidance-Paket
        /// </summary>
        /// <param name="sitemapProject">Das zu compilierene projekt</param>
        /// <param name="GuidanceManagerSettings">Der Context (meist die sitemap) des projects</param>
        public void Init(object sitemapProject, object GuidanceManagerSettings)
        {
        }

        /// <summary>
        /// The initialization.
        /// </summary>
        /// <param name="sitemapProject">The sitemap project the package uses.</param>
        /// <param name="guidanceSitemapSettings">The guidance manager settings to use.</param>
        public void Init(object sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings)
        {
            // The settings may be null; the creation methods then skip sealing the new pipelines.
            this.guidanceSitemapSettings = guidanceSitemapSettings;
            // The "as" cast gives null for anything that is not a SitemapProject, and Execute then
            // rejects the call with "no sitemap given".
            this.sitemapProject = sitemapProject as SitemapProject;
        }

        /// <summary>
        /// Returns false without touching the sitemap when a pipeline named pipeName already
        /// exists, so running Execute again adds no duplicate. Otherwise it appends a matcher, a
        /// scripting transformer and the prepare-export component, in the order of the calls below.
        /// </summary>
        private bool createMainPipe(string pipeName)
        {
            if (sitemapProject.Sitemap.getPipelineDescriptor(pipeName) != null)
            {
                // Pipeline already exists
                return false;
            }

            // Create a new pipeline
            IPipelineDescriptor pipe = sitemapProject.Sitemap.createPipeline();
            pipe.Name = pipeName;
            // Every created pipeline overwrites this field. If the main pipeline and two new
            // channels A and B are created, NewPipelineID ends up holding B's id.
            newPipelineID = pipe.Id;

            if (guidanceSitemapSettings != null)
            {
                // Tell the GuidanceManager the new pipeline is empty.
                // This prevents duplication of new items in case of RefreshPipeline
                guidanceSitemapSettings.SetPipelineSealed(pipeName, true);
            }

            XPathMatcherDesigner xp = (XPathMatcherDesigner)Utils.AddComponentToPipeline(sitemapProject, pipe, "DrabeTix.Modules.Matchers.XPathMatcher");

            // The generic overload returns the new component's settings already typed, so the
            // script name can be set on them directly.
            DrabeTix.Modules.ScriptingTransformerSettings compsettings = Utils.AddComponentToPipeline<DrabeTix.Modules.ScriptingTransformerSettings>(sitemapProject, pipe, "DrabeTix.Modules.ScriptingTransformer", "DrabeTix.Modules.dll", "Scripting");
            compsettings.ScriptName = "Export";

            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "Lorvidex.Transformer.RDA_PrepareExport", "DrabeTix.Modules.RDA_ClassDispatcher.dll", "RDA_PrepareExport");
            
            return true;
        }

        /// <summary>
        /// Names the pipeline after the channel, so it follows the same rule as the main pipeline:
        /// a channel whose name matches an existing pipeline, including "__MainExportPipe", gets
        /// nothing new. A data source type other than FileSystem or SharePoint gets only the
        /// matcher.
        /// </summary>
        private bool createDocumentExportPipe(OutputChannel docClass)
        {
            if (sitemapProject.Sitemap.getPipelineDescriptor(docClass.Name) != null)
            {
                // pipeline already exists
                return false;
            }

            // Create a new pipeline
            IPipelineDescriptor pipe = sitemapProject.Sitemap.createPipeline();
            pipe.Name = docClass.Name;
            newPipelineID = pipe.Id;

            if (guidanceSitemapSettings != null)
            {
                // Tell the GuidanceManager the new pipeline is empty.
                // This prevents duplication of new items in case of RefreshPipeline
                guidanceSitemapSettings.SetPipelineSealed(docClass.Name, true);
            }

            Utils.AddComponentToPipeline(sitemapProject, pipe, "DrabeTix.Modules.Matchers.XPathMatcher");

            // The two branches order their components differently. FileSystem puts the PdfA
            // transformer before the file writer, and SharePoint puts it after the writer.
            if (docClass.DataSource.Type == DataSourceType.FileSystem)
            {
                Utils.AddComponentToPipeline(sitemapProject, pipe, "DrabeTix.Modules.PdfA.PdfATransformer");

                DrabeTix.Modules.FileWriter.FileWriterSettings fwsettings = Utils.AddComponentToPipeline<DrabeTix.Modules.FileWriter.FileWriterSettings>(sitemapProject, pipe, "DrabeTix.Modules.FileWriter.FileWriterTransformer");
                // Each cast throws InvalidCastException if the channel's settings are not
                // FileWriterSettings. Execute catches that and rethrows it with the channel name.
                fwsettings.CommonSettings = ((DrabeTix.Modules.FileWriter.FileWriterSettings)docClass.DataSource.Settings).CommonSettings;
                fwsettings.DataSettings = ((DrabeTix.Modules.FileWriter.FileWriterSettings)docClass.DataSource.Settings).DataSettings;
                fwsettings.ExtractionSettings = ((DrabeTix.Modules.FileWriter.FileWriterSettings)docClass.DataSource.Settings).ExtractionSettings;
                fwsettings.ImageSettings = ((DrabeTix.Modules.FileWriter.FileWriterSettings)docClass.DataSource.Settings).ImageSettings;
                fwsettings.TextSettings = ((DrabeTix.Modules.FileWriter.FileWriterSettings)docClass.DataSource.Settings).TextSettings;
                fwsettings.PdfSettings = ((DrabeTix.Modules.FileWriter.FileWriterSettings)docClass.DataSource.Settings).PdfSettings;

            }
            else if (docClass.DataSource.Type == DataSourceType.SharePoint)
            {
                DrabeTix.Transformers.SharepointWriterSettings spsettings = Utils.AddComponentToPipeline<DrabeTix.Transformers.SharepointWriterSettings>(sitemapProject, pipe, "DrabeTix.Transformers.SharepointWriter");
                // The channel's settings must be SharePointSettings, or the cast fails. The
                // failure is wrapped in the same way as in the FileSystem branch.
                spsettings.SharepointSettings = (DrabeTix.SharePoint.Adapter.SharePointSettings)docClass.DataSource.Settings;

                Utils.AddComponentToPipeline(sitemapProject, pipe, "DrabeTix.Modules.PdfA.PdfATransformer");

            }
            return true;
        }


        /// <summary>
        /// Führt das Paket aus
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>        
        public bool Execute(object[] parameter)
        {
            // Check parameters
            if ((parameter[0] != null) && (parameter[0] is ProjectBaseBCC.Project))
            {
                // An empty parameter array throws IndexOutOfRangeException before this check can
                // run. That exception is not wrapped in GenerationFailedException.
                mProject = (ProjectBaseBCC.Project)parameter[0];
            }
            else
            {
                throw new DalmeVia.Common.GenerationFailedException("no RDA project given");
            }

            if (sitemapProject == null)
            {
                throw new DalmeVia.Common.GenerationFailedException("no sitemap given");
            }

            // The false returned for a pipeline that already exists does not change the outcome.
            // Execute returns true whenever no exception escapes.
            bool createOk = true;
            try
            {
                createOk = createMainPipe("__MainExportPipe");
            }
            catch (Exception e)
            {
                throw new DalmeVia.Common.GenerationFailedException("creation of main export pipeline failed \n",e);
            }

            // Channels are processed in collection order. The first failing channel stops the
            // loop, and the pipelines already created stay in the sitemap.
            foreach (OutputChannel docClass in mProject.OutputChannels)
            {
                try
                {
                    createOk = createDocumentExportPipe(docClass);
                }
                catch (Exception e)
                {
                    throw new DalmeVia.Common.GenerationFailedException(
                        "document class '" + docClass.Name + "': export pipeline creation failed",
                            e);
                }
            }

            // Reached even when every pipeline already existed and nothing was added.
            return true;
        }

        /// <summary>
        /// The package is always executable.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool IsExecutable()
        {
            return true;
        }

        /// <summary>
        /// Gets the name of the package.
        /// </summary>
        public string Name
        {
            get
            {
                return "RDAExport";
            }
        }

        /// <summary>
        /// Tells whether the package is shown.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool Show(object[] parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks the component
        /// </summary>
        /// <returns>Always false</returns>
        public bool Check()
        {
            // Check always reports false, whatever the state of the package.
            return false;
        }

        #region properties

        /// <summary>
        /// Gets and sets the schema document.
        /// </summary>
        public String SchemaDocument
        {
            // The schema document is always empty.
            get
            {
                return "";
            }
            // The assigned value is discarded.
            set
            {
            }
        }

        /// <summary>
        /// Gets the new pipeline id.
        /// </summary>
        public string NewPipelineID
        {
            get
            {
                return newPipelineID;
            }
        }

        public string Description
        {
            get
            {
                return "export pipelines generated from RDA project setup";
            }
        }

        public string DescriptionShort
        {
            get
            {
                return "RDA Export pipelines";
            }
        }

        public string Assembly
        {
            get
            {
                // Uses the runtime type, so a derived class reports the assembly that declares it.
                return System.Reflection.Assembly.GetAssembly(this.GetType()).FullName;
            }
        }

        public string Type
        {
            get
            {
                return GetType().FullName;
                
            }
        }

        public string Manufacturer
        {
            get
            {
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Scans the project manager's descriptors in order and returns the input sitemap file name
        /// of the first one whose name equals profileName. String == compares ordinally and is
        /// case-sensitive, so "Main" does not match "main". With no match, the result is
        /// string.Empty.
        /// </summary>
        private string TranslateProfileNameToSitemapName(string profileName)
        {
            foreach (ProjectDescriptor projectDescriptor in ProjectManager.Instance.ProjectDescriptors)
            {
                if (projectDescriptor.Name == profileName)
                {
                    return projectDescriptor.InputSitemapFileName;
                }
            }
            return string.Empty;
        }
    }
}
