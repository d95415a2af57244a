using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Hands the documents that the consumers left in the Work folders of the connector instances
    /// (&lt;connector base folder&gt;\&lt;instance&gt;\Work\*.data) to the runtime: each data pool runs
    /// through the sitemap named by its "Sitemap" annotation; the result goes to Done, a failed
    /// document with its ".error" info to Error, and a FinishEvent to Events.
    /// </summary>
    internal class DspRunner
    {
        static readonly ITrace tracer = TraceManager.GetTracer(typeof(DspRunner));
        static readonly DspRunner instance = new DspRunner();
        static readonly List<Guid> deleted = new List<Guid>();

        /// <summary>Address of the statistic server that the hot folder statistics go to; none when empty.</summary>
        public static string StatisticServerUrl;

        private readonly object runSync = new object();
        private System.Threading.Timer timer;
        private string connectorBaseFolder;
        private ServerLocalStrategy server;

        public static DspRunner Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The documents of a deleted connector instance are no longer run.
        /// </summary>
        public static void AddDeleted(Guid instanceGuid)
        {
            lock (deleted)
            {
                deleted.Add(instanceGuid);
            }
        }

        public void Start(string connectorBaseFolder)
        {
            lock (runSync)
            {
                this.connectorBaseFolder = connectorBaseFolder;
                server = new ServerLocalStrategy(new SystemConfiguration());
                int interval = Properties.Settings.Default.ConnectorPollInterval * 1000;
                timer = new System.Threading.Timer(delegate { RunPending(); }, null, interval, interval);
            }
            tracer.WriteFine("Started DSP runner on " + connectorBaseFolder);
        }

        public void Stop()
        {
            lock (runSync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                if (server != null)
                {
                    server.Shutdown();
                    server = null;
                }
            }
            tracer.WriteFine("Stopped DSP runner.");
        }

        /// <summary>
        /// One pass over the work folders; a pass still running makes the next tick return.
        /// </summary>
        private void RunPending()
        {
            if (!Monitor.TryEnter(runSync))
            {
                return;
            }
            try
            {
                if (server == null)
                {
                    return;
                }
                foreach (string instanceFolder in Directory.GetDirectories(connectorBaseFolder))
                {
                    Guid instanceGuid;
                    lock (deleted)
                    {
                        if (Guid.TryParse(Path.GetFileName(instanceFolder), out instanceGuid) && deleted.Contains(instanceGuid))
                        {
                            continue;
                        }
                    }
                    string workFolder = Path.Combine(instanceFolder, Engine.FOLDERNAME_WORKING);
                    if (!Directory.Exists(workFolder))
                    {
                        continue;
                    }
                    string[] files = Directory.GetFiles(workFolder, "*.data");
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        RunDocument(instanceFolder, file);
                    }
                }
            }
            catch (Exception ex)
            {
                tracer.WriteError("Run of the work folders failed: " + ex.Message, ex);
                EventLogHelper.WriteError("Run of the work folders failed.", ex);
            }
            finally
            {
                Monitor.Exit(runSync);
            }
        }

        private void RunDocument(string instanceFolder, string file)
        {
            string name = Path.GetFileName(file);
            FinishEvent finishEvent = new FinishEvent();
            Statistics statistics = string.IsNullOrEmpty(StatisticServerUrl) ? null : new Statistics(StatisticServerUrl);
            string connectorName = null, siteMap = null, details = null, state = null;
            Exception error = null;
            try
            {
                DataPool dataPool = new DataPool();
                dataPool.Load(file);
                Annotation sitemap = dataPool.RootNode.Annotations["Sitemap"];
                connectorName = AnnotationValue(dataPool, "ConnectorInstanceName");
                siteMap = sitemap == null ? null : sitemap.Value;
                details = AnnotationValue(dataPool, "Details");
                WriteStatistics(delegate { statistics.WriteIn(file, connectorName, siteMap); }, statistics);
                if (sitemap == null || string.IsNullOrEmpty(sitemap.Value))
                {
                    throw new HotFolderException("The document names no sitemap.");
                }

                tracer.WriteFine(string.Format("Running document '{0}' through sitemap '{1}'.", file, sitemap.Value));
                XmlDocument result = server.Run(sitemap.Value, dataPool.XmlDocument);

                string donePath = Path.Combine(Path.Combine(instanceFolder, Engine.FOLDERNAME_DONE), name);
                DataPool resultPool = new DataPool(result);
                resultPool.Save(donePath);
                File.Delete(file);
                finishEvent.DocumentFileName = donePath;
                state = resultPool.RootNode.State.ToString();
            }
            catch (Exception ex)
            {
                error = ex;
                state = DataState.Error.ToString();
                tracer.WriteError(string.Format("Running document '{0}' failed: {1}", file, ex.Message), ex);
                string errorPath = Path.Combine(Path.Combine(instanceFolder, Engine.FOLDERNAME_ERROR), name);
                File.Move(file, errorPath);
                File.WriteAllLines(errorPath + ".error", new string[] {
                    DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    ex.Message.Replace(Environment.NewLine, " ").Replace('\n', ' ') });
                finishEvent.HasErrors = true;
                finishEvent.DocumentFileName = errorPath;
                finishEvent.ErrorFileName = errorPath + ".error";
            }

            string eventFile = Path.Combine(Path.Combine(instanceFolder, Engine.FOLDERNAME_EVENTS), Path.GetFileNameWithoutExtension(name) + ".xml");
            using (FileStream stream = File.Create(eventFile))
            {
                new XmlSerializer(typeof(FinishEvent)).Serialize(stream, finishEvent);
            }
            WriteStatistics(delegate { statistics.WriteOut(file, connectorName, siteMap, state, error, details); }, statistics);
        }

        private static string AnnotationValue(DataPool dataPool, string name)
        {
            Annotation annotation = dataPool.RootNode.Annotations[name];
            return annotation == null ? null : annotation.Value;
        }

        /// <summary>
        /// Statistics go to the statistic server when one is set; a failed write is traced and does
        /// not fail the document.
        /// </summary>
        private static void WriteStatistics(ThreadStart write, Statistics statistics)
        {
            if (statistics == null)
            {
                return;
            }
            try
            {
                write();
            }
            catch (Exception ex)
            {
                tracer.WriteWarning("Writing the hot folder statistics failed: " + ex.Message);
            }
        }
    }
}
