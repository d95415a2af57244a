using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using BELRAVEL;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Design;
using DrabeTix.Art.Design.Commands;
using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Events;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Modules.Art;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Sitemap;

// Written from its callers (the image editors, the candidate command handlers, the ART module's
// designer of 101, which asks the plug-in "DrabeTix.Art.ArtPlugin" for its server connections) and
// the way the other workbench plug-ins are written (143's AdminPlugin): the workbench extension of
// the ART training client. The workbench creates it by the name its manifest gives, which is its
// type name; the plug-in registry registers it with the event broker.
namespace DrabeTix.Art
{
	/// <summary>
	/// Opens the project named on the command line, lets the user pick its trainable ART module,
	/// connects a session to the module's repository and creates the candidate editors and the
	/// candidate commands of the ART menu.
	/// </summary>
	public class ArtPlugin : IWorkbenchExtension, IArtServerConnections
	{
		private const string MenuPart = "ART|&ART";

		private static readonly string[][] Commands =
		{
			new[] { "Add Candidates from &Hard Disc...", "command://Plugin/Art/Client/Candidate/AddFromHardDisc" },
			new[] { "Add Candidates from &Train Folder...", "command://Plugin/Art/Client/Candidate/AddFromTrainFolder" },
			new[] { "&First Candidate", "command://Plugin/Art/Client/Candidate/First" },
			new[] { "&Previous Candidate", "command://Plugin/Art/Client/Candidate/Prev" },
			new[] { "&Next Candidate", "command://Plugin/Art/Client/Candidate/Next" },
			new[] { "Next Candidate to T&rain", "command://Plugin/Art/Client/Candidate/NextTraining" },
			new[] { "&Last Candidate", "command://Plugin/Art/Client/Candidate/Last" },
			new[] { "&Delete All Candidates", "command://Plugin/Art/Client/Candidate/DeleteAll" },
		};

		private readonly ITrace trace = TraceManager.GetTracer(typeof(ArtPlugin));
		private readonly ArtClientManager artClientManager = new ArtClientManager();
		private readonly UsedFolders usedFolders = new UsedFolders();
		private IWorkbench workbench;
		private EditorCollection editors;
		private SitemapProject currentSitemapProject;
		private AddCandidatesCommandHandler addCandidatesCommandHandler;
		private TrainingCandidateImageEditor trainingEditor;
		private TrainSaveHandler trainSaveHandler;
		private ReadOnlyCollection<ServerConnection> artServerConnections = new ReadOnlyCollection<ServerConnection>(new List<ServerConnection>());

		public SitemapProject CurrentSitemapProject
		{
			get { return currentSitemapProject; }
		}

		public ReadOnlyCollection<ServerConnection> ArtServerConnections
		{
			get { return artServerConnections; }
			set { artServerConnections = value; }
		}

		public void StartUp(IWorkbench workbench)
		{
		}

		public void InitializeLayout(IWorkbench workbench)
		{
			this.workbench = workbench;
			workbench.Title = "ART Training Client";
			editors = new EditorCollection(workbench);
			foreach (string[] command in Commands)
			{
				string name = command[1];
				workbench.AddMenuItem(MenuPart, new CommandItem(command[0], name, delegate { CommandBroker.Instance.RunCommand(name); }));
			}
		}

		/// <summary>
		/// Opens the project that the command line names (the unnamed argument), as the ACT
		/// training client does; an unknown path is ignored.
		/// </summary>
		public void StartUpComplete(IWorkbench workbench)
		{
			CommandLineArgsSplitter splitter = new CommandLineArgsSplitter(System.Environment.GetCommandLineArgs());
			string projectFile = splitter.ValueOf("");
			if (projectFile != string.Empty && File.Exists(projectFile))
			{
				currentSitemapProject = new SitemapProject(projectFile);
				TrainingClientBootStrapper bootStrapper = new TrainingClientBootStrapper();
				bootStrapper.OnInitTrainingClientBootStrapper(bootStrapper);
				bootStrapper.Open();
			}
		}

		public void InitializeLayoutComplete()
		{
		}

		[EventSubscription("topic://InitTrainingClientBootStrapper")]
		protected void OnInitTrainingClientBootStrapper(object sender, DataEventArgs<TrainingClientBootStrapper> e)
		{
			if (currentSitemapProject != null)
				e.Data.Items.AddRange(SitemapHandling.GetTrainingsBootStrapperItems(currentSitemapProject, this));
		}

