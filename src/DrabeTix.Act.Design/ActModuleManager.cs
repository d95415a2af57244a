/*
 * Manages the ACT design editors for one module of a sitemap around a single ActEngine, which
 * every editor and dialog created here shares. The constructor configures the engine with the
 * owning ActManager's dialogs and the data schema, and can also load parameters. Analysis,
 * candidate analysis, repository view and class view editors are opened on the ActManager's
 * workbench. Each of them, as well as the training dialogs, can send selected documents to
 * TrainResources, which opens or reuses the single training editor. Editor names are remembered so
 * RemoveActEditors can close the editors and release event subscriptions; Dispose does that and
 * then saves the engine's classifier cache if it has changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Act.Design.Analysis;
using DrabeTix.Act.Design.StartTraining;
using DrabeTix.Act.Design.Training;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Gui;
using DrabeTix.Art.Repository.Gui.AdminImplementation;
using DrabeTix.Data.Xml.Schema;
using DataSchema = DrabeTix.Data.Xml.Schema.DataSchema;
using DrabeTix.Diagnostics.Tracing;
using BELRAVEL.Imaging;
using Image = BELRAVEL.Imaging.Image;

namespace DrabeTix.Act.Design
{
	public class ActModuleManager:IDisposable
	{
		private static readonly ITrace trace=TraceManager.GetTracer(typeof(ActModuleManager));
	    /// <summary>
	    /// The engine is created when the object is built; Dispose sets it to null, so no method
	    /// may be used after Dispose.
	    /// </summary>
	    private ActEngine engine = ActEngine.CreateEngine();

		/// <summary>
		/// The editor-name fields are null while the matching editor is not open; RemoveActEditors
		/// uses them to decide which editors to remove and then resets them.
		/// </summary>
		private string trainingEditorName;
		private string analyzeEditorName;
		private string analyzeCandidatesEditorName;
		private string repositoryEditorName;
		private string classViewEditorName;
		private Analyze analyze;
		private AnalyzeCandidates analyzeCandidates;
		private Training.Training training;
		private ActManager actManager;
	    private string sitemapName;
		/// <summary>
		/// True while training.DocumentTrainedDeleted is subscribed; the flag prevents double
		/// subscription and tells the code when to unsubscribe.
		/// </summary>
		private bool training_DocumentTrainedDeletedInUse;
		private RepositoryEditor repositoryEditor;

        public ActModuleManager(ActManager actManager, string sitemapName, DataSchema dataSchema)
		{
            Construct(actManager, sitemapName, dataSchema);
		}
		/// <summary>
		/// Does the same setup as the other constructor and then loads parameters from the
		/// serializer into the engine, so the engine already has its dialogs and schema when the
		/// parameters arrive.
		/// </summary>
		public ActModuleManager(ParameterSerializer parameterSerializer, ActManager actManager, string sitemapName, DataSchema dataSchema)
		{
            Construct(actManager, sitemapName, dataSchema);
            engine.SetParameters(parameterSerializer,new ParameterEventArgs());
	    }
	    public ActEngine Engine { get { return engine; } }
	    private void Construct(ActManager actManager, string sitemapName, DataSchema dataSchema)
	    {
	        this.sitemapName = sitemapName;
	        this.actManager = actManager;
	        engine.SetWaitDialog(actManager.WaitDialog);
	        engine.SetProgressDialog(actManager.ProgressDialog);
	        engine.SetClassifierNeeded(false);
	        engine.SetDataSchema(dataSchema);
	    }

	    /// <summary>
	    /// Matches by name prefix because the editor names are built as "Training" or "Analysis
	    /// Candidates" followed by the optional module suffix.
	    /// </summary>
	    public void EditorClosed(EditorEventArgs e)
        {
            if (e.EditorName.StartsWith("Training") && this.training != null)
                this.training.EditorClosed();
            if ((e.EditorName.StartsWith("Analysis Candidates")) && this.analyzeCandidates!=null)
                analyzeCandidates.EditorClosed();
        }
        /// <summary>
        /// Copies the owning manager's current mode to the training editor, if one has been
        /// created; ActManager.TrainingMode calls this after it changes.
        /// </summary>
        public void SetTrainingMode()
        {
            if (this.training != null)
                training.TrainingMode = actManager.TrainingMode;
        }
		/// <summary>
		/// The suffix is appended without a separator: with module "Invoices" the training editor
		/// is named "TrainingACT Module 'Invoices'"; with ShowModuleNameInEditor off it is just
		/// "Training".
		/// </summary>
		private string GetEditorNameExtension()
		{
            if (!actManager.ShowModuleNameInEditor) return "";
			return string.Format("ACT Module '{0}'", engine.Parameters.ModuleName);
		}

		/// <summary>
		/// The Analyze object is created once and reused, but its editor name is rebuilt on each
		/// call so it follows the current module name.
		/// </summary>
		public void Analyze()
		{
			analyzeEditorName = "Analysis" + GetEditorNameExtension();
			if(this.analyze==null)
			{
				this.analyze=new Design.Analysis.Analyze(engine,actManager.RunningInTrainClient);
				analyze.SelectedDocumentsEvent+=new EventHandler<ResourcesEventArgs>(analyze_SelectedDocumentsEvent);
			    analyze.HideOptimize=actManager.HideOptimize;
			}
            // Only SqlException is caught; the user is shown its message and the editor is not
            // added.
            try
			{
				this.analyze.AnalyzeClassifier();
				actManager.Workbench.AddEditor(this.analyze,analyzeEditorName, sitemapName,engine.Parameters.ModuleName,new Icon(typeof(ActManager),"ActManager.dot-chart.ico"));
			}
			catch(SqlException ex)
			{
				string msg = "Could not update classifier.";
				trace.WriteError(msg,ex);
				MessageBox.Show(msg + " Reason:" + Environment.NewLine + ex.Message,"DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// With no remembered connections, the dialog is seeded with one "(local)" connection built
		/// from the engine's parameters, if they specify a connection. Otherwise it gets the shared
		/// list.
		/// </summary>
		public void SelectRepository()
		{
		    var dialog = new SelectRepositoryForm();
            dialog.RepositoryMode = RepositoryMode.ACT;
			if (actManager.Computers==null)
			{
                if (engine.Parameters.ConnectionSpecified)
				{
                    List<ServerConnection> serverConnections = new List<ServerConnection>();
			        ServerConnection serverConnection = new ServerConnection("(local)",
                        engine.Parameters.ComputerConnection.InstanceName, 
                        engine.Parameters.LoginUser,engine.Parameters.LoginPassword,RepositoryMode.ACT,
                        engine.Parameters.ComputerConnection.DatabaseName);
                    serverConnections.Add(serverConnection);
			        dialog.SetServerConnections(new ReadOnlyCollection<ServerConnection>(serverConnections));
				}
			}
			else
			{
				dialog.SetServerConnections(actManager.Computers);
			}
            dialog.Text = "Please specify a repository";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ServerConnection serverConnection = dialog.SelectedServerConnection;
                string selectedRepositoryName = dialog.SelectedRepositoryName;
                engine.Parameters.SetRepository(serverConnection, selectedRepositoryName);
		        // Runs only after a repository is chosen with OK, because the check reads class
		        // data through the engine.
		        AllowNewClassesToBeTrained();
            }
            // Runs even when the dialog is cancelled, so connections added in the dialog are kept;
            // this can raise ActManager.ComputersChanged.
            actManager.Computers = dialog.GetServerConnections();    
		}

		/// <summary>
		/// Collects classes that have at least one sample but are not trainable. After a Yes from
		/// the user, it passes those names, all currently not trainable, to ToggleClassNames.
		/// </summary>
		private void AllowNewClassesToBeTrained()
		{
			Dictionary<string,ClassViewItem> classViewItems=engine.ClassOverview.GetClassViewItems(false);
			List<string> classNamesToActivate=new List<string>();
			foreach (ClassViewItem classViewItem in classViewItems.Values)
			{
				if (classViewItem.SampleCount>0 && !classViewItem.IsTrainable) classNamesToActivate.Add(classViewItem.ClassName);
			}
			if (classNamesToActivate.Count>0)
			{
				if (MessageBox.Show(string.Format("{0} classes with samples in the selected repository are not trainable.\nDo you want to allow them to be trained now?",
					classNamesToActivate.Count),"DrabeTix ACT",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==DialogResult.Yes)
				{
					engine.Parameters.ClassNames.ToggleClassNames(classNamesToActivate.ToArray());
				}
			}
		}

		/// <summary>
		/// Writes every repository document as a multi-page TIFF under rootFolder, in a folder path
		/// built from its class name, with inactive documents placed in an "Inactive" subfolder.
		/// When the ExportFulltextFiles diagnose setting exists and the user agrees, it also writes
		/// a .txt file with each document's content and lists each one in batch.txt.
		/// </summary>
		public void ExportRepositoryToDirectoryStructure(string rootFolder)
		{
			Directory.CreateDirectory(rootFolder);
			
			object[] values=engine.GetRepositoryContent();
			bool saveFulltext=false;
            string bat = null;

		    if (Configuration.DiagnoseSetting("ExportFulltextFiles") != null)
		    {
		        DialogResult res = MessageBox.Show("Do you also want to export the Fulltext?", "DrabeTix ACT",
		            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		        if (res == DialogResult.Yes)
		        {
		            saveFulltext = true;
		            bat = Path.Combine(rootFolder, "batch.txt");
		        }
		    }
		    foreach (object[] curvalue in values)
			{
				// Each repository row holds the document id at index 2.
				int id=(int)curvalue[2];
				DocumentData data=engine.GetDocumentData(id);

                // Dotted class names become nested folders: class "A.B" goes to rootFolder\A\B.
                string dirClassName = data.ClassName.Replace('.', '\\');
                string dir = Path.Combine(rootFolder,dirClassName);
				if (!data.Active) dir=Path.Combine(dir,"Inactive");
				Directory.CreateDirectory(dir);
				string fileName=Path.Combine(dir,data.DocumentName+".tif");
				// make sure the file name is unique:
				for(int i=0;File.Exists(fileName) && i<2000;i++) fileName=Path.Combine(dir,data.DocumentName+"_"+i.ToString(System.Globalization.CultureInfo.InvariantCulture)+".tif");
				int pages=engine.GetPageCount(id);
				List<Image> imagesToWrite=new List<Image>();
				for(int page=0;page<pages;page++) imagesToWrite.Add(new Image(engine.GetImage(id,page).Image));
				new ImageFile(imagesToWrite.ToArray()).Save(fileName);
				
				if (saveFulltext)
				{
					// The text file shares the unique name chosen for the TIFF, with only the
					// extension changed.
					fileName=Path.ChangeExtension(fileName,".txt");
					ClassificationInput content = engine.GetContent(id);
					using (var sw=new StreamWriter(fileName))
					{
						sw.Write(content.Content);
					}
					if (bat != null)
					{
					    using (StreamWriter sw2 = File.AppendText(bat))
					    {
					        // Each line holds the path relative to rootFolder and the class
					        // folder, separated by a tab; with root "C:\out" and file
					        // "C:\out\A\B\doc.txt" the line is "A\B\doc.txt", a tab, then "A\B".
					        // This assumes rootFolder has no trailing separator.
					        sw2.WriteLine("{0}\t{1}", fileName.Substring(rootFolder.Length + 1), dirClassName);
					        sw2.Close();
					    }
					}
				}
			}
		}

        public void AnalyzeCandidates()
        {
            if (actManager.IStartTraining == null)
            {
                MessageBox.Show("Training is not possible.", "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Unlike StartTraining, this dialog uses the built-in candidates extension instead of
            // the extensions that IStartTraining loads.
            List<ITrainingExtension> trainingExtensions = new List<ITrainingExtension>();
			trainingExtensions.Add(new DefaultAnalyzeCandidatesExtension());

		    TrainingDialog trainingDialog = 
				new TrainingDialog(actManager.IStartTraining.TempTrainingFolder, actManager.IStartTraining.runtimeProxy, 
				trainingExtensions, actManager.IStartTraining.BasePath);

			trainingDialog.AnalyzeCandidates=true;
            // The handler is attached only while OpenDialog runs and detached once it returns, so
            // the dialog keeps no reference to this manager.
            trainingDialog.ResourcesSelected += analyzeCandidates_ResourcesSelected;
            trainingDialog.OpenDialog(engine);
            trainingDialog.ResourcesSelected -= analyzeCandidates_ResourcesSelected;
        }
        public void StartTraining()
		{
			if (actManager.IStartTraining==null)
			{
				MessageBox.Show("Training is not possible.","DrabeTix ACT",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			List<ITrainingExtension> trainingExtensions=new List<ITrainingExtension>();
			// Only the first loaded extension is used, cast to ITrainingExtension.
			trainingExtensions.Add((ITrainingExtension)actManager.IStartTraining.LoadExtensions()[0]); // load document extensions
			TrainingDialog trainingDialog=
				new TrainingDialog(actManager.IStartTraining.TempTrainingFolder,actManager.IStartTraining.runtimeProxy,
				trainingExtensions,actManager.IStartTraining.BasePath);

			trainingDialog.EditorNameExtension = GetEditorNameExtension();
            trainingDialog.ResourcesSelected += trainingDialog_ResourcesSelected;
            trainingDialog.OpenDialog(engine);
            trainingDialog.ResourcesSelected -= trainingDialog_ResourcesSelected;
        }

		public void ShowSamples()
		{
			try
			{
			    repositoryEditorName = "Repository" + GetEditorNameExtension();
				// The repository editor is created and wired once, then re-initialised on every
				// call so it shows current data.
				if(repositoryEditor==null)
				{
				    repositoryEditor = new RepositoryEditor(this.engine);
					repositoryEditor.OpenSamples+=new EventHandler<ResourcesEventArgs>(repositoryEditor_OpenSamples);
                    repositoryEditor.StartTraining += new EventHandler(repositoryEditor_StartTraining);
                }
				repositoryEditor.Init();
				actManager.Workbench.AddEditor(repositoryEditor,repositoryEditorName, sitemapName,engine.Parameters.ModuleName, new Icon(typeof(ActManager),"ActManager.data.ico"));
			}
			catch(Exception ex)
			{
				trace.WriteError("OpenRepositoryEditor "+repositoryEditorName+" throws exception.",ex);
				MessageBox.Show("Cannot open repository. Maybe no repository set?\n\nMessage:\n"+ex.Message,"DrabeTix ACT",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		public void ViewClasses()
		{
			try
			{
			    classViewEditorName = "Classes" + GetEditorNameExtension();
				// Unlike the other editors, a new ClassView is created on every call and not kept
				// in a field.
				ClassView view=new ClassView(engine,actManager.RunningInTrainClient);
				view.Display();
				actManager.Workbench.AddEditor(view, classViewEditorName, sitemapName,engine.Parameters.ModuleName, new Icon(typeof(ActManager),"ActManager.data.ico"));
			}
			catch(UnauthorizedAccessException ex)
			{
				trace.WriteError("Unauthorized file access to the classnames file.",ex);
				MessageBox.Show(ex.Message, "DrabeTix ACT");
			}
			catch(IOException ex)
			{
				trace.WriteError("IO failed for the classnames file.",ex);
				MessageBox.Show(ex.Message, "DrabeTix ACT");
			}
		}

        private void repositoryEditor_StartTraining(object sender, EventArgs e)
        {
            StartTraining();
        }

		/// <summary>
		/// Shared target for every source of selected documents. It creates the training editor on
		/// first use, returning without opening it if the classnames file cannot be read. It then
		/// syncs the training mode, opens the resources and adds the editor.
		/// </summary>
		private void TrainResources(ActTrainResources actTrainResources)
		{
			trainingEditorName="Training"+GetEditorNameExtension();
			if(training==null)
			{
				try 
				{
					training=new Training.Training(engine);
				}
				catch(UnauthorizedAccessException ex)
				{
					trace.WriteError("Unauthorized file access to the Classnames file.",ex);
					MessageBox.Show(ex.Message, "DrabeTix ACT");
					return;
				}
				catch(IOException ex)
				{
					trace.WriteError("IO failed for the classnames file.",ex);
					MessageBox.Show(ex.Message, "DrabeTix ACT");
					return;
				}
			}
            // Any earlier DocumentTrainedDeleted link is removed here. Only
            // analyzeCandidates_SelectedDocumentsEvent adds it back, so deletions are reported to
            // candidate analysis only for resources opened from there.
            if (training_DocumentTrainedDeletedInUse)
            {
                training.DocumentTrainedDeleted -= training_DocumentTrainedDeleted;
                training_DocumentTrainedDeletedInUse = false;
            }
			training.TrainingMode=actManager.TrainingMode;
			training.Open(actTrainResources);
			actManager.Workbench.AddEditor(this.training,trainingEditorName, sitemapName,engine.Parameters.ModuleName, new Icon(typeof(ActManager),"ActManager.index_preferences.ico"));
        }    


        private void repositoryEditor_OpenSamples(object sender, ResourcesEventArgs e)
		{
			try
			{
				TrainResources(e.ActTrainResources);
			}
			catch(RepositoryIsReadOnlyException ex)
			{
				trace.WriteError(ex.Message,ex);
				MessageBox.Show(ex.Message, "DrabeTix ACT");
			}
			catch(SqlException ex)
			{
				string msg = "Could not open selected resources in Document.";
				trace.WriteError(msg, ex);
				MessageBox.Show(msg + " Reason:" + Environment.NewLine + ex.Message,"DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
        }

        void analyzeCandidates_SelectedDocumentsEvent(object sender, ResourcesEventArgs e)
        {
            try
            {
                TrainResources(e.ActTrainResources);
                // This is subscribed only after TrainResources returns, so training is not null
                // here; if TrainResources throws, the handler is not attached.
                this.training.DocumentTrainedDeleted += training_DocumentTrainedDeleted;
                this.training_DocumentTrainedDeletedInUse = true;
            }
            catch (RepositoryIsReadOnlyException ex)
            {
                trace.WriteError(ex.Message, ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
            }
            catch (UnauthorizedAccessException ex)
            {
                trace.WriteError("Unauthorized file access to Candidates.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
            }
            catch (IOException ex)
            {
                trace.WriteError("IO failed for Candidates.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
            }
        }

        /// <summary>
        /// The sender is cast to ActTrainResources and handed to the candidate analysis so it can
        /// update its list.
        /// </summary>
        void training_DocumentTrainedDeleted(object sender, EventArgs e)
        {
            if (this.analyzeCandidates != null)
                this.analyzeCandidates.DocumentTrainedDeleted((ActTrainResources)sender);
        }

        void analyze_SelectedDocumentsEvent(object sender, ResourcesEventArgs e)
		{
			try
			{
				TrainResources(e.ActTrainResources);
			}
			catch(RepositoryIsReadOnlyException ex)
			{
				trace.WriteError(ex.Message,ex);
				MessageBox.Show(ex.Message, "DrabeTix ACT");
			}
			catch(SqlException ex)
			{
				const string msg = "Could not open selected resources in Document.";
				trace.WriteError(msg, ex);
				MessageBox.Show(msg + " Reason:" + Environment.NewLine + ex.Message,"DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        /// <summary>
        /// Any earlier candidate analysis is disposed and its editor removed before the new one is
        /// built, so at most one candidate editor exists per module.
        /// </summary>
        void analyzeCandidates_ResourcesSelected(object sender, ResourcesEventArgs resourcesEventArgs)
        {
            analyzeCandidatesEditorName = "Analysis Candidates" + GetEditorNameExtension();
            if (this.analyzeCandidates != null)
            {
                analyzeCandidates.SelectedDocumentsEvent -= analyze_SelectedDocumentsEvent;
                analyzeCandidates.Dispose();
                actManager.Workbench.RemoveEditor(analyzeCandidatesEditorName);
            }
            analyzeCandidates = new AnalyzeCandidates(engine, actManager.RunningInTrainClient,
                resourcesEventArgs.ActTrainResources, actManager.WaitDialog);
            analyzeCandidates.SelectedDocumentsEvent += analyzeCandidates_SelectedDocumentsEvent;
            try
            {
                analyzeCandidates.AnalyzeClassifier();
                actManager.Workbench.AddEditor(analyzeCandidates, analyzeCandidatesEditorName, sitemapName,engine.Parameters.ModuleName, new Icon(typeof(ActManager),"ActManager.dot-chart.ico"));
            }
            catch (IOException ex)
            {
                string msg = "Could not update classifier.";
                trace.WriteError(msg, ex);
                MessageBox.Show(msg + " Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


        }
        void trainingDialog_ResourcesSelected(object sender, ResourcesEventArgs resourcesEventArgs)
        {
            TrainResources(resourcesEventArgs.ActTrainResources);
        }

		/// <summary>
		/// Removes every editor this manager opened, then disposes the Analyze, AnalyzeCandidates,
		/// Training and RepositoryEditor objects and sets the fields to null. Later calls to
		/// Analyze, TrainResources or ShowSamples build them again.
		/// </summary>
		public void RemoveActEditors()
		{
			if(trainingEditorName!=null)
			{
				actManager.Workbench.RemoveEditor(trainingEditorName);
				trainingEditorName=null;
			}
			if(analyzeEditorName!=null)
			{
				actManager.Workbench.RemoveEditor(analyzeEditorName);
				analyzeEditorName=null;
			}
            if (analyzeCandidatesEditorName != null)
            {
                actManager.Workbench.RemoveEditor(analyzeCandidatesEditorName);
                analyzeCandidatesEditorName = null;
            }
            if (repositoryEditorName != null)
			{
				actManager.Workbench.RemoveEditor(repositoryEditorName);
				repositoryEditorName=null;
			}
			if(classViewEditorName!=null)
			{
				actManager.Workbench.RemoveEditor(classViewEditorName);
				classViewEditorName=null;
			}

			if(analyze!=null)
			{
				analyze.SelectedDocumentsEvent-=new EventHandler<ResourcesEventArgs>(analyze_SelectedDocumentsEvent);
				analyze.Dispose();
			}
			analyze=null;
			if(analyzeCandidates!=null)
			{
                analyzeCandidates.SelectedDocumentsEvent -= analyzeCandidates_ResourcesSelected;
                analyzeCandidates.Dispose();
			}
			analyzeCandidates = null;
			if(training!=null)
			{
				if(training_DocumentTrainedDeletedInUse)
				{
				    training.DocumentTrainedDeleted -= training_DocumentTrainedDeleted;
					training_DocumentTrainedDeletedInUse=false;
				}
				training.Dispose();
			}
			training=null;
			if(repositoryEditor!=null)
			{
				repositoryEditor.OpenSamples-=new EventHandler<ResourcesEventArgs>(repositoryEditor_OpenSamples);
                repositoryEditor.StartTraining -= new EventHandler(repositoryEditor_StartTraining);
                repositoryEditor.Dispose();
			}
			repositoryEditor=null;
		}

		/// <summary>
		/// The classifier cache is saved only when the engine is marked dirty, and only after the
		/// editors are gone.
		/// </summary>
		public void Dispose()
		{
			RemoveActEditors();
			if(engine!=null)
			{
                engine.SaveClassifierToCacheFileIfDirty();
                engine=null;			
            }
		}
	}
}
