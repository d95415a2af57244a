using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.Unity;

namespace Lorvidex.Services
{
    /// <summary>
    /// DataPool FileType.
    /// </summary>
    public class DataPoolFileType : FileType
    {
        /// <summary>
        /// Designation used to identify objects of this type.
        /// </summary>
        public const string FileTypeName = "application/xml+datapool";

        /// <summary>
        /// Initializes new instances of <see cref="DataPoolFileType"/>.
        /// </summary>
        public DataPoolFileType(IUnityContainer services)
            : base(services)
        {
            // The stored directory and file come from configuration, and every later change is
            // written back by the overrides below.
            FileFilter = Data.Properties.Resources.AlraViaDataPoolFilesDataDataAllFiles;
            Name = FileTypeName;
            Caption = "DataPool";
            InitialDirectory = ApplicationConfiguration.GetValue<string>("DataPoolFileTypeInitialDirectory");
            PreviousValue = ApplicationConfiguration.GetValue<string>("DataPoolFileTypeValue");
        }

        /// <summary>
        /// Sets the initial directory.
        /// </summary>
        /// <value></value>
        protected override void OnInitialDirectoryChanged()
        {
            base.OnInitialDirectoryChanged();
            // Persists each change, including the load in the constructor, which writes the same
            // value back.
            ApplicationConfiguration.SetValue("DataPoolFileTypeInitialDirectory", this.InitialDirectory);
        }

        /// <summary>
        /// Sets the previous value.
        /// </summary>
        /// <value></value>
        protected override void OnPreviousValueChanged()
        {
            base.OnPreviousValueChanged();
            ApplicationConfiguration.SetValue("DataPoolFileTypeValue", this.PreviousValue);
        }
    }

    /// <summary>
    /// DataSchema FileType.
    /// </summary>
    public class DataSchemaFileType : FileType
    {
        /// <summary>
        /// Designation used to identify objects of this type.
        /// </summary>
        public const string FileTypeName = "application/xml+dataschema";

        /// <summary>
        /// Initializes new instances of <see cref="DataSchemaFileType"/>.
        /// </summary>
        public DataSchemaFileType(IUnityContainer services)
            : base(services)
        {
            // The keys differ from the DataPool type, so each type remembers its own location.
            FileFilter = Data.Properties.Resources.AlraViaDataSchemaFilesXsdXsdAllFiles;
            Name = FileTypeName;
            Caption = "DataSchema";
            InitialDirectory = ApplicationConfiguration.GetValue<string>("SchemaFileTypeInitialDirectory");
            PreviousValue = ApplicationConfiguration.GetValue<string>("SchemaFileTypeValue");
        }

        /// <summary>
        /// Sets the initial directory.
        /// </summary>
        /// <value></value>
        protected override void OnInitialDirectoryChanged()
        {
            base.OnInitialDirectoryChanged();
            ApplicationConfiguration.SetValue("SchemaFileTypeInitialDirectory", this.InitialDirectory);
        }

        /// <summary>
        /// Sets the previous value.
        /// </summary>
        /// <value></value>
        protected override void OnPreviousValueChanged()
        {
            base.OnPreviousValueChanged();
            ApplicationConfiguration.SetValue("SchemaFileTypeValue", this.PreviousValue);
        }
    }

    /// <summary>
    /// IFileService objects are used to return the name of a local file in a protocol independent way.
    /// </summary>
    public class FileDialogService : IFileService
    {
        /// <summary>
        /// Initializes new instances of <see cref="FileDialogService"/>.
        /// </summary>
        public FileDialogService()
        {
        }

