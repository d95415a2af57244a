using System;
using System.Reflection;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Transformers;

using ProjectBaseIEE;
using ProjectBaseBCC;
using DrabeTix.Modules.Transformers;
using DrabeTix.Art.SelfLearner;
using DrabeTix.Act.SelfLearner;
using DrabeTix.SharePoint.Adapter;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Schema.Design.Common;
using DrabeTix.Modules.Transformers.Importer;
using DrabeTix.Modules.Matchers;
using DrabeTix.Modules.Matchers.Design;
using System.Xml.Serialization;
using DalmeVia.Common;
using DrabeTix.Data.Xml.Val.Settings;
using DrabeTix.Data.Xml.Val;
using DrabeTix.Modules.Scripting.Shared;
using System.Data.SqlClient;


namespace DrabeTix.Runtime.Design.Guidance
{
    /// <summary>
    /// Guidance package that builds the error, RFC download and file download pipelines from a
    /// project.
    /// </summary>
    [PackageDescriptionAttribute("RDADownload", "ISitemapExtension", "RDADownload", "Hansen")]
    public class RdaDownloadPackage : IGuidancePackage, IGuidanceSitemap
    {
        /// <summary>
        /// The log object.
        /// </summary>
        static private readonly ITrace trace = TraceManager.GetTracer(typeof(RdaExportPackage));

        /// <summary>
        /// reference to the project
        /// </summary>
        private DalmeVia.Common.Project mProject;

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
            this.guidanceSitemapSettings = guidanceSitemapSettings;
            this.sitemapProject = sitemapProject as SitemapProject;
        }

        /// <summary>
        /// Führt das Paket aus
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>        
        public bool Execute(object[] parameter)
        {
            // The first element must be the project; an empty array throws before this check can
            // report anything.
            if ((parameter[0] != null) && (parameter[0] is DalmeVia.Common.Project))
            {
                mProject = (DalmeVia.Common.Project)parameter[0];
            }
            else 
            {
                throw new DalmeVia.Common.GenerationFailedException("No RDA project given");
            }

            if (sitemapProject == null)
            {
                throw new DalmeVia.Common.GenerationFailedException("No sitemap given.");
            }

            // A long timeout is set on the whole sitemap before any download pipeline is added to
            // it.
            sitemapProject.Sitemap.Timeout = 36000;

            // Any failure in one of the three builders aborts the rest; pipelines created before
            // the failure stay in the sitemap.
            try
            {
                // Each builder skips a name that already exists, so the order matters only for
                // which id ends up in NewPipelineID.
                createErrorPipe("__ErrorPipe");
                createRfcPipe("__RfcDownloadPipe");
                createFilePipe("__FileDownloadPipe");
            }
            catch (Exception e)
            {
                throw new DalmeVia.Common.GenerationFailedException("Creation of download pipelines failed. \n", e);
            }
            return true;
        }

        /// <summary>
        /// baut die error pipe
        /// </summary>
        /// <param name="pipeName">name der pipe</param>
        /// <returns>erfolg</returns>
        private bool createErrorPipe(string pipeName)
        {
            // The existing pipeline is kept unchanged and its components are not checked.
            if (sitemapProject.Sitemap.getPipelineDescriptor(pipeName) != null)
            {
                // Pipeline already exists
                return false;
            }

            // Create a new pipeline
            IPipelineDescriptor pipe = sitemapProject.Sitemap.createPipeline();
            pipe.Name = pipeName;
            // Overwritten by each later builder, so after Execute this holds the id of the last
            // pipeline actually created.
            newPipelineID = pipe.Id;

            // Without settings the pipeline is created but not sealed, and a later refresh may add
            // items to it.
            if (guidanceSitemapSettings != null)
            {
                // Tell the GuidanceManager the new pipeline is empty.
                // This prevents duplication of new items in case of RefreshPipeline
                guidanceSitemapSettings.SetPipelineSealed(pipeName, true);
            }

            // Only documents whose root matches DrabeTix.Data/Exception are routed into the error
            // pipeline.
            Utils.AddComponentToPipeline<XPathMatcherSettings>(sitemapProject, pipe, "DrabeTix.Modules.Matchers.XPathMatcher").SetXpathStatement("DrabeTix.Data/Exception");

            return true;
        }

