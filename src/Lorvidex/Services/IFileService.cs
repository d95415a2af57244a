/*
 * Contract for choosing files: GetOpen returns one path for one IFileType or an array for several
 * types, and GetSave returns one path. Each IFileType supplies a filter, name and caption, plus a
 * settable initial directory and previous value.
 */
using System.Windows;

namespace Lorvidex.Services
{
    public interface IFileService
    {
        bool IsInteractive { get; }


        string GetOpen(IFileType fileType);

        string[] GetOpen(IFileType[] fileTypes);

        string GetSave(IFileType fileType);
    }

    public interface IFileType
    {
        bool IsDirectory { get; }

        string FileFilter { get; }

        string Name { get; }

        string Caption { get; }

        string InitialDirectory { get; set; }

        string PreviousValue { get; set; }
    }
}
