/*
 * Imports a table of documents by running each through a sitemap on a background worker while a
 * modal progress dialog shows the share done. RunSync starts the worker and then shows the dialog;
 * DoWork runs each document on the server and passes the result to ProcessResultDocument, which
 * copies its images into a fresh folder, saves the result XML and raises SingleRunFinished for
 * that document. The ids list holds the keys not yet finished, so a failure can report them, and
 * RunWorkerCompleted hides the dialog, clears IsRunning and raises RunFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DataNode = DrabeTix.Data.Xml.DataNode;
using DataNodeCollection = DrabeTix.Data.Xml.DataNodeCollection;
using DataPool = DrabeTix.Data.Xml.DataPool;
using DrabeTix.Act.Design.StartTraining;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Diagnostics.Tracing;
using Annotation = DrabeTix.Data.Xml.Annotation;

namespace DalmeVia.Common.Analysis.Training
{
    public class RunTime : MarshalByRefObject, IRuntime
    {
        static readonly ITrace trace;

        /// <summary>
        /// Runs once per type, before the first RunTime is created, so the tracer and the channel
        /// registration are shared by every instance.
        /// </summary>
        static RunTime()
        {
            trace = TraceManager.GetTracer(typeof(RunTime));
            DrabeTix.Diagnostics.Tracing.TrustedChannels.RegisterTcpChannel(0);
        }

        string sitemapName;
        ISynchronizeInvoke synchronizeInvoke;
        ProgressDialog2 progressDialog;
        Server server;
        /// <summary>
        /// Set from the table size at the start of DoWork; used as the divisor for progress
        /// percentages.
        /// </summary>
        int documentCount;

        public RunTime(string sitemapName, ISynchronizeInvoke synchronizeInvoke)
        {
            this.sitemapName = sitemapName;
            this.synchronizeInvoke = synchronizeInvoke;
        }

        /// <summary>
        /// Keys of documents still waiting; DoWork fills it and removes each key only after its
        /// result is processed.
        /// </summary>
        List<string> ids = new List<string>();
        /// <summary>
        /// The worker is started before the dialog exists, and ShowDialog keeps the caller in a
        /// modal loop until the completion handler hides the dialog.
        /// </summary>
        public void RunSync(Hashtable rtDocuments)
        {
            IsRunning = true;

            server = new Server(DrabeTix.Runtime.StartUpMode.Complete);

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.ProgressChanged += backGroundworker_ProgressChanged;
            backgroundWorker.RunWorkerCompleted += backGroundworker_RunWorkerCompleted;
            backgroundWorker.DoWork += backGroundworker_DoWork;
            backgroundWorker.RunWorkerAsync(rtDocuments);

            progressDialog = new ProgressDialog2("Importing documents");
            progressDialog.Style = ProgressBarStyle.Blocks;
            progressDialog.SetProgress(0);
            progressDialog.ShowDialog();
        }

        /// <summary>
        /// Runs on a worker thread; any exception thrown here, including from the server or file
        /// copies, ends the loop and arrives in RunWorkerCompleted as e.Error.
        /// </summary>
        void backGroundworker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker backGroundWorker = sender as BackgroundWorker;

            var documents = e.Argument as System.Collections.Hashtable;
            string[] keys = new string[documents.Count];
            documents.Keys.CopyTo(keys, 0);
            // The keys are copied up front so that documents never reached still appear as pending
            // if a later one fails.
            ids = new List<string>(keys);
            documentCount = ids.Count;

            int count = 0;
            foreach (DictionaryEntry de in documents)
            {
                var dataPool = de.Value as DataPool;
                // Each document is marked with the training annotation before it is run, so the
                // sitemap receives it marked.
                dataPool.RootNode.Annotations.Add(new Annotation(dataPool, RDA_Names.ActTrainingAnnotation));
                var key = de.Key.ToString();
                var resultXmlDocument = server.Run(sitemapName, dataPool.RootNode.InnerXmlNode.OwnerDocument);
                ProcessResultDocument(key, resultXmlDocument);
                // Removing only after ProcessResultDocument returns leaves a failing document's
                // key in ids, so it is reported with the unfinished ones.
                ids.Remove(key);
                count++;

                // Integer division: with 3 documents the reports are 100/3=33, 200/3=66 and
                // 300/3=100.
                backGroundWorker.ReportProgress(count * 100 / documentCount);
            }
        }

        void backGroundworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The failure event is raised before RunFinished, so listeners learn about the failed
            // documents first.
            if (e.Error != null)
            {
                // The documents the worker did not finish are reported as failed.
                trace.WriteError("Job failed", e.Error);
                Hashtable failed = new Hashtable();
                foreach (string id in ids)
                    failed.Add(id, null);
                OnSingleRunFinished(failed, true);
            }
            progressDialog.Hide();
            IsRunning = false;
            OnRunFinished();
        }

        void backGroundworker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressDialog.SetProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Rebuilds a DataPool over the server's result, relocates the first document's image files
        /// into a new folder and rewrites matching href attributes to the copies, then saves the
        /// XML and reports it.
        /// </summary>
        void ProcessResultDocument(string id, XmlDocument resultXmlDocument)
        {
            var dataPool = new DataPool(resultXmlDocument);

            // A new GUID subfolder under the folder named by the TempTrainingFolder annotation
            // keeps results with equal file names apart.
            string resultFolder = Path.Combine(((DataNode)dataPool.RootNode.Annotations["TempTrainingFolder"]).Value, Guid.NewGuid().ToString());
            Directory.CreateDirectory(resultFolder);

            // For id "7" this gives "<folder>/<guid>/7.data".
            string fileName = Path.Combine(resultFolder, id + ".data");

            if(dataPool.RootNode.Documents.Count > 0)
            {
                foreach(Source source in dataPool.RootNode.Documents[0].Sources)
                {
                    if(source is ImageSource)
                    {
                        string url = (source as ImageSource).Url;
                        string newUrl = Path.Combine(resultFolder, Path.GetFileName(url));
                        // File.Copy throws if the target already exists, which happens when two
                        // sources share a file name.
                        File.Copy(url, newUrl);
                        // A sidecar .xml with the same base name is copied when present.
                        if(File.Exists(Path.ChangeExtension(url, "xml")))
                        {
                            File.Copy(Path.ChangeExtension(url, "xml"), Path.ChangeExtension(newUrl, "xml"));
                        }

                        // Only href values exactly equal to the old path are rewritten; other
                        // spellings of the same file keep the old path.
                        foreach(XmlElement xmlElement in resultXmlDocument.SelectNodes("//*[@href]"))
                            if(xmlElement.GetAttribute("href") == url)
                                xmlElement.SetAttribute("href", newUrl);
                    }
                }
                // The root's annotations are cloned into the first document.
                dataPool.RootNode.Documents[0].InnerXmlNode.AppendChild(dataPool.RootNode.InnerXmlNode.SelectSingleNode("annotations").Clone());
            }

            Annotation ann = new Annotation(dataPool, "ACTTrainingDocuments");
            // The attribute name joins "Doc" and the id, for example "Doc7".
            ann.SetAttribute("Doc" + id, fileName);
            dataPool.RootNode.Annotations.Add(ann);
            resultXmlDocument.Save(fileName);

            Hashtable tmp = new Hashtable();
            // The table passed to listeners has one entry, this id mapped to the result document.
            tmp.Add(id, dataPool.InnerXmlNode as XmlDocument);

            OnSingleRunFinished(tmp, false);

            trace.WriteInfo(string.Format("Job succeeded, result file {0}", fileName));
        }

        public bool IsRunning { get; private set; }

        public event EventHandler RunFinished;

        protected virtual void OnRunFinished()
        {
            if (RunFinished != null)
            {
                this.RunFinished(this, new EventArgs());
            }
        }

        public event EventHandler<RunEventArgs> SingleRunFinished;

        protected virtual void OnSingleRunFinished(Hashtable runTimeDocuments, bool containsError)
        {
            if (SingleRunFinished != null)
            {
                this.SingleRunFinished(this, new RunEventArgs(runTimeDocuments, containsError));
            }
        }

        /// <summary>
        /// Empties the pending list, so a later failure reports no documents, and raises
        /// RunFinished at once; the worker is not signalled.
        /// </summary>
        public void Stop()
        {
            ids.Clear();
            OnRunFinished();
        }
    }
}
