// Stand-in for the service links of the capture server (the engineering cockpit's import and
// profile services at net.tcp://host:port/cc01/scpt/ or http://...), whose service contracts and
// server are not in this source. Compiled into DrabeTix.Link.EC.Connectors.Dispatch, where
// DispatchClient hands its checked requests on. The profile service (IESProfilesLink) and the
// import service (IImportLink) go to the stand-in server (CaptureServer.exe) at the root URI's host
// and port by .NET remoting; every other link is refused.
using System;
using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using DrabeTix.Link;

namespace DrabeTix.Link.EC.Connectors.Dispatch
{
    internal static class DispatchLink
    {
        private static bool s_channel;

        public static T CreateServiceLink<T>(string rootUri) where T : class, IRootLink
        {
            if (string.IsNullOrEmpty(rootUri))
                throw new ArgumentNullException("rootUri");
            if (typeof(T) == typeof(IESProfilesLink))
                return (T)(object)new ESProfilesLink(rootUri);
            if (typeof(T) == typeof(IImportLink))
                return (T)(object)new ImportLink(rootUri);
            throw new NotSupportedException(string.Format(
                "The capture server at {0} cannot be reached: its {1} service is not part of this build.", rootUri, typeof(T).Name));
        }

        internal static ProfileStore GetStore(string rootUri)
        {
            return Get<ProfileStore>(rootUri, ProfileStore.ObjectUri);
        }

        internal static T Get<T>(string rootUri, string objectUri)
        {
            lock (typeof(DispatchLink))
            {
                if (!s_channel)
                {
                    ChannelServices.RegisterChannel(new TcpClientChannel("CaptureServerLink", null), false);
                    s_channel = true;
                }
            }
            Uri uri = new Uri(rootUri);
            return (T)Activator.GetObject(typeof(T),
                string.Format("tcp://{0}:{1}/{2}", uri.Host, uri.Port, objectUri));
        }
    }

    internal class ESProfilesLink : IESProfilesLink
    {
        private readonly string m_rootUri;
        private readonly ProfileStore m_store;

        public ESProfilesLink(string rootUri)
        {
            m_rootUri = rootUri;
            m_store = DispatchLink.GetStore(rootUri);
        }

        public IProfileInfo[] GetProfileInfos()
        {
            return Array.ConvertAll(m_store.List(), r => (IProfileInfo)new ProfileInfo(this, r));
        }

        public IProfileInfo StoreProfile(string profileName, Stream profileStream, string displayName, string comment, string metaData)
        {
            MemoryStream content = new MemoryStream();
            profileStream.CopyTo(content);
            return new ProfileInfo(this, m_store.Store(profileName, content.ToArray(), displayName, comment, metaData, Environment.MachineName, Environment.UserName));
        }

        public string ESContentType { get { return "ESProfile"; } }
        public ILinkConfiguration LinkConfiguration { get { return null; } }
        public string Ping() { return m_store.Ping(); }
        public string RootUri { get { return m_rootUri; } }
        public T GetRootLink<T>() where T : class, IRootLink { return DispatchLink.CreateServiceLink<T>(m_rootUri); }
        internal ProfileStore Store { get { return m_store; } }
    }

    internal class ProfileInfo : IProfileInfo, IProfileLink
    {
        private readonly ESProfilesLink m_root;
        private readonly ProfileRecord m_record;

        public ProfileInfo(ESProfilesLink root, ProfileRecord record)
        {
            m_root = root;
            m_record = record;
        }

        public IProfileLink ProfileLink { get { return this; } }
        public string ProfileName { get { return m_record.Name; } }
        public int ProfileVersionNr { get { return m_record.Version; } }
        public string ContentType { get { return m_root.ESContentType; } }
        public ProfileState ProfileState { get { return ProfileState.Active; } }
        public string DisplayName { get { return m_record.DisplayName; } }
        public string Comment { get { return m_record.Comment; } }
        public string MetaData { get { return m_record.MetaData; } }
        public string Machine { get { return m_record.Machine; } }
        public string User { get { return m_record.User; } }
        public DateTime CreationDateUTC { get { return m_record.Created; } }
        public DateTime ModificationDateUTC { get { return m_record.Modified; } }

