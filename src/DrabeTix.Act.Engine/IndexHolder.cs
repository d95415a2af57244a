/*
 * Wraps one ClassifyEngine and an ImageClassification, copying settings from a ParameterSerializer
 * into engine parameters and keeping the trained engine in the cache file named by
 * Parameters.CacheFileName, tagged with an ActHeader. Parameters must be assigned first, since
 * loading and saving read the file name and connection data from it. LoadClassifier with counts
 * builds a fresh header and records the starting modification count.
 * SaveClassifierToCacheFileIfDirty writes the file back only when nothing was loaded or that count
 * has moved, and ReloadClassifierFromCacheIfModified reloads when the file's write time differs
 * from the last load or save. Image classification is separate and must be trained before
 * ClassifyImage.
 */
using DrabeTix.Act.Core;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Data.SqlClient;
using System.IO;

namespace DrabeTix.Act.Engine
{
    public class IndexHolder
    {
        ParameterSerializer parameters;
        ClassifyEngine classifyEngine;
        ImageClassification imageClassification;

        static private readonly ITrace trace = TraceManager.GetTracer(typeof(IndexHolder).GetType());
        /// <summary>
        /// Set true by a successful load or from outside; saving is skipped while it is false.
        /// </summary>
        bool classifierInitialized = false;
        private ActHeader actHeader;
        /// <summary>
        /// Modification count at the last load request or save; it is compared with
        /// actHeader.ModificationCount to detect unsaved changes.
        /// </summary>
        private int startModificationCount;
        /// <summary>
        /// Set true only by a successful save and false by a failed or missing-file load; a
        /// successful load leaves it as it was.
        /// </summary>
        bool classifierLoaded = false;
        /// <summary>
        /// Write time of the cache file at the last load or save, DateTime.MinValue until then.
        /// </summary>
        private DateTime loadedCacheModificationDate = DateTime.MinValue;

        public IndexHolder()
        {
            classifyEngine = new ClassifyEngine();
            classifyEngine.SetTracer(new Tracer(this.GetType().FullName));
        }

        public ParameterSerializer Parameters
        {
            get { return parameters; }
            set
            {
                // Each value goes into the engine held right now, before the serializer is stored;
                // an engine later swapped in by LoadClassifier is not given them again here.
                this.IgnoreRegularExpression = value.IgnoreRegularExpression;
                this.ClassifierMode = value.ClassifierMode;
                this.Tuned = value.Tuned;
                this.OcrQualityThreshold = value.OcrQualityThreshold;
                this.PoorOcrQualityClassName = value.PoorOcrQualityClassName;
                parameters = value;
            }
        }

        public bool ClassifierInitialized
        {
            get { return classifierInitialized; }
            set { classifierInitialized = value; }
        }

        ClassifierMode ClassifierMode
        {
            set
            {
                // Compact turns n-gram features and blank-ignoring off; every other mode turns
                // both on.
                if (value == ClassifierMode.Compact)
                {
                    classifyEngine.SetParameter("UseNGrammFeatures", false);
                    classifyEngine.SetParameter("nGramIgnoreBlanks", false);
                }
                else
                {
                    classifyEngine.SetParameter("UseNGrammFeatures", true);
                    classifyEngine.SetParameter("nGramIgnoreBlanks", true);
                }
            }
        }

        string IgnoreRegularExpression
        {
            set
            {
                classifyEngine.SetParameter("IgnoreRegularExpression", value);
            }
        }

        bool Tuned
        {
            // Reads back through a cast, so the engine must already hold a bool under "tuned".
            get { return (bool)classifyEngine.GetParameter("tuned"); }

            set
            {
                // The engine is written only when the value changes; the two properties below
                // follow the same pattern with int and string casts.
                if (this.Tuned != value)
                {
                    classifyEngine.SetParameter("tuned", value);
                }
            }
        }

        int OcrQualityThreshold
        {
            get
            {
                return (int)classifyEngine.GetParameter("OcrQualityThreshold");
            }
            set
            {
                if (OcrQualityThreshold != value)
                {
                    classifyEngine.SetParameter("OcrQualityThreshold", value);
                }
            }
        }

        string PoorOcrQualityClassName
        {
            get
            {
                return (string)classifyEngine.GetParameter("PoorOcrQualityClassName");
            }
            set
            {
                if (PoorOcrQualityClassName != value)
                {
                    classifyEngine.SetParameter("PoorOcrQualityClassName", value);
                }
            }
        }

