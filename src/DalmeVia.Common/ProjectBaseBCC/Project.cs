using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DalmeVia.Common;
using EngineV3 = DrabeTix.Art.Repository.EngineV3;
using IRepositoryAdministration = DrabeTix.Art.Repository.IRepositoryAdministration;
using RepositoryMode = DrabeTix.Art.Repository.RepositoryMode;
using RepositorySettings = DrabeTix.Art.Repository.Settings;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.ScriptingHost;

namespace ProjectBaseBCC
{
	/// <summary>
	/// A project as its descriptor's slot holds it: the project data (application strategy,
	/// output channels, language, tables, colours) read from and written to the descriptor's
	/// RdaProject.rpj (UTF-16, as the import reads it).
	/// </summary>
	public class Project
	{
		private static ITrace trace = TraceManager.GetTracer(typeof(Project));

		private ProjectData data;

		private ScriptingManager scriptingManager;

		/// <summary>
		/// The output field of that name in the channel, or null when the channel has none.
		/// </summary>
		public static OutputField fieldExisting(OutputChannel channel, string fieldName)
		{
			return channel.OutputFields.FirstOrDefault(of => of.Name == fieldName);
		}

		/// <summary>
		/// Reads the project file of the descriptor, from its imported files when it has them,
		/// else from its home folder; a slot without a file starts with empty project data.
		/// </summary>
		public Project(ProjectDescriptor descriptor)
		{
			Descriptor = descriptor;
			string xml;
			if (descriptor.ProjectFiles.TryGetValue("rdaproject.rpj", out xml))
			{
				data = (ProjectData)Serializer.DeserializeFromXmlString(xml, typeof(ProjectData), null, GetSerializationTypes());
			}
			else if (File.Exists(descriptor.RdaProjectFile))
			{
				data = (ProjectData)Serializer.DeserializeFromXmlFile(descriptor.RdaProjectFile, typeof(ProjectData), Encoding.Unicode, GetSerializationTypes());
			}
			else
			{
				data = new ProjectData();
			}
			if (data.Tables == null)
			{
				data.Tables = new Tables();
			}
			data.Name = descriptor.Name;
		}

		/// <summary>
		/// Reads the project as the one-argument constructor does; the flag of the callers that
		/// load it without the project database's connection changes nothing here, since reading
		/// the project file never opens the database.
		/// </summary>
		public Project(ProjectDescriptor descriptor, bool withoutDatabaseConnection) : this(descriptor)
		{
		}

		public ProjectDescriptor Descriptor { get; }

		/// <summary>
		/// Whether the properties dialog writes the link configurations (with their passwords) to
		/// the invoice profile's hot spots again on OK.
		/// </summary>
		public bool needPWCompatibility;

		public string Id { get { return Descriptor.Id; } }

		public string Name { get { return Descriptor.Name; } }

		public string RdaProjectFile { get { return Descriptor.RdaProjectFile; } }

		public BaseApplicationStrategy ApplicationStrategy
		{
			get { return data.ApplicationStrategy; }
			set { data.ApplicationStrategy = value; }
		}

		public List<OutputChannel> OutputChannels
		{
			get { return data.OutputChannels; }
			set { data.OutputChannels = value; }
		}

		public Language Language
		{
			get { return data.Language; }
			set { data.Language = value; }
		}

		public Tables Tables
		{
			get { return data.Tables; }
			set { data.Tables = value; }
		}

		public SeparationProperties SeparationProperties
		{
			get { return data.SeparationProperties; }
			set { data.SeparationProperties = value; }
		}

		public int ModificationCount
		{
			get { return data.ModificationCount; }
			set { data.ModificationCount = value; }
		}

		public int RepositoryVersion
		{
			get { return data.RepositoryVersion; }
			set { data.RepositoryVersion = value; }
		}

		/// <summary>
		/// The cloud profile a project imported from the cloud was made from; not saved.
		/// </summary>
		public CloudProfileData CloudProfiledata { get; set; }

