/*
 * Names and creates one batch directory under the configured root path, and builds numbered file
 * names inside it. ProvideNewBatchDirectory must run before BuildFileName. It resets the file
 * counter and names the directory from the local time to the second, plus a collision index one
 * above the highest index already present for that second. BuildFileName then numbers files from
 * 0000 upward, and DeleteBatchDirectory removes the files and the directory while ignoring every
 * error. Environment variables in the root path are expanded each time the path is used.
 */
namespace Nordaza.Scan.Extension.Capture
{
    using System;
    using systemIO = System.IO;

    /// <summary>
    /// Provide new batch directory for every document exported in shared files mode.
    /// </summary>
    internal class OccBatchName
    {
        OccPath m_Path;
        string m_TimeName;
        int m_CollisionCount;
        /// <summary>
        /// Time name plus collision index, such as '&lt;time&gt;_00'; it is relative to the root
        /// path.
        /// </summary>
        string m_BatchName;
        string m_BatchDirectory;
        int m_FileCount;

        public string BatchDirectory
        {
            get { return m_BatchDirectory; }
        }

        public OccBatchName(OccPath path)
        {
            m_Path = path;
        }

        /// <summary>
        /// Example: batch '&lt;time&gt;_01', prefix 'img', suffix '.tif' and counter 3 give
        /// '&lt;root&gt;\&lt;time&gt;_01\img0003.tif', and the counter moves to 4. A null prefix or
        /// suffix is left out.
        /// </summary>
        public string BuildFileName(string prefix, string suffix)
        {
            System.Text.StringBuilder fileName = new System.Text.StringBuilder();
            fileName.Append(m_BatchName);
            fileName.Append('\\');
            if (prefix != null)
                fileName.Append(prefix);
            fileName.Append(String.Format("{0:0000}", m_FileCount++));
            if (suffix != null)
                fileName.Append(suffix);
            string root = Environment.ExpandEnvironmentVariables(m_Path.m_Path);
            return systemIO.Path.Combine(root, fileName.ToString());
        }

        public void ProvideNewBatchDirectory()
        {
            m_FileCount = 0;
            BuildTimeName();
            CountCollisions();
            // The collision index is formatted with at least two digits, so index 0 gives '_00'.
            m_BatchName = String.Format("{0}_{1:00}", m_TimeName, m_CollisionCount);
            string root = Environment.ExpandEnvironmentVariables(m_Path.m_Path);
            m_BatchDirectory = systemIO.Path.Combine(root, m_BatchName);
            systemIO.Directory.CreateDirectory(m_BatchDirectory);
        }

        public void DeleteBatchDirectory()
        {
            if (String.IsNullOrEmpty(m_BatchDirectory))
                return;

            try
            {
                // Files are deleted one at a time with errors ignored, because Directory.Delete
                // below is not recursive and succeeds only on an empty directory. A failure there
                // is ignored too and the field is cleared anyway, so a second call returns at
                // once.
                foreach (string fileName in systemIO.Directory.GetFiles(m_BatchDirectory))
                {
                    DeleteFile(fileName);
                }
            }
            catch (Exception)
            {
            }
            try
            {
                systemIO.Directory.Delete(m_BatchDirectory);
            }
            catch (Exception)
            {
            }
            m_BatchDirectory = null;
        }

        private void DeleteFile(string fileName)
        {
            try
            {
                systemIO.File.Delete(fileName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the number after the last underscore, so '..._03' gives 3. A name whose tail is
        /// not a number counts as 0.
        /// </summary>
        private int GetCollisionIndex(string pageName)
        {
            try
            {
                int lastIndex = pageName.LastIndexOf('_');
                string countFile = pageName.Substring(lastIndex + 1);
                int count = Convert.ToInt32(countFile);
                return count;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        private void CountCollisions()
        {
            // Matches every directory whose name starts with the current second's time name.
            string filter = String.Format("{0}_*.*", m_TimeName);
            string[] directories;
            try
            {
                string root = Environment.ExpandEnvironmentVariables(m_Path.m_Path);
                directories = systemIO.Directory.GetDirectories(root, filter);
            }
            catch (Exception)
            {
                // If the root cannot be listed, it waits one second and moves on to a new time
                // name, treating that second as free of collisions.
                System.Threading.Thread.Sleep(1000);
                BuildTimeName();
                m_CollisionCount = 0;
                return;
            }
            if (directories.Length == 0)
            {
                // No directory found -> no collision.
                m_CollisionCount = 0;
                return;
            }

            // Determine maximum collision count.
            m_CollisionCount = 0;
            // Example: existing '_00' and '_02' give a maximum of 2, so the new directory gets
            // index 3. GetFileNameWithoutExtension first drops anything after a final dot.
            foreach (string directory in directories)
            {
                string pageName = systemIO.Path.GetFileNameWithoutExtension(directory);
                int count = GetCollisionIndex(pageName);
                if (m_CollisionCount < count)
                    m_CollisionCount = count; 
            }
            //  Increment collision count.
            m_CollisionCount++;
        }

        private void BuildTimeName()
        {
            // Local time, so two batches started in the same second share this name and differ
            // only by their collision index.
            DateTime dt = DateTime.Now;
            m_TimeName = String.Format("{0:0000}_{1:00}_{2:00}_{3:00}_{4:00}_{5:00}",
                dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
    }
}
