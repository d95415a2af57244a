/*
 * Holds a project's serializable state: scripts, practices, tables, separation properties, output
 * channels and group colours, each with a default value. Dispose disposes every output channel and
 * sets the collections and references to null, so members that enumerate them fail afterwards.
 * GetArtAndActFields walks each field of each output channel and adds descriptors to the caller's
 * lists. ActModuleName and ArtModuleName then turn those descriptors into repository names that
 * share the "RDA" prefix.
 */
using System;
using System.Collections.Generic;

using DrabeTix.Runtime;
using DrabeTix.Runtime.ScriptingHost;

namespace DalmeVia.Common
{
	[Serializable]
    public class ProjectData
    {
		private BaseApplicationStrategy applicationStrategy = null;

		/// <summary>
		/// Dispose of resources
		/// </summary>
		public void Dispose()
		{
			// Channels are disposed before the list is cleared and dropped, so each channel gets
			// its Dispose call exactly once here.
			if( this.OutputChannels != null )
			{
				foreach( OutputChannel channel in this.OutputChannels )
				{
					channel.Dispose();
				}
				this.OutputChannels.Clear();
				this.OutputChannels = null;
			}

            if (Practices != null)
            {
                this.Practices = null;
            }

			this.SeparationProperties = null;
            this.Tables = null;
			this.Language = null;
			this.applicationStrategy = null;
            this.scripts = null;

            this.GroupColors = null;
		}

        public List<Script> Scripts
        {
            get { return this.scripts; }
            set { this.scripts = value; }
        }
        private List<Script> scripts = new List<Script>();

		public int Version
		{
			get; set;
		} = 9002;

        public int RepositoryVersion
        {
			get; set;
		} = 1;

		public string ModificationVersion
		{
			get; set;
		} = string.Empty;

		public int ModificationCount
		{
			get; set;
		}

		// Not on the application strategy -> is passed down from the project on the app strategy at the right moment.
		public bool SaveDSEFiles
		{
			get; set;
		}

		public BaseApplicationStrategy ApplicationStrategy
		{
			get
			{
				return this.applicationStrategy;
			}
			set
			{
				if( value == null )
				{
					this.applicationStrategy = null;
					return;
				}

				this.applicationStrategy = value;
			}
		}

		public List<Practice> Practices
		{
			get; set;
		} = new List<Practice>();
		

		public Language Language
		{
			get; set;
		} = Language.Westeuropa;

		public Tables Tables
		{
			get; set;
		} = new Tables();

		public SeparationProperties SeparationProperties
		{
			get; set;
		} = new SeparationProperties();

		public bool ActivateUserExport { get; set; }
		public List<OutputChannel> OutputChannels { get; set; } = new List<OutputChannel>();

		public string Name { get; set; }

		//ART Destination name is the Data destination name
		//ACT Destination name is the Data destination name
		public void GetArtAndActFields(string projectId, ref List<ActModuleName> ACT_Fields, ref List<ArtModuleName> ART_Destinations) {
			foreach (var channel in OutputChannels) {
				foreach (var field in channel.OutputFields) {
					// && binds tighter than ||, so a field counts as ART when its PracticeId is
					// "ART" or when it has a Practice with UseART set. A field whose PracticeId is
					// "ACT" and whose Practice has UseART set goes into both lists.
					if (field.AutomationProperties.PracticeId == "ART" || field.AutomationProperties.Practice != null && field.AutomationProperties.Practice.UseART) {
						ArtModuleName artModuleName = new ArtModuleName(field.Name, field.DataSourceField.Id);
						ART_Destinations.Add(artModuleName);
					}
					if (field.AutomationProperties.PracticeId == "ACT") {
						// The channel supplies the destination name and id, and the project's own
						// Name is stored beside the projectId argument.
						ActModuleName actModuleName = new ActModuleName(channel.Name, field.Name, Name, channel.Id, field.DataSourceField.Id, projectId);
						ACT_Fields.Add(actModuleName);
					}
				}
			}
		}

        public List<uint> GroupColors { get; set; } = new List<uint>();
	}

	public class ActModuleName
	{
		public ActModuleName(string destinationName, string fieldName, string projectName, string destinationId, string fieldId, string projectId) {
			DestinationName = destinationName;
			FieldName = fieldName;
			ProjectName = projectName;
			DestinationId = destinationId;
			FieldId = fieldId;
			ProjectId = projectId;
		}

		static string ActRepositoryPrefix = "RDA";

		/// <summary>
		/// Ids are set to "", so RepositoryName throws for objects parsed this way.
		/// </summary>
		public ActModuleName(string moduleName) {
			ProjectName = "";
			DestinationId = "";
			FieldId = "";
			ProjectId = "";
			System.Text.RegularExpressions.Regex replacer = new System.Text.RegularExpressions.Regex("__*");
			// Runs of underscores collapse to one before splitting: "ACT__Price_Web" becomes
			// ["ACT","Price","Web"], giving FieldName "Price" and DestinationName "Web". A name
			// with a single part leaves both null, parts after the third are ignored, and a field
			// or destination name that itself contains an underscore is split apart.
			string[] fieldSplited = replacer.Replace(moduleName, "_").Split('_');
			if (fieldSplited.Length == 1) {
				return;
			}

			FieldName = fieldSplited[1];
			if (fieldSplited.Length == 2) {
				return;
			}

			DestinationName = fieldSplited[2];
		}

		public string DestinationName { get; }
		public string FieldName { get; }
		public string ProjectName { get; }
		public string DestinationId { get; }
		public string FieldId { get; }
		public string ProjectId { get; }
		public string RepositoryName {
			get {
				if (ProjectId == "" || FieldId == "") {
					throw new Exception("RepositoryName not defined for this object");
				}
				// For example, ProjectId "P1" and FieldId "F7" give "RDA_P1_F7".
				return String.Format("{0}_{1}_{2}", ActRepositoryPrefix, ProjectId, FieldId);
			}
		}

		public override string ToString() {
			// Uses the same underscore layout that the parsing constructor reads back.
			return String.Format("{0}_{1}_{2}", "ACT", FieldName, DestinationName);
		}

		public static bool isRdaActRepository(string repoName, string projectId) {
			// The trailing underscore keeps other projects out: for projectId "P1", "RDA_P10_F7"
			// does not match, but "RDA_P1_F7" does.
			if (repoName.StartsWith(ActRepositoryPrefix + "_" + projectId + "_")) {
				return true;
			}
			return false;
		}
	}

	public class ArtModuleName
	{

		static string ArtRepositoryPrefix = "RDA";

		public ArtModuleName(string fieldName, string fieldId) {
			FieldName = fieldName;
			FieldId = fieldId;
		}

		/// <summary>
		/// Gives one name per project with no field part, for example "RDA_P1".
		/// </summary>
		public static string RepositoryName(string projectId) {
			return String.Format("{0}_{1}", ArtRepositoryPrefix, projectId);
		}

		public string FieldName { get; }
		public string FieldId { get; }
	}
}