		/// <summary>
		/// The field group colours, kept in the project data as ARGB values in the order of
		/// BusinessFieldGroup.
		/// </summary>
		public Dictionary<BusinessFieldGroup, Color> GroupColors
		{
			get
			{
				Dictionary<BusinessFieldGroup, Color> colors = new Dictionary<BusinessFieldGroup, Color>();
				BusinessFieldGroup[] groups = (BusinessFieldGroup[])Enum.GetValues(typeof(BusinessFieldGroup));
				for (int i = 0; i < data.GroupColors.Count && i < groups.Length; i++)
				{
					if (data.GroupColors[i] != 0)
						colors[groups[i]] = Color.FromArgb((int)data.GroupColors[i]);
				}
				return colors;
			}
			set
			{
				data.GroupColors = ((BusinessFieldGroup[])Enum.GetValues(typeof(BusinessFieldGroup)))
					.Select(g => value != null && value.ContainsKey(g) ? (uint)value[g].ToArgb() : 0u).ToList();
			}
		}

		/// <summary>
		/// A new channel named after its kind (the invoice application's ExternalOutput).
		/// </summary>
		public OutputChannel CreateNewOutputChannel(DataSourceType type, BaseDocumentTypeStrategy strategy)
		{
			return CreateNewOutputChannel(type, strategy, type.ToString());
		}

		/// <summary>
		/// A new channel of the given document type on a data source of the given kind.
		/// </summary>
		public OutputChannel CreateNewOutputChannel(DataSourceType type, BaseDocumentTypeStrategy strategy, string name)
		{
			DataSource source = new SapDataSource();
			OutputChannel channel = new OutputChannel(source, name);
			channel.Strategy = strategy;
			channel.ExecuteStrategy();
			trace.WriteFine("Output channel " + name + " (" + type + ") created");
			return channel;
		}

		/// <summary>
		/// Types the project file may hold besides those ProjectData names: the plug-ins and the
		/// strategies of this assembly.
		/// </summary>
		private static Type[] GetSerializationTypes()
		{
			List<Type> types = new List<Type>(ProjectManager.Instance.Plugins);
			foreach (Type t in strategyTypes.Value)
			{
				if (!types.Contains(t))
				{
					types.Add(t);
				}
			}
			return types.ToArray();
		}

		/// <summary>
		/// The strategies of this assembly, looked up once: the project file is read and written
		/// often, and the assembly's types do not change.
		/// </summary>
		private static readonly Lazy<Type[]> strategyTypes = new Lazy<Type[]>(() => typeof(Project).Assembly.GetTypes()
			.Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && (t.IsSubclassOf(typeof(BaseApplicationStrategy)) || t.IsSubclassOf(typeof(BaseDocumentTypeStrategy))))
			.ToArray());

		/// <summary>
		/// Loads the predefined format sequences into samples, from SamplesNorm\samples.norm as the
		/// visual designer loads them; without the file the samples stay as they are.
		/// </summary>
		public static void LoadDefaultSequences(DrabeTix.Data.Xml.Norm.Normalization samples)
		{
			if (!File.Exists("SamplesNorm\\samples.norm"))
				return;
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.Load("SamplesNorm\\samples.norm");
			DrabeTix.Runtime.Configuration.SerializeElementGroup group = (DrabeTix.Runtime.Configuration.SerializeElementGroup)new DrabeTix.Runtime.Configuration.SerializeElementsXmlReader().Read(document.SelectSingleNode("normalization"));
			new DrabeTix.Runtime.Configuration.ObjectConfigurator2().Configure(samples, group);
			samples.HandleReferences();
		}

		/// <summary>
		/// The format sequences a field's format is picked from: the predefined ones of the designer.
		/// </summary>
		public DrabeTix.Data.Xml.Norm.NormalizationBase Normalization
		{
			get { return DrabeTix.Data.Xml.Norm.Design.NormControl.NormSamples; }
		}

		/// <summary>
		/// The project's scripts (import, classification, validation events...), kept in the
		/// project data; a project without scripts gets the starter scripts.
		/// </summary>
		public ScriptingManager ScriptingManager
		{
			get
			{
				if (scriptingManager == null)
				{
					scriptingManager = new ScriptingManager();
					scriptingManager.Scripts = data.Scripts;
					data.Scripts = scriptingManager.Scripts;
				}
				return scriptingManager;
			}
		}

		/// <summary>
		/// The CSV file of a table: the file it was imported from, else its file in the project's
		/// CsvTables folder, named after the table without the project id ("JobClass3_Vendors" gives
		/// Vendors.csv).
		/// </summary>
		public string CsvFileName(string tableName)
		{
			Table table = Tables.GetTable(tableName);
			if (table != null && !string.IsNullOrEmpty(table.ImportSettings.FileName))
			{
				return table.ImportSettings.FileName;
			}
			return Path.Combine(Descriptor.CsvTableDir, tableName.Replace(Id, "").TrimStart('_') + ".csv");
		}

