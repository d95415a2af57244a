/*
 * Runs the user-facing export and import of applications as zip files, and the import of image
 * files into an application. Export picks a project and its components, suggests a file name and
 * hands the work to the project manager inside a progress dialog. Import checks the zip's project
 * info and lets the project manager unpack it into a temporary folder. It then asks which
 * components to take and which existing data to keep, checks learning-data fields against the
 * target application, runs the import behind a progress dialog and deletes the temporary folder.
 * The two static folder fields are shared by all instances, so each file dialog reopens where the
 * last accepted pick was.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using ProjectBaseBCC;
using ProjectBaseIEE;
using Ionic.Zip;

namespace DalmeVia.Common
{
	/// <summary>
	/// Class for importing and exporting projects/applications as zip files
	/// </summary>
	public class ImportExport
	{
		private ITrace trace = TraceManager.GetTracer(typeof(ImportExport));

		/// <summary>
		/// Both start at the user's Personal (documents) folder and are replaced by the folder of
		/// the last accepted file; being static, that folder carries over to every later instance
		/// in the process.
		/// </summary>
		private static string importFolderImage = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		private static string importFolderProject = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		public ImportExport()
		{
		}

		#region export project

		/// <summary>
		/// Exports a project to a zip chosen by the user. With a null descriptor the project and
		/// its components are picked in a dialog; otherwise the profile's application is exported,
		/// the component that dialog starts with.
		/// </summary>
		public void ExportProjectToFile(ProjectDescriptor projectDescriptor)
		{
			SetProgressDialogPercentage progressDelegate;

			trace.WriteFinest("Export to file started");
			// When a descriptor is passed in, only the application component is exported; the
			// selection dialog below replaces this set only when no descriptor is given.
			ProjectImportExportComponents components = new ProjectImportExportComponents { Application = true };
			if (projectDescriptor == null)
			{
				SelectProject dlg = new SelectProject(true);
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					projectDescriptor = dlg.ProjectDescriptor;
					components = dlg.GetSelectedComponents();
				}
				else
				{
					trace.WriteFinest("Export to file canceled.");
					return;
				}
			}

			// These three checks end the export with a message before any save dialog is shown, so
			// a rejected selection never creates a file.
			if (components.TrainingData && !ProjectManager.Instance.LearningDataExist(projectDescriptor))
			{
				MessageBox.Show("No learning data available! Please deselect this component.", DalmeVia.Common.Properties.Resources.ExportTrainedDatabase, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			if (components.FeedbackData && !ProjectManager.Instance.FeedbackDataExist(projectDescriptor))
			{
				MessageBox.Show("No ZENRATOR data available! Please deselect this component.", DalmeVia.Common.Properties.Resources.ExportTrainedDatabase, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Feedback (ZENRATOR) data is only exported together with the application settings.
			if (components.FeedbackData && !components.Application)
			{
				MessageBox.Show("ZENRATOR data cannot be exported without settings.", DalmeVia.Common.Properties.Resources.ExportTrainedDatabase, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			SaveFileDialog saveDialog = new SaveFileDialog();
			saveDialog.Title = DalmeVia.Common.Properties.Resources.Export;
			saveDialog.RestoreDirectory = true;
			saveDialog.CheckFileExists = false;
			saveDialog.Filter = string.Format("{0} (*.zip)|*.zip", DalmeVia.Common.Properties.Resources.Profile);
			saveDialog.FileName = SuggestValidFilename(projectDescriptor, components);

			if (saveDialog.ShowDialog() == DialogResult.OK)
			{
				ProgressDialog p = new ProgressDialog("Exporting Application to " + saveDialog.FileName);
				progressDelegate = p.ProgressDialogPercentageDelegate;
				// The action runs inside the progress dialog and any exception it throws is kept
				// in p.Error rather than escaping ShowDialog; rethrowing it below lets the catch
				// show and trace it.
				p.Action = delegate()
				{
					ProjectManager.Instance.Export(projectDescriptor, saveDialog.FileName, components, false, progressDelegate);
				};

				try
				{
					p.ShowDialog();
					if (p.Error != null)
						throw p.Error;
					MessageBox.Show(DalmeVia.Common.Properties.Resources.ExportDone, DalmeVia.Common.Properties.Resources.ExportProfile, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					trace.WriteError("Error exporting to file:" + ex.ToString());
				}
			}
			else
			{
				trace.WriteFinest("Export to file canceled.");
			}
		}

		/// <summary>
		/// Removes invalid file-name characters from the project name, falls back to the project id
		/// if nothing remains, and adds a suffix when the application is not exported. Example:
		/// name "Q3/Plan" with only training data gives "Q3PlanLearningData.zip"; with only
		/// downloaded databases it gives "Q3PlanDatabases.zip"; with the application selected it
		/// stays "Q3Plan.zip".
		/// </summary>
		private static string SuggestValidFilename(ProjectDescriptor projectDescriptor, ProjectImportExportComponents components)
		{
			string newProjectName = projectDescriptor.Name;
			foreach (char invalidChar in Path.GetInvalidFileNameChars())
			{
				newProjectName = newProjectName.Replace(invalidChar.ToString(), "");
			}
			// A name made only of invalid characters, such as "<>", ends up empty here and is
			// replaced by the id.
			if (newProjectName == string.Empty)
			{
				newProjectName = projectDescriptor.Id;
			}

			if (!components.Application)
			{
				if (components.TrainingData || components.FeedbackData)
				{
					newProjectName += "LearningData";
				}
				else if (components.DownloadedDBs)
				{
					newProjectName += "Databases";
				}
			}

			newProjectName += ".zip";
			return newProjectName;
		}

		#endregion

		#region import project

		/// <summary>
		/// Imports an application zip chosen by the user. A whole application is imported under a
		/// name taken from the zip's file name; otherwise only its databases go into a project
		/// chosen in the component dialog. ImportedProjectName is cleared first and set only when
		/// the flow reaches its end, so it stays null after a cancelled dialog or a rejected file.
		/// </summary>
		public void ImportProjectFromFile()
		{
			ImportedProjectName = null;
			ProjectManager pm = ProjectManager.Instance;
			trace.WriteFinest("Import from file started");
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.RestoreDirectory = true;
			dlg.Multiselect = false;
			dlg.CheckFileExists = false;
			dlg.Title = DalmeVia.Common.Properties.Resources.ImportProfile;
			dlg.Filter = DalmeVia.Common.Properties.Resources.ProfileFileFilter;
			dlg.InitialDirectory = importFolderProject;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string fileName = dlg.FileName;
				// A rejected file is refused before anything is unpacked, so no temporary folder
				// exists yet to clean up.
				if (!checkZipFile(fileName))
				{
					string errorMessage = Path.GetFileName(fileName) + " is not an application zip file!";
					MessageBox.Show(errorMessage, DalmeVia.Common.Properties.Resources.ImportProfile, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				// The folder is remembered only for files that pass the check.
				importFolderProject = Path.GetDirectoryName(fileName);

				string theTempDir;
				Dictionary<string, string> projectFiles;
				// ImportBegin returns the temporary folder the zip was unpacked into and the
				// archive's project files by name; the project info among them sets which
				// components the selection dialog offers.
				ProjectManager.Instance.ImportBegin(fileName, out theTempDir, out projectFiles);
				ProjectImportExportComponents myComponents = new ProjectImportExportComponents(ReadProjectInfo(projectFiles).Type);
				// Runs before any import step reads the temporary folder, so archives with CSV
				// files at their top level get them moved into _DownloadTables first.
				CorrectDirectoryStructure(myComponents, theTempDir);

				// The default name is the zip's file name without extension, e.g.
				// "C:\Exports\Sales.zip" gives "Sales".
				string newProjectName = Path.GetFileNameWithoutExtension(dlg.FileName);
				// Set default project name
				myComponents.ProjectName = newProjectName;

				SelectImportComponents selectDlg = new SelectImportComponents(myComponents);
				if (selectDlg.ShowDialog() != DialogResult.OK)
				{
					DeleteTempDir(theTempDir);
					return; // the import dialog was not accepted.
				}

				bool importProfileXml = myComponents.ProfileXml; // the SelectImportComponents dialog may not contain the option,
				// so we remember it from the ImportComponents object.
				myComponents = selectDlg.GetSelectedComponents();
				myComponents.ProfileXml = importProfileXml;

				// Only a whole-application import creates or overwrites a project under this name,
				// so only then is the 20-character limit applied.
				if (myComponents.Application && newProjectName.Length > 20)
				{
					newProjectName = TruncateProjectName(newProjectName);
				}

				// The existing project with this name, or null if there is none, decides whether
				// ImportApplication creates a new application or asks about overwriting.
				ProjectDescriptor usedProject = pm.GetProjectDescriptorByName(newProjectName, true);
				if (myComponents.Application)
				{
					ImportApplication(fileName, newProjectName, usedProject, theTempDir, projectFiles, myComponents);
				}
				else
				{
					// For a database-only import the target is the project picked in the dialog,
					// not the zip's file name.
					myComponents.ProjectName = selectDlg.ProjectDescriptor.Name;
					ImportDatabases(fileName, myComponents);
				}

				// The temporary folder is removed on every path that gets here, including when
				// ImportApplication returned early after a declined question.
				DeleteTempDir(theTempDir);

				ImportedProjectName = newProjectName;
			}
			else
			{
				trace.WriteFinest("Import from file not started by user.");
			}
		}

		/// <summary>
		/// Correct the directory structure from old applications.
		/// </summary>
		private static void CorrectDirectoryStructure(ProjectImportExportComponents components, string tempDir)
		{
			// Applies only when the archive carries a profile XML. If _DownloadTables already
			// exists, nothing moves; otherwise each top-level CSV file is moved into a new
			// _DownloadTables folder, e.g. tempDir\Vendors.csv becomes
			// tempDir\_DownloadTables\Vendors.csv. CSV files in subfolders are left where they
			// are.
			if (components.ProfileXml)
			{
				string oldFolder = Path.Combine(tempDir, "_DownloadTables");
				if (!Directory.Exists(oldFolder))
				{
					Directory.CreateDirectory(oldFolder);

					foreach (string fileName in Directory.GetFiles(tempDir, "*.csv"))
					{
						string dest = Path.Combine(oldFolder, Path.GetFileName(fileName));
						File.Move(fileName, dest);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the first 20 characters and tells the user, e.g. a 25-character name loses its
		/// last 5. The caller calls it only for names longer than 20, since Substring(0, 20) throws
		/// on shorter strings.
		/// </summary>
		private string TruncateProjectName(string newProjectName)
		{
			trace.WriteWarning("Application name will be truncated: " + newProjectName);
			newProjectName = newProjectName.Substring(0, 20);
			MessageBox.Show("The application name must not exceed 20 characters. It will be truncated to '" + newProjectName + "'", DalmeVia.Common.Properties.Resources.ImportProfile, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return newProjectName;
		}

		/// <summary>
		/// Only projectinfo.xml is unpacked, into memory, and the file counts as an application zip
		/// when that entry exists and has a ProjectInfo root element. Malformed XML in that entry
		/// makes the InnerXml assignment throw an XmlException instead of returning false.
		/// </summary>
		private bool checkZipFile(string filename)
		{
			Zipper zipper = new Zipper();
			List<string> neededFiles = new List<string>();
			neededFiles.Add("projectinfo.xml");
			Dictionary<string, string> projectFiles = zipper.UnzipToStreamArray(filename, neededFiles);

			if (projectFiles.ContainsKey("projectinfo.xml"))
			{
				XmlDocument doc = new XmlDocument();
				doc.InnerXml = projectFiles["projectinfo.xml"];

				if (doc.SelectSingleNode("/ProjectInfo") == null)
					return false;
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Deletes the folder with all its contents. An IOException, such as from a locked file, is
		/// swallowed and leaves the folder behind; other exceptions still propagate.
		/// </summary>
		private static void DeleteTempDir(string tempDir)
		{
			try
			{
				if (Directory.Exists(tempDir))
					Directory.Delete(tempDir, true);
			}
			catch (IOException)
			{ // some files may be locked.
			}
		}

		/// <summary>
		/// Imports a whole application; componentsToKeep tells ImportEnd which data of the target
		/// to preserve. A new project keeps everything except downloaded databases and ZENRATOR
		/// data. For an existing project the user must confirm overwriting, AskAboutOverwriting
		/// then sets what is kept, and application settings and the recipient database are never
		/// kept, so the imported ones replace them. Both learning-data checks run before the
		/// progress dialog, so a declined warning returns before ImportEnd runs.
		/// </summary>
		private void ImportApplication(string filename, string newProjectName, ProjectDescriptor usedProject,
			string tempDir, Dictionary<string, string> projectFiles, ProjectImportExportComponents componentsToImport)
		{
			ProjectImportExportComponents componentsToKeep = new ProjectImportExportComponents();
			componentsToKeep.Application = true;
			componentsToKeep.DownloadedDBs = true;
			componentsToKeep.RecipientDB = true;
			componentsToKeep.TrainingData = true;
			componentsToKeep.FeedbackData = false;

			if (usedProject == null)
			{
				// new project
				componentsToKeep.DownloadedDBs = false; // do not download everything
			}
			else
			{
				DialogResult answer = MessageBox.Show(DalmeVia.Common.Properties.Resources.OverwriteQuestion, DalmeVia.Common.Properties.Resources.Import, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (answer != DialogResult.Yes)
					return;

				// ask to keep some components
				componentsToKeep = AskAboutOverwriting(usedProject, componentsToImport);

				// Null means the user cancelled or no component is left to import.
				if (componentsToKeep == null)
					return;

				// Don't overwrite the application with new project settings.
				componentsToKeep.Application = false;
				componentsToKeep.RecipientDB = false;
			} // if project became used

			if (!TrainingDataAreApplicable(componentsToImport, usedProject))
				return;

			if (!TrainingDataAreConsistent(componentsToImport, usedProject, tempDir))
				return;

			// recreate in other thread with progress dialog
			ProgressDialog p = new ProgressDialog("Importing application from " + filename);
			SetProgressDialogPercentage progressDelegate = p.ProgressDialogPercentageDelegate;
			// Errors inside this action come back through p.Error and are rethrown below, so a
			// CancelImport thrown here reaches the cancel handler.
			p.Action = delegate()
			{
				ProjectManager.Instance.ImportEnd(filename, newProjectName, componentsToImport, componentsToKeep, null, false, projectFiles, tempDir, progressDelegate);
			};

			try
			{
				p.ShowDialog();
				if (p.Error != null)
					throw p.Error;

				MessageBox.Show(DalmeVia.Common.Properties.Resources.ImportDone, DalmeVia.Common.Properties.Resources.ImportProfile, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (CancelImport)
			{
				// Don't do anything if the process is canceled by the user
				trace.WriteInfo("Importing project canceled by user");
			}
			catch (Exception ex)
			{
				trace.WriteError("Error importing project:" + ex.ToString());
				// A plugin load failure is recognised by an inner message holding quoted text; the
				// part between the first and second single quote is shown as the plugin name, e.g.
				// "Could not load 'Foo.Reader'" gives "Missing plugin: Foo.Reader".
				if (ex is InvalidOperationException && ex.InnerException != null && ex.InnerException.Message.Split('\'').Length > 1)
				{
					string msg = "Cannot open application. Missing plugin: " + ex.InnerException.Message.Split('\'')[1];
					trace.WriteError(msg);
					MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else if (ex.InnerException != null)
				{
					MessageBox.Show(ex.Message + "\n" + ex.InnerException.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Decides whether learning data may go into an existing project. The check applies only
		/// when exactly one of application and training data is imported, that is settings without
		/// learning data or learning data without settings; a new project, or both or neither
		/// selected, passes. Projects with RepositoryVersion below 1 are refused with a warning,
		/// and importing training data into a project without trainable fields needs the user's
		/// Yes.
		/// </summary>
		private bool TrainingDataAreApplicable(ProjectImportExportComponents componentsToImport, ProjectDescriptor project)
		{
			if (project != null)
			{
				if ((componentsToImport.Application && !componentsToImport.TrainingData) ||
					(!componentsToImport.Application && componentsToImport.TrainingData))
				{
					List<ActModuleName> actModuleNames = new List<ActModuleName>();
					List<ArtModuleName> artModuleNames = new List<ArtModuleName>();

					if (project.Project.RepositoryVersion < 1)
					{
						Helper.ShowWarning(DalmeVia.Common.Properties.Resources.OldProfileWarning);
						return false;
					}

					project.Project.GetArtAndActFields(ref actModuleNames, ref artModuleNames);
					if ((componentsToImport.TrainingData) && (actModuleNames.Count == 0 && artModuleNames.Count == 0))
					{
						if (MessageBox.Show("There are no fields activated for training in the selected application.\n"
							+ "Do you still want to import the learning data?", DalmeVia.Common.Properties.Resources.ImportTrainedDatabase,
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
						{
							return false;
						} // of valid consistency
					} // of no trainable fields in the project
				} // of project and training data feasible
			} // of project exists

			return true;
		}

		/// <summary>
		/// Uses the same condition as the applicability check: exactly one of application and
		/// training data. Unmatched field names are joined with "; ", e.g. ["Amount", "Date"] gives
		/// "Amount; Date", and the user must answer Yes, with No as default, to go on. Returns true
		/// for a new project or when every field matches.
		/// </summary>
		private bool TrainingDataAreConsistent(ProjectImportExportComponents componentsToImport, ProjectDescriptor project, string tempDir)
		{
			if (project != null)
			{
				if ((componentsToImport.Application && !componentsToImport.TrainingData) ||
					(!componentsToImport.Application && componentsToImport.TrainingData))
				{
					List<string> comparisonResult = new List<string>();

					// Compares the fields of the project file unpacked in tempDir with the output
					// fields of the existing project.
					checkIfFieldsAreTheSame(project, tempDir, ref comparisonResult);

					if (comparisonResult.Count > 0)
					{
						string fields = "";
						for (int i = 0; i < comparisonResult.Count; i++)
						{
							if (i == 0)
								fields += comparisonResult[i];
							else
								fields += "; " + comparisonResult[i];
						} // of for i all the fields of the comparisonResult
						if (MessageBox.Show("The following fields of the learning data do not fit with your selected application:" + "\n"
							+ fields + "\n"
							+ "Do you still want to import the " + (componentsToImport.Application ? "application?" : "learning data?"),
							DalmeVia.Common.Properties.Resources.ImportTrainedDatabase, MessageBoxButtons.YesNo,
							MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
						{
							return false; // problem with trained database
						} // of valid consistency
					} // of inconsistent fields
				} // of application with training data or learning data only
			} // of project not new

			return true;
		}

		/// <summary>
		/// Imports only databases and learning data into the project named in
		/// componentsToImport.ProjectName. The zip is unpacked again into the fixed folder from
		/// UnpackProfile, and that folder's _DownloadTables and CsvTables subfolders are passed to
		/// the project manager. The applicability check runs before unpacking and the consistency
		/// check after, since the latter reads the unpacked project file.
		/// </summary>
		private void ImportDatabases(string filename, ProjectImportExportComponents componentsToImport)
		{
			ProjectDescriptor usedProject = null;
			usedProject = ProjectManager.Instance.GetProjectDescriptorByName(componentsToImport.ProjectName);
			// Null means cancelled or nothing left to import; a non-null result is not used, but
			// the call may still clear flags in componentsToImport.
			if (AskAboutOverwriting(usedProject, componentsToImport) == null)
			{
				return;
			}

			if (!TrainingDataAreApplicable(componentsToImport, usedProject))
				return;

			string theTempDir = UnpackProfile(filename);
			string backupFolder = Path.Combine(theTempDir, "_DownloadTables");
			string backupFolderCsv = Path.Combine(theTempDir, "CsvTables");

			if (!TrainingDataAreConsistent(componentsToImport, usedProject, theTempDir))
				return;

			// recreate in other thread with progress dialog
			ProgressDialog p = new ProgressDialog("Importing data from " + filename);
			SetProgressDialogPercentage progressDelegate = p.ProgressDialogPercentageDelegate;
			p.Action = delegate()
			{
				ProjectManager.Instance.ImportDatabases(usedProject, componentsToImport, backupFolder, backupFolderCsv, progressDelegate);
			};
			try
			{
				p.ShowDialog();
				if (p.Error != null)
					throw p.Error;

				MessageBox.Show(DalmeVia.Common.Properties.Resources.ImportDone, DalmeVia.Common.Properties.Resources.ImportTrainedDatabase, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				trace.WriteError("Error importing learning data:" + ex.ToString());
			}
		}

		/// <summary>
		/// If we import an existing project, we ask here which components of the existing project to keep.
		/// </summary>
		private ProjectImportExportComponents AskAboutOverwriting(ProjectDescriptor usedProject, ProjectImportExportComponents componentsToImport)
		{
			// Starts with nothing kept. Each kind of existing data (learning, ZENRATOR, download)
			// that the import would replace or delete triggers a Yes/No question with No as
			// default. Yes leaves the import as chosen; No removes that kind from
			// componentsToImport and marks it kept, changing the caller's object in place.
			// Example: a learning-data-only import whose overwrite question is answered No has no
			// flag left and returns null.
			ProjectImportExportComponents componentsToKeep = new ProjectImportExportComponents();
			componentsToKeep.Application = false;
			componentsToKeep.DownloadedDBs = false;
			componentsToKeep.RecipientDB = false;
			componentsToKeep.TrainingData = false;
			componentsToKeep.FeedbackData = false;

			Project theProject = usedProject.Project;
			bool trainingExists = theProject.LearningDataExist();
			bool zenratorExists = theProject.FeedbackDataExist();
			bool downloadExists = DownloadDataExist(usedProject);

			if (trainingExists)
			{
				// Don't overwrite project training data
				if (componentsToImport.TrainingData || componentsToImport.Application)
				{
					// The text depends on whether learning data come with the import: with them
					// the existing data would be overwritten, with only the application they would
					// be deleted.
					DialogResult answer = MessageBox.Show(componentsToImport.TrainingData ?
						"The destination application contains learning data. Do you want to overwrite them?"
						: "You are importing an application without learning data, but the destination application contains learning data. Do you want to delete them?"
								   , DalmeVia.Common.Properties.Resources.Import, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					switch (answer)
					{
						case DialogResult.Cancel:
						case DialogResult.Abort:
							return null;

						case DialogResult.No:
							componentsToImport.TrainingData = false; // protect current val
							componentsToKeep.TrainingData = true;
							break;
					} // of switch on answer
				} // of an application export or an import of the training data
			} // of project has training components

			if (zenratorExists)
			{
				// Don't overwrite project ZENRATOR data
				if (componentsToImport.FeedbackData || componentsToImport.Application)
				{
					DialogResult answer = MessageBox.Show(componentsToImport.FeedbackData ?
						"The destination application contains ZENRATOR data. Do you want to overwrite them?" :
						"You are importing an application without ZENRATOR data, but the destination application contains ZENRATOR data. Do you want to delete them?"
								   , DalmeVia.Common.Properties.Resources.Import, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					switch (answer)
					{
						case DialogResult.Cancel:
						case DialogResult.Abort:
							return null;

						case DialogResult.No:
							componentsToImport.FeedbackData = false; // protect current val
							componentsToKeep.FeedbackData = true;
							break;
					} // of switch on answer
				} // of an application export or an import of the ZENRATOR data
			} // of project has ZENRATOR components

			if (downloadExists)
			{
				// Don't overwrite project download data
				if (componentsToImport.DownloadedDBs || componentsToImport.Application)
				{
					DialogResult answer = MessageBox.Show(componentsToImport.DownloadedDBs ? "The destination application contains download data. Do you want to overwrite them?"
							 : "You are importing an application without download data, but the destination application contains download data. Do you want to delete them?"
								   , DalmeVia.Common.Properties.Resources.Import, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					// Only a No changes anything for download data; this question has no cancel
					// branch.
					if (answer == DialogResult.No)
					{
						componentsToImport.DownloadedDBs = false; // protect current val
						componentsToKeep.DownloadedDBs = true;
					}
				} // of an application export
			} // of project has download components

			// When all five import flags are false nothing would be imported, so null is returned
			// just as for a cancel.
			if (!componentsToImport.Application
				&& !componentsToImport.DownloadedDBs
				&& !componentsToImport.RecipientDB
				&& !componentsToImport.TrainingData
				&& !componentsToImport.FeedbackData)
				return null;

			return componentsToKeep;
		}

		/// <summary>
		/// Name of the project from the last import from file; null after a cancelled dialog or a
		/// rejected file.
		/// </summary>
		public string ImportedProjectName { get; set; }

		/// <summary>
		/// Reports whether the project has rows in any of its download tables. It returns false at
		/// once for a BobApplicationBase strategy or an empty database server name. Tables are
		/// named by project id plus suffix, e.g. id "P1" checks P1_Vendors, P1_Positions and then
		/// P1_PositionDetails, returning true at the first table with rows.
		/// </summary>
		public static bool DownloadDataExist(ProjectDescriptor usedProject)
		{
			if (usedProject.Project.ApplicationStrategy is BobApplicationBase)
				return false;

			if (ProjectManager.Instance.DatabaseConnectionNoCheck.Server == string.Empty)
				return false;

			string tableName = usedProject.Id + "_" + "Vendors";
			int count = 0;
			try
			{
				count = ProjectManager.Instance.DatabaseManager.GetNumRows(tableName);
			}
			catch (SqlException ex)
			{
				// A SQL error numbered 208 is ignored, so count keeps its earlier value, which is
				// not positive at this point, and the table counts as empty; any other SQL error
				// propagates.
				if (ex.Number != 208)
					throw ex;
			}
			if (count > 0)
			{
				return true;
			}

			tableName = usedProject.Id + "_" + "Positions";
			try
			{
				count = ProjectManager.Instance.DatabaseManager.GetNumRows(tableName);
			}
			catch (SqlException ex)
			{
				if (ex.Number != 208)
					throw ex;
			}
			if (count > 0)
			{
				return true;
			}

			tableName = usedProject.Id + "_" + "PositionDetails";
			try
			{
				count = ProjectManager.Instance.DatabaseManager.GetNumRows(tableName);
			}
			catch (SqlException ex)
			{
				if (ex.Number != 208)
					throw ex;
			}
			if (count > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds to myRet the name of each learning field in the archive's project file
		/// (RdaProject.rpj, read as Unicode with the loaded plugins as extra types) whose field id
		/// matches no data-source field of any output field in the target project. The comparison
		/// is a case-sensitive string.Compare, and a match in any channel is enough. Art fields are
		/// listed before act fields.
		/// </summary>
		private static void checkIfFieldsAreTheSame(ProjectDescriptor usedProject, string myTempDir, ref List<string> myRet)
		{
			List<ActModuleName> actModuleNames = new List<ActModuleName>();
			List<ArtModuleName> artModuleNames = new List<ArtModuleName>();
			ProjectData data = (ProjectData)Serializer.DeserializeFromXmlFile(
				Path.Combine(myTempDir, "RdaProject.rpj"), typeof(ProjectData), Encoding.Unicode, ProjectManager.Instance.Plugins.ToArray());
			data.GetArtAndActFields(usedProject.Id, ref actModuleNames, ref artModuleNames);

			for (int i = 0; i < artModuleNames.Count; i++)
			{
				bool isSame = false;
				foreach (OutputChannel outputChannel in usedProject.Project.OutputChannels)
				{
					foreach (OutputField outputField in outputChannel.OutputFields)
					{
						if (string.Compare(artModuleNames[i].FieldId, outputField.DataSourceField.Id) == 0)
						{
							isSame = true;
							break;
						}
					}
					if (isSame)
						break;
				}
				if (!isSame)
				{
					myRet.Add(artModuleNames[i].FieldName);
				}
			}

			for (int i = 0; i < actModuleNames.Count; i++)
			{
				bool isSame = false;
				foreach (OutputChannel outputChannel in usedProject.Project.OutputChannels)
				{
					foreach (OutputField outputField in outputChannel.OutputFields)
					{
						if (string.Compare(actModuleNames[i].FieldId, outputField.DataSourceField.Id) == 0)
						{
							isSame = true;
							break;
						}
					}
					if (isSame)
						break;
				}
				if (!isSame)
				{
					myRet.Add(actModuleNames[i].FieldName);
				}
			}
		}

		/// <summary>
		/// Read the project info of an exported profile
		/// </summary>
		public static ProjectInfo ReadProjectInfo(Dictionary<string, string> projectFiles)
		{
			// A missing entry raises FileNotFoundException; otherwise the XML is read as UTF-8
			// with no extra types.
			if (!projectFiles.ContainsKey("projectinfo.xml"))
			{
				throw new FileNotFoundException("projectinfo.xml");
			}
			else
			{
				return (ProjectInfo)Serializer.DeserializeFromXmlString(projectFiles["projectinfo.xml"],
					typeof(ProjectInfo), Encoding.UTF8, null);
			}
		}

		/// <summary>
		/// Unpack the profile (database can have different name).
		/// </summary>
		public static string UnpackProfile(string filename)
		{
			// Always the same folder under the projects home, emptied and recreated before each
			// extraction, so a second call discards the previous contents; the whole archive is
			// extracted there and the path returned.
			string tempDir = Path.Combine(DispatchHelper.GetProjectsHome(), "ICCApplication");
			if (Directory.Exists(tempDir))
			{
				Directory.Delete(tempDir, true);
				Directory.CreateDirectory(tempDir);
			}
			else
			{
				Directory.CreateDirectory(tempDir);
			}

			Zipper zipper = new Zipper();
			zipper.UnzipToDirectory(filename, tempDir);
			return tempDir;
		}

		#endregion

		#region Image Import

		/// <summary>
		/// Imports all files as one image list: each file becomes a source on the data pool's root
		/// node, the root is annotated, and the pool's XML document is run silently through the
		/// project's input sitemap. NameFirstFile and importDirectory end up holding the last
		/// file's values, e.g. for a.tif and b.tif the Name annotation is "b". Exceptions are
		/// traced and rethrown for the caller to report.
		/// </summary>
		private void ImportImagesAsImageList(string[] filenames, ProjectDescriptor project)
		{
			try
			{
				// it's an image import
				string tempFileName = Path.GetTempFileName();
				string importDirectory = string.Empty, NameFirstFile = string.Empty;
				string nodeName = "Import Image";

				DataPool dataPool = new DataPool();
				foreach (string fileName in filenames)
				{
					// The source name is the file name without extension and the format is the
					// extension without its dot, e.g. "scan.tif" gives "scan" and "tif".
					DrabeTix.Data.Xml.ImageSource source = new DrabeTix.Data.Xml.ImageSource(dataPool, Path.GetFileNameWithoutExtension(fileName), fileName, Path.GetExtension(fileName).Replace(".", ""));
					dataPool.RootNode.Sources.Add(source);
					importDirectory = Path.GetDirectoryName(fileName);
					NameFirstFile = Path.GetFileNameWithoutExtension(fileName);
				}
				SetDataPoolAnnotation(dataPool, "Name", NameFirstFile);
				SetDataPoolAnnotation(dataPool, "Details", NameFirstFile);
				SetDataPoolAnnotation(dataPool, "InputDirectory", importDirectory);
				SetDataPoolAnnotation(dataPool, "ConnectorName", nodeName);
				SetDataPoolAnnotation(dataPool, "ConnectorInstanceName", nodeName);
				// The pool is also written to a temporary file, but the server is handed the
				// in-memory XML document.
				dataPool.Save(tempFileName);

				DrabeTix.Runtime.Server server = new DrabeTix.Runtime.Server(StartUpMode.Silent);
				server.Run(project.InputSitemapFileName, dataPool.RootNode.InnerXmlNode.OwnerDocument);
				server.Shutdown();
			}
			catch (Exception ex)
			{
				trace.WriteFinest("Importing files failed:" + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Works like the image-list import, but each file gets its own document of type "Unknown"
		/// with that file as its only source. The annotations are rewritten inside the loop and
		/// finish with the last file's values.
		/// </summary>
		private void ImportImagesAsOneDocumentPerFile(string[] filenames, ProjectDescriptor project)
		{
			try
			{
				// it's an image import
				string importDirectory = string.Empty, NameFirstFile = string.Empty;
				string nodeName = "Import Image";

				DataPool dataPool = new DataPool();
				foreach (string fileName in filenames)
				{
					DrabeTix.Data.Xml.ImageSource source = new DrabeTix.Data.Xml.ImageSource(dataPool, Path.GetFileNameWithoutExtension(fileName), fileName, Path.GetExtension(fileName).Replace(".", ""));
					DrabeTix.Data.Xml.Document document = new DrabeTix.Data.Xml.Document(dataPool, "Unknown");
					document.Sources.Add(source);
					dataPool.RootNode.Documents.Add(document);
					importDirectory = Path.GetDirectoryName(fileName);
					NameFirstFile = Path.GetFileNameWithoutExtension(fileName);
					SetDataPoolAnnotation(dataPool, "Name", NameFirstFile);
					SetDataPoolAnnotation(dataPool, "Details", NameFirstFile);
					SetDataPoolAnnotation(dataPool, "InputDirectory", importDirectory);
					SetDataPoolAnnotation(dataPool, "ConnectorName", nodeName);
					SetDataPoolAnnotation(dataPool, "ConnectorInstanceName", nodeName);
				}

				string tempFileName = Path.GetTempFileName();
				dataPool.Save(tempFileName);

				DrabeTix.Runtime.Server server = new DrabeTix.Runtime.Server(StartUpMode.Silent);
				server.Run(project.InputSitemapFileName, dataPool.RootNode.InnerXmlNode.OwnerDocument);
				server.Shutdown();
			}
			catch (Exception ex)
			{
				trace.WriteFinest("Importing files failed:" + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Adds the annotation to the root node or overwrites its value, so two calls with the same
		/// key leave one annotation holding the second value.
		/// </summary>
		private static void SetDataPoolAnnotation(DrabeTix.Data.Xml.DataPool dataPool, string theKey, string theValue)
		{
			DrabeTix.Data.Xml.AnnotationCollection myAnnotations = dataPool.RootNode.Annotations;
			if (myAnnotations[theKey] == null)
				myAnnotations.Add(new DrabeTix.Data.Xml.Annotation(dataPool, theKey, theValue));
			else
				myAnnotations[theKey].Value = theValue;
		}

		/// <summary>
		/// Lets the user pick one or more TIF or PDF files and imports them as one image list into
		/// the given project. Success and failure are both reported in a message box, and failures
		/// are also traced.
		/// </summary>
		public void ImportImagesFromFile(ProjectDescriptor projectDescriptor)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.RestoreDirectory = true;
			dlg.Multiselect = true;
			dlg.InitialDirectory = importFolderImage;
			dlg.Filter = "tif files (*.tif)|*.tif|pdf files (*.pdf)|*.pdf";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// dlg.FileName is the first selected file, so its folder is the one remembered for
				// the next dialog.
				importFolderImage = Path.GetDirectoryName(dlg.FileName);
				try
				{
					ImportImagesAsImageList(dlg.FileNames, projectDescriptor);
					MessageBox.Show(DalmeVia.Common.Properties.Resources.ImportDone, DalmeVia.Common.Properties.Resources.ImportImages, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					trace.WriteError("Error Importing images:" + ex.ToString());
				}
			}
		}

		#endregion
	}
}
