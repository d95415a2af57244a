/*
 * Adds a document-separation step to the guidance sitemap: the host calls Init with a project and
 * settings, then Execute opens a modal wizard built from those two values.
 */
using System;
using DrabeTix.Runtime.Design;

using DrabeTix.Runtime.Sitemap;
using System.Reflection;
using System.Drawing.Design;



using DrabeTix.Runtime.Design.Guidance;

namespace DrabeTix.Runtime.Design.Guidance
{
	/// <summary>
	/// Guidance package for document separation
	/// </summary>
	[PackageDescriptionAttribute("Separation", "ISitemapExtension", "SeparationPackage", "Altarex")]
	public class SeparationPackage :IGuidancePackage,IGuidanceSitemap
	{


        private string newPipelineID = "";
        private SitemapProject sitemapProject;
        private IGuidanceSitemapSettings guidanceSitemapSettings;

        /// <summary>
        /// Stores nothing; only the other Init overload supplies what Execute passes to the wizard.
        /// </summary>
        public void Init(object sitemapProject, object GuidanceManagerSettings)
		{
		}
		public void Init(object sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings)
		{
			// A non-null object that is not a SitemapProject makes this cast throw
			// InvalidCastException.
			this.sitemapProject = (SitemapProject)sitemapProject;
			this.guidanceSitemapSettings = guidanceSitemapSettings;
		}
		public bool Execute(object[] parameter)
		{
			SeparationPackageWizard wizForm = new SeparationPackageWizard(sitemapProject, guidanceSitemapSettings);
            // ShowDialog blocks until the wizard closes, and its result is ignored, so Execute
            // returns true either way.
            wizForm.ShowDialog();

			return true;

		}
		/// <summary>
		/// Nothing in this class assigns the field, so this stays empty.
		/// </summary>
		public string NewPipelineID {get{return newPipelineID;}}
		public bool IsExecutable()
		{
			return true;
		}
		public string Name{get{return "Separation";}}

		public bool Show(object[] parameter)
		{
			return true;
		}

		public  bool Check()
		{
			return false;
		}


		// Properties

        public string SchemaDocument { get { return ""; } set { } }

        public string Description { get { return "Separate images into documents."; } }

        public string DescriptionShort { get { return ""; } }

		/// <summary>
		/// Uses the runtime type, so a subclass reports its own assembly.
		/// </summary>
		public string Assembly {get{return System.Reflection.Assembly.GetAssembly(this.GetType()).FullName;}}
		public string Type {get{return this.GetType().FullName;}}
		public string Manufacturer{get{return "";}}

}

}
