/*
 * Shows a modal window where the user picks one path per requested file type and returns them
 * through Paths. The constructor wraps every IFileType in a FileTypeWrapper held by a
 * FileTypeList, and that list becomes the DataContext. Each wrapper starts from its type's
 * PreviousValue, and its browse command asks the file service for a new path. Every Path change
 * makes the list check again that each path is non-empty and exists as a file or directory,
 * raising IsValid changes for binding. Committing copies the paths into Paths and saves each one
 * as the type's PreviousValue; cancelling leaves Paths null.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Windows.Markup;

namespace Lorvidex.Services
{
    /// <summary>
    /// Interaction logic for SelectFilesDialog.xaml
    /// </summary>
    public partial class SelectFilesDialog : Window
    {
        private FileTypeList fileTypeList;
        private IFileService fileService;

        #region .ctor

        public SelectFilesDialog(IFileType[] fileTypes, IFileService fileService)
        {
            InitializeComponent();
            this.fileService = fileService;

            // The list is built and validated before it becomes the DataContext, so bindings see
            // the wrappers and the initial IsValid together.
            fileTypeList = new FileTypeList(fileTypes, fileService);
            this.DataContext = fileTypeList;
        }

        public string[] Paths { get; private set; }

        #endregion

        /// <summary>
        /// Paths come out in the order of the array passed to the constructor, because the list
        /// adds its wrappers in that order and nothing reorders them.
        /// </summary>
        string[] GetPaths()
        {
            string[] paths = new string[fileTypeList.FileTypes.Count];

            for (int i = 0; i < fileTypeList.FileTypes.Count; i++)
            {
                paths[i] = fileTypeList.FileTypes[i].Path;
            }

            return paths;
        }

        #region Event handler

        public void OnCommitFiles(object sender, RoutedEventArgs e)
        {
            Paths = GetPaths();

            foreach (var p in fileTypeList.FileTypes)
            {
                // Saving the chosen path as PreviousValue lets the next wrapper built for this
                // type start from this choice.
                p.FileType.PreviousValue = p.Path;
            }

            Close();
        }

        public void OnCancel(object sender, RoutedEventArgs e)
        {
            // A null Paths is how a caller tells a cancel apart from a commit.
            Paths = null;
            Close();
        }

        #endregion

        #region FileTypeWrapper

        private class FileTypeWrapper : INotifyPropertyChanged
        {
            private readonly FileTypeList parentList;
            private string path;
            private IFileService fileService;

            #region Commands

            public DelegateCommand<object> BrowseCommand { get; private set; }

            #endregion

            public FileTypeWrapper(IFileType fileType, FileTypeList parentList, IFileService fileService)
            {
                this.fileService = fileService;

                FileType = fileType;
                this.parentList = parentList;
                // Seeding the private field skips the Path setter, so no notification or
                // validation runs for each wrapper; FileTypeList runs Validate once after adding
                // them all.
                path = FileType.PreviousValue;

                this.BrowseCommand = new DelegateCommand<object>(delegate(object d)
                {
                    string newPath = this.fileService.GetOpen(FileType);

                    // A null or empty result from the file service keeps the current path
                    // unchanged.
                    if (!string.IsNullOrEmpty(newPath))
                    {
                        this.Path = newPath;
                    }
                },
                delegate(object d)
                {
                    // The browse command can always execute.
                    return true;
                });
            }

            public IFileType FileType { get; private set; }

            public string Path
            {
                get
                {
                    return path;
                }

                set
                {
                    path = value;
                    UpdateProperty("Path");
                    // The whole list is checked again on each change, whether the change comes
                    // from the browse command or from a binding, so IsValid tracks every edit.
                    parentList.Validate();
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            void UpdateProperty(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        #endregion

        #region FileTypeList

        private class FileTypeList : INotifyPropertyChanged
        {
            /// <summary>
            /// Starting at false means the constructor's Validate raises an IsValid change only
            /// when every initial path is already valid.
            /// </summary>
            private bool isValid = false;
            private readonly IFileService fileService;

            public ObservableCollection<FileTypeWrapper> FileTypes { get; private set; }

            public FileTypeList(IFileType[] fileTypes, IFileService fileService)
            {
                this.fileService = fileService;

                FileTypes = new ObservableCollection<FileTypeWrapper>();

                foreach (FileType fileType in fileTypes)
                {
                    FileTypes.Add(new FileTypeWrapper(fileType, this, fileService));
                }

                Validate();
            }

            public bool IsValid
            {
                get
                {
                    return isValid;
                }
            }

            public void Validate()
            {
                bool valid = true;

                foreach (var fileType in FileTypes)
                {
                    // The scan stops at the first wrapper whose path is missing or does not exist,
                    // so an empty list counts as valid.
                    if (fileType.Path == null || fileType.Path == string.Empty || !Exists(fileType))
                    {
                        valid = false;
                        break;
                    }
                }

                // A notification is raised only when validity flips, so edits that keep the same
                // result raise nothing.
                if (valid != isValid)
                {
                    isValid = valid;
                    UpdateProperty("IsValid");
                }
            }

            protected bool Exists(FileTypeWrapper fileType)
            {
                // IsDirectory picks the check, so a directory-type path that points to a file
                // fails, and the reverse also fails.
                if (!fileType.FileType.IsDirectory)
                {
                    return File.Exists(fileType.Path);
                }
                else
                {
                    return Directory.Exists(fileType.Path);
                }
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            void UpdateProperty(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            #endregion
        }

        #endregion
    }

}
