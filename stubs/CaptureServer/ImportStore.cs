// Stand-in for the import service of the capture server (not in this source): a job is a data
// pool sent for one of the server's profiles (those of the profile store), with the files its
// href attributes name. Each job is kept as <folder>/jobs/<profile>/<number>/ with the files and
// the data pool (job.data, its hrefs pointing at the files beside it). The stand-in server
// (CaptureServer.exe) publishes it by .NET remoting, the import link in DispatchLink.cs calls it.
using System;
using System.IO;

namespace DrabeTix.Link.EC.Connectors.Dispatch
{
    public class ImportStore : MarshalByRefObject
    {
        public const string ObjectUri = "Import";
        private readonly string m_folder;
        private readonly ProfileStore m_profiles;

        public ImportStore(string folder, ProfileStore profiles)
        {
            m_folder = Path.Combine(folder, "jobs");
            m_profiles = profiles;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public string[] GetProfileNames()
        {
            return Array.ConvertAll(m_profiles.List(), r => r.Name);
        }

        /// <summary>Opens a job for a profile of the server; returns its number.</summary>
        public int StartJob(string profileName)
        {
            if (Array.IndexOf(GetProfileNames(), profileName) < 0)
                throw new ArgumentException("The server has no profile " + profileName + ".");
            lock (this)
            {
                string profileFolder = Path.Combine(m_folder, profileName);
                int number = Directory.Exists(profileFolder) ? Directory.GetDirectories(profileFolder).Length + 1 : 1;
                Directory.CreateDirectory(Path.Combine(profileFolder, number.ToString()));
                return number;
            }
        }

        public void PutFile(string profileName, int job, string fileName, byte[] content)
        {
            File.WriteAllBytes(Path.Combine(JobFolder(profileName, job), Path.GetFileName(fileName)), content);
        }

        public void PutDataPool(string profileName, int job, string dataPoolXml)
        {
            File.WriteAllText(Path.Combine(JobFolder(profileName, job), "job.data"), dataPoolXml);
        }

        private string JobFolder(string profileName, int job)
        {
            string folder = Path.Combine(m_folder, profileName, job.ToString());
            if (!Directory.Exists(folder))
                throw new ArgumentException("No job " + job + " for profile " + profileName + ".");
            return folder;
        }
    }
}
