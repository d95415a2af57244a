using System.ComponentModel;
using ActManager = DrabeTix.Act.Design.ActManager;
using DrabeTix.Act.Engine;
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Runtime.Design;
using StartTraining = DalmeVia.Common.Analysis.Training.StartTraining;

namespace DrabeTix.Modules.Act.Design
{
	/// <summary>
	/// Workbench extension that holds the ACT manager of the IDE: the manager opens the ACT design
	/// screens (training, analysis, classes, samples, repository) as editors of this workbench.
	/// </summary>
	public class ActManagerPlugin : IWorkbenchExtension
	{
		private readonly ActManager actManager = new ActManager(null);
		private IWorkbench workbench;

		public ActManager ActManager
		{
			get { return actManager; }
		}

		public bool TrainingMode
		{
			get { return actManager.TrainingMode; }
			set { actManager.TrainingMode = value; }
		}

		public ActEngine InitModuleManager(string sitemapName, ParameterSerializer parameterSerializer)
		{
			return actManager.InitModuleManager(sitemapName, parameterSerializer);
		}

		public void StartUp(IWorkbench workbench)
		{
			EventBroker.Instance.Register(this);
		}

		/// <summary>
		/// The training starter runs the documents through the selected project's sitemap.
		/// </summary>
		[EventSubscription("topic://ProjectSelected")]
		protected void OnProjectSelected(object sender, DataEventArgs<IWorkspaceProject> e)
		{
			SitemapProject project = e.Data as SitemapProject;
			if (project != null)
				actManager.IStartTraining = new StartTraining(project.GetFileName(), project.Sitemap.BasePath, (ISynchronizeInvoke)workbench);
		}

		/// <summary>
		/// The manager adds its editors to the workbench through the adapter.
		/// </summary>
		public void InitializeLayout(IWorkbench workbench)
		{
			this.workbench = workbench;
			actManager.Workbench = new WorkbenchAdapter(workbench);
		}

		public void StartUpComplete(IWorkbench workbench)
		{
		}

		public void InitializeLayoutComplete()
		{
		}
	}

	/// <summary>
	/// Anchor of the ACT commands' embedded images ("AdministrationPlugin.*.png" in this namespace).
	/// </summary>
	internal class ActAdministratorPlugin
	{
	}
}
