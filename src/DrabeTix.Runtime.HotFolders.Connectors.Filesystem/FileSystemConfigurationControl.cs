/*
 * Edits a file-system hot-folder connector configuration through a WinForms user control. The
 * Configuration setter copies a configuration object into the controls and keeps it. The getter
 * writes the current control values back into that same cached object, first creating a default
 * one from the connector if none is held. The CheckedChanged handlers enable, disable or reset
 * dependent controls, so the values the getter reads depend on those handlers having run.
 * HideESKnownControls hides every control except the folder row and shrinks the control to fit.
 */
namespace DrabeTix.Runtime.HotFolders.Connectors
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// FileSystemConfigurationControl
	/// </summary>
	public class FileSystemConfigurationControl : UserControl, IConfigurationControl
	{
		// Configuration of the FileSystemConnector
		private FileSystemConnectorConfiguration config = null;

		#region GUI Components

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components  = null;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.TextBox textBoxFolder;
		private System.Windows.Forms.Button buttonSelectFolder;
		private System.Windows.Forms.Label labelInputFileFilter;
		private System.Windows.Forms.CheckBox checkBoxIncludeSubFolder;
		private System.Windows.Forms.TextBox textBoxInputFileFilter;
		private System.Windows.Forms.CheckBox checkBoxOneJobForAllFilesInFolder;
		private System.Windows.Forms.TextBox textBoxSignalFileName;
		private System.Windows.Forms.Label labelSignalFileName;
		private System.Windows.Forms.CheckBox checkBoxDeleteFolder;
		private System.Windows.Forms.CheckBox checkBoxNotEmbedded; 
		private System.Windows.Forms.TextBox textBoxNetworkSharedFolder;
		private System.Windows.Forms.Label labelNetworkSharedFolder;
		private System.Windows.Forms.Label labelLatency;
		private System.Windows.Forms.CheckBox checkBoxLatency;
		private System.Windows.Forms.NumericUpDown numericUpDownLatency;
		private System.Windows.Forms.Button buttonNetworkSharedFolder;

		#endregion

		/// <summary>
		/// Create a new instance of the FileSystem Configuration Control
		/// </summary>
		public FileSystemConfigurationControl() : base()
		{
			// The designer fields must exist before either Configuration accessor runs, because
			// both accessors read these controls directly.
			InitializeComponent();
		}

		#region IConfigurationControl Members

		/// <summary>
		/// Display name of the FileSystem connector
		/// </summary>
		public static string ConnectorTypeDisplayName
		{
			get { return Properties.Resources.DisplayName_FileSystem; }
		}

		/// <summary>
		/// Get the actual FileSystem Connector configuration
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IConnectorConfiguration Configuration
		{
			// Returns the cached object itself, so the instance given to the setter is changed in
			// place and repeated calls return the same reference.
			get 
			{
				// if not configuration is set, create an empty one
				if (this.config == null)
				{
					this.config = GetEmptyConfiguration();
				}

				// set references
				config.Folder = textBoxFolder.Text;
				config.FilterMask = this.textBoxInputFileFilter.Text;
				config.IncludeSubDirectories = this.checkBoxIncludeSubFolder.Checked;
				if (this.checkBoxOneJobForAllFilesInFolder.Checked)
				{
					config.FinishedFileName = this.textBoxSignalFileName.Text;
					// A name such as "   " trims to length 0 and throws. By then Folder,
					// FilterMask and IncludeSubDirectories have already been written to config.
					if (config.FinishedFileName.Trim().Length == 0)
					{
						throw new Exception("Missing signal file name");
					}
				}
				else
				{
					config.FinishedFileName = string.Empty;
				}

				// A delete checkbox that is checked but disabled, because the one-job option is
				// off, yields false.
				config.DeleteFolder = this.checkBoxDeleteFolder.Enabled && this.checkBoxDeleteFolder.Checked;

				// calculate latency value
				config.LatencySeconds = this.checkBoxLatency.Checked ? (int)this.numericUpDownLatency.Value : 0;

				// external stored images
				config.UseRefImages = this.checkBoxNotEmbedded.Checked;
				// This is copied even when external images are off. In that case the cbNotEmbedded
				// handler has normally emptied the text box.
				config.RefImagesWorkingDirectory = this.textBoxNetworkSharedFolder.Text;

				return config;
			
			}
			// Null falls back to a default configuration. Any other type fails the cast with
			// InvalidCastException. The object is kept by reference, not copied.
			set 
			{ 
				// save local reference
                config = value == null ? GetEmptyConfiguration() : (FileSystemConnectorConfiguration)value;

                // presentation  
				this.textBoxFolder.Text = config.Folder;
				this.textBoxInputFileFilter.Text = config.FilterMask;
				this.checkBoxIncludeSubFolder.Checked = config.IncludeSubDirectories;

				if (config.NFileToOneDatapool)
				{
					this.checkBoxOneJobForAllFilesInFolder.Checked = true;
					this.textBoxSignalFileName.Text = config.FinishedFileName;
					this.checkBoxDeleteFolder.Checked = config.DeleteFolder;
				}
				else
				{
					this.checkBoxOneJobForAllFilesInFolder.Checked = false;
					this.textBoxSignalFileName.Text = string.Empty;
					this.checkBoxDeleteFolder.Checked = false;
				}

				// latency value
				this.numericUpDownLatency.Value = config.LatencySeconds;
				// Value is assigned before Checked so that the latency handler sees the stored
				// number. For example, 45 stays 45, and 0 leaves the box unchecked. Values outside
				// the control's Minimum..Maximum range (Maximum 1000) make the Value assignment
				// throw ArgumentOutOfRangeException.
				this.checkBoxLatency.Checked = config.LatencySeconds != 0;

				// external stored images
				this.checkBoxNotEmbedded.Checked = config.UseRefImages;
				// When the Checked assignment did not change state, no handler runs. A false
				// UseRefImages then leaves the text box content untouched.
				if (config.UseRefImages)
				{
					this.textBoxNetworkSharedFolder.Text = config.RefImagesWorkingDirectory;
				}
			}
		}

		/// <summary>
		/// Return a concret FileSystemConnectorConfiguration object
		/// in contrast to the Configuration setter and the returned
		/// IConnectorConfiguration object
		/// </summary>
		/// <returns></returns>
		private static FileSystemConnectorConfiguration GetEmptyConfiguration()
		{
			// Creates a connector instance only to obtain its default configuration. The cast
			// assumes that instance returns the file-system type.
			return (FileSystemConnectorConfiguration)new FileSystemConnector().GetEmptyConfiguration();
		}

		/// <summary>
		/// Hide for ESKnown the following controls to avoid changes and document working problems 
		/// </summary>
		public void HideESKnownControls()
		{
			// Hidden controls keep their values, and the Configuration getter still reads them.
			this.labelInputFileFilter.Visible = false;
			this.textBoxInputFileFilter.Visible = false;
			this.checkBoxIncludeSubFolder.Visible = false;
			this.checkBoxOneJobForAllFilesInFolder.Visible = false;
			this.labelSignalFileName.Visible = false;
			this.textBoxSignalFileName.Visible = false;
			this.checkBoxDeleteFolder.Visible = false;
			this.labelLatency.Visible = false;
			this.numericUpDownLatency.Visible = false;
			this.checkBoxLatency.Visible = false;
			this.checkBoxNotEmbedded.Visible = false;
			this.labelNetworkSharedFolder.Visible = false;
			this.textBoxNetworkSharedFolder.Visible = false;
			this.buttonNetworkSharedFolder.Visible = false;

			// Cuts the control off just above the subfolder checkbox. For example, a Top of 60
			// gives a Height of 59, leaving only the folder row visible.
			this.Height = this.checkBoxIncludeSubFolder.Top - 1;
		}

		private static void MoveUpControl(Control control, int dy)
		{
			// Shifts the control vertically by dy and leaves X unchanged. For example, Y 100 with
			// dy 30 gives Y 70.
			control.Location = new System.Drawing.Point(control.Location.X, control.Location.Y - dy);
		}

		#endregion

		#region Events

		/// <summary>
		/// Open the folder browser dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSelectFolder_Click(object sender, EventArgs e)
		{
			try
			{
				FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

				// The dialog only starts at the typed folder if that folder exists; otherwise it
				// uses its own default start.
				if (Directory.Exists(this.textBoxFolder.Text))
				{
					folderBrowserDialog.SelectedPath = this.textBoxFolder.Text;
				}

				DialogResult result = folderBrowserDialog.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					this.textBoxFolder.Text = folderBrowserDialog.SelectedPath;
				}
			 }
			catch (Exception exp)
			{
				// Errors are shown in a message box titled with the control's Text and are not
				// rethrown.
				MessageBox.Show(exp.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// rearrange active/inactive control elements
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbOneDatapool_CheckedChanged(object sender, EventArgs e)
		{
			// The signal file name and the delete option only apply when all files in the folder
			// form one job.
			this.labelSignalFileName.Enabled = this.checkBoxOneJobForAllFilesInFolder.Checked;
			this.textBoxSignalFileName.Enabled = this.checkBoxOneJobForAllFilesInFolder.Checked;
			this.checkBoxDeleteFolder.Enabled = this.checkBoxOneJobForAllFilesInFolder.Checked;
		}

		/// <summary>
		/// rearrange active/inactive control elements
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbSubDirectories_CheckedChanged(object sender, EventArgs e)
		{
			// The one-job option requires subfolders. Unchecking subfolders also unchecks one-job,
			// whose handler then disables the signal name and delete controls.
			this.checkBoxOneJobForAllFilesInFolder.Enabled = this.checkBoxIncludeSubFolder.Checked;
			if (!this.checkBoxOneJobForAllFilesInFolder.Enabled)
				this.checkBoxOneJobForAllFilesInFolder.Checked = false;
		}

		/// <summary>
		/// Rearrange active/inactive control elements
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbNotEmbedded_CheckedChanged(object sender, EventArgs e)
		{
			this.labelNetworkSharedFolder.Enabled = this.checkBoxNotEmbedded.Checked;
			this.textBoxNetworkSharedFolder.Enabled = this.checkBoxNotEmbedded.Checked;
			// Clearing the path while unchecked makes the getter return an empty working
			// directory.
			this.textBoxNetworkSharedFolder.Text = this.checkBoxNotEmbedded.Checked ? this.textBoxNetworkSharedFolder.Text : "";
			this.buttonNetworkSharedFolder.Enabled = this.checkBoxNotEmbedded.Checked;
		}

		private void checkBoxLatency_CheckedChanged(object sender, EventArgs e)
		{
			this.labelLatency.Enabled = this.checkBoxLatency.Checked;
			this.numericUpDownLatency.Enabled = this.checkBoxLatency.Checked;
			if (!this.checkBoxLatency.Checked)
			{
				// Zero is the value the getter writes when latency is off.
				this.numericUpDownLatency.Value = 0;
			}
			else
			{
				if (this.numericUpDownLatency.Value == 0)
				{
					// Turning latency on from 0 starts at a default of 20 seconds.
					this.numericUpDownLatency.Value = 20;
				}
			}
		}

		/// <summary>
		/// Open the folder browser dialog for external stored images
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonNetworkSharedFolder_Click(object sender, EventArgs e)
		{
			try
			{
				FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

				// Works like the main folder browser, but for the external image directory.
				if (Directory.Exists(this.textBoxNetworkSharedFolder.Text))
				{
					folderBrowserDialog.SelectedPath = this.textBoxNetworkSharedFolder.Text;
				}

				DialogResult result = folderBrowserDialog.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					this.textBoxNetworkSharedFolder.Text = folderBrowserDialog.SelectedPath;
				}
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on explicit disposal, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileSystemConfigurationControl));
			this.labelFolder = new System.Windows.Forms.Label();
			this.textBoxFolder = new System.Windows.Forms.TextBox();
			this.buttonSelectFolder = new System.Windows.Forms.Button();
			this.labelInputFileFilter = new System.Windows.Forms.Label();
			this.checkBoxIncludeSubFolder = new System.Windows.Forms.CheckBox();
			this.textBoxInputFileFilter = new System.Windows.Forms.TextBox();
			this.checkBoxOneJobForAllFilesInFolder = new System.Windows.Forms.CheckBox();
			this.textBoxSignalFileName = new System.Windows.Forms.TextBox();
			this.labelSignalFileName = new System.Windows.Forms.Label();
			this.checkBoxDeleteFolder = new System.Windows.Forms.CheckBox();
			this.checkBoxNotEmbedded = new System.Windows.Forms.CheckBox();
			this.textBoxNetworkSharedFolder = new System.Windows.Forms.TextBox();
			this.labelNetworkSharedFolder = new System.Windows.Forms.Label();
			this.labelLatency = new System.Windows.Forms.Label();
			this.checkBoxLatency = new System.Windows.Forms.CheckBox();
			this.numericUpDownLatency = new System.Windows.Forms.NumericUpDown();
			this.buttonNetworkSharedFolder = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLatency)).BeginInit();
			this.SuspendLayout();
			// 
			// labelFolder
			// 
			resources.ApplyResources(this.labelFolder, "labelFolder");
			this.labelFolder.Name = "labelFolder";
			// 
			// textBoxFolder
			// 
			resources.ApplyResources(this.textBoxFolder, "textBoxFolder");
			this.textBoxFolder.Name = "textBoxFolder";
			// 
			// buttonSelectFolder
			// 
			resources.ApplyResources(this.buttonSelectFolder, "buttonSelectFolder");
			this.buttonSelectFolder.Name = "buttonSelectFolder";
			this.buttonSelectFolder.UseVisualStyleBackColor = true;
			this.buttonSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
			// 
			// labelInputFileFilter
			// 
			resources.ApplyResources(this.labelInputFileFilter, "labelInputFileFilter");
			this.labelInputFileFilter.Name = "labelInputFileFilter";
			// 
			// checkBoxIncludeSubFolder
			// 
			resources.ApplyResources(this.checkBoxIncludeSubFolder, "checkBoxIncludeSubFolder");
			this.checkBoxIncludeSubFolder.Name = "checkBoxIncludeSubFolder";
			this.checkBoxIncludeSubFolder.UseVisualStyleBackColor = true;
			this.checkBoxIncludeSubFolder.CheckedChanged += new System.EventHandler(this.cbSubDirectories_CheckedChanged);
			// 
			// textBoxInputFileFilter
			// 
			resources.ApplyResources(this.textBoxInputFileFilter, "textBoxInputFileFilter");
			this.textBoxInputFileFilter.Name = "textBoxInputFileFilter";
			// 
			// checkBoxOneJobForAllFilesInFolder
			// 
			resources.ApplyResources(this.checkBoxOneJobForAllFilesInFolder, "checkBoxOneJobForAllFilesInFolder");
			this.checkBoxOneJobForAllFilesInFolder.Name = "checkBoxOneJobForAllFilesInFolder";
			this.checkBoxOneJobForAllFilesInFolder.UseVisualStyleBackColor = true;
			this.checkBoxOneJobForAllFilesInFolder.CheckedChanged += new System.EventHandler(this.cbOneDatapool_CheckedChanged);
			// 
			// textBoxSignalFileName
			// 
			resources.ApplyResources(this.textBoxSignalFileName, "textBoxSignalFileName");
			this.textBoxSignalFileName.Name = "textBoxSignalFileName";
			// 
			// labelSignalFileName
			// 
			resources.ApplyResources(this.labelSignalFileName, "labelSignalFileName");
			this.labelSignalFileName.Name = "labelSignalFileName";
			// 
			// checkBoxDeleteFolder
			// 
			resources.ApplyResources(this.checkBoxDeleteFolder, "checkBoxDeleteFolder");
			this.checkBoxDeleteFolder.Name = "checkBoxDeleteFolder";
			this.checkBoxDeleteFolder.UseVisualStyleBackColor = true;
			// 
			// checkBoxNotEmbedded
			// 
			resources.ApplyResources(this.checkBoxNotEmbedded, "checkBoxNotEmbedded");
			this.checkBoxNotEmbedded.Name = "checkBoxNotEmbedded";
			this.checkBoxNotEmbedded.UseVisualStyleBackColor = true;
			this.checkBoxNotEmbedded.CheckedChanged += new System.EventHandler(this.cbNotEmbedded_CheckedChanged);
			// 
			// textBoxNetworkSharedFolder
			// 
			resources.ApplyResources(this.textBoxNetworkSharedFolder, "textBoxNetworkSharedFolder");
			this.textBoxNetworkSharedFolder.Name = "textBoxNetworkSharedFolder";
			// 
			// labelNetworkSharedFolder
			// 
			resources.ApplyResources(this.labelNetworkSharedFolder, "labelNetworkSharedFolder");
			this.labelNetworkSharedFolder.Name = "labelNetworkSharedFolder";
			// 
			// labelLatency
			// 
			resources.ApplyResources(this.labelLatency, "labelLatency");
			this.labelLatency.Name = "labelLatency";
			// 
			// checkBoxLatency
			// 
			resources.ApplyResources(this.checkBoxLatency, "checkBoxLatency");
			this.checkBoxLatency.Name = "checkBoxLatency";
			this.checkBoxLatency.UseVisualStyleBackColor = true;
			this.checkBoxLatency.CheckedChanged += new System.EventHandler(this.checkBoxLatency_CheckedChanged);
			// 
			// numericUpDownLatency
			// 
			resources.ApplyResources(this.numericUpDownLatency, "numericUpDownLatency");
			this.numericUpDownLatency.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDownLatency.Name = "numericUpDownLatency";
			this.numericUpDownLatency.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
			// 
			// buttonNetworkSharedFolder
			// 
			resources.ApplyResources(this.buttonNetworkSharedFolder, "buttonNetworkSharedFolder");
			this.buttonNetworkSharedFolder.Name = "buttonNetworkSharedFolder";
			this.buttonNetworkSharedFolder.UseVisualStyleBackColor = true;
			this.buttonNetworkSharedFolder.Click += new System.EventHandler(this.buttonNetworkSharedFolder_Click);
			// 
			// FileSystemConfigurationControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonNetworkSharedFolder);
			this.Controls.Add(this.numericUpDownLatency);
			this.Controls.Add(this.labelLatency);
			this.Controls.Add(this.checkBoxLatency);
			this.Controls.Add(this.labelNetworkSharedFolder);
			this.Controls.Add(this.textBoxNetworkSharedFolder);
			this.Controls.Add(this.checkBoxNotEmbedded);
			this.Controls.Add(this.checkBoxDeleteFolder);
			this.Controls.Add(this.textBoxSignalFileName);
			this.Controls.Add(this.checkBoxOneJobForAllFilesInFolder);
			this.Controls.Add(this.textBoxInputFileFilter);
			this.Controls.Add(this.checkBoxIncludeSubFolder);
			this.Controls.Add(this.labelInputFileFilter);
			this.Controls.Add(this.buttonSelectFolder);
			this.Controls.Add(this.textBoxFolder);
			this.Controls.Add(this.labelFolder);
			this.Controls.Add(this.labelSignalFileName);
			this.Name = "FileSystemConfigurationControl";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLatency)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
