using DrabeTix.Runtime.Design;

namespace DrabeTix.Runtime.Design.Guidance
{
	/// <summary>
	/// Guidance package for output pipelines: its wizard adds a pipeline that writes the documents
	/// (file system or SharePoint, optionally reporting). Written from the wizard's calls, as the
	/// separation package opens its own; no folder holds it.
	/// </summary>
	[PackageDescriptionAttribute("Output", "ISitemapExtension", "OutputPackage", "Altarex")]
	public class OutputPackage : IGuidancePackage, IGuidanceSitemap
	{
		private SitemapProject sitemapProject;
		private IGuidanceSitemapSettings guidanceSitemapSettings;

		public void Init(object sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings)
		{
			this.sitemapProject = (SitemapProject)sitemapProject;
			this.guidanceSitemapSettings = guidanceSitemapSettings;
		}

		/// <summary>Shows the wizard modally; the pipeline is created in its Finish handler.</summary>
		public bool Execute(object[] parameter)
		{
			OutputPackageWizard wizForm = new OutputPackageWizard(sitemapProject, guidanceSitemapSettings);
			wizForm.ShowDialog();
			return true;
		}

		public string SchemaDocument { get { return ""; } set { } }

		public string NewPipelineID { get { return ""; } }

		public bool IsExecutable()
		{
			return true;
		}

		public string Name { get { return "Output"; } }

		public string Description { get { return "Write documents to an output."; } }

		public string DescriptionShort { get { return ""; } }

		public string Assembly { get { return System.Reflection.Assembly.GetAssembly(this.GetType()).FullName; } }
		public string Type { get { return this.GetType().FullName; } }
		public string Manufacturer { get { return ""; } }
	}
}
