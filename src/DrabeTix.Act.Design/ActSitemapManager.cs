using System.Collections.Generic;
using System.Xml;
using DrabeTix.Act.Engine;
using DataSchema = DrabeTix.Data.Xml.Schema.DataSchema;

namespace DrabeTix.Act.Design
{
	/// <summary>
	/// Keeps the module managers of one sitemap, one per classification module, created when a
	/// module's parameters first arrive, and the sitemap's data schema that their engines share.
	/// </summary>
	public class ActSitemapManager
	{
		private ActManager actManager;
		private string sitemapName;
		private DataSchema dataSchema;
		private Dictionary<string, ActModuleManager> moduleManagers = new Dictionary<string, ActModuleManager>();

		public ActSitemapManager(ActManager actManager, string sitemapName)
		{
			this.actManager = actManager;
			this.sitemapName = sitemapName;
		}

		private ActModuleManager GetModuleManager(ParameterSerializer parameterSerializer)
		{
			ActModuleManager moduleManager;
			if (!moduleManagers.TryGetValue(parameterSerializer.ModuleName, out moduleManager))
			{
				moduleManager = new ActModuleManager(parameterSerializer, actManager, sitemapName, dataSchema);
				moduleManager.SetTrainingMode();
				moduleManagers.Add(parameterSerializer.ModuleName, moduleManager);
			}
			return moduleManager;
		}

		public ActEngine InitModuleManager(ParameterSerializer parameterSerializer)
		{
			return GetModuleManager(parameterSerializer).Engine;
		}

		public void StartTraining(ParameterSerializer parameterSerializer)
		{
			GetModuleManager(parameterSerializer).StartTraining();
		}

		public void AnalyzeCandidates(ParameterSerializer parameterSerializer)
		{
			GetModuleManager(parameterSerializer).AnalyzeCandidates();
		}

		public void ViewClasses(ParameterSerializer parameterSerializer)
		{
			GetModuleManager(parameterSerializer).ViewClasses();
		}

		public void Analyze(ParameterSerializer parameterSerializer)
		{
			GetModuleManager(parameterSerializer).Analyze();
		}

		public void SelectRepository(ParameterSerializer parameterSerializer)
		{
			GetModuleManager(parameterSerializer).SelectRepository();
		}

		public void ShowSamples(ParameterSerializer parameterSerializer)
		{
			GetModuleManager(parameterSerializer).ShowSamples();
		}

		public void ExportToDirectories(ParameterSerializer parameterSerializer, string savePath)
		{
			GetModuleManager(parameterSerializer).ExportRepositoryToDirectoryStructure(savePath);
		}

		/// <summary>
		/// Hands a module's changed settings from the sitemap to its engine; a module without a
		/// manager gets its parameters when it is first opened.
		/// </summary>
		public void UpdateModule(string name, XmlNode ndParameter, string basePath)
		{
			ActModuleManager moduleManager;
			if (moduleManagers.TryGetValue(name, out moduleManager))
			{
				ParameterSerializer parameterSerializer = new ParameterSerializer(ndParameter, basePath);
				parameterSerializer.Initialize(name, basePath);
				moduleManager.Engine.SetParameters(parameterSerializer, new ParameterEventArgs());
			}
		}

		public void SetTrainingMode()
		{
			foreach (ActModuleManager moduleManager in moduleManagers.Values)
				moduleManager.SetTrainingMode();
		}

		public void SetDataSchema(DataSchema dataSchema)
		{
			this.dataSchema = dataSchema;
			foreach (ActModuleManager moduleManager in moduleManagers.Values)
				moduleManager.Engine.SetDataSchema(dataSchema);
		}

		public void EditorClosed(EditorEventArgs e)
		{
			ActModuleManager moduleManager;
			if (e.ModuleName != null && moduleManagers.TryGetValue(e.ModuleName, out moduleManager))
				moduleManager.EditorClosed(e);
		}

		public void RemoveActEditors()
		{
			foreach (ActModuleManager moduleManager in moduleManagers.Values)
				moduleManager.RemoveActEditors();
		}

		public void RemoveActModuleEditors(string moduleName)
		{
			ActModuleManager moduleManager;
			if (moduleManagers.TryGetValue(moduleName, out moduleManager))
				moduleManager.RemoveActEditors();
		}

		/// <summary>
		/// Closes the editors of every module and saves each engine's classifier cache.
		/// </summary>
		public void SitemapClose()
		{
			foreach (ActModuleManager moduleManager in moduleManagers.Values)
				moduleManager.Dispose();
			moduleManagers.Clear();
		}
	}
}
