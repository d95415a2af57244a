using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// Lets the user pick a profile of the project manager and, when asked for, the components to
	/// export or import with it.
	/// </summary>
	public class SelectProject : Form
	{
		private readonly ListBox projects = new ListBox();
		protected readonly CheckBox application = new CheckBox { Text = "Application", Checked = true };
		protected readonly CheckBox trainingData = new CheckBox { Text = "Learning data" };
		protected readonly CheckBox recipientDB = new CheckBox { Text = "Recipient database" };
		protected readonly CheckBox downloadedDBs = new CheckBox { Text = "Downloaded databases" };
		protected readonly CheckBox feedbackData = new CheckBox { Text = "ZENRATOR data" };

		public SelectProject(bool selectComponents)
		{
			Text = DalmeVia.Common.Properties.Resources.Profile;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(320, 330);
			projects.SetBounds(10, 10, 300, 140);
			projects.DisplayMember = "Name";
			foreach (ProjectDescriptor descriptor in ProjectManager.Instance.ProjectDescriptors)
			{
				if (descriptor.IsInUse)
				{
					projects.Items.Add(descriptor);
				}
			}
			Controls.Add(projects);
			int top = 160;
			foreach (CheckBox box in new[] { application, trainingData, recipientDB, downloadedDBs, feedbackData })
			{
				box.SetBounds(10, top, 300, 22);
				box.Visible = selectComponents;
				Controls.Add(box);
				top += 24;
			}
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.SetBounds(150, 295, 75, 25);
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(235, 295, 75, 25);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public ProjectDescriptor ProjectDescriptor
		{
			get { return (ProjectDescriptor)projects.SelectedItem; }
		}

		public ProjectImportExportComponents GetSelectedComponents()
		{
			ProjectImportExportComponents components = new ProjectImportExportComponents();
			components.Application = application.Checked;
			components.TrainingData = trainingData.Checked;
			components.RecipientDB = recipientDB.Checked;
			components.DownloadedDBs = downloadedDBs.Checked;
			components.FeedbackData = feedbackData.Checked;
			components.ProjectName = ProjectDescriptor != null ? ProjectDescriptor.Name : null;
			return components;
		}
	}

	/// <summary>
	/// Offers the components an archive holds for import; without the application, the data go
	/// into the profile picked in the list.
	/// </summary>
	public class SelectImportComponents : SelectProject
	{
		public SelectImportComponents(ProjectImportExportComponents archived) : base(true)
		{
			Text = DalmeVia.Common.Properties.Resources.ImportProfile;
			application.Enabled = application.Checked = archived.Application;
			trainingData.Enabled = trainingData.Checked = archived.TrainingData;
			recipientDB.Enabled = recipientDB.Checked = archived.RecipientDB;
			downloadedDBs.Enabled = downloadedDBs.Checked = archived.DownloadedDBs;
			feedbackData.Enabled = feedbackData.Checked = archived.FeedbackData;
		}
	}
}
