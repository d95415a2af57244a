using ActManager = DrabeTix.Act.Design.ActManager;
using DrabeTix.Act.Engine;
using DrabeTix.Ide.Plugins.Workbench;

namespace DrabeTix.Modules.Act.Design
{
	/// <summary>
	/// Workbench extension that holds the ACT manager of the IDE: the manager opens the ACT design
	/// screens (training, analysis, classes, samples, repository) as editors of this workbench.
	/// </summary>
	public class ActManagerPlugin : IWorkbenchExtension
	{
		private readonly ActManager actManager = new ActManager(null);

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
		}

		/// <summary>
		/// The manager adds its editors to the workbench through the adapter.
		/// </summary>
		public void InitializeLayout(IWorkbench workbench)
		{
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
