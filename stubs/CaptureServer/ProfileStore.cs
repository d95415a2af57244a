// Stand-in for the profile service of the capture server (not in this source): the scan
// configurations ("ES profiles") that the configuration tools upload and download. The store keeps
// each profile's content as <folder>/<name>.profile and their descriptions in <folder>/index.xml;
// the stand-in server (CaptureServer.exe) publishes it by .NET remoting, the links in
// DispatchLink.cs call it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace DrabeTix.Link.EC.Connectors.Dispatch
{
    /// <summary>The description of a stored profile.</summary>
    [Serializable]
    public class ProfileRecord
    {
        public string Name;
        public int Version;
        public string DisplayName;
        public string Comment;
        public string MetaData;
        public string Machine;
        public string User;
        public DateTime Created;
        public DateTime Modified;
    }

    public class ProfileStore : MarshalByRefObject
    {
        public const string ObjectUri = "ESProfiles";
        private readonly string m_folder;

        public ProfileStore(string folder)
        {
            m_folder = folder;
            Directory.CreateDirectory(folder);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private string IndexFile { get { return Path.Combine(m_folder, "index.xml"); } }

        private List<ProfileRecord> ReadIndex()
        {
            if (!File.Exists(IndexFile)) return new List<ProfileRecord>();
            using (FileStream stream = File.OpenRead(IndexFile))
                return (List<ProfileRecord>)new XmlSerializer(typeof(List<ProfileRecord>)).Deserialize(stream);
        }

        private void WriteIndex(List<ProfileRecord> records)
        {
            using (FileStream stream = File.Create(IndexFile))
                new XmlSerializer(typeof(List<ProfileRecord>)).Serialize(stream, records);
        }

        public string Ping()
        {
            return "ESProfiles " + m_folder;
        }

        public ProfileRecord[] List()
        {
            lock (this) return ReadIndex().ToArray();
        }

        /// <summary>Stores a new profile, or a new version of the profile of that name.</summary>
        public ProfileRecord Store(string name, byte[] content, string displayName, string comment, string metaData, string machine, string user)
        {
            lock (this)
            {
                List<ProfileRecord> records = ReadIndex();
                ProfileRecord record = records.Find(r => r.Name == name);
                if (record == null)
                {
                    record = new ProfileRecord { Name = name, Created = DateTime.UtcNow };
                    records.Add(record);
                }
                record.Version++;
                record.DisplayName = displayName;
                record.Comment = comment;
                record.MetaData = metaData;
                record.Machine = machine;
                record.User = user;
                record.Modified = DateTime.UtcNow;
                File.WriteAllBytes(ContentFile(name), content);
                WriteIndex(records);
                return record;
            }
        }

        public byte[] Fetch(string name)
        {
            lock (this)
            {
                if (ReadIndex().Find(r => r.Name == name) == null)
                    throw new InvalidOperationException("No profile " + name);
                return File.ReadAllBytes(ContentFile(name));
            }
        }

        public void Delete(string name)
        {
            lock (this)
            {
                List<ProfileRecord> records = ReadIndex();
                if (records.RemoveAll(r => r.Name == name) == 0)
                    throw new InvalidOperationException("No profile " + name);
                File.Delete(ContentFile(name));
                WriteIndex(records);
            }
        }

        private string ContentFile(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(m_folder, name + ".profile");
        }
    }
}