		/// <summary>
		/// Starts the training of the chosen ART module: the session on its repository, the
		/// candidate editors and the candidate commands.
		/// </summary>
		[EventSubscription("topic://TrainableModuleOpened")]
		protected void OnTrainableModuleOpened(object sender, DataEventArgs<TrainingClientBootStrapperItem> e)
		{
			ArtTransformerSettings settings = e.Data.Tag as ArtTransformerSettings;
			if (settings == null)
				return;

			Sitemap sitemap = (Sitemap)currentSitemapProject.Sitemap;
			Session session = new Session(settings, sitemap);
			session.Schema = currentSitemapProject.Schema;
			artClientManager.Session = session;
			workbench.Title = string.Format("ART Training Client - {0} - {1}", currentSitemapProject.Name, e.Data.Name);
			try
			{
				session.RepositoryInfo = new ArtRepositoryInfo(settings.ComputerName, settings.RepositoryName, settings.LoginUser, settings.LoginPassword, settings.DatabaseName);
			}
			catch (Exception ex)
			{
				ShowException(ex, "The ART repository could not be opened.", trace);
			}

			usedFolders.load();
			addCandidatesCommandHandler = new AddCandidatesCommandHandler(artClientManager, this, usedFolders, trace);
			addCandidatesCommandHandler.CandidatesProvider = new CandidatesProvider(new SitemapProvider(sitemap, new SystemConfiguration()));
			addCandidatesCommandHandler.Editors = editors;
			addCandidatesCommandHandler.SitemapProject = currentSitemapProject;
			new CandidatesCommandHandler(artClientManager, addCandidatesCommandHandler);
			new FieldCommandHandler(artClientManager);

			AddCandidateEditor(new ArtResultCandidateImageEditor(this, workbench, "ART Result", true));
			trainingEditor = new TrainingCandidateImageEditor(this, workbench, "Training", true);
			AddCandidateEditor(trainingEditor);
			trainSaveHandler = new TrainSaveHandler(null);
			CommandBroker.Instance.RegisterHandler(this);
		}

		/// <summary>
		/// Save (the editors' context menu) trains the current candidate's training document into
		/// the repository.
		/// </summary>
		[CommandHandler("command://default.file.save", CommandHandlerType.Other)]
		protected void OnSave(object sender, CommandRoutedEventArgs args)
		{
			args.Handled = true;
			try
			{
				ConnectSaveHandler().Run();
			}
			catch (Exception ex)
			{
				ShowException(ex, "The candidate could not be trained.", trace);
			}
		}

		[CommandUIHandler("command://default.file.save", CommandHandlerType.Other)]
		protected void OnSave(object sender, CommandUIEventArgs args)
		{
			args.Enabled = ConnectSaveHandler().Available;
			args.Handled = true;
		}

		private TrainSaveHandler ConnectSaveHandler()
		{
			trainSaveHandler.DocumentDataSource = trainingEditor.DocumentDataSource;
			trainSaveHandler.CandidateDataSource = trainingEditor.CandidateDataSource;
			return trainSaveHandler;
		}

		private void AddCandidateEditor(CandidateImageEditor editor)
		{
			editor.Create();
			editors.Add(editor);
			artClientManager.CandidatesDispatcher.Add(editor);
		}

		/// <summary>
		/// A sample of the repository opens in an editor of its own.
		/// </summary>
		[EventSubscription("topic://Module/Art/Client/Sample/Open")]
		protected void OnSampleOpen(object sender, SampleDataEventArgs e)
		{
			try
			{
				ArtDocument document = new ArtDocument(e.Session, e.DocumentId);
				SampleImageEditor editor = new SampleImageEditor(this, workbench, string.Format("Sample {0}", e.DocumentId), e.Session, document);
				editor.Create();
				editors.Add(editor);
			}
			catch (Exception ex)
			{
				ShowException(ex, "The sample could not be opened.", trace);
			}
		}

		/// <summary>
		/// The enabled labels of the editor's navigator, disabled while candidates are read; the
		/// caller enables them again.
		/// </summary>
		internal static List<INavigatorLabel> CollectEnabledLabels(IEditor editor)
		{
			List<INavigatorLabel> labels = new List<INavigatorLabel>();
			ImageControlEditor imageEditor = editor as ImageControlEditor;
			if (imageEditor == null || !imageEditor.ExistsEditor)
				return labels;
			INavigator navigator = imageEditor.ImageControl.BELRAVELControl.Navigator;
			if (navigator == null)
				return labels;
			foreach (INavigatorLabel label in navigator.Labels)
			{
				if (label.Enable)
				{
					label.Enable = false;
					labels.Add(label);
				}
			}
			return labels;
		}

		/// <summary>
		/// Traces the exception and shows it to the user with the message.
		/// </summary>
		internal static void ShowException(Exception exception, string message, ITrace trace)
		{
			trace.WriteError(message, exception);
			MessageBox.Show(string.Format("{0}\n\n{1}", message, exception.Message), "ART Training Client", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
