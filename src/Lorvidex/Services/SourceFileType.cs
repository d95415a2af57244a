/*
 * Defines a source-directory file type with no file filter. Its initial directory and previous
 * value are both read from and written to the same application configuration key, at construction
 * and whenever either property changes.
 */
using Microsoft.Practices.Unity;

namespace Lorvidex.Services
{
    public class SourceFileType : FileType
    {
        public const string FileTypeName = "application/rda+source";

        public SourceFileType(IUnityContainer services)
            : base(services)
        {
            IsDirectory = true;
            FileFilter = null;
            Name = FileTypeName;
            Caption = "Source Directory";
            InitialDirectory = ApplicationConfiguration.GetValue<string>("SourceFileTypeInitialDirectory");
            PreviousValue = InitialDirectory;
        }

        #region Event handler

        protected override void OnInitialDirectoryChanged()
        {
            base.OnInitialDirectoryChanged();

            ApplicationConfiguration.SetValue("SourceFileTypeInitialDirectory", InitialDirectory);
        }

        protected override void OnPreviousValueChanged()
        {
            base.OnPreviousValueChanged();
            // Using the same key as InitialDirectory means the next instance starts from the last
            // value that was committed.
            ApplicationConfiguration.SetValue("SourceFileTypeInitialDirectory", PreviousValue);
        }

        #endregion
    }
}