        public ActHeader ActHeader
        {
            get { return actHeader; }
            set { actHeader = value; }
        }

        public int NoOfDocuments
        {
            get { return classifyEngine.NoOfDocuments; }
        }

        public ClassifyEngine ClassifyEngine
        {
            get { return classifyEngine; }
        }

        /// <summary>
        /// Builds the header stored with the cache file. Example: repository "R", computer "PC",
        /// instance "I" and database "D" give the connection string "R on PC\I#D". Mode, tuning and
        /// the text-transformation hash come from the current settings and engine, and the passed
        /// modification count also becomes startModificationCount.
        /// </summary>
        internal bool LoadClassifier(int modificationCount, int documentCount, IWaitDialog iWaitDialog)
        {
            actHeader = new ActHeader();
            actHeader.ConnectionString = this.Parameters.RepositoryName + " on " + this.Parameters.ComputerName + "\\" +
                 this.Parameters.ComputerConnection.InstanceName + "#" + this.Parameters.ComputerConnection.DatabaseName;
            actHeader.StopReadingAfterPage = this.Parameters.StopReadingAfterPage;
            actHeader.ClassifierMode = this.Parameters.ClassifierMode;
            actHeader.Tuned = this.Parameters.Tuned;
            actHeader.TextTransformationsHash = (int)classifyEngine.GetParameter("textTransformationsHash");
            this.startModificationCount = actHeader.ModificationCount = modificationCount;
            actHeader.NoOfDocuments = documentCount;
            return LoadClassifier(iWaitDialog);
        }

