using System;
using System.Collections.Generic;
using System.Reflection;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Sitemap;

using ProjectBaseIEE;
using ProjectBaseBCC;

using DrabeTix.Data.Xml.Norm;
using DrabeTix.SharePoint.Adapter;
using DrabeTix.Transformers;
using DrabeTix.Modules.Matchers.Design;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using DalmeVia.Common;
using System.Data.SqlClient;

namespace DrabeTix.Runtime.Design.Guidance
{
    /// <summary>
    /// Guidance package that adds an import pipeline to the sitemap; Execute only validates its
    /// inputs and builds nothing.
    /// </summary>
    [PackageDescriptionAttribute("RDAImport", "ISitemapExtension", "RDAImport", "Hansen")]
    public class RdaImportPackage : IGuidancePackage, IGuidanceSitemap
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
        /// The sitemap package uses.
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
            // Kept as given; a null value is allowed and only skips the sealing step when
            // pipelines are created.
            this.guidanceSitemapSettings = guidanceSitemapSettings;
            // A value that is not a SitemapProject turns into null here, and Execute then rejects
            // it with "No sitemap given."
            this.sitemapProject = sitemapProject as SitemapProject;
        }

        /// <summary>
        /// Führt das Paket aus
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>        
        public bool Execute(object[] parameter)
        {
            // The project must be the first element; an empty array throws
            // IndexOutOfRangeException rather than GenerationFailedException.
            if ((parameter[0] != null) && (parameter[0] is ProjectBaseBCC.Project))
            {
                mProject = (ProjectBaseBCC.Project)parameter[0];
            }
            else
            {
                throw new DalmeVia.Common.GenerationFailedException("No project given");
            }

            // The sitemap check comes after the project check, so a call missing both reports the
            // missing project.
            if (sitemapProject == null)
            {
                throw new DalmeVia.Common.GenerationFailedException("No sitemap given.");
            }

            // Returns true once both inputs are present; no pipeline is created on this path.
            return true;
        }

        private bool createMainPipe(string pipeName)
        {
            // An existing pipeline of that name is left as it is, so running the package again
            // never adds a duplicate.
            if (sitemapProject.Sitemap.getPipelineDescriptor(pipeName) != null)
            {
                // Pipeline already exists
                return false;
            }

            // Create a new pipeline
            IPipelineDescriptor pipe = sitemapProject.Sitemap.createPipeline();
            pipe.Name = pipeName;
            // Later creations overwrite this, so NewPipelineID always holds the id of the most
            // recently created pipeline.
            newPipelineID = pipe.Id;

            if (guidanceSitemapSettings != null)
            {
                // Tell the GuidanceManager the new pipeline is empty.
                // This prevents duplication of new items in case of RefreshPipeline
                guidanceSitemapSettings.SetPipelineSealed(pipeName, true);
            }

            // The matcher is added first so that it heads the pipeline, ahead of the script and
            // any extension components.
            XPathMatcherDesigner xp = (XPathMatcherDesigner)Utils.AddComponentToPipeline(sitemapProject, pipe, "DrabeTix.Modules.Matchers.XPathMatcher");


            IComponentDescriptor comp = Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, "DrabeTix.Modules.ScriptingTransformer", "DrabeTix.Modules.dll", "Scripting");
            // The settings object is fetched from the sitemap project after the component is
            // added, because the name can only be set on the settings that belong to it.
            DrabeTix.Modules.ScriptingTransformerSettings compsettings = (DrabeTix.Modules.ScriptingTransformerSettings)sitemapProject.GetSetting(comp);
            compsettings.ScriptName = "Import";

            // Each entry maps a component type to its assembly; the type name is also used as the
            // component's display name.
            Dictionary<string, string> UtilityComponents = Helper.GetCustomExtensions();
            foreach (string comtype in UtilityComponents.Keys)
            {
                string comassembly = UtilityComponents[comtype];
                Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipe, comtype, comassembly, comtype);
            }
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
                return "RDAImport";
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

        /// <summary>
        /// Description, DescriptionShort and the other properties below are fixed values reported
        /// to the guidance manager.
        /// </summary>
        public string Description
        {
            get
            {
                return "import pipelines generated from RDA project setup";
            }
        }

        public string DescriptionShort
        {
            get
            {
                return "RDA import pipelines";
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