        public void FetchProfile(Stream stream)
        {
            byte[] content = m_root.Store.Fetch(m_record.Name);
            stream.Write(content, 0, content.Length);
        }

        public void DeleteProfile() { m_root.Store.Delete(m_record.Name); }
        public string RootUri { get { return m_root.RootUri; } }
        public string RelativeUri { get { return m_record.Name; } }
        public string FullUri { get { return m_root.RootUri + m_record.Name; } }
    }

    /// <summary>
    /// Sends a data pool to the import service: the files its href attributes name one by one
    /// (reporting the progress after each and stopping on a cancel), then the data pool, its
    /// hrefs now naming the sent files.
    /// </summary>
    internal class ImportLink : IImportLink
    {
        private readonly string m_rootUri;
        private readonly ImportStore m_store;

        public ImportLink(string rootUri)
        {
            m_rootUri = rootUri;
            m_store = DispatchLink.Get<ImportStore>(rootUri, ImportStore.ObjectUri);
        }

        public string[] GetProfileNames() { return m_store.GetProfileNames(); }

        public IJobInfo StartNewJob(DataPool dataPool, string profileName)
        {
            return StartNewJob(dataPool, profileName, null);
        }

        public IJobInfo StartNewJob(DataPool dataPool, string profileName, ProgressHandler onProgressChanged)
        {
            XmlDocument document = (XmlDocument)dataPool.XmlDocument.Clone();
            System.Collections.Generic.List<XmlAttribute> files = new System.Collections.Generic.List<XmlAttribute>();
            TransferProgress progress = new TransferProgress();
            foreach (XmlAttribute href in document.SelectNodes("//@href"))
            {
                if (File.Exists(href.Value))
                {
                    files.Add(href);
                    progress.TotalResourceBytes += new FileInfo(href.Value).Length;
                }
            }
            progress.TotalResources = files.Count;
            int job = m_store.StartJob(profileName);
            foreach (XmlAttribute href in files)
            {
                byte[] content = File.ReadAllBytes(href.Value);
                m_store.PutFile(profileName, job, href.Value, content);
                href.Value = Path.GetFileName(href.Value);
                progress.CurrentResources++;
                progress.CurrentResourceBytes += content.Length;
                if (onProgressChanged != null)
                    onProgressChanged(progress);
                if (progress.RequestCancel)
                    throw new CancelRequestException("The transfer of job " + job + " was cancelled.");
            }
            m_store.PutDataPool(profileName, job, document.OuterXml);
            return new JobInfo(m_rootUri, "jobs/" + profileName + "/" + job);
        }

        public string ESContentType { get { return "Import"; } }
        public ILinkConfiguration LinkConfiguration { get { return null; } }
        public string Ping() { return m_store.GetProfileNames().Length + " profiles"; }
        public string RootUri { get { return m_rootUri; } }
        public T GetRootLink<T>() where T : class, IRootLink { return DispatchLink.CreateServiceLink<T>(m_rootUri); }

        private class TransferProgress : IDataPoolTransferProgress
        {
            public bool RequestCancel { get; set; }
            public int TotalResources { get; set; }
            public int CurrentResources { get; set; }
            public long TotalResourceBytes { get; set; }
            public long CurrentResourceBytes { get; set; }
        }
    }

    /// <summary>The job that the import service made (it has no activities).</summary>
    internal class JobInfo : IJobInfo, IJobLink
    {
        private readonly string m_rootUri;
        private readonly string m_relativeUri;

        public JobInfo(string rootUri, string relativeUri)
        {
            m_rootUri = rootUri;
            m_relativeUri = relativeUri;
        }

        public IJobLink JobLink { get { return this; } }
        public IActivityLink CurrentActivityLink { get { return null; } }
        public string RootUri { get { return m_rootUri; } }
        public string RelativeUri { get { return m_relativeUri; } }
        public string FullUri { get { return m_rootUri + m_relativeUri; } }
        public override string ToString() { return FullUri; }
    }
}
