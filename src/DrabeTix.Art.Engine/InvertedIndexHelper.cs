/*
 * Keeps an on-disk cache of an engine's inverted index, so that the index can be reloaded instead
 * of rebuilt. InitializeArtEngineWithIndex is the entry point: it tries LoadInvertedIndex,
 * initializes the engine when the cache is missing or stale (or when updates are not requested),
 * and writes a fresh cache through SaveInvertedIndex. A cache is only accepted when the
 * modification count stored in its header equals the count the repository reports now, or when the
 * header asks to skip that check once. WriteIndex and ReadHeader/ReadContent share one binary
 * layout: a format tag, the header fields, then a length-prefixed content block.
 */
using System;
using DrabeTix.Art.Repository;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Art.Engine.Interface;
using System.Security.Principal;
using System.Security.AccessControl;


namespace DrabeTix.Art.Engine
{
	public static class InvertedIndexHelper
    {
        /// <summary>
        /// Shared tracer, named after the namespace, used by every method here for progress
        /// messages and for swallowed exceptions.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(InvertedIndexHelper).Namespace);

        /// <summary>
        /// The first string of every cache file. ReadHeader rejects any file that does not start
        /// with exactly this tag.
        /// </summary>
        private const string IndexFileFormat = "InvertedIndex/1";

