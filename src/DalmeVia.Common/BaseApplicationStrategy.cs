using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.HotFolders;
using DrabeTix.Runtime.Link;
using ProjectBaseBCC;

namespace DalmeVia.Common
{
	/// <summary>
	/// What a project is made for (invoices of a country, generic documents, an extraction
	/// application): it sets up the project's output channels and environment when the project is
	/// created or imported, and removes what it set up when the project is deleted.
	/// </summary>
	[Serializable]
	public abstract class BaseApplicationStrategy
	{
		protected string name = string.Empty;
		protected string id = string.Empty;

		public string Name { get { return name; } set { name = value; } }
		public string Id { get { return id; } set { id = value; } }

		public ApplicationType ApplicationType { get; set; } = ApplicationType.bob;

		/// <summary>
		/// ICC applications keep their norm fields in Recognition\Invoice\extraction\configuration.xml
		/// instead of the first output channel.
		/// </summary>
		public bool ICCApplication { get; set; }

		/// <summary>
		/// The security protocol of the project's SAP link (image archive).
		/// </summary>
		public System.Net.SecurityProtocolType SecurityProtocolType { get; set; }

		/// <summary>
		/// Whether the validation client trains the project's documents locally (DSP).
		/// </summary>
		public bool UseLocalTraining { get; set; }

		public virtual ClassificationProperties ClassificationProperties { get; set; } = new ClassificationProperties();

		public SeparationProperties SeparationProperties { get; set; } = new SeparationProperties();

		/// <summary>
		/// The archive document types the project's documents are filed under.
		/// </summary>
		public List<ArchiveDocumentType> ArchiveDocumentTypes { get; set; } = new List<ArchiveDocumentType>();

		[XmlIgnore]
		public bool KeepHotspots { get; set; }

		/// <summary>
		/// The connector type of the extraction applications' hot spots. No folder holds a connector
		/// type of its own for them, so it is this suite's file-system hot folder (146), whose
		/// instances hand the documents of their folder to the profile's hot-spot sitemap.
		/// </summary>
		public const string GuidFeedback = "8BFFD692-FFF5-4a89-BA1D-EDC13158ECD2";

		/// <summary>
		/// The connector types of the invoice profile's SAP (recognition) and download hot spots.
		/// </summary>
		public const string GuidSAP = DrabeTix.Runtime.Link.Connectors.SAP.SAPConnector.ConnectorGuid;
		public const string GuidDownload = DrabeTix.Runtime.Link.Connectors.SAP.SAPDownloadConnector.ConnectorGuid;

		protected LinkConfiguration extractionLinkConfiguration = new LinkConfiguration();
		protected LinkConfiguration downloadLinkConfiguration = new LinkConfiguration();
		protected ConnectorSchedule extractionLinkSchedule;
		protected ConnectorSchedule downloadLinkSchedule;

		/// <summary>
		/// The link (an SAP system) the project's recognition connector exports to, and when it runs.
		/// </summary>
		public LinkConfiguration ExtractionLinkConfiguration { get { return extractionLinkConfiguration; } set { extractionLinkConfiguration = value; } }
		public ConnectorSchedule ExtractionLinkSchedule { get { return extractionLinkSchedule; } set { extractionLinkSchedule = value; } }

		/// <summary>
		/// The link the project's download connectors read vendors and orders from, and when they run.
		/// </summary>
		public LinkConfiguration DownloadLinkConfiguration { get { return downloadLinkConfiguration; } set { downloadLinkConfiguration = value; } }
		public ConnectorSchedule DownloadLinkSchedule { get { return downloadLinkSchedule; } set { downloadLinkSchedule = value; } }

		/// <summary>
		/// Fills the new project: its language, output channels and environment. The strategies
		/// do this themselves and call the base first.
		/// </summary>
		public virtual void Execute(Project project)
		{
		}

		/// <summary>
		/// Sets up what the project needs outside its own file (folders, hot spots...). The
		/// strategies do this themselves and call the base first.
		/// </summary>
		public virtual void ConfigureEnvironment(Project project)
		{
		}

		/// <summary>
		/// Removes the project's files; subclasses remove their own data first.
		/// </summary>
		public virtual void Delete(Project project)
		{
			project.Descriptor.ClearFiles();
		}

		/// <summary>
		/// Drops the project's tables of the given source from the project database.
		/// </summary>
		public void DeleteDatabases(ProjectDescriptor descriptor, SourceType source)
		{
			foreach (Table table in descriptor.Project.Tables)
			{
				if (table.Source == source)
				{
					ProjectManager.Instance.DatabaseManager.DeleteTable(table.Name);
				}
			}
		}
	}
}
