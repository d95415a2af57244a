namespace ContSelfAdapt
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    /// <summary>
    /// Exposes a ZIP archive as a project container, either read-only or create-only.
    /// </summary>
    public class ProjectZipContainer : IProjectContainer, IDisposable
    { 
        public CompressionLevel Compression;

        protected ZipArchive Zip;

        protected FileStream FS;

        protected bool IsInput = true;

        protected Dictionary<string, Stream> OpenedStreams = new Dictionary<string, Stream>();
        // wird NICHT disposed wenn von außen mit mit konstruktor ZipArchive übergeben wird
        private bool zaDisposable = true;
        /// <summary>
        /// The file stream is tracked so Dispose closes it after the archive.
        /// </summary>
        public ProjectZipContainer(string zipFile, bool asReadInput)
        {
            IsInput = asReadInput;
            if (asReadInput)
            {
                var fs = File.Open(zipFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                OpenedStreams.Add(zipFile, fs);
                Zip = new ZipArchive(fs, ZipArchiveMode.Read);
            }
            else
            {
                // The target folder is created first when the path names one; a bare file name
                // without a directory makes GetDirectoryName return empty, so nothing is created.
                var dir = Path.GetDirectoryName(zipFile);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                var fs = File.Open(zipFile, FileMode.Create, FileAccess.Write, FileShare.None);
                OpenedStreams.Add(zipFile, fs);
                Zip = new ZipArchive(fs, ZipArchiveMode.Create);
            }
        }

        public ProjectZipContainer(Stream strm, bool asReadInput)
        {
            IsInput = asReadInput;
            Zip = new ZipArchive(strm, asReadInput ? ZipArchiveMode.Read : ZipArchiveMode.Create);
        }

        /// <summary>
        /// An archive passed in belongs to the caller and is not disposed here.
        /// </summary>
        public ProjectZipContainer(ZipArchive za, bool asReadInput)
        {
            IsInput = asReadInput;
            Zip = za;
            zaDisposable = false;
        }

        public List<string> GetItemNames()
        {
            return Zip.Entries.Select(ze => ze.FullName).ToList();
        }

        /// <summary>
        ///     Returns true, when a file with given filename (including directory parts) for a file exists in the container.
        ///     The filename cmpared ignoring case, but the stream must be fetch explicit with GetItemStream(name)
        /// </summary>
        /// <param name="name">name of the searched file</param>
        /// <returns>when file not exists false is returned</returns>
        public bool ContainsItemName(string name)
        {
            return Find(name) != null;
        }

        /// <summary>
        ///     Liefert einen ZIP-Eintrag, dessen Dateiname mit dem angegebenen String (Case-Insensitive) übereinstimmt.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ZipArchiveEntry Find(string name)
        {
            ZipArchiveEntry[] entry = Zip.Entries.Where(
                ze => ze.FullName.Equals(name, StringComparison.OrdinalIgnoreCase)).ToArray();

            if (entry.Count() == 0)
            {
                entry = Zip.Entries.Where(ze => Path.GetFileName(ze.Name).Equals(name, StringComparison.OrdinalIgnoreCase))
                    .ToArray();
            }
            return entry.Count() != 0 ? entry.First() : null;
        }

        public Stream GetItemStream(ZipArchiveEntry ze)
        {
            var tmp = ze.Open();
            OpenedStreams[ze.Name] = tmp;
            return tmp;
        }

        /// <summary>
        /// Returns null on any failure, including a missing entry, rather than throwing.
        /// </summary>
        public Stream GetItemStream(string name)
        {
            try
            {
                Stream s = null;
                if (IsInput)
                {
                    var find = Find(name);
                    if (find == null)
                    {
                        throw new Exception("File not found: " + name);
                    }
                    s = find.Open();
                    OpenedStreams[name] = s;
                    return s;
                }
                // In create mode every call adds a new entry, so the same name twice produces
                // duplicate entries.
                s = Zip.CreateEntry(name, Compression).Open();
                OpenedStreams[name] = s;
                return s;
            }
            catch
            {
                return null;
            }
        }

        public bool IsInputContainer()
        {
            return IsInput;
        }

        /// <summary>
        /// The archive is disposed before the tracked streams so it can finish writing while the
        /// underlying file is still open.
        /// </summary>
        public void Dispose()
        {
            if (zaDisposable && Zip != null)
            {
                Zip.Dispose();
                Zip = null;
            }
            if (OpenedStreams != null)
            {
                foreach (var stream in OpenedStreams.Values)
                {
                    try
                    {
                        stream.Dispose();
                    }
                    catch
                    {
                        // If not all streams could be closed, this is no problem
                    }
                }
                OpenedStreams.Clear();
                OpenedStreams = null;
            }
        }
    }
}