        /// <summary>
        /// Returns the repository modification count tied to the index now in use, or a negative
        /// value when no cache could be loaded or saved. Each failed attempt is logged and retried
        /// after one second; the exception from the tenth attempt is rethrown to the caller.
        /// </summary>
        public static int InitializeArtEngineWithIndex(ArtEngineSettings settings, Engine engine, string indexFileName, bool updateIndex)
        {
            IInvertedIndex invertedIndex = engine.GetInvertedIndexInterface();
            var logonPassword = settings.GetDecryptedPassword();

            for (int i = 0; i < 10; i++)
            {
                try
                {
                    int result = LoadInvertedIndex(invertedIndex, indexFileName, settings.ComputerName, settings.LoginUser, logonPassword, settings.RepositoryName, settings.DatabaseName);
                    if (result >= 0)
                    {
                        trace.WriteFine(string.Format("Cached inverted index loaded"));
                    }
                    // A successful load with updateIndex set skips Initialize entirely. Initialize
                    // runs when the cache was missing or stale (result < 0) or when updateIndex is
                    // false.
                    if (result < 0 || !updateIndex)
                    {
                        // For example, "SRV\SQL" becomes host "SRV" and instance "SQL", while a
                        // "(LocalDB)" name is passed whole with an empty instance.
                        string[] computerNameParts = SplitFullComputerName(settings.ComputerName);

                        engine.Initialize(computerNameParts[0], computerNameParts[1], settings.DatabaseName, settings.RepositoryName, settings.LoginUser, logonPassword, false);

                        // The save reads the index from the interface only after Initialize has
                        // run. Its return value replaces result, so the caller receives the count
                        // stored in the new file.
                        if (result < 0)
                        {
                            result = SaveInvertedIndex(invertedIndex, indexFileName, false, settings.ComputerName, settings.LoginUser, logonPassword, settings.RepositoryName, settings.DatabaseName);
                            trace.WriteFine(string.Format("Inverted index cached into file '{0}'", indexFileName));
                        }
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    trace.WriteInfo(string.Format("Could not initialize ART engine with index try {0}", i), ex);
                    if (i == 9)
                        throw ex;
                    System.Threading.Thread.Sleep(1000);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the current database modification count when the cached content was accepted by
        /// Set, and -1 in every other case: a missing file, a stale count, a rejected Set, or any
        /// exception, which is logged rather than thrown. The count is fetched before the file is
        /// opened, so an unreachable database also ends in -1.
        /// </summary>
        public static int LoadInvertedIndex(IInvertedIndex invertedIndexInterface, string file, string computer, string user, string password, string repository, string databaseName)
        {
            int result = -1;
            bool set = false;
            byte[] invertedIndexContent = null;
            FileStream s = null;
            try
            {
                result = GetModificationCount(computer, user, password, repository, databaseName);
                if (File.Exists(file))
                {
                    // FileShare.None keeps other processes from reading or writing the cache while
                    // it is parsed.
                    s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None);
                    BinaryReader reader = new BinaryReader(s);
                    InvertedIndexHeader header = ReadHeader(reader);

                    // For example, a stored count of 41 against a database count of 42 is rejected
                    // unless SkipUpdateCheck is set.
                    if (header.ModificationCount == result || header.SkipUpdateCheck)
                    {
                        invertedIndexContent = ReadContent(reader);
                        set = invertedIndexInterface.Set(invertedIndexContent, header.ModificationCount);
                    }
                    else
                    {
                        trace.WriteFine(string.Format("Modification count not match, stored:{0} database:{1}",header.ModificationCount,result));
                    }
                    s.Close();

                    // A skip flag is honoured only once. The file is rewritten with the flag
                    // cleared, so the next load compares counts again.
                    if (header.SkipUpdateCheck)
                    {
                        //Speicher den Index erneut, setzte SkipUpdateCheck auf false
                        s = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
                        header.SkipUpdateCheck = false;
                        WriteIndex(s, header, invertedIndexContent);
                        s.Close();
                    }
                }
                else
                {
                    trace.WriteFine(string.Format("Inverted index file '{0}' not found.", file));
                }
            }
            catch (Exception ex)
            {
                trace.WriteWarning(ex);
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
            // Set decides success; a stored count alone is not enough.
            return set ? result : -1;
        }

        /// <summary>
        /// The index content is taken from the interface, but the count written to the header comes
        /// from a fresh database query, not from the value Get returns. Exceptions are logged, and
        /// the method returns whatever count had been fetched by then, so -1 means the query itself
        /// did not complete.
        /// </summary>
        public static int SaveInvertedIndex(IInvertedIndex invertedIndexInterface, string file, bool skipUpdateCheck, string computer, string user, string password, string repository, string databaseName)
        {
            int result = -1;
            FileStream s = null;
            try
            {
                byte[] invertedIndexContent = invertedIndexInterface.Get(ref result);
                
                result = GetModificationCount(computer, user, password, repository, databaseName);

                using (s = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    InvertedIndexHeader header = new InvertedIndexHeader();
                    header.ComputerName = computer;
                    header.ModificationCount = result;
                    header.RepositoryName = repository;
                    header.SkipUpdateCheck = skipUpdateCheck;
                    WriteIndex(s, header, invertedIndexContent);
                }

                // Runs after the using block has closed the file, so the ACL change does not meet
                // the open write handle.
                GrantFileAccessToEveryOne(file);
            }
            catch (Exception ex)
            {
                trace.WriteWarning(ex);
            }
            return result;
        }

        /// <summary>
        /// Layout: format tag, repository name, computer name (length-prefixed strings, with null
        /// written as empty), Int32 modification count, a Boolean skip flag, then an Int32 content
        /// length and the bytes. A length of -1 stands for null content, which ReadContent maps
        /// back to null.
        /// </summary>
        private static void WriteIndex(Stream s, InvertedIndexHeader header, byte[] invertedIndexContent)
        {
            BinaryWriter writer = new BinaryWriter(s);
            writer.Write(IndexFileFormat);
            writer.Write(header.RepositoryName ?? "");
            writer.Write(header.ComputerName ?? "");
            writer.Write(header.ModificationCount);
            writer.Write(header.SkipUpdateCheck);
            if (invertedIndexContent == null)
            {
                writer.Write(-1);
            }
            else
            {
                writer.Write(invertedIndexContent.Length);
                writer.Write(invertedIndexContent);
            }
            writer.Flush();
        }

        /// <summary>
        /// Must be read in the same field order WriteIndex uses. A wrong tag throws
        /// InvalidDataException, which LoadInvertedIndex logs before returning -1.
        /// </summary>
        private static InvertedIndexHeader ReadHeader(BinaryReader reader)
        {
            if (reader.ReadString() != IndexFileFormat)
                throw new InvalidDataException("Unknown inverted index file format.");

            InvertedIndexHeader header = new InvertedIndexHeader();
            header.RepositoryName = reader.ReadString();
            header.ComputerName = reader.ReadString();
            header.ModificationCount = reader.ReadInt32();
            header.SkipUpdateCheck = reader.ReadBoolean();
            return header;
        }

        /// <summary>
        /// The stored length is compared with the bytes left in the stream before reading. For
        /// example, a length of 500 with 200 bytes remaining throws EndOfStreamException rather
        /// than returning a short array.
        /// </summary>
        private static byte[] ReadContent(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            if (length < 0)
                return null;
            if (length > reader.BaseStream.Length - reader.BaseStream.Position)
                throw new EndOfStreamException();
            return reader.ReadBytes(length);
        }

        /// <summary>
        /// Creates the cache root if needed and builds a file name from the host, instance,
        /// repository and database. For example, "(local)\SQLEXPRESS", "Main" and "Db" give
        /// "local_SQLEXPRESS_Main#Db.invertedIndex"; the "(local)" check ignores case.
        /// </summary>
        public static string CreateFullCacheFileName(string computer, string repository, string databaseName)
        {
            string root = GetRootPath();
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }
            string computerName = GetComputerName(computer);
            string instanceName = GetInstanceName(computer);
            if (string.Equals(computerName,"(local)", StringComparison.InvariantCultureIgnoreCase)) //Sonst ist der Pfad zu lang..
            {
                computerName = "local";
            }

            return Path.Combine(root, String.Format("{0}_{1}_{2}#{3}.invertedIndex", computerName, instanceName, repository, databaseName));
        }
        
        /// <summary>
        /// Uses a fresh EngineV3 configured only for this query and returns the repository's
        /// current modification count. An empty database name leaves the engine's default database
        /// setting in place.
        /// </summary>
        public static int GetModificationCount(string computer, string user, string password, string repository, string databaseName)
        {
            EngineV3 engine = new EngineV3();
            FillWithComputerName(computer, engine.Settings);
            engine.Settings.RepositoryMode = RepositoryMode.ART;
            engine.Settings.RepositoryName = repository;
            engine.Settings.LoginUser = user;
            engine.Settings.LoginPassword = password;

            if (!String.IsNullOrEmpty(databaseName))
            {
                engine.Settings.DatabaseName = databaseName;
            }

            return ((IDataAccessV3_2)engine.GetDataAccess()).GetModificationCount();
        }

        /// <summary>
        /// Path under the common application data folder, shared by all users of the machine.
        /// </summary>
        public static string GetRootPath()
        {
            return System.IO.Path.Combine(DrabeTix.ApplicationEnvironment.SpecialFolders.GetCommonApplicationDataPath(), @"AlraVia\Capture Document Reader\ART");
        }

        public static void FillWithComputerName(String computerName, Settings repoSettings)
        {
            String[] result = SplitFullComputerName(computerName);

            repoSettings.ComputerName = result[0];
            repoSettings.InstanceName = result[1];
        }

        /// <summary>
        /// Always returns two elements. Names starting with "(LocalDB)" (case-sensitive) are kept
        /// whole with an empty instance. Otherwise the text before the first backslash is the host
        /// and the text after it is the instance; any further segments are dropped, so "A\B\C"
        /// gives "A" and "B".
        /// </summary>
        public static String[] SplitFullComputerName(String computerName)
        {
            //Da wir Local(DB) in diesem Fall nicht splitten sollen.
            string[] result = new String[2];

            if (computerName.StartsWith("(LocalDB)"))
            {
                result[0] = computerName;
                result[1] = "";
            }
            else
            {
                String[] parts = computerName.Split('\\');
                result[0] = parts[0];
                result[1] = (parts.Length > 1) ? parts[1] : "";
            }

            return result;
        }

        /// <summary>
        /// Everything before the first backslash, or the whole string when it has none.
        /// </summary>
        public static string GetComputerName(string server)
        {
            if (server == string.Empty) return string.Empty;
            string[] parts = server.Split(new char[] { '\\' });
            if (parts.Length > 0)
            {
                return parts[0];
            }

            return server;
        }

        /// <summary>
        /// Differs from SplitFullComputerName for names with more than one backslash: "A\B\C"
        /// yields an empty instance here.
        /// </summary>
        public static string GetInstanceName(string server)
        {
            if (server == string.Empty) return string.Empty;
            string[] parts = server.Split(new char[] { '\\' });
            if (parts.Length == 1)
            {
                return string.Empty;
            }
            else if (parts.Length == 2)
            {
                return parts[1];
            }

            return string.Empty;
        }
        private static void GrantFileAccessToEveryOne(string file) //To give every user access
        {
            try
            {
                // Resolves the world SID to its localized account name so the rule works on
                // non-English systems. A failure is logged and does not undo the save.
                SecurityIdentifier everyoneSID = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                NTAccount everyAccount = (NTAccount)everyoneSID.Translate(typeof(NTAccount));
                string everyone = everyAccount.ToString();
                FileSecurity fSecurity = File.GetAccessControl(file);
                fSecurity.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(file, fSecurity);
            }
            catch (Exception ex)
            {
                trace.WriteWarning("Couldn't add access after save", ex);
            }
        }
    }

    /// <summary>
    /// Carries one cache file's header between ReadHeader, WriteIndex and SaveInvertedIndex. The
    /// fields start as empty strings, 0 and false, so a header that is built but not filled still
    /// writes valid values.
    /// </summary>
    [Serializable]
    internal class InvertedIndexHeader
    {
        private string repositoryName = "";
        private string computerName = "";
        private int modificationCount = 0;
        private bool skipUpdateCheck = false;

        public string RepositoryName
        {
            get { return repositoryName; }
            set { repositoryName = value; }
        }

        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

        public int ModificationCount
        {
            get { return modificationCount; }
            set { modificationCount = value; }
        }

        public bool SkipUpdateCheck
        {
            get { return skipUpdateCheck; }
            set { skipUpdateCheck = value; }
        }
    }
}