        internal void SaveClassifierToCacheFileIfDirty(int modificationCount, int documentCount, IWaitDialog iWaitDialog)
        {
            // Without a full repository identity nothing is written.
            if (Parameters == null || Parameters.RepositoryName == null || Parameters.ComputerName == null ||
                    Parameters.ComputerConnection.InstanceName == null || Parameters.ComputerConnection.DatabaseName == null)
            {
                return;
            }
            if (!ClassifierInitialized)
            {
                return;
            }
            try
            {
                // Saves when nothing was loaded yet, or when the header's count has grown past the
                // start and both counts equal the arguments. Example: start 10, header 12,
                // argument 12 and an equal document count save; a header still at 10, or an
                // argument of 13, skip.
                if (!classifierLoaded || (actHeader.ModificationCount > startModificationCount && actHeader.ModificationCount == modificationCount &&
                   actHeader.NoOfDocuments == documentCount))
                {
                    trace.WriteFine("Saving classifier to file " + Parameters.CacheFileName);
                    if (iWaitDialog != null)
                    {
                        iWaitDialog.SetLabel("Saving classifier to file " + Path.GetFileNameWithoutExtension(Parameters.CacheFileName) + " ...");
                        iWaitDialog.Show();
                        iWaitDialog.Refresh();
                    }
                    try
                    {
                        classifyEngine.Save(this.Parameters.CacheFileName, actHeader);
                        GrantFileAccessToEveryOne(Parameters.CacheFileName);
                        trace.WriteFine("Classifier saved to file " + Parameters.CacheFileName);
                        // After a save the file counts as loaded and current, and recording its
                        // write time keeps ReloadClassifierFromCacheIfModified from reloading this
                        // write.
                        this.startModificationCount = actHeader.ModificationCount;
                        this.classifierLoaded = true;
                        loadedCacheModificationDate = File.GetLastWriteTime(this.Parameters.CacheFileName);
                    }
                    catch (Exception ex)
                    {
                        // A failed write is only logged, leaving start count, flag and timestamp
                        // unchanged, so a later call tries again.
                        trace.WriteWarning("Classifier file couldnot be saved to file " + Parameters.CacheFileName, ex);
                    }
                    finally
                    {
                        if (iWaitDialog != null)
                        {
                            iWaitDialog.Hide();
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                // Database errors raised outside the inner save block are logged and swallowed.
                trace.WriteWarning("Cachefile could not be saved, because of database problems.", ex);
            }
        }

        internal void ReloadClassifierFromCacheIfModified()
        {
            // Any difference in write time, earlier or later, triggers a reload.
            if (System.IO.File.GetLastWriteTime(this.Parameters.CacheFileName) != loadedCacheModificationDate)
            {
                int modificationCount = actHeader.ModificationCount;
                int documentCount = actHeader.NoOfDocuments;
                // The header counts are -1 during the load and are restored only if it fails; on
                // success the header may be replaced by the one read from the file.
                actHeader.ModificationCount = -1;
                actHeader.NoOfDocuments = -1;

                if (!LoadClassifier(null))
                {
                    actHeader.ModificationCount = modificationCount;
                    actHeader.NoOfDocuments = documentCount;
                }
            }
        }

        /// <summary>
        /// Creates and trains a new ImageClassification on every call; the result is its Trained
        /// flag, while missing templates only produce a warning.
        /// </summary>
        public bool InitializeImageClassification()
        {
            imageClassification = new ImageClassification();
            imageClassification.Train(Parameters);
            if (imageClassification.HasNoTemplates)
            {
                trace.WriteWarning("Image classification has no templates. Is the design of the classes image-based?");
            }
            return imageClassification.Trained;
        }

        public DocumentResult ClassifyImage(string imagePath, string filter)
        {
            return imageClassification.Classify(imagePath, filter);
        }

        public DocumentResult ClassifyImageLeaveOneOut(string documentName, string category)
        {
            return imageClassification.ClassifyLeaveOneOut(documentName, category, this.parameters.ClassFilter);
        }

        /// <summary>
        /// Returns true only after a successful load. A missing file or an exception sets
        /// classifierLoaded false and returns false; when Load returns null without throwing, the
        /// result is whatever classifierLoaded already held.
        /// </summary>
        private bool LoadClassifier(IWaitDialog iWaitDialog)
        {
            var start = DateTime.Now;

            if (System.IO.File.Exists(this.Parameters.CacheFileName))
            {
                try
                {
                    ClassifyEngine loadedClassifyEngine;
                    object additionalData;
                    // The current header is handed to Load, and the engine in use is replaced only
                    // when a non-null engine comes back.
                    loadedClassifyEngine = ClassifyEngine.Load(this.Parameters.CacheFileName, actHeader, iWaitDialog, out additionalData);
                    if (loadedClassifyEngine != null)
                    {
                        loadedClassifyEngine.SetTracer(new Tracer(this.GetType().FullName));
                        trace.WriteFine("Loaded classifier from file " + Parameters.CacheFileName + " with " + this.actHeader.NoOfDocuments.ToString() + " documents in " +
                        DateTime.Now.Subtract(start).TotalMilliseconds.ToString() + " ms");

                        if (additionalData is ActHeader)
                        {
                            // Header data stored with the file replaces the one built by the
                            // caller.
                            actHeader = (ActHeader)additionalData;
                        }
                        if (actHeader.WarningText != null && !string.IsNullOrEmpty(actHeader.WarningText))
                        {
                            trace.WriteWarning(actHeader.WarningText + " Changing the classifier mode in the visual designer displays the sample IDs in the trace view.");
                        }

                        classifyEngine = loadedClassifyEngine;
                        ClassifierInitialized = true;
                        var t = DateTime.Now.Subtract(start).TotalMilliseconds;
                        // With no documents the average is reported as "0.0", so no division by
                        // zero occurs.
                        trace.WriteFine(string.Format("{0} documents loaded successfully in {1} sec, average {2} ms ",
                            NoOfDocuments, (t / 1000).ToString("0.00"), NoOfDocuments > 0 ? (t / (double)NoOfDocuments).ToString("0.00") : ("0.0")));
                        this.loadedCacheModificationDate = File.GetLastWriteTime(this.Parameters.CacheFileName);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    this.classifierLoaded = false;
                    trace.WriteError("Classifier couldn't be loaded from cache " + this.Parameters.CacheFileName + ".", ex);
                }
            }
            else
            {
                this.classifierLoaded = false;
            }
            return this.classifierLoaded;
        }

        static void GrantFileAccessToEveryOne(string file)
        {
            try
            {
                // The world SID is translated to the local account name instead of using a fixed
                // name, so the right account is found on localized systems; any failure is only
                // logged.
                var identity = new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)) as NTAccount;
                string accountName = identity.ToString();
                FileSecurity fileSecurity = File.GetAccessControl(file);
                fileSecurity.AddAccessRule(new FileSystemAccessRule(accountName, FileSystemRights.Modify, AccessControlType.Allow));
                File.SetAccessControl(file, fileSecurity);
            }
            catch (Exception ex)
            {
                trace.WriteWarning("Couldn't add access after save", ex);
            }
        }
    }
}
