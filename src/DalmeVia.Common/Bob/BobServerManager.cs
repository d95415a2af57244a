/*
 * Keeps one BobDSEServer per project file path in a static dictionary and reuses it until the file
 * on disk is newer than the server. A path can be derived from fulltext parameters by adding a
 * language suffix, and an upright suffix when autorotation is off. ControlAutorotate adds or
 * removes the auto-rotate operator in a project's image processing, and DisposeAll disposes and
 * forgets every cached server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrabeTix.IdsKernel;
using DrabeTix.Act.Core;
using DrabeTix.Diagnostics.Tracing;
using IXRARIX.Base;

namespace Bob
{
    public class BobServerManager
    {
        /// <summary>
        /// Identifier used to recognise the auto-rotate operator among a sequence's children.
        /// </summary>
        private const uint AutoRotateOperatorLuid = 7394;

        /// <summary>
        /// The dictionary is nulled here, and the GetDSEServer overloads recreate it on demand, so
        /// they keep working after this call.
        /// </summary>
        public static void DisposeAll()
        {
            if (dseServers != null)
            {
                trace.WriteInfo("BobServerManager.DisposeAll: Disposing all servers");
                foreach (var kv in dseServers)
                {
                    kv.Value.Dispose();
                }
                dseServers.Clear();
                dseServers = null;
            }
        }

        public static BobDSEServer GetDSEServer(FulltextParams fp)
        {
            BobDSEServer dseServer = null;
            bool serverRequired = true;
            // The cache key is the full derived path, so each language and upright variant gets
            // its own server.
            string destIpjName = DefineDestIpjName(fp, GetIpjSuffix(fp.Classifier));

            if (dseServers == null)
            {
                dseServers = new Dictionary<string, BobDSEServer>();
            }

            if (dseServers.ContainsKey(destIpjName))
            {
                dseServer = dseServers[destIpjName];
                // Reuse requires both the last write time and the creation time to be no later
                // than the server's CreationDate; otherwise the stale server is removed and
                // disposed before a new one is built.
                if (File.GetLastWriteTime(destIpjName) <= dseServer.CreationDate
                    && File.GetCreationTime(destIpjName) <= dseServer.CreationDate)
                {
                    trace.WriteFine("GetDSEServer: reusing dspServer for " + destIpjName);
                    serverRequired = false;
                }
                else
                {
                    trace.WriteFine("GetDSEServer: removing outdated dspServer for " + destIpjName);
                    dseServers.Remove(destIpjName);
                    dseServer.Dispose();
                }
            }

            if (serverRequired)
            {
                trace.WriteInfo("GetDSEServer: creating new dspServer for " + destIpjName);
                dseServer = new BobDSEServer(destIpjName);
                // The indexer adds a new entry or replaces the one just removed.
                dseServers[destIpjName] = dseServer;
            }
            return dseServer;
        }

        /// <summary>
        /// Same logic, keyed by the path exactly as given; the default string comparer is ordinal
        /// and case-sensitive, so two spellings of one path give two servers.
        /// </summary>
        public static BobDSEServer GetDSEServer(string configFile)
        {
            BobDSEServer dseServer = null;
            bool serverRequired = true;
            
            if (dseServers == null)
            {
                dseServers = new Dictionary<string, BobDSEServer>();
            }

            if (dseServers.ContainsKey(configFile))
            {
                dseServer = dseServers[configFile];
                if (File.GetLastWriteTime(configFile) <= dseServer.CreationDate
                    && File.GetCreationTime(configFile) <= dseServer.CreationDate)
                {
                    trace.WriteFine("GetDSEServer: reusing dspServer for " + configFile);
                    serverRequired = false;
                }
                else
                {
                    trace.WriteFine("GetDSEServer: removing outdated dspServer for " + configFile);
                    dseServers.Remove(configFile);
                    dseServer.Dispose();
                }
            }

            if (serverRequired)
            {
                trace.WriteInfo("GetDSEServer: creating new dspServer for " + configFile);
                dseServer = new BobDSEServer(configFile);
                dseServers[configFile] = dseServer;
            }
            return dseServer;
        }

        /// <summary>
        /// Example: StartIpj "dir/start.ipj" with suffix "_ja" and Autorotate false gives
        /// "dir/start_ja_upright.ipj" in the same directory.
        /// </summary>
        private static string DefineDestIpjName(FulltextParams fp, string languageSuffix) {
            string destIpjName = Path.GetFileNameWithoutExtension(fp.StartIpj) + languageSuffix;
            if (!fp.Autorotate)
                destIpjName += uprightSuffix;
            destIpjName += ".ipj";
            destIpjName = Path.Combine(Path.GetDirectoryName(fp.StartIpj), destIpjName);

            return destIpjName;
        }

        /// <summary>
        /// international, and any value not listed, gives an empty suffix, so the default project
        /// name is used.
        /// </summary>
        public static string GetIpjSuffix(BobOcrClassifierType classifier) {
            string incr = "";
            switch (classifier)
            {
                case BobOcrClassifierType.cy:
                    incr = "_cy";
                    break;
                case BobOcrClassifierType.el:
                    incr = "_el";
                    break;
                case BobOcrClassifierType.he:
                    incr = "_he";
                    break;
                case BobOcrClassifierType.ja:
                    incr = "_ja";
                    break;
                case BobOcrClassifierType.ko:
                    incr = "_ko";
                    break;
                case BobOcrClassifierType.th:
                    incr = "_th";
                    break;
                case BobOcrClassifierType.vi:
                    incr = "_vi";
                    break;
                case BobOcrClassifierType.zh:
                    incr = "_zh";
                    break;
                case BobOcrClassifierType.international:
                    break;
            }
            return incr;
        }

        /// <summary>
        /// Only the first sequence operator under ImageProcessing is examined: the method removes
        /// the auto-rotate operator when autoRotate is false and inserts one when it is true. It
        /// returns whether anything changed, and throws when no sequence operator exists.
        /// </summary>
        public static bool ControlAutorotate(SafeItem<IProject> project, bool autoRotate)
        {
            bool modified = false;
            foreach (var o in project.Item.IndexProject.ImageProcessing.Children)
            {
                IToolkitSequenceOperator seq = o as IToolkitSequenceOperator;
                if (seq != null)
                {
                    IToolkitOperatorAutoRotate iAutoRotate = null;
                    foreach (INode n in seq.Children)
                    {
                        if (n.Luid == AutoRotateOperatorLuid)
                        {
                            iAutoRotate = n as IToolkitOperatorAutoRotate;
                            break;
                        }
                    }

                    if (iAutoRotate != null && autoRotate == false)
                    {
                        seq.Children.Remove(iAutoRotate);
                        modified = true;
                    }
                    if (iAutoRotate == null && autoRotate == true)
                    {
                        seq.InsertToolkitOperatorAutoRotate();
                        modified = true;
                    }
                    return modified;
                }
            }
            throw new ArgumentOutOfRangeException("ipj does not contain an AdvancedImaging node");
        }

        private static readonly ITrace trace = TraceManager.GetTracer(typeof(BobServerManager));
        public const string uprightSuffix = "_upright";

        /// <summary>
        /// Created here, nulled by DisposeAll and created again lazily by either GetDSEServer
        /// overload.
        /// </summary>
        private static Dictionary<string, BobDSEServer> dseServers = new Dictionary<string, BobDSEServer>();
    }
}