		/// <summary>
		/// Copies the file a table is imported from into the project's CsvTables folder, named
		/// after the table, where the lookup of a lookup-list function reads it.
		/// </summary>
		public void AddCsv(Table table)
		{
			string file = Path.Combine(Descriptor.CsvTableDir, table.Name + ".csv");
			Directory.CreateDirectory(Descriptor.CsvTableDir);
			if (!string.Equals(Path.GetFullPath(table.ImportSettings.FileName), Path.GetFullPath(file), StringComparison.OrdinalIgnoreCase))
			{
				File.Copy(table.ImportSettings.FileName, file, true);
			}
		}

		/// <summary>
		/// Takes a table's file out of the project's CsvTables folder (deletes it when asked).
		/// </summary>
		public void RemoveCsv(Table table, bool delete)
		{
			string file = Path.Combine(Descriptor.CsvTableDir, table.Name + ".csv");
			if (delete && File.Exists(file))
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// The output fields of the channel of a document type (the channel named after it); none
		/// when the project has no such channel.
		/// </summary>
		public List<OutputField> GetOutputFields(string documentTypeName)
		{
			foreach (OutputChannel channel in OutputChannels)
			{
				if (channel.Name == documentTypeName)
				{
					return channel.OutputFields;
				}
			}
			return new List<OutputField>();
		}

		/// <summary>
		/// Whether the project database holds learned (feedback) data of this project.
		/// </summary>
		public bool FeedbackDataExist()
		{
			return ContSelfAdapt.Project.DataExist(Id, ProjectManager.Instance.DatabaseConnection.SqlConnection);
		}

		public void ExportFeedbackData(string folder)
		{
			ContSelfAdapt.Project.ExportData(Id, ProjectManager.Instance.DatabaseConnection.SqlConnection, folder);
		}

		public void ImportFeedbackData(string folder)
		{
			ContSelfAdapt.Project.ImportData(Id, ProjectManager.Instance.DatabaseConnection.SqlConnection, folder);
		}

		/// <summary>
		/// Removes the learned (feedback) data of the project with the given id from the project
		/// database.
		/// </summary>
		public void DeleteZenratorRepositories(string id)
		{
			ContSelfAdapt.Project.DeleteData(id, ProjectManager.Instance.DatabaseConnection.SqlConnection);
		}

		/// <summary>
		/// Whether the ART repository or an ACT repository of the project holds learning data.
		/// </summary>
		public bool LearningDataExist()
		{
			return CheckIfARTDatabaseHasData() || CheckIfACTDatabaseHasData();
		}

		public void GetArtAndActFields(ref List<ActModuleName> actFields, ref List<ArtModuleName> artDestinations)
		{
			data.GetArtAndActFields(Id, ref actFields, ref artDestinations);
		}

		/// <summary>
		/// Whether the project's ART repository (one per project, in SQL Server) exists.
		/// </summary>
		public bool CheckIfARTDatabaseHasData()
		{
			return GetRepository(RepositoryMode.ART, ArtModuleName.RepositoryName(Id)).RepositoryExists();
		}

		/// <summary>
		/// Whether the ACT repository of one of the project's ACT fields exists.
		/// </summary>
		public bool CheckIfACTDatabaseHasData()
		{
			return GetActFields().Exists(field => GetRepository(RepositoryMode.ACT, field.RepositoryName).RepositoryExists());
		}

		/// <summary>
		/// Writes the ART repository to &lt;repository name&gt;.bak in the folder.
		/// </summary>
		public void ExportArtRepository(string folder)
		{
			string name = ArtModuleName.RepositoryName(Id);
			GetRepository(RepositoryMode.ART, name).ExportEntireRepository(Path.Combine(folder, name + ".bak"));
		}

		/// <summary>
		/// Writes each existing ACT repository of the project to &lt;repository name&gt;.bak in the folder.
		/// </summary>
		public void ExportActRepositories(string folder)
		{
			foreach (ActModuleName field in GetActFields())
			{
				IRepositoryAdministration repository = GetRepository(RepositoryMode.ACT, field.RepositoryName);
				if (repository.RepositoryExists())
				{
					repository.ExportEntireRepository(Path.Combine(folder, field.RepositoryName + ".bak"));
				}
			}
		}

		/// <summary>
		/// Restores the ART repository from its backup in the folder, if the archive held one.
		/// </summary>
		public void ImportArtRepository(string folder)
		{
			string name = ArtModuleName.RepositoryName(Id);
			ImportRepository(RepositoryMode.ART, name, folder);
		}

		/// <summary>
		/// Restores the ACT repository of each ACT field of the project from its backup in the folder.
		/// </summary>
		public void ImportActRepositories(string folder)
		{
			foreach (ActModuleName field in GetActFields())
			{
				ImportRepository(RepositoryMode.ACT, field.RepositoryName, folder);
			}
		}

		/// <summary>
		/// Deletes the project's ART repository and the ACT repository of each of its ACT fields, those that exist.
		/// </summary>
		public void DeleteArtAndActRepositories()
		{
			DeleteRepository(GetRepository(RepositoryMode.ART, ArtModuleName.RepositoryName(Id)));
			foreach (ActModuleName field in GetActFields())
			{
				DeleteRepository(GetRepository(RepositoryMode.ACT, field.RepositoryName));
			}
		}

		/// <summary>
		/// A database without the repository tables (schema version 0.0) holds no repository.
		/// </summary>
		private static void DeleteRepository(IRepositoryAdministration repository)
		{
			if (repository.GetSchemaVersion() != new Version("0.0") && repository.RepositoryExists())
			{
				repository.DeleteRepository();
			}
		}

		private void ImportRepository(RepositoryMode mode, string name, string folder)
		{
			string file = Path.Combine(folder, name + ".bak");
			if (File.Exists(file))
			{
				GetRepository(mode, name).ImportEntireRepository(file);
			}
			else
			{
				trace.WriteWarning("No backup of repository " + name + " in " + folder);
			}
		}

		private List<ActModuleName> GetActFields()
		{
			List<ActModuleName> actFields = new List<ActModuleName>();
			List<ArtModuleName> artDestinations = new List<ArtModuleName>();
			GetArtAndActFields(ref actFields, ref artDestinations);
			return actFields;
		}

		/// <summary>
		/// The learning repository of the given name on the project manager's SQL Server; profiles
		/// of repository version 1 and later keep it in the project database.
		/// </summary>
		private IRepositoryAdministration GetRepository(RepositoryMode mode, string repositoryName)
		{
			DatabaseConnection connection = ProjectManager.Instance.DatabaseConnection;
			RepositorySettings settings = new RepositorySettings();
			settings.RepositoryMode = mode;
			settings.ComputerName = connection.Server;
			settings.InstanceName = connection.Instance ?? string.Empty;
			if (RepositoryVersion > 0)
			{
				settings.DatabaseName = connection.Database;
			}
			if (!connection.IntegratedSecurity)
			{
				settings.LoginUser = connection.User;
				settings.LoginPassword = new System.Net.NetworkCredential(string.Empty, connection.Password).Password;
			}
			settings.RepositoryName = repositoryName;
			return new EngineV3 { Settings = settings }.GetRepositoryAdministration();
		}

		public string GetSerializedProjectFile()
		{
			return Serializer.SerializeToXmlString(data, Encoding.UTF8, GetSerializationTypes());
		}

		/// <summary>
		/// Saves the project file as Save() does; what the import's call passes changes nothing
		/// here, since the project has nothing to generate beside its file.
		/// </summary>
		public void Save(bool generate)
		{
			Save();
		}

		public void Save(bool generate, bool checkDatabase)
		{
			Save();
		}

		/// <summary>
		/// Writes the project data to the descriptor's RdaProject.rpj, one modification later.
		/// </summary>
		public void Save()
		{
			data.ModificationCount++;
			Directory.CreateDirectory(Path.GetDirectoryName(RdaProjectFile));
			Serializer.SerializeToXmlFile(data, RdaProjectFile, Encoding.Unicode, GetSerializationTypes());
			trace.WriteFine("Project " + Name + " saved to " + RdaProjectFile);
		}

		/// <summary>
		/// Lets the application strategy remove what it set up, then drops the project data.
		/// </summary>
		public void Clear()
		{
			if (data.ApplicationStrategy != null)
			{
				data.ApplicationStrategy.Delete(this);
			}
			data.Dispose();
			data = new ProjectData { Tables = new Tables() };
			scriptingManager = null;
		}
	}
}
