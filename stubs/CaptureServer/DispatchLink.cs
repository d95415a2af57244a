// Stand-in for the service links of the capture server (the engineering cockpit's import and
// profile services at net.tcp://host:port/cc01/scpt/ or http://...), whose service contracts and
// server are not in this source. Compiled into DrabeTix.Link.EC.Connectors.Dispatch, where
// DispatchClient hands its checked requests on. The profile service (IESProfilesLink) goes to the
// stand-in server (CaptureServer.exe) at the root URI's host and port by .NET remoting; every
// other link is refused.
using System;
using System.IO;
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
            throw new NotSupportedException(string.Format(
                "The capture server at {0} cannot be reached: its {1} service is not part of this build.", rootUri, typeof(T).Name));
        }

        internal static ProfileStore GetStore(string rootUri)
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
            return (ProfileStore)Activator.GetObject(typeof(ProfileStore),
                string.Format("tcp://{0}:{1}/{2}", uri.Host, uri.Port, ProfileStore.ObjectUri));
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
}
