using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DalmeVia.Common;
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
				data = (ProjectData)Serializer.DeserializeFromXmlString(xml, typeof(ProjectData), Encoding.UTF8, GetSerializationTypes());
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
			foreach (Type t in typeof(Project).Assembly.GetTypes())
			{
				if (!t.IsAbstract && !t.IsGenericTypeDefinition && (t.IsSubclassOf(typeof(BaseApplicationStrategy)) || t.IsSubclassOf(typeof(BaseDocumentTypeStrategy))) && !types.Contains(t))
				{
					types.Add(t);
				}
			}
			return types.ToArray();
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

		public string GetSerializedProjectFile()
		{
			return Serializer.SerializeToXmlString(data, Encoding.UTF8, GetSerializationTypes());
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