        /// <summary>
        /// adds the rfc pipeline
        /// </summary>
        /// <param name="pipeName">name of pipeline</param>
        /// <returns>success</returns>
        private bool createRfcPipe(string pipeName)
        {
            if (sitemapProject.Sitemap.getPipelineDescriptor(pipeName) != null)
            {
                // Pipeline already exists
                return false;
            }

            // Create a new pipeline
            IPipelineDescriptor pipe = sitemapProject.Sitemap.createPipeline();
            pipe.Name = pipeName;
            newPipelineID = pipe.Id;

            if (guidanceSitemapSettings != null)
            {
                // Tell the GuidanceManager the new pipeline is empty.
                // This prevents duplication of new items in case of RefreshPipeline
                guidanceSitemapSettings.SetPipelineSealed(pipeName, true);
            }

            // Selects documents that carry a DownloadConfiguration annotation, so only they reach
            // the RFC download step.
            Utils.AddComponentToPipeline<XPathMatcherSettings>(sitemapProject, pipe, "DrabeTix.Modules.Matchers.XPathMatcher").SetXpathStatement("//DrabeTix.Data/annotations/annotation[@key='DrabeTix.Runtime.Link.DownloadConfiguration']");

            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "DrabeTix.Modules.Link.Download", "DrabeTix.Modules.Link.dll", "RfcDownload");

            // The generic overload returns the component's settings directly, so no separate
            // GetSetting call is needed.
            DrabeTix.Modules.Transformers.DBWriterSettings dbw = (DBWriterSettings)Utils.AddComponentToPipeline<DBWriterSettings>(sitemapProject, pipe, "DrabeTix.Modules.Transformers.DBWriter", "DrabeTix.Modules.DBWriter.dll", "DBWriter");
            // Records from this pipeline are tagged with the project's descriptor id, which keeps
            // data from different projects apart.
            dbw.ApplicationName = mProject.Descriptor.Id;


            // The vendor update runs after the DB writer, so it sees the data written in this
            // pass.
            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "DrabeTix.Modules.InvoiceVendorUpdate.InvoiceVendorUpdater", "DrabeTix.Modules.InvoiceVendorUpdate.dll", "InvoiceVendorUpdate");

            return true;
        }

        /// <summary>
        /// adds the file pipeline
        /// </summary>
        /// <param name="pipeName">name of pipeline</param>
        /// <returns>success</returns>
        private bool createFilePipe(string pipeName)
        {
            if (sitemapProject.Sitemap.getPipelineDescriptor(pipeName) != null)
            {
                // Pipeline already exists
                return false;
            }

            // Create a new pipeline
            IPipelineDescriptor pipe = sitemapProject.Sitemap.createPipeline();
            pipe.Name = pipeName;
            newPipelineID = pipe.Id;

            if (guidanceSitemapSettings != null)
            {
                // Tell the GuidanceManager the new pipeline is empty.
                // This prevents duplication of new items in case of RefreshPipeline
                guidanceSitemapSettings.SetPipelineSealed(pipeName, true);
            }

            // The matcher is added without an XPath statement, unlike in the error and RFC
            // pipelines.
            XPathMatcherDesigner xp = (XPathMatcherDesigner)Utils.AddComponentToPipeline(sitemapProject, pipe, "DrabeTix.Modules.Matchers.XPathMatcher");

            IComponentDescriptor comp = Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "DrabeTix.Modules.Transformers.Download", "DrabeTix.Modules.Download.dll", "FileDownload");
            DrabeTix.Modules.Transformers.DownloadSettings prefsettings = (DrabeTix.Modules.Transformers.DownloadSettings)sitemapProject.GetSetting(comp);

            // Document types are copied only for invoice strategies; for any other strategy DTypes
            // is left as it is.
            if (mProject.ApplicationStrategy is InvoiceApplicationStrategy)
            {
                // apply dtypes
                var DocumentTypes = ((InvoiceApplicationStrategy)mProject.ApplicationStrategy).ArchiveDocumentTypes;
                foreach (ArchiveDocumentType item in DocumentTypes)
                {
                    // One DType is added per archive document type, built from its name, company
                    // code and SAP system; duplicates are not filtered out.
                    prefsettings.DTypes.Add(new DrabeTix.Modules.Transformers.DType(item.Name, item.CompanyCode, item.SapSystem));
                }
            }

            // Here the settings are read through GetSetting, while the RFC pipeline uses the
            // generic overload; both return the writer's settings.
            IComponentDescriptor dbcomp = Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "DrabeTix.Modules.Transformers.DBWriter", "DrabeTix.Modules.DBWriter.dll", "DBWriter");
            DrabeTix.Modules.Transformers.DBWriterSettings dbw = (DBWriterSettings)sitemapProject.GetSetting(dbcomp);
            dbw.ApplicationName = mProject.Descriptor.Id;

            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "DrabeTix.Modules.InvoiceVendorUpdate.InvoiceVendorUpdater", "DrabeTix.Modules.InvoiceVendorUpdate.dll", "InvoiceVendorUpdate");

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
                return "RDADownload";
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
            return false;
        }

        #region properties

        /// <summary>
        /// Gets and sets the schema document.
        /// </summary>
        public String SchemaDocument
        {
            get
            {
                return "";
            }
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
                return "download pipelines generated from RDA project setup";
            }
        }

        public string DescriptionShort
        {
            get
            {
                return "RDA Download pipelines";
            }
        }

        public string Assembly
        {
            get
            {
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
    }
}
