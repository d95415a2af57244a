/*
 * Non-interactive file services that locate sample or test data folders by walking up from the
 * application base directory. GetOpen returns null for a null type and otherwise dispatches on
 * IsDirectory. The directory search first looks in each ancestor for a single Test.Data folder
 * holding the target. If that fails, it repeats the walk looking for an rda1 folder that contains
 * Test.Data. The two sample services differ only in the subfolder name appended under SampleData.
 */
using System;
using System.IO;

namespace Lorvidex.Services
{
    public abstract partial class SampleDataFileService : IFileService
    {
        /// <summary>
        /// Last path segment appended under SampleData, such as Batch or SingleDocuments.
        /// </summary>
        private readonly string subDirectory;

        public SampleDataFileService(string subDirectory)
        {
            this.subDirectory = subDirectory;
        }

        public bool IsInteractive
        {
            get { return false; }
        }

        public string GetOpen(IFileType fileType)
        {
            if (fileType == null)
                return null;

            if (fileType.IsDirectory)
                return GetOpenDirectory(fileType);
            else
                return GetOpenFile(fileType);
        }

        protected string GetOpenDirectory(IFileType fileType)
        {
            DirectoryInfo directory;
            string[] searchResults;

            // The walk runs from the base directory up to the root; Parent is null at the root,
            // which ends the loop.
            directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null)
            {
                // Only an exact single match counts; without a Test.Data folder at this level the
                // search moves one level up.
                searchResults = Directory.GetDirectories(directory.FullName, "Test.Data");
                if (searchResults.Length == 1)
                {
                    // For example, base C:\app\bin and an existing
                    // C:\app\Test.Data\SampleData\Batch give that path once the walk reaches
                    // C:\app.
                    string path = Path.Combine(searchResults[0], "SampleData");
                    path = Path.Combine(path, subDirectory);
                    if (Directory.Exists(path))
                        return path;
                }
                directory = directory.Parent;
            }
            // The second pass restarts at the base directory and looks for an rda1 folder whose
            // Test.Data/SampleData holds the subfolder.
            directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null)
            {
                searchResults = Directory.GetDirectories(directory.FullName, "rda1");
                if (searchResults.Length == 1)
                {
                    string path = Path.Combine(searchResults[0], "Test.Data/SampleData");
                    path = Path.Combine(path, subDirectory);
                    if (Directory.Exists(path))
                        return path;
                }
                directory = directory.Parent;
            }
            // Null when neither walk finds an existing folder.
            return null;
        }
    }

    public class SampleBatchDataFileService : SampleDataFileService
    {
        public SampleBatchDataFileService() : base("Batch")
        {

        }
    }

    public class SampleSingleDataFileService : SampleDataFileService
    {
        public SampleSingleDataFileService() : base("SingleDocuments")
        {

        }
    }

    public partial class TestDataFileService : IFileService
    {
        public bool IsInteractive
        {
            get { return false; }
        }

        public string GetOpen(IFileType fileType)
        {
            if (fileType == null)
                return null;

            if (fileType.IsDirectory)
                return GetOpenDirectory(fileType);
            else
                return GetOpenFile(fileType);
        }

        protected string GetOpenDirectory(IFileType fileType)
        {
            DirectoryInfo directory;
            string[] searchResults;

            directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null)
            {
                searchResults = Directory.GetDirectories(directory.FullName, "Test.Data");
                if (searchResults.Length == 1)
                {
                    // Same two-pass walk as the sample services, but the target is
                    // Test.Data/ImagesWithSchema with no further subfolder.
                    string path = Path.Combine(searchResults[0], "ImagesWithSchema");
                    if (Directory.Exists(path))
                        return path;
                }
                directory = directory.Parent;
            }
            directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null)
            {
                searchResults = Directory.GetDirectories(directory.FullName, "rda1");
                if (searchResults.Length == 1)
                {
                    string path = Path.Combine(searchResults[0], "Test.Data/ImagesWithSchema");
                    if (Directory.Exists(path))
                        return path;
                }
                directory = directory.Parent;
            }
            return null;
        }
    }
}