        /// <summary>
        /// Returns false if interaction is intrinsically unavailable and services can specify no option.
        /// </summary>
        /// <value></value>
        public bool IsInteractive
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Raises a Windows Save File dialog.
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns>The name of a selected file for saving, or null if aborted.</returns>
        public string GetSave(IFileType fileType)
        {
            SaveFileDialog saveFileDialog;

            saveFileDialog = new SaveFileDialog();
            saveFileDialog.AutoUpgradeEnabled = true;
            saveFileDialog.Filter = fileType.FileFilter;
            // An empty directory leaves the dialog's own default location in place.
            if (!string.IsNullOrEmpty(fileType.InitialDirectory))
            {
                saveFileDialog.InitialDirectory = fileType.InitialDirectory;
            }
            // FilterIndex is 1-based in Windows Forms, so 0 is treated as the first filter.
            saveFileDialog.FilterIndex = 0;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Remembers the folder and file so the next dialog of this type starts there.
                fileType.InitialDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
                fileType.PreviousValue = saveFileDialog.FileName;
                return saveFileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// Raises a dialog to select a file for an Open operation.
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns>The name of a selected file for opening, or null if aborted.</returns>
        public string GetOpen(IFileType fileType)
        {
            // A null type gives null, the same result as a cancelled dialog.
            if (fileType == null)
                return null; // avoid NRE down below

            if (!fileType.IsDirectory)
                return GetOpenFile(fileType);
            return GetOpenDirectory(fileType);
        }

        /// <summary>
        /// Raises a dialog to select a file for an Open operation.
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns>The name of a selected file for opening, or null if aborted.</returns>
        protected string GetOpenFile(IFileType fileType)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.AutoUpgradeEnabled = true;
            openFileDialog.Filter = fileType.FileFilter;
            if (!string.IsNullOrEmpty(fileType.InitialDirectory))
            {
                openFileDialog.InitialDirectory = fileType.InitialDirectory;
            }
            openFileDialog.FilterIndex = 0;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                fileType.InitialDirectory = Path.GetDirectoryName(openFileDialog.FileName);
                fileType.PreviousValue = openFileDialog.FileName;
                return openFileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// Raises a dialog to select a file for an Open operation.
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns>The name of a selected file for opening, or null if aborted.</returns>
        protected string GetOpenDirectory(IFileType fileType)
        {
            FolderBrowserDialog flbd;

            flbd = new FolderBrowserDialog();
            // Unlike the file dialogs, a null or empty directory is assigned directly.
            flbd.SelectedPath = fileType.InitialDirectory;
            flbd.ShowNewFolderButton = false;
            if (flbd.ShowDialog() == DialogResult.OK)
            {
                fileType.InitialDirectory = flbd.SelectedPath;
                // Only the directory is remembered; PreviousValue stays unchanged for folder
                // types.
                return flbd.SelectedPath;
            }
            return null;
         }

        /// <summary>
        /// Raises a dialog to select files for an Open operation.
        /// </summary>
        /// <param name="fileTypes"></param>
        /// <returns>The names of the selected files for opening.</returns>
        public string[] GetOpen(IFileType[] fileTypes)
        {
            SelectFilesDialog filesDialog = new SelectFilesDialog(fileTypes, this);
            filesDialog.ShowDialog();
            // The paths are returned whatever the dialog result is.
            return filesDialog.Paths;
        }
    }

    /// <summary>
    /// FileType object, encapsulating some descriptive data for a file-filter.
    /// </summary>
    /// <remarks>
    /// The FileService relies on FileTypes for encapsulating infos about different kinds of local files,
    /// and for providing stored state information.
    /// </remarks>
    public class FileType : IFileType
    {
        #region Fields

        /// <summary>
        /// The initial directory to display.
        /// Storing the selected directory of previous dialogs for future usage.
        /// </summary>
        private string initialDirectory;

        /// <summary>
        /// The previous reference to a value connected with this file type family.
        /// </summary>
        private string previousValue;

        /// <summary>
        /// The unity container.
        /// </summary>
        private readonly IUnityContainer services;

        /// <summary>
        /// The application configuration
        /// </summary>
        private ApplicationConfiguration appConfig;

        #endregion

        #region Constructors

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public FileType(IUnityContainer services)
        {
            this.services = services;
        }

        /// <summary>
        /// Convenience constructor.
        /// </summary>
        public FileType(IUnityContainer services, string name, string filter, string initialDirectory, string caption)
        {
            this.services = services;
            Caption = caption;
            FileFilter = filter;
            Name = name;
            InitialDirectory = initialDirectory;
            // The standard constructor leaves IsDirectory at its default of false as well.
            IsDirectory = false;
        }

        #endregion

        #region IFileType Members
        /// <summary>
        /// Indicates, if represented "file" is a local folder.
        /// </summary>
        /// <value></value>
        public virtual bool IsDirectory { get; protected set; }

        /// <summary>
        /// Description of the file type.
        /// </summary>
        public virtual string Caption { get; protected set; }

        /// <summary>
        /// Contents of the FileObject to be used in dialogs. 
        /// </summary>
        public virtual string FileFilter { get; protected set; }

        /// <summary>
        /// Unique name for the file type.
        /// </summary>
        public virtual string Name { get; protected set; }

        /// <summary>
        /// Directory initially used to search for files of this type.
        /// Changed by most recent dialog run.
        /// </summary>
        public virtual string InitialDirectory
        {
            get { return initialDirectory; }
            set
            {
                // The hook runs on every assignment, even when the value is unchanged, so
                // subclasses persist each one.
                initialDirectory = value;
                OnInitialDirectoryChanged();
            }
        }

        /// <summary>
        /// Reference (Key, path, url or similar) to be used for file transfer.
        /// Changed by most recent dialog run.
        /// </summary>
        public virtual string PreviousValue
        {
            get { return previousValue; }
            set
            {
                previousValue = value;
                OnPreviousValueChanged();
            }
        }

        /// <summary>
        /// Called when the initial directory has changed.
        /// </summary>
        protected virtual void OnInitialDirectoryChanged()
        {

        }

        /// <summary>
        /// Called when the previous value has changed.
        /// </summary>
        protected virtual void OnPreviousValueChanged()
        {

        }

        protected ApplicationConfiguration ApplicationConfiguration
        {
            get
            {
                // Resolved lazily on first use, so a container without the configuration fails
                // only when it is accessed.
                if (appConfig == null)
                    appConfig = services.Resolve<ApplicationConfiguration>();
                return appConfig;
            }
        }
        #endregion
    }
}
