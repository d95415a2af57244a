namespace ContSelfAdapt
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Exposes a folder as a project container; the folder is created if missing, even for input.
    /// </summary>
    public class ProjectFolderContainer : IProjectContainer, IDisposable
    {
        public string FolderPath;

        protected bool IsReadInput = true;

        protected Dictionary<string, Stream> OpenedStreams = new Dictionary<string, Stream>();

        public ProjectFolderContainer(string folder, bool asReadInput)
        {
            IsReadInput = asReadInput;
            FolderPath = folder;
            Directory.CreateDirectory(FolderPath);
        }

        public List<string> GetItemNames()
        {
            // Skips the folder path and its separator so names are relative, e.g. "C:\p" plus
            // "C:\p\a\b.xml" gives "a\b.xml".
            var fpLen = FolderPath.EndsWith("\\") ? FolderPath.Length : FolderPath.Length + 1;
            return
                Directory.GetFiles(FolderPath, "*.*", SearchOption.AllDirectories)
                    .Select(f => f.Substring(fpLen))
                    .ToList();
        }

        /// <summary>
        ///     Returns true, when a file with given filename (including directory parts) for a file exists in the container.
        ///     When the file is in an subdirectory of the container, the filename must also contains the relative path.
        /// </summary>
        /// <param name="name">name of the searched file</param>
        /// <returns>when file not exists or not relative to the containers location, false is returned</returns>
        public bool ContainsItemName(string name)
        {
            return Find(name) != null;
        }

        /// <summary>
        /// Tries the name as a path relative to the folder first, then searches all subfolders for
        /// a file of that name and takes the first hit, in no guaranteed order.
        /// </summary>
        public string Find(string name)
        {
            if (File.Exists(Path.Combine(FolderPath, name)))
            {
                return Path.Combine(FolderPath, name);
            }
            // A name whose subdirectory is not there yet names no file; the search would throw.
            if (!Directory.Exists(Path.GetDirectoryName(Path.Combine(FolderPath, name))))
            {
                return null;
            }
            var ss = Directory.GetFiles(FolderPath, name, SearchOption.AllDirectories);
            if (ss.Length == 0)
            {
                return null;
            }
            return ss[0];
        }

        public Stream GetItemStream(string name)
        {
            Stream fs = null;

            var p = Find(name);
            if (IsReadInput)
            {
                if (p != null)
                {
                    fs = File.Open(p, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
            }
            else
            {
                // For output an existing file is deleted first so CreateNew can open it, otherwise
                // CreateNew would fail on an existing file.
                if (p != null)
                {
                    if (File.Exists(p))
                    {
                        File.Delete(p);
                    }
                }
                else
                {
                    p = Path.Combine(FolderPath, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(p));
                }
                fs = File.Open(p, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
            }
            // remember open stream
            if (fs != null)
            {
                // Streams are tracked by name; opening the same name again replaces the entry, so
                // only the last stream is disposed here.
                OpenedStreams[name] = fs;
            }
            return fs;
        }

        public bool IsInputContainer()
        {
            return IsReadInput;
        }

        /// <summary>
        /// Closes every stream handed out; after this the container cannot track new streams.
        /// </summary>
        public void Dispose()
        {
            // close all opened strems - this must be done in connected container
            if (OpenedStreams != null)
            {
                foreach (var stream in OpenedStreams.Values)
                {
                    stream.Dispose();
                }
                OpenedStreams.Clear();
                OpenedStreams = null;
            }
        }
    }
}
