/*
 * Adds Export and Import commands to the workbench File menu and toolbar, and routes them to
 * StartExport and StartImport. Export saves the current sitemap project of the visual designer
 * plugin and zips its base folder to a file the user picks. Import unzips a chosen archive into a
 * chosen folder and opens the sitemap found there. Each run raises start and finish events so
 * other modules can take part, and failures are traced and shown in a message box. The last export
 * and import folders live in a settings object that the constructor loads and the finalizer writes
 * back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Design;


namespace DrabeTix.Runtime.Deployment 
{
  public class DeployPlugin : IWorkbenchExtension
  {
    /// <summary>
    /// One tracer shared by all instances; the messages it writes come from localized resource
    /// keys.
    /// </summary>
    private static readonly ITrace trace = TraceManager.GetTracer(typeof (DeployPlugin));

    #region Events

    /// <summary>
    /// Each event is also published under the topic in its attribute; DeployEventArgs carry the
    /// project or destination folder and, for the finish events, a success flag.
    /// </summary>
    [EventPublication("topic://Deploy.ExportStart")]
    public event EventHandler<DeployEventArgs> ExportStart;

    [EventPublication("topic://Deploy.ExportFinished")]
    public event EventHandler<DeployEventArgs> ExportFinished;

    [EventPublication("topic://Deploy.ImportStart")]
    public event EventHandler<DeployEventArgs> ImportStart;

    [EventPublication("topic://Deploy.ImportFinished")]
    public event EventHandler<DeployEventArgs> ImportFinished;

    [EventPublication("topic://Deploy.UnzippingFinishedEvent")]
    public event EventHandler<DeployEventArgs> UnzippingFinished;

    /// <summary>
    /// Each On method invokes the handler only when a subscriber is attached, so raising with no
    /// listeners does nothing.
    /// </summary>
    public virtual void OnExportStart(DeployEventArgs e)
    {
      if(ExportStart != null)
        ExportStart(this, e);
    }

    public virtual void OnImportStart(DeployEventArgs e)
    {
      if(ImportStart != null)
        ImportStart(this, e);
    }

    public virtual void OnExportFinished(DeployEventArgs e)
    {
      if(ExportFinished != null)
        ExportFinished(this, e);
    }

    public virtual void OnImportFinished(DeployEventArgs e)
    {
      if(ImportFinished != null)
        ImportFinished(this, e);
    }

    public virtual void OnUnzippingFinished(DeployEventArgs e)
    {
      if(UnzippingFinished != null)
        UnzippingFinished(this, e);
    }

    #endregion

    /// <summary>
    /// Starts with the DeployPluginSettings defaults and is then overwritten from the local user
    /// configuration in the constructor.
    /// </summary>
    private DeployPluginSettings settings = new DeployPluginSettings();
    /// <summary>
    /// Set in StartUp; StartExport and StartImport dereference it, so they must not run before
    /// StartUp.
    /// </summary>
    private VisualDesignerPlugin vd;

    /// <summary>
    /// Registering with the command broker lets it find the CommandHandler methods below; the
    /// settings are then filled from the local user configuration under the full type name, the
    /// same key the finalizer writes to.
    /// </summary>
    public DeployPlugin()
    {
      CommandBroker.Instance.RegisterHandler(this);
      XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();
      configurator.Configure(settings, GetType().ToString());
    }

    /// <summary>
    /// Writes the remembered folders back under the key used for loading, so they carry over to the
    /// next session.
    /// </summary>
    ~DeployPlugin()
    {
      XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();
      configurator.Serialize(settings, GetType().ToString());
    }

    #region Command Handling

    /// <summary>
    /// Both command handlers ignore the routed arguments and pass null as the event args.
    /// </summary>
    [CommandHandler("Export", CommandHandlerType.Presenter)]
      protected void OnCommandExport(object sender, CommandRoutedEventArgs args)
    {
      StartExport(sender, null);
    }

    [CommandHandler("Import", CommandHandlerType.Presenter)]
      protected void OnCommandImport(object sender, CommandRoutedEventArgs args)
    {
      StartImport(sender, null);
    }

    #endregion

    
    #region Command Update

    /// <summary>
    /// Keeps the Import command enabled at all times and marks the update as handled.
    /// </summary>
    [CommandUIHandler("Import", CommandHandlerType.Presenter)]
      protected void OnCommandImportUIHandler(object sender, CommandUIEventArgs args)
    {
      args.Handled = true;
      args.Enabled = true;
    }

    #endregion


    #region IWorkbenchExtension Implementation

    public void StartUp(DrabeTix.Ide.Plugins.Workbench.IWorkbench workbench)
    {
      // Get required Plugins
      vd = (VisualDesignerPlugin)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
    }

    /// <summary>
    /// Each command has one CommandItem, shared by the File menu and the Standard toolbar, so both
    /// show the same text, tooltip and image; the images load as embedded resources next to the
    /// DeployPlugin type.
    /// </summary>
    public void InitializeLayout(DrabeTix.Ide.Plugins.Workbench.IWorkbench workbench)
    {
      // Menu Items
      // Export
      CommandItem expMenuItem = new CommandItem("E&xport...", "Export", null);
      expMenuItem.Tooltip = "Export project";
      expMenuItem.Image = new Bitmap(typeof(DeployPlugin), "export16.png");

      // Import
      CommandItem impMenuItem = new CommandItem("&Import...", "Import", null);
      impMenuItem.Image = new Bitmap(typeof(DeployPlugin), "import16.png");
      impMenuItem.Tooltip = "Import project";

      workbench.AddMenuItem("File|&File", expMenuItem);
      workbench.AddMenuItem("File|&File", impMenuItem);

      // Toolbar Icons
      workbench.AddToolbarItem("Standard", expMenuItem);
      workbench.AddToolbarItem("Standard", impMenuItem);
    }

    public void StartUpComplete(DrabeTix.Ide.Plugins.Workbench.IWorkbench workbench)
    {
    }

    public void InitializeLayoutComplete()
    {
    }
    #endregion

    #region Deploy Methods

    /// <summary>
    /// Returns false when the file's directory equals the folder or contains the folder's path as
    /// text, and true otherwise; relative paths are made absolute first. Example: folder C:\proj
    /// with file C:\proj\sub\a.zip gives directory C:\proj\sub, which contains C:\proj, so false;
    /// file C:\out\a.zip gives C:\out, so true.
    /// </summary>
    private bool CheckDeployFileIsOutsiteOfFolder(string deployFile, string folder)
    {
      string localPath = deployFile;
      string localFolder = folder;

      if (!Path.IsPathRooted(localPath))
      {
        localPath = Path.GetFullPath(localPath);
      }

      if (!Path.IsPathRooted(localFolder))
      {
        localFolder = Path.GetFullPath(localFolder);
      }

      string filePartialDirectory = Path.GetDirectoryName(localPath);
      if (filePartialDirectory == localFolder)
      {
        // File is in the rootfolder of folder
        return false;
      }

      if (filePartialDirectory.Replace(localFolder, "").Length != filePartialDirectory.Length)
      {
        // File is in subfolder folder
        return false;
      }

      // Folder and file are independent
      return true;
    }

    /// <summary>
    /// With no open sitemap project the export ends silently; otherwise the project is saved first,
    /// so the archive holds its current state.
    /// </summary>
    protected void StartExport(object sender, CommandItemEventArgs e)
    {
      Zipper zipper = new Zipper();
      if (vd.CurrentSitemapProject == null)
        return;
      vd.CurrentSitemapProject.Save();

      string sitemap = vd.CurrentSitemapProject.Sitemap.BasePath;
      FileInfo sitemapFileInfo = new FileInfo(vd.CurrentSitemapProject.Sitemap.Name);
      // The default archive name is the sitemap name with its extension swapped: Shop.sitemap has
      // the extension .sitemap, 8 characters long, which leaves Shop and gives Shop.zip.
      string nameZipDefault = vd.CurrentSitemapProject.Sitemap.Name.Substring(0, vd.CurrentSitemapProject.Sitemap.Name.Length - sitemapFileInfo.Extension.Length) + ".zip";
      string destFilename;

      SaveFileDialog dlg = new SaveFileDialog();
      dlg.InitialDirectory = settings.ExportFolder;
      dlg.FileName = nameZipDefault;
      dlg.Filter = Resources.GetString("saveDialogFilter");
		
      dlg.FilterIndex = 1 ;
      dlg.RestoreDirectory = true ;
      dlg.Title = Resources.GetString("saveDialogTitle");

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        destFilename = dlg.FileName;
        // The chosen folder is remembered before the location check, so it is kept even when the
        // export is then refused.
        settings.ExportFolder = Path.GetDirectoryName(destFilename);

        // Check if deploy destination is deefined inside project folder
        if (!CheckDeployFileIsOutsiteOfFolder(destFilename, sitemap))
        {
          // Reached when the target lies in the project folder or below it; nothing is zipped and
          // no events are raised.
          MessageBox.Show("Cannot export in the source directory.");
          return;
        }
        
        trace.WriteInfo(Resources.GetString("log.ExportStarted"));
        trace.WriteFine(Resources.GetString("log.WaitingForModules"));

        Form form = new Form();
        try
        {
          // ExportStart runs synchronously before zipping, so subscribers finish with the project
          // folder first; a DeployException thrown inside this try, for instance by a subscriber,
          // is reported as a module error.
          OnExportStart( new DeployEventArgs(sitemap) );
          trace.WriteFine(Resources.GetString("log.ModulesSuccessfully"));
          trace.WriteFine(Resources.GetString("log.Zipping"));

          form.Cursor = Cursors.WaitCursor;
          // This also writes a .zipprofile file into the project folder before zipping; see
          // Zipper.
          zipper.ZipDirectoryToDest(sitemap, destFilename);
          form.Cursor = Cursors.Default;
          
          trace.WriteFine(Resources.GetString("log.ZippingSuccessfully"));
          trace.WriteInfo(Resources.GetString("log.ExportSuccessfully"));

          // ExportFinished is raised once for each attempt that passes the location check: with
          // true here, or with false from whichever catch block handles the failure.
          OnExportFinished( new DeployEventArgs(sitemap, true) );
        }
        catch(DeployException ex)
        {
          form.Cursor = Cursors.Default;
          trace.WriteFine(ex);
					  
          MessageBox.Show(Resources.GetString("log.ModulesError"), "Export", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          OnExportFinished( new DeployEventArgs(sitemap, false) );
        }
        catch(ZipperException ex)
        {
          form.Cursor = Cursors.Default;
          trace.WriteError(ex);
					  
          MessageBox.Show(Resources.GetString("log.ZippingError"), "Export", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          OnExportFinished( new DeployEventArgs(sitemap, false) );
        }
        catch(Exception ex)
        {
          form.Cursor = Cursors.Default;
          trace.WriteError(ex);
					  
          MessageBox.Show(Resources.GetString("log.ExportError"), "Export", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          OnExportFinished( new DeployEventArgs(sitemap, false) );
        }
      }
    }

    /// <summary>
    /// Public entry point that runs the same flow as the Import command, with no sender.
    /// </summary>
    public void Import()
    {
      StartImport(null, null);
    }

    protected void StartImport(object sender, CommandItemEventArgs e)
    {
      Zipper zipper = new Zipper();

      OpenFileDialog dlg = new OpenFileDialog();
      dlg.InitialDirectory = settings.ImportFolder;
      dlg.Filter = Resources.GetString("saveDialogFilter");
		
      dlg.FilterIndex = 1 ;
      dlg.RestoreDirectory = true ;
      dlg.Title = Resources.GetString("openDialogTitle");

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        var srcFilename = dlg.FileName;
        // Remembered before the destination is chosen, so it is kept even if the folder dialog is
        // cancelled.
        settings.ImportFolder = Path.GetDirectoryName(srcFilename);

        FolderBrowserDialog dlgTarget = new FolderBrowserDialog();
        dlgTarget.Description = "Please select a destination folder.";
        if (dlgTarget.ShowDialog() == DialogResult.OK)
        {
          var destDirectory = dlgTarget.SelectedPath;
          // If the chosen folder cannot be created, the import goes on into a tmpImport folder
          // under the application's per-user data path instead of stopping.
          try
          {
            if (!Directory.Exists(destDirectory))
            {
              Directory.CreateDirectory(destDirectory);
            }
          }
          catch (Exception ex)
          {
            trace.WriteWarning(ex);
            destDirectory = Path.Combine(Application.UserAppDataPath, "tmpImport");
          }

          trace.WriteInfo(Resources.GetString("log.ImportStarted") + " destination '" + destDirectory + "'.");
          trace.WriteFine(Resources.GetString("log.WaitingForModules"));

          Form form = new Form();
          try
          {
            // ImportStart is raised with the destination before anything is unzipped.
            OnImportStart( new DeployEventArgs(destDirectory) );
            trace.WriteFine(Resources.GetString("log.ModulesSuccessfully"));

            // Unzip project
            trace.WriteFine(Resources.GetString("log.Unzipping"));
            form.Cursor = Cursors.WaitCursor;
            // Any extraction failure arrives here as ZipperException, because UnzipToDirectory
            // wraps every exception it catches.
            zipper.UnzipToDirectory(srcFilename, destDirectory);
            form.Cursor = Cursors.Default;
            trace.WriteFine(Resources.GetString("log.UnzippingSuccessfully"));

            // UnzippingFinished fires once per attempt: with true here after a successful extract,
            // or with false in the ZipperException handler.
            OnUnzippingFinished( new DeployEventArgs(destDirectory, true) );

            // Search for sitemap
            String[] sitemaps = Directory.GetFiles(destDirectory, "*.sitemap");
            // Only the top level of the destination is searched: one sitemap is opened directly,
            // several make the user pick one, and none only shows a warning.
            if ( sitemaps.Length == 1 )
            {
              vd.OpenSitemapProject(sitemaps[0]);
            }
            else
            {
              if ( sitemaps.Length > 1 )
              {
                MessageBox.Show("There are more than one sitemap file in your project.\nPlease select the sitemap you want to use.", "Deploy", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                OpenFileDialog sitemapDialog = new OpenFileDialog();
                sitemapDialog.RestoreDirectory = true ;
                sitemapDialog.Filter = "Sitemap files (*.sitemap)|*.sitemap";
                sitemapDialog.Title = "Please select a sitemap";
                sitemapDialog.Multiselect = false;
                sitemapDialog.InitialDirectory = destDirectory;
                // Cancelling this dialog leaves no project open, but the import still counts as
                // finished.
                if( sitemapDialog.ShowDialog() == DialogResult.OK )
                {
                  vd.OpenSitemapProject(sitemapDialog.FileName);
                }
              }
              else
              {
                MessageBox.Show("No Sitemapfile found. Please open the sitemap manually.", "Deploy", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
            }

            // Reached in all three sitemap cases; neither catch block raises ImportFinished.
            OnImportFinished( new DeployEventArgs(destDirectory, true) );
            trace.WriteInfo(Resources.GetString("log.ImportSuccessfully"));
          }
          catch(ZipperException ex)
          {
            form.Cursor = Cursors.Default;
            trace.WriteError(ex);
            MessageBox.Show(Resources.GetString("log.UnzippingError"), "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            OnUnzippingFinished( new DeployEventArgs(destDirectory, false) );
          }
          catch(Exception ex)
          {
            // Any other failure, including one from opening the sitemap, is traced and shown
            // without raising a finish event.
            form.Cursor = Cursors.Default;
            trace.WriteError(ex);
            MessageBox.Show(Resources.GetString("log.ImportError"), "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
      }
    }
    #endregion
  }
}
